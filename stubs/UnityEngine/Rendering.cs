// Stand-in for the Unity engine (UnityEngine): cameras, renderers, materials, shaders, textures, sprites and
// meshes. Nothing is drawn: each holds the values set on it; Camera maps between world and screen for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public Camera()
        {
            fieldOfView = 60f;
            nearClipPlane = 0.3f;
            farClipPlane = 1000f;
            orthographicSize = 5f;
            rect = new Rect(0f, 0f, 1f, 1f);
            clearFlags = CameraClearFlags.Skybox;
            backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
            cullingMask = -1;
            cameras.Add(this);
        }

        // The first enabled, live camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in cameras) if (Object.IsAlive(c) && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// In this stub current is always main; in Unity it is the camera being rendered, and
        /// outside rendering callbacks it is usually null.
        /// </summary>
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Camera c in cameras) if (Object.IsAlive(c) && c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        public float fieldOfView { get; set; }
        public float nearClipPlane { get; set; }
        public float farClipPlane { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
        public float depth { get; set; }
        public int cullingMask { get; set; }
        public int eventMask { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; }
        public bool useOcclusionCulling { get; set; }
        public bool hdr { get; set; }

        float m_Aspect = -1f;
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); }
            set { m_Aspect = value; }
        }
        public void ResetAspect() { m_Aspect = -1f; }

        int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        // Camera space: x right, y up, z forward (the view direction).
        Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromView(Vector3 view) { return transform.position + transform.rotation * view; }

        Vector2 HalfExtent(float z)
        {
            float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            Vector2 e = HalfExtent(v.z);
            float x = e.x == 0f ? 0f : v.x / e.x, y = e.y == 0f ? 0f : v.y / e.y;
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 e = HalfExtent(position.z);
            return FromView(new Vector3((position.x * 2f - 1f) * e.x, (position.y * 2f - 1f) * e.y, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 vp = ScreenToViewportPoint(position);
            return ViewportPointToRay(vp);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth;
            cullingMask = other.cullingMask; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags;
            depthTextureMode = other.depthTextureMode; targetTexture = other.targetTexture; rect = other.rect;
            m_Aspect = other.m_Aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
    }

    public class Renderer : Component
    {
        Material m_SharedMaterial;
        Material m_Material;
        Material[] m_Materials;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Here isVisible only checks enabled and an active object; Unity reports whether any
        /// camera actually sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// Here bounds is a zero-size box at the transform's position; Unity gives the world-space
        /// box around the rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_Material = null; m_Materials = null; }
        }

        // The renderer's own copy of its material, made on first use as Unity does.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
                    m_Material.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
                    if (m_SharedMaterial == null) m_SharedMaterial = m_Material;
                }
                return m_Material;
            }
            set { m_Material = value; m_SharedMaterial = value; m_Materials = null; }
        }

        public Material[] sharedMaterials
        {
            get { return m_Materials != null ? (Material[])m_Materials.Clone() : (m_SharedMaterial != null ? new[] { m_SharedMaterial } : new Material[0]); }
            set { m_Materials = value == null ? null : (Material[])value.Clone(); m_SharedMaterial = value != null && value.Length > 0 ? value[0] : null; m_Material = null; }
        }

        public Material[] materials
        {
            get
            {
                if (m_Materials == null) m_Materials = new[] { material };
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh mesh;
        // A blank placeholder's renderer (missing art) holds a blank mesh.
        public Mesh sharedMesh { get { if (mesh == null && EngineHost.IsPlaceholder(gameObject)) mesh = new Mesh(); return mesh; } set { mesh = value; } }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Here mesh hands back the shared mesh itself; Unity copies the shared mesh on first
        /// access, so edits through mesh reach no other filter.
        /// </summary>
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }
        public int positionCount { get { return positions.Count; } set { SetVertexCount(value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        /// <summary>
        /// SetWidth and SetColors ignore their arguments in this stub; Unity applies them to the
        /// line.
        /// </summary>
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        internal Shader() { }

        // Any shader name is found (the stand-in keeps no shader code).
        public static Shader Find(string name)
        {
            // Unity returns null for a name it cannot find; here only a null name gives null.
            if (name == null) return null;
            Shader s;
            if (!shaders.TryGetValue(name, out s) || !Object.IsAlive(s)) { s = new Shader(); s.name = name; shaders[name] = s; }
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) { id = ids.Count + 1; ids[name] = id; }
            return id;
        }

        /// <summary>
        /// In this stub isSupported is fixed at true and renderQueue at 2000; in Unity both depend
        /// on the shader.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int renderQueue { get { return 2000; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
            name = source.name;
        }
        internal Material() { }

        public Shader shader { get; set; }
        /// <summary>
        /// Here renderQueue starts at 0 and never follows the shader; Unity reports the shader's
        /// queue until the material's own is set.
        /// </summary>
        public int renderQueue { get; set; }

        T Get<T>(string name, T fallback)
        {
            object v;
            return properties.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        /// <summary>
        /// Here HasProperty is true only for names already set on this material; Unity answers from
        /// the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.properties) properties[p.Key] = p.Value; }
        public void SetPass(int pass) { }
    }

    public class Texture : Object
    {
        // Stands for art the project does not ship; its real size is unknown.
        internal bool m_IsPlaceholder;
        protected int m_Width = 1;
        protected int m_Height = 1;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        // A blank 1x1 texture (what a missing asset loads as).
        internal Texture2D() : this(1, 1) { m_IsPlaceholder = true; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            pixels = new Color[Math.Max(0, width * height)];
        }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Here mipmapCount is fixed at 1 even when mipmaps were asked for; Unity counts the mip
        /// levels.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        /// <summary>
        /// Each read builds a new texture here; Unity hands back one built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, new Color(0f, 0f, 0f, 0f))); return t; } }

        static Color[] Fill(int n, Color c)
        {
            var a = new Color[n];
            for (int i = 0; i < n; i++) a[i] = c;
            return a;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here; Unity clamps or repeats them
            // according to wrapMode.
            x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
            return pixels[y * m_Width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            pixels[y * m_Width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            // Only an array of exactly width*height colours is accepted here; Unity also takes a
            // longer one.
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }
        // Blank art (a 1x1 placeholder whose real size is unknown) gives fewer colours than a block: the rest stays.
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                // The one pixel of a blank placeholder (missing art, real size unknown) stands for the whole block.
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[colors.Length == 1 ? 0 : j * blockWidth + i]);
        }
        public Color32[] GetPixels32()
        {
            var a = new Color32[pixels.Length];
            for (int i = 0; i < a.Length; i++) a[i] = pixels[i];
            return a;
        }
        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i];
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_Width = width; m_Height = height;
            pixels = new Color[width * height];
            return true;
        }

        // Reads the size from PNG data; the pixels stay blank (nothing is drawn).
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is read here; Unity's LoadImage also decodes JPG and fills in the
            // pixels.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
            int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            Resize(w, h);
            m_IsPlaceholder = false;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool enableRandomWrite { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        bool created;

        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() { return created; }
        public void DiscardContents() { }

        /// <summary>
        /// GetTemporary here always makes a new texture and ReleaseTemporary only marks it
        /// released; Unity pools and reuses temporary textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds
        {
            // Here bounds is centred on zero whatever the pivot; Unity shifts the centre by the
            // pivot, so only a centred pivot matches.
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        // pivot is relative to the rect (0..1); the rect must lie inside the texture unless the texture is a
        // placeholder for missing art (whose real size is unknown).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (!texture.m_IsPlaceholder && (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height))
                throw new ArgumentException(string.Format("Could not create sprite ({0}, {1}, {2}, {3}) from a {4}x{5} texture.",
                    rect.x, rect.y, rect.width, rect.height, texture.width, texture.height));
            var s = new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
            s.name = texture.name;
            return s;
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int vertexCount { get { return vertices.Length; } }
        /// <summary>
        /// Here subMeshCount is fixed at 1; Unity counts the submeshes set on the mesh.
        /// </summary>
        public int subMeshCount { get { return 1; } }
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0];
            triangles = new int[0]; boneWeights = new BoneWeight[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// Here RecalculateNormals fills zero vectors; Unity computes the normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }

        // Appends the meshes' vertices (moved by each instance's matrix), uvs, bone weights and triangles.
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        /// <summary>
        /// Here mergeSubMeshes and each subMeshIndex are ignored, and the sources' normals and
        /// colours are not combined; Unity merges those too.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var weights = new List<BoneWeight>(); var tris = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                foreach (Vector3 v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                uvs.AddRange(ci.mesh.uv);
                weights.AddRange(ci.mesh.boneWeights);
                foreach (int t in ci.mesh.triangles) tris.Add(t + offset);
            }
            vertices = verts.ToArray(); uv = uvs.ToArray(); boneWeights = weights.ToArray(); triangles = tris.ToArray();
            RecalculateBounds();
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
        public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }
        public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }

        public bool Contains(Vector3 point)
        {
            Vector3 a = min, b = max;
            return point.x >= a.x && point.y >= a.y && point.z >= a.z && point.x <= b.x && point.y <= b.y && point.z <= b.z;
        }

        public bool Intersects(Bounds bounds)
        {
            return min.x <= bounds.max.x && max.x >= bounds.min.x && min.y <= bounds.max.y && max.y >= bounds.min.y
                && min.z <= bounds.max.z && max.z >= bounds.min.z;
        }

        public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

        // Slab test.
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            Vector3 a = min, b = max, o = ray.origin, d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9)
                {
                    if (o[i] < a[i] || o[i] > b[i]) return false;
                    continue;
                }
                double t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            distance = (float)Math.Max(0, tmin);
            return true;
        }

        public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents); }
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction); }
    }
}
