using System.Reflection;
using UnityEngine;

/// <summary>
/// Scene component: a tap (press and release on the same 2D collider, not over UI) is sent as
/// OnClick(TouchEvent) to every script in the scene that declares that handler.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        // The GameObject of the tapped collider.
        public GameObject pressObject;
    }

    private GameObject m_PressObject;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_PressObject = InputUtil.CheckMouseOnUI() ? null : HitObject();
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (m_PressObject != null && HitObject() == m_PressObject)
            {
                SendClick(new TouchEvent { pressObject = m_PressObject });
            }
            m_PressObject = null;
        }
    }

    // The topmost collider under the pointer: highest sorting order, then nearest the camera.
    private GameObject HitObject()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D best = null;
        int bestOrder = 0;
        foreach (var col in Physics2D.OverlapPointAll(new Vector2(world.x, world.y)))
        {
            var ren = col.GetComponent<Renderer>();
            int order = ren != null ? ren.sortingOrder : 0;
            if (best == null || order > bestOrder
                || (order == bestOrder && col.transform.position.z < best.transform.position.z))
            {
                best = col;
                bestOrder = order;
            }
        }
        return best != null ? best.gameObject : null;
    }

    private void SendClick(TouchEvent evt)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (var script in FindObjectsOfType<MonoBehaviour>())
        {
            for (var type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo onClick = type.GetMethod("OnClick", flags, null, new[] { typeof(TouchEvent) }, null);
                if (onClick != null)
                {
                    onClick.Invoke(script, new object[] { evt });
                    break;
                }
            }
        }
    }
}
