using UnityEngine;

/// <summary>
/// Lets the player pick the time at the cinema's box office.
/// </summary>
public class ChoseTimePopup : BasePopUp
{
    /// <summary>
    /// Each choice's button passes its own GameObject; its name must match a direct child of
    /// CinemaViewContoller.mainTime.
    /// </summary>
    public void OnClickItem(GameObject item)
    {
        CinemaPageManage.Instance.viewController.ShowSlectTime(item.name);
        Close();
    }
}
