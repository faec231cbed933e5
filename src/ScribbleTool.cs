using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The level 1 mask tool: dragging it paints under the pointer on painterCanvas and its checker.
/// </summary>
public class ScribbleTool : BaseTool
{
    public RenderTexturePainter painterCanvas;
    public PaintCompleteChecker check;

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (!enabled || IsLocked || !painterCanvas || !check)
        {
            return;
        }
        painterCanvas.Drawing(eventData.position, null, false);
        check.Drawing(eventData.position, null, false);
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
