// Stand-in for the engine's rendering types: cameras, textures, render targets, shaders, materials,
// meshes and renderers. Nothing is drawn: a render target holds the colour it was last cleared to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum CubemapFace { Unknown = -1, PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreRender, onPostRender;

        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float nearClipPlane = 0.3f, farClipPlane = 1000f, fieldOfView = 60f, orthographicSize = 5f, depth;
        public bool orthographic, allowHDR = true, allowMSAA = true;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        private float? aspectOverride;
        private Matrix4x4? projectionOverride;
        private readonly List<KeyValuePair<CameraEvent, CommandBuffer>> commandBuffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();

        public int pixelWidth => (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width);
        public int pixelHeight => (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height);
        public float aspect { get => aspectOverride ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectOverride = value; }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionOverride.HasValue) return projectionOverride.Value;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float w = orthographicSize * aspect;
                return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
            set => projectionOverride = value;
        }

        // View space looks down -z, as the engine's cameras do; scale is not part of the view.
        private Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(view);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -view.z);
        }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) => commandBuffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer));
        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) => commandBuffers.RemoveAll(p => p.Key == evt && p.Value == buffer);

        /// <summary>Draws nothing; clears its target to the background colour as the clear flags say.</summary>
        public void Render()
        {
            onPreRender?.Invoke(this);
            // Unlike the engine, which draws the skybox under Skybox flags, this stub fills the
            // target with backgroundColor under both Skybox and SolidColor. Depth and Nothing
            // leave the target's colour as it was.
            if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                targetTexture.content = backgroundColor;
            onPostRender?.Invoke(this);
        }
    }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;
        public TextureDimension dimension = TextureDimension.Tex2D;
    }

    public class Texture2D : Texture
    {
        private byte[] data;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Resize(width, height);
        }

        private void Resize(int width, int height) { w = width; h = height; data = new byte[width * height * 4]; }

        public override int width { get => w; set => throw new NotSupportedException("Texture2D width is read-only"); }
        public override int height { get => h; set => throw new NotSupportedException("Texture2D height is read-only"); }

        protected internal override Object CloneObject() { var t = (Texture2D)base.CloneObject(); t.data = (byte[])data.Clone(); return t; }

        public Color32 GetPixel32(int x, int y)
        {
            x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1);
            int i = (y * w + x) * 4;
            return new Color32(data[i], data[i + 1], data[i + 2], data[i + 3]);
        }

        public void SetPixel32(int x, int y, Color32 c)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            int i = (y * w + x) * 4;
            data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
        }

        public void SetPixel(int x, int y, Color color) => SetPixel32(x, y, color);

        public Color[] GetPixels()
        {
            var result = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) result[y * w + x] = GetPixel32(x, y);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be width * height");
            for (int i = 0; i < colors.Length; i++) SetPixel32(i % w, i / w, colors[i]);
        }

        /// <summary>Copies a region of the active render target (its clear colour) into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Color32 c = RenderTexture.active != null ? RenderTexture.active.content : new Color32(0, 0, 0, 255);
            // The source rectangle's x and y are ignored, and so is recalculateMipMaps. Only the
            // width and height limit the copied area, and every copied pixel gets the one clear
            // colour. The engine reads the pixels that were actually rendered at that position.
            int rw = Math.Min((int)source.width, w - destX), rh = Math.Min((int)source.height, h - destY);
            if (rw <= 0 || rh <= 0) return;
            var row = new byte[rw * 4];
            for (int i = 0; i < rw; i++) { row[i * 4] = c.r; row[i * 4 + 1] = c.g; row[i * 4 + 2] = c.b; row[i * 4 + 3] = c.a; }
            for (int y = destY; y < destY + rh; y++) Buffer.BlockCopy(row, 0, data, (y * w + destX) * 4, row.Length);
        }

        /// <summary>
        /// This is empty because the pixels live only in the byte array, which the other methods
        /// read and write directly. In the engine, Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>The pixels as RGBA32, bottom row first: width * height * 4 bytes.</summary>
        public byte[] GetRawTextureData() => (byte[])data.Clone();

        /// <summary>Reads the size of PNG or JPEG data; pixels are not decoded. False for data that is no such image.</summary>
        public bool LoadImage(byte[] bytes, bool markNonReadable = false)
        {
            // Resize allocates a fresh zeroed array, so after a successful load every pixel reads
            // as transparent black. The engine decodes the image into the texture's pixels
            // instead.
            if (!TryReadImageSize(bytes, out int width, out int height)) return false;
            Resize(width, height);
            format = TextureFormat.RGBA32;
            return true;
        }

        internal static bool TryReadImageSize(byte[] b, out int width, out int height)
        {
            width = height = 0;
            if (b == null || b.Length < 24) return false;
            int BE16(int i) => (b[i] << 8) | b[i + 1];
            if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                width = (BE16(16) << 16) | BE16(18);
                height = (BE16(20) << 16) | BE16(22);
                return width > 0 && height > 0;
            }
            if (b[0] != 0xFF || b[1] != 0xD8) return false;
            for (int i = 2; i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) return false;
                int marker = b[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BE16(i + 5); width = BE16(i + 7);
                    return width > 0 && height > 0;
                }
                i += 2 + BE16(i + 2);
            }
            return false;
        }
    }

    public class Cubemap : Texture
    {
        private readonly Dictionary<CubemapFace, Color[]> faces = new Dictionary<CubemapFace, Color[]>();
        public TextureFormat format { get; }
        public Cubemap(int width, TextureFormat format, bool mipChain) { w = h = width; this.format = format; dimension = TextureDimension.Cube; }
        public void SetPixels(Color[] colors, CubemapFace face, int miplevel = 0) => faces[face] = (Color[])colors.Clone();
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public struct RenderTextureDescriptor
    {
        public int width, height, depthBufferBits, volumeDepth, msaaSamples;
        public RenderTextureFormat colorFormat;
        public TextureDimension dimension;
        public bool useMipMap, autoGenerateMips, enableRandomWrite;

        public RenderTextureDescriptor(int width, int height) : this(width, height, RenderTextureFormat.Default, 0) { }
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits) : this()
        {
            this.width = width; this.height = height; this.colorFormat = colorFormat; this.depthBufferBits = depthBufferBits;
            volumeDepth = 1; msaaSamples = 1; dimension = TextureDimension.Tex2D; autoGenerateMips = true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        /// <summary>What the target holds: the colour it was last cleared to.</summary>
        internal Color32 content;

        public int depth, antiAliasing = 1, volumeDepth = 1;
        public RenderTextureFormat format;
        public bool autoGenerateMips = true, enableRandomWrite, isPowerOfTwo, useMipMap;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width; h = height; this.depth = depth; this.format = format;
        }
        public RenderTexture(RenderTextureDescriptor desc) : this(desc.width, desc.height, desc.depthBufferBits, desc.colorFormat)
        {
            antiAliasing = desc.msaaSamples; volumeDepth = desc.volumeDepth; dimension = desc.dimension;
            useMipMap = desc.useMipMap; autoGenerateMips = desc.autoGenerateMips; enableRandomWrite = desc.enableRandomWrite;
        }

        public RenderTextureDescriptor descriptor => new RenderTextureDescriptor(w, h, format, depth)
        {
            msaaSamples = antiAliasing, volumeDepth = volumeDepth, dimension = dimension,
            useMipMap = useMipMap, autoGenerateMips = autoGenerateMips, enableRandomWrite = enableRandomWrite
        };
    }

    public static class GL
    {
        /// <summary>Clears the active render target; only the colour is kept.</summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            if (clearColor && RenderTexture.active != null) RenderTexture.active.content = backgroundColor;
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Unlike the engine, this runs no commands, which fits CommandBuffer here, as it records
        /// nothing.
        /// </summary>
        public static void ExecuteCommandBuffer(CommandBuffer buffer) { }
    }

    public static class DynamicGI
    {
        /// <summary>
        /// This does nothing, whereas the engine recomputes the environment lighting from the
        /// current render settings.
        /// </summary>
        public static void UpdateEnvironment() { }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1f;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>Pivot in pixels from the rect's corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
        {
            if (texture == null) return null;
            return new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        /// <summary>
        /// This is a fixed value for every shader. In the engine, the queue comes from the shader's
        /// own source, so transparent or overlay shaders report other numbers.
        /// </summary>
        public int renderQueue => 2000;
        public int maximumLOD = -1;

        /// <summary>A placeholder shader carrying the name; the same object for the same name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Every non-null name gets a placeholder shader here. The engine's Shader.Find gives
            // null when no shader by that name is available, so a lookup that fails in the engine
            // will not fail here.
            if (!shaders.TryGetValue(name, out var shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, string> tags = new Dictionary<string, string>();
        private HashSet<string> keywords = new HashSet<string>();
        private int queue = -1;

        public Shader shader;
        public bool enableInstancing;
        public MaterialGlobalIlluminationFlags globalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name; shader = source.shader; queue = source.queue;
            enableInstancing = source.enableInstancing; globalIlluminationFlags = source.globalIlluminationFlags;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors); textures = new Dictionary<string, Texture>(source.textures);
            tags = new Dictionary<string, string>(source.tags); keywords = new HashSet<string>(source.keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public int renderQueue { get => queue >= 0 ? queue : (shader != null ? shader.renderQueue : 2000); set => queue = value; }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : default;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetInt(string name, int value) => floats[name] = value;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        public void SetTextureOffset(string name, Vector2 offset) { var st = GetST(name); SetVector(name + "_ST", new Vector4(st.x, st.y, offset.x, offset.y)); }
        public void SetTextureScale(string name, Vector2 scale) { var st = GetST(name); SetVector(name + "_ST", new Vector4(scale.x, scale.y, st.z, st.w)); }
        private Vector4 GetST(string name) => vectors.TryGetValue(name + "_ST", out var v) ? v : new Vector4(1, 1, 0, 0);

        /// <summary>The placeholder shader lists no properties: a property exists once a value was stored under it
        /// (the main colour and texture, which every material exposes, always exist).</summary>
        public bool HasProperty(string name) => name == "_Color" || name == "_MainTex" ||
            colors.ContainsKey(name) || floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetOverrideTag(string tag, string value) => tags[tag] = value;
        protected internal override Object CloneObject() => new Material(this);
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        internal MaterialPropertyBlock Copy() { var b = new MaterialPropertyBlock(); foreach (var p in values) b.values[p.Key] = p.Value; return b; }
    }

    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private int[] tris = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public IndexFormat indexFormat;

        public Mesh() { name = ""; }

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public int[] triangles { get => (int[])tris.Clone(); set { tris = (int[])(value ?? new int[0]).Clone(); RecalculateBounds(); } }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Joins the meshes into this one, each moved by its matrix.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            // Only positions and triangles are joined. Clear then leaves uv, normals and colours
            // empty, and mergeSubMeshes is ignored. The engine carries the other vertex data
            // across as well.
            var vs = new List<Vector3>(); var ts = new List<int>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int offset = vs.Count;
                vs.AddRange(c.mesh.verts.Select(v => useMatrices ? c.transform.MultiplyPoint3x4(v) : v));
                ts.AddRange(c.mesh.tris.Select(i => i + offset));
            }
            Clear();
            verts = vs.ToArray(); tris = ts.ToArray();
            RecalculateBounds();
        }

        public void Clear() { verts = new Vector3[0]; tris = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; bounds = default; }

        protected internal override Object CloneObject() => Copy();
        /// <summary>
        /// bindposes and indexFormat are not copied, so the copy keeps the empty defaults. The
        /// engine's mesh copy keeps both.
        /// </summary>
        internal Mesh Copy() => new Mesh
        {
            name = name + " Instance", verts = (Vector3[])verts.Clone(), tris = (int[])tris.Clone(),
            uv = (Vector2[])uv.Clone(), normals = (Vector3[])normals.Clone(), colors = (Color[])colors.Clone(), bounds = bounds
        };
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        [NonSerialized] private Mesh instance;
        public Mesh sharedMesh;
        /// <summary>The filter's own copy of the shared mesh, made on first use, as the engine does.</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) return null;
                if (instance != sharedMesh) sharedMesh = instance = sharedMesh.Copy();
                return instance;
            }
            set => sharedMesh = instance = value;
        }
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        // Not copied by Instantiate: a clone owns none of the materials it starts with.
        [NonSerialized] private HashSet<Material> owned = new HashSet<Material>();
        [NonSerialized] private MaterialPropertyBlock propertyBlock;

        public bool enabled = true;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])(value ?? new Material[0]).Clone(); }

        /// <summary>The renderer's own copy of its first material, made on first use (a default one when it has none).</summary>
        public Material material
        {
            get
            {
                if (shared.Length == 0 || shared[0] == null) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                return Own(0);
            }
            set { sharedMaterial = value; if (value != null) owned.Add(value); }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return sharedMaterials; }
            set { sharedMaterials = value; foreach (var m in shared) if (m != null) owned.Add(m); }
        }

        private Material Own(int i)
        {
            var m = shared[i];
            if (m != null && !owned.Contains(m)) { shared[i] = m = new Material(m) { name = m.name + " (Instance)" }; owned.Add(m); }
            return m;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = properties?.Copy();

        /// <summary>The bounds in object space of what this renderer draws.</summary>
        protected virtual Bounds LocalDrawBounds()
        {
            var mesh = GetComponent<MeshFilter>()?.sharedMesh;
            return mesh != null ? mesh.bounds : default;
        }

        protected virtual bool DrawsInWorldSpace => false;

        /// <summary>World-space box around the drawn mesh, through the transform.</summary>
        public Bounds bounds
        {
            get
            {
                var local = LocalDrawBounds();
                return DrawsInWorldSpace ? local : BoundsUtil.ToWorld(transform, local);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public SkinQuality quality;
        public bool updateWhenOffscreen, skinnedMotionVectors = true;
        private Bounds? local;
        public Bounds localBounds { get => local ?? (sharedMesh != null ? sharedMesh.bounds : default); set => local = value; }
        protected override Bounds LocalDrawBounds() => localBounds;

        /// <summary>Without skinning, the baked mesh is the shared mesh as it stands.</summary>
        public void BakeMesh(Mesh mesh, bool useScale = false)
        {
            // useScale has no effect here, and no bone pose is applied. The engine bakes the mesh
            // as deformed by the bones' current transforms.
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles;
            mesh.uv = sharedMesh.uv; mesh.normals = sharedMesh.normals; mesh.colors = sharedMesh.colors;
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public AnimationCurve widthCurve = new AnimationCurve();
        public Color startColor = Color.white, endColor = Color.white;
        public int numCornerVertices, numCapVertices;

        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < Math.Min(positions.Length, points.Length); i++) points[i] = positions[i]; }

        protected override bool DrawsInWorldSpace => useWorldSpace;
        protected override Bounds LocalDrawBounds()
        {
            if (points.Length == 0) return default;
            var b = new Bounds(points[0], Vector3.zero);
            foreach (var p in points) b.Encapsulate(p);
            return b;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f, startWidth = 1f, endWidth = 1f;
        public Gradient colorGradient = new Gradient();
        /// <summary>Removes the points the trail has laid down; it lays none here.</summary>
        public void Clear() { }
        protected override bool DrawsInWorldSpace => true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteDrawMode drawMode;
        protected override Bounds LocalDrawBounds() => sprite != null ? sprite.bounds : default;
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f, bounceIntensity = 1f, shadowStrength = 1f, shadowBias = 0.05f, shadowNormalBias = 0.4f, shadowNearPlane = 0.2f;
        public LightRenderMode renderMode;
        public int cullingMask = -1;
        public LightShadows shadows;
        public LightShadowResolution shadowResolution = LightShadowResolution.FromQualitySettings;
    }

    /// <summary>Marks a camera as drawing lens flares; nothing to keep.</summary>
    public class FlareLayer : Behaviour { }

    public class ReflectionProbe : Behaviour
    {
        public int cullingMask = -1;
        public Vector3 size = new Vector3(10, 10, 10);
        public ReflectionProbeMode mode;
        public ReflectionProbeRefreshMode refreshMode;
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum ReflectionProbeMode { Baked = 0, Realtime = 1, Custom = 2 }
    public enum ReflectionProbeRefreshMode { OnAwake = 0, EveryFrame = 1, ViaScripting = 2 }
    public enum LightShadowResolution { FromQualitySettings = -1, Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
    public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }
    public enum CameraEvent { BeforeDepthTexture = 0, AfterDepthTexture = 1, BeforeForwardOpaque = 8, AfterForwardOpaque = 9, BeforeSkybox = 12, AfterSkybox = 13, BeforeForwardAlpha = 18, AfterForwardAlpha = 19, BeforeImageEffects = 20, AfterImageEffects = 21, AfterEverything = 22 }

    /// <summary>Names a render target: a texture or a temporary target's id.</summary>
    public struct RenderTargetIdentifier
    {
        public readonly int id;
        public readonly Texture texture;
        public RenderTargetIdentifier(int id) { this.id = id; texture = null; }
        public RenderTargetIdentifier(Texture texture) { id = 0; this.texture = texture; }
        public static implicit operator RenderTargetIdentifier(int id) => new RenderTargetIdentifier(id);
        public static implicit operator RenderTargetIdentifier(Texture texture) => new RenderTargetIdentifier(texture);
    }

    /// <summary>A list of drawing commands; nothing is drawn, so it keeps none.</summary>
    public class CommandBuffer : IDisposable
    {
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex = 0, int shaderPass = -1, MaterialPropertyBlock properties = null) { }
        public void GetTemporaryRT(int nameID, RenderTextureDescriptor desc) { }
        public void ReleaseTemporaryRT(int nameID) { }
        public void SetRenderTarget(RenderTargetIdentifier rt) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
        public void Dispose() { }
    }
}
