using UnityEngine;

/// <summary>
/// Paints brush strokes of sourceTexture over a rect (size, local units, centred on the object).
/// Nothing is rendered here: the painted cells are kept in Mask.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public Texture2D sourceTexture;
    public int sortingOrder;
    public Vector2 size = new Vector2(2, 2);
    public int resolution = 32;
    public float brushSize = 0.25f;

    private PaintGrid m_mask;

    public PaintGrid Mask
    {
        get { return m_mask ?? (m_mask = new PaintGrid(size, resolution, brushSize)); }
    }

    /// <summary>
    /// Adds a stroke point under screenPos (seen through cam, Camera.main when null); isLast ends
    /// the stroke there.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera cam = null, bool isLast = false)
    {
        Mask.Stroke(PaintGrid.ScreenToLocal(transform, screenPos, cam), isLast);
    }

    public void EndDraw()
    {
        Mask.EndStroke();
    }
}
