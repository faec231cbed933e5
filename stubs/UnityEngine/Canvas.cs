// Stand-in for Unity's Canvas and RectTransformUtility; UI is treated as screen-space overlay (world position == screen pixels).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public float scaleFactor = 1f;
    }

    public static class RectTransformUtility
    {
        // The camera is ignored: UI lives in screen pixels.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out local) && rect.rect.Contains(local);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return RectangleContainsScreenPoint(rect, screenPoint);
        }

        /// <summary>
        /// Returns true for any input and ignores cam and the rect's rotation; Unity casts a ray
        /// onto the rect's plane and returns false when the ray misses it.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        // The rect's axis-aligned extent in world (screen) space.
        internal static Rect StandInWorldRect(RectTransform rt)
        {
            Rect r = rt.rect;
            Vector3 a = rt.TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            Vector3 b = rt.TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }
    }
}
