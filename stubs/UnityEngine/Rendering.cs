// Stand-in for Unity's renderers, meshes, materials, TextMesh, Camera (orthographic, fixed screen), Screen and GL; nothing draws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName = "Default";
        public int sortingOrder;

        // No per-renderer instancing: material and sharedMaterial are the same object.
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        protected Bounds StandInLocalBoxBounds(Vector2 min, Vector2 max)
        {
            Transform t = transform;
            return Bounds.FromPoints(new Vector3[]
            {
                t.TransformPoint(new Vector3(min.x, min.y, 0)), t.TransformPoint(new Vector3(max.x, min.y, 0)),
                t.TransformPoint(new Vector3(min.x, max.y, 0)), t.TransformPoint(new Vector3(max.x, max.y, 0))
            });
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

        // The sprite's rect at its pixels per unit around its pivot, through the transform.
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return base.bounds;
                }
                float ppu = m_Sprite.pixelsPerUnit;
                Vector2 min = -m_Sprite.pivot / ppu;
                Vector2 max = min + m_Sprite.rect.size / ppu;
                return StandInLocalBoxBounds(min, max);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];

        // Copies in and out, as Unity's.
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        // Unity's obsolete constructor from shader source; here only a name.
        public Material(string contents)
        {
            name = contents;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the current window or display resolution.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class GL
    {
        /// <summary>
        /// Empty: nothing is cleared, whereas Unity clears the active render target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
        }
    }

    // Every camera is orthographic over the fixed screen, looking down +z without rotation.
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_enabled = new List<Camera>();

        /// <summary>
        /// The conversions below use orthographic math even when this is false, unlike Unity, which
        /// then projects in perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public int cullingMask = -1;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                s_enabled.RemoveAll(c => c == null);
                foreach (Camera c in s_enabled)
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        void OnEnable()
        {
            s_enabled.Add(this);
        }

        void OnDisable()
        {
            s_enabled.Remove(this);
        }

        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3((position.x - c.x) * ppu + Screen.width / 2f, (position.y - c.y) * ppu + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3((position.x - Screen.width / 2f) / ppu + c.x, (position.y - Screen.height / 2f) / ppu + c.y, c.z + position.z);
        }

        // Orthographic: from the screen point on the camera's plane, straight ahead.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
        }
    }
}
