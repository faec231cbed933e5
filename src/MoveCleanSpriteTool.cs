using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Drag tool that fades paired sprites as the pointer sweeps over their 3D colliders, and fires
/// OnCompleteEvent once every target has been touched touchNum times.
/// </summary>
public class MoveCleanSpriteTool : BaseTool {
    [Header("----触碰的次数----")]
    public int touchNum = 5;


    public SpriteRenderer[] targetSprite;
    /// <summary>
    /// Pairs with targetSprite by index; CurrentNum is sized from targetSprite.
    /// </summary>
    public Collider[] targetCollider;
    private int[] CurrentNum;
    /// <summary>
    /// Index of the target under the pointer on the previous drag event, -1 for none, so staying on
    /// one target counts once.
    /// </summary>
    private int m_onTarget = -1;


    public UnityEvent OnCompleteEvent = new UnityEvent();

    protected override void Start()
    {
        base.Start();
        if (targetSprite != null && targetSprite.Length > 0)
            CurrentNum = new int[targetSprite.Length];
    }



    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (IsLocked || CurrentNum == null)
        {
            return;
        }
        // A touch counts each time the pointer comes onto a target; the target fades out over touchNum touches.
        Ray ray = Camera.main.ScreenPointToRay(eventData.position);
        int on = System.Array.FindIndex(targetCollider, col => col.bounds.IntersectRay(ray));
        if (on >= 0 && on != m_onTarget && CurrentNum[on] < touchNum)
        {
            CurrentNum[on]++;
            Color c = targetSprite[on].color;
            // With touchNum 5, two touches leave alpha at 0.6 and five leave it at 0.
            c.a = 1f - (float)CurrentNum[on] / touchNum;
            targetSprite[on].color = c;
            if (System.Array.TrueForAll(CurrentNum, n => n >= touchNum))
            {
                OnCompleteEvent.Invoke();
            }
        }
        m_onTarget = on;
    }
}
