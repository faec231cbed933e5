/*
 * Describes one line of text as a contiguous run of vertex stream entries, six per character, so
 * TextSpace can tell which entries belong to which line.
 */
using UnityEngine;

public class Line
{
    private int _startVertexIndex;
    private int _endVertexIndex;
    private int _vertexCount;

    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        // The end index is inclusive: for start 0 and length 3 there are 18 vertices, at indices 0
        // to 17.
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }

    public int StartVertexIndex
    {
        get
        {
            return _startVertexIndex;
        }
    }

    public int EndVertexIndex
    {
        get
        {
            return _endVertexIndex;
        }
    }

    public int VertexCount
    {
        get
        {
            return _vertexCount;
        }
    }
}
