// Stand-in for Unity (UnityEngine): renderers, Material, Shader, Mesh, MeshFilter, textures, Sprite, Light, LensFlare, TextMesh, Canvas (state only, nothing drawn)
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Renderer : Component {
        bool m_Enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public bool castShadows = true;
        public bool receiveShadows = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        // As Unity: reading material(s) gives this renderer its own copies.
        public Material material {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials {
            get { Instance(); return (Material[])sharedMaterials.Clone(); }
            set { sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        void Instance() {
            if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) { owner = this } };
            for (int i = 0; i < sharedMaterials.Length; i++) {
                var m = sharedMaterials[i];
                if (m != null && m.owner != this) sharedMaterials[i] = new Material(m) { name = m.name + " (Instance)", owner = this };
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer {
        public Transform[] bones = new Transform[0];
        public Mesh sharedMesh;
    }

    public class TrailRenderer : Renderer {
        public float time = 5f;
        public float startWidth = 1f;
    }

    public class Shader : Object {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static int PropertyToID(string name) { lock (ids) { int id; if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1; return id; } }
        /// <summary>
        /// Any name gives a shader, created and cached the first time it is asked for. Unity
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { lock (shaders) { Shader s; if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name }; return s; } }
    }

    public class Material : Object {
        internal Renderer owner;
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

        Material() { }
        /// <summary>
        /// The shader argument is ignored and never stored. Unity keeps it as the material's
        /// shader.
        /// </summary>
        public Material(Shader shader) { name = ""; }
        public Material(Material source) {
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            textures = new Dictionary<int, Texture>(source.textures); offsets = new Dictionary<int, Vector2>(source.offsets); scales = new Dictionary<int, Vector2>(source.scales);
        }

        static int Id(string name) { return Shader.PropertyToID(name); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string name, Color value) { colors[Id(name)] = value; }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Id(name)); }
        public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : Color.white; }
        public void SetTexture(string name, Texture value) { textures[Id(name)] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(Id(name), out t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[Id(name)] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(Id(name), out v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { scales[Id(name)] = value; }
        public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(Id(name), out v) ? v : Vector2.one; }
    }

    [Serializable]
    public struct BoneWeight {
        public int boneIndex0;
        public float weight0;
    }

    public class Mesh : Object {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        int[] m_Triangles = new int[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        Bounds m_Bounds;
        internal MeshFilter owner;

        public Mesh() { name = ""; }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        // As Unity: the arrays are copies; assigning vertices recalculates the bounds.
        public int vertexCount { get { return m_Vertices.Length; } }
        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void RecalculateBounds() {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 mn = m_Vertices[0], mx = m_Vertices[0];
            foreach (var v in m_Vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
            m_Bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
        }
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;

        // As Unity: reading mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh {
            get {
                if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
                else if (sharedMesh.owner != this) { var m = Instantiate(sharedMesh); m.name = sharedMesh.name + " Instance"; m.owner = this; sharedMesh = m; }
                return sharedMesh;
            }
            set { sharedMesh = value; if (value != null) value.owner = this; }
        }
    }

    public class Texture : Object {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture {
        Color[] m_Pixels;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; name = ""; }

        public Color GetPixel(int x, int y) {
            if (m_Pixels == null || m_Width <= 0 || m_Height <= 0) return Color.white;
            // Coordinates are always clamped to the edge here. Unity clamps or repeats them
            // according to the texture's wrap mode, and that mode defaults to repeat.
            x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }
        public void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            if (m_Pixels == null) { m_Pixels = new Color[m_Width * m_Height]; for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white; }
            m_Pixels[y * m_Width + x] = color;
        }
        /// <summary>
        /// Does nothing here; Unity uploads the pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Reads the size of PNG or JPEG data (pixels are not decoded).
        public bool LoadImage(byte[] data) {
            int w = 0, h = 0;
            if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G') {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            } else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8) {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF) {
                    byte mk = data[i + 1]; int len = (data[i + 2] << 8) | data[i + 3];
                    if (mk >= 0xC0 && mk <= 0xCF && mk != 0xC4 && mk != 0xC8 && mk != 0xCC) { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; break; }
                    i += 2 + len;
                }
            }
            // On failure the size becomes 8 by 8 with no pixel data, so GetPixel returns white.
            // Unity instead fills the texture with a small placeholder image.
            if (w <= 0 || h <= 0) { m_Width = 8; m_Height = 8; m_Pixels = null; return false; }
            m_Width = w; m_Height = h; m_Pixels = null;
            return true;
        }
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect, pivot and pixelsPerUnit arguments are ignored. Unity builds the sprite from
        /// them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) {
            return new Sprite { name = texture != null ? texture.name : "", texture = texture };
        }
    }

    public class Light : Behaviour {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class LensFlare : Behaviour {
        public float brightness = 1f;
        public Color color = Color.white;
    }

    public class TextMesh : Component {
        public string text = "";
    }

    public class Canvas : Behaviour { }
}
