using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The level 1 mask tool: dragging it paints under the pointer on painterCanvas and its checker;
/// onComplete is raised once per checker when its progress reaches completeRate.
/// </summary>
public class ScribbleTool : BaseTool
{
    public RenderTexturePainter painterCanvas;
    public PaintCompleteChecker check;
    public float completeRate = 0.9f;
    public UnityEvent onComplete = new UnityEvent();

    private PaintCompleteChecker m_completed;

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (!enabled || IsLocked || !painterCanvas || !check)
        {
            return;
        }
        painterCanvas.Drawing(eventData.position, null, false);
        check.Drawing(eventData.position, null, false);
        if (check.Progress >= completeRate && m_completed != check)
        {
            m_completed = check;
            onComplete.Invoke();
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (painterCanvas)
        {
            painterCanvas.EndDraw();
        }
        if (check)
        {
            check.EndDraw();
        }
    }
}
