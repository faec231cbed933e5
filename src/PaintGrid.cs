using System;
using UnityEngine;

/// <summary>
/// A grid of cells over a rect (local units, centred on the origin) that a round brush marks along
/// strokes; the painted mask behind RenderTexturePainter and PaintCompleteChecker.
/// </summary>
public class PaintGrid
{
    private readonly Vector2 m_size;
    private readonly int m_cells;
    private readonly float m_brush;
    private readonly bool[] m_marked;
    private int m_count;
    private bool m_inStroke;
    private Vector2 m_last;

    public PaintGrid(Vector2 size, int cellsPerSide, float brushRadius)
    {
        m_size = size;
        m_cells = Math.Max(1, cellsPerSide);
        m_brush = brushRadius;
        m_marked = new bool[m_cells * m_cells];
    }

    /// <summary>
    /// Share of the cells marked, 0..1.
    /// </summary>
    public float Share
    {
        get { return (float)m_count / m_marked.Length; }
    }

    public bool IsMarked(Vector2 local)
    {
        int x = (int)Math.Floor((local.x / m_size.x + 0.5f) * m_cells);
        int y = (int)Math.Floor((local.y / m_size.y + 0.5f) * m_cells);
        return x >= 0 && y >= 0 && x < m_cells && y < m_cells && m_marked[y * m_cells + x];
    }

    /// <summary>
    /// Marks every cell whose centre lies within the brush of the segment from the stroke's last
    /// point to p (or of p alone when a stroke starts); last ends the stroke.
    /// </summary>
    public void Stroke(Vector2 p, bool last)
    {
        Vector2 from = m_inStroke ? m_last : p;
        for (int y = 0; y < m_cells; y++)
        {
            for (int x = 0; x < m_cells; x++)
            {
                int i = y * m_cells + x;
                if (m_marked[i])
                {
                    continue;
                }
                var centre = new Vector2(((x + 0.5f) / m_cells - 0.5f) * m_size.x,
                    ((y + 0.5f) / m_cells - 0.5f) * m_size.y);
                if (DistanceToSegment(centre, from, p) <= m_brush)
                {
                    m_marked[i] = true;
                    m_count++;
                }
            }
        }
        m_last = p;
        m_inStroke = !last;
    }

    public void EndStroke()
    {
        m_inStroke = false;
    }

    /// <summary>
    /// The point of t's plane under a screen position, in t's local units.
    /// </summary>
    public static Vector2 ScreenToLocal(Transform t, Vector3 screenPos, Camera cam)
    {
        var c = cam ? cam : Camera.main;
        screenPos.z = c.WorldToScreenPoint(t.position).z;
        return t.InverseTransformPoint(c.ScreenToWorldPoint(screenPos));
    }

    private static float DistanceToSegment(Vector2 c, Vector2 a, Vector2 b)
    {
        float abx = b.x - a.x, aby = b.y - a.y;
        float len2 = abx * abx + aby * aby;
        float t = len2 > 0 ? Mathf.Clamp01(((c.x - a.x) * abx + (c.y - a.y) * aby) / len2) : 0;
        float dx = a.x + abx * t - c.x, dy = a.y + aby * t - c.y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }
}
