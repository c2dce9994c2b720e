// Engine stand-in: rendering classes (textures, materials, meshes, renderers, cameras, lights, fonts, gizmos).
// They hold what is set and draw nothing; Camera does the real projection math for rays through the screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Renderer copies its materials on first access of material or materials, and MeshFilter
    /// copies its mesh on first access of mesh, as the engine does. Camera builds OpenGL-style
    /// projection and view matrices and inverts their product to turn screen points into rays.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; } = 512;
        public virtual int height { get; set; } = 512;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, whereas the engine returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        internal override Object CloneAsset() { return new Material(this); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
        public void SetTextureOffset(string property, Vector2 value) { offsets[property] = value; }
        public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        /// <summary>
        /// Triangles are stored without checking that each index names a vertex; the engine rejects
        /// indices past the vertex count with an error.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            verts = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
            normals = new Vector3[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// Every normal is set to up, ignoring the triangles, whereas the engine computes each
        /// normal from the faces around its vertex.
        /// </summary>
        public void RecalculateNormals() { normals = verts.Select(v => Vector3.up).ToArray(); }

        internal override Object CloneAsset()
        {
            var m = new Mesh { uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone(), normals = (Vector3[])normals.Clone() };
            m.vertices = verts;
            return m;
        }

        /// <summary>Puts the meshes into this one, each moved by its transform.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var v = new List<Vector3>();
            var u = new List<Vector2>();
            var t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = v.Count;
                v.AddRange(ci.mesh.verts.Select(p => ci.transform.MultiplyPoint3x4(p)));
                Vector2[] cu = ci.mesh.uv;
                u.AddRange(cu.Length == ci.mesh.verts.Length ? cu : new Vector2[ci.mesh.verts.Length]);
                t.AddRange(ci.mesh.triangles.Select(i => i + start));
            }
            // Clear empties normals and colors and nothing refills them, so the combined mesh has
            // neither, whereas the engine combines those channels too.
            Clear();
            vertices = v.ToArray();
            uv = u.ToArray();
            triangles = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;

        public Mesh sharedMesh { get { return shared; } set { shared = value; } }

        /// <summary>The object's own copy of its mesh, made on first use, as the engine does.</summary>
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh();
                else if (!owned) shared = (Mesh)shared.CloneAsset();
                owned = true;
                return shared;
            }
            set { shared = value; owned = true; }
        }

        bool owned;
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material((Shader)null) };
        bool instanced;

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own copy of its material, made on first use, as the engine does.</summary>
        public Material material
        {
            get { Instance(); return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return shared; }
            set { shared = value; instanced = true; }
        }

        void Instance()
        {
            if (instanced) return;
            shared = shared.Select(m => m != null ? new Material(m) : null).ToArray();
            instanced = true;
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                return Physics.WorldBounds(transform, f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public sealed class Font : Object
    {
        public Material material { get; set; } = new Material((Shader)null);
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return (byte[])data.Clone(); } }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        /// <summary>The viewport rect, normalized to the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        float? customAspect;
        Matrix4x4? customProjection;

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public float aspect
        {
            get { Rect p = pixelRect; return customAspect ?? (p.height > 0f ? p.width / p.height : 1f); }
            set { customAspect = value; }
        }

        public void ResetAspect() { customAspect = null; }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue) return customProjection.Value;
                var m = new Matrix4x4();
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    m.m00 = 1f / w; m.m11 = 1f / h; m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
                }
                else
                {
                    float c = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
                    m.m00 = c / aspect; m.m11 = c; m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
                }
                return m;
            }
            set { customProjection = value; }
        }

        /// <summary>The world-to-camera matrix: the camera looks along its forward, as the engine's view matrix does.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var flip = Matrix4x4.identity;
                flip.m22 = -1f;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float nx = (position.x - p.x) / p.width * 2f - 1f, ny = (position.y - p.y) / p.height * 2f - 1f;
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            Vector3 near = inv.MultiplyPoint(new Vector3(nx, ny, -1f)), far = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
            return new Ray(near, far - near);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(view);
            Rect p = pixelRect;
            return new Vector3(p.x + (ndc.x + 1f) / 2f * p.width, p.y + (ndc.y + 1f) / 2f * p.height, -view.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Ray ray = ScreenPointToRay(position);
            Vector3 fwd = transform.forward;
            float along = Vector3.Dot(ray.direction, fwd);
            return ray.origin + ray.direction * ((position.z - Vector3.Dot(ray.origin - transform.position, fwd)) / (along == 0f ? 1f : along));
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
