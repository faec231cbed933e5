using UnityEngine;

/// <summary>
/// Lets the player pick the movie at the cinema's box office.
/// </summary>
public class ChoseMoviePopup : BasePopUp
{
    /// <summary>
    /// Each choice's button passes its own GameObject; its name must match a direct child of
    /// CinemaViewContoller.mainMovie.
    /// </summary>
    public void OnClickItem(GameObject item)
    {
        CinemaPageManage.Instance.viewController.ShowSlectMovie(item.name);
        Close();
    }
}
