using UnityEngine;

/// <summary>
/// Lets the player pick the seat at the cinema's box office.
/// </summary>
public class ShoseSeatPopup : BasePopUp
{
    /// <summary>
    /// Each choice's button passes its own GameObject; its name must match a direct child of
    /// CinemaViewContoller.mainSeat.
    /// </summary>
    public void OnClickItem(GameObject item)
    {
        CinemaPageManage.Instance.viewController.ShowSlectSeat(item.name);
        Close();
    }
}
