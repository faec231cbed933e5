/*
 * Lets the player pick a popcorn box from a row of icons: OnClickItem greys the chosen icon and
 * stores its 1-based index, and OnComplete passes "popcorn_box_" plus that index to the cinema
 * view before closing. Closing also returns the Tool1 menu icon to its place, and the tool icons
 * are unlocked when the popup contents unlock.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CornBoxPopup : BasePopUp
{
    public Transform content1;
    public Transform btnComplete;

    /// <summary>
    /// Starts at 1, so completing without a click picks "popcorn_box_1".
    /// </summary>
    private int index = 1;
    string current = "popcorn_box_";
    /// <summary>
    /// ind is 1-based: with ind 2, child 1 turns grey (113) and every other child turns white.
    /// </summary>
    public void OnClickItem(int ind)
    {

        for (int i = 0; i < content1.childCount; i++)
        {
            if (i == ind - 1)
            {
                content1.GetChild(i).GetComponent<Image>().color = new Color32(113, 113, 113, 255);
            }
            else {

                content1.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }

            
        }


        index = ind;
    }
    protected override void OnShow()
    {
        base.OnShow();
        AudioManager.Instance.PlaySoundEffect("Tools/lv.3/tool1_1");
    }
    /// <summary>
    /// 玩家触发完成按钮的操作
    /// </summary>
    public void OnComplete()
    {
        CinemaPageManage.Instance.viewController.CompleteTool1_2(current + index);
        Close();
    }
    /// <summary>
    /// Repeats the Tool1 icon reset that CompleteTool1_2 also performs, so the icon is restored on
    /// every call to Close.
    /// </summary>
    public override void Close()
    {
        btnComplete.GetComponent<UITouchScale>().enabled = false;
            var icon = CinemaPageManage.Instance.uiController.firstMenu.Find("Tool1").GetComponent<UGUIDrag>();
            icon.enabled = true;

            icon.BackPosition();
            icon.dragTarget.gameObject.SetActive(true);

            base.Close();
       
    }

    protected override void OnUnlockContents()
    {
        base.OnUnlockContents();

   

        UnlockToolIcons(content1.transform);
    }

    /// <summary>
    /// 解锁道具图标，以及道具为默认选择
    /// </summary>
    /// <param name="icons"></param>
    private void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            // Passing true includes inactive children, so hidden icons are unlocked too.
            ToolIconButton[] chieldIcons = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var icon in chieldIcons)
            {
                icon.Unlock(false);
            }

        }
    }

}
