using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Check points (local positions) for a scribble or foam area; gridSize.x * 0.01 is the hit radius
/// the tools use around each point.
/// </summary>
public class ScribbleCheckData : MonoBehaviour
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize = new Vector2(50, 50);
}
