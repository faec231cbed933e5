using UnityEngine;

/// <summary>
/// Follows the same strokes as the painter beside it over a coarse grid of check cells covering
/// size (local units, centred on the object); Progress is the share of cells painted.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public Vector2 size = new Vector2(2, 2);
    public int gridCount = 8;
    public float brushSize = 0.25f;

    private PaintGrid m_grid;

    private PaintGrid Grid
    {
        get { return m_grid ?? (m_grid = new PaintGrid(size, gridCount, brushSize)); }
    }

    public float Progress
    {
        get { return Grid.Share; }
    }

    public void Drawing(Vector3 screenPos, Camera cam = null, bool isLast = false)
    {
        Grid.Stroke(PaintGrid.ScreenToLocal(transform, screenPos, cam), isLast);
    }

    public void EndDraw()
    {
        Grid.EndStroke();
    }
}
