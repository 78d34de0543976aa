// Stand-in for Unity's drawing types (Camera, Renderer and its kinds, Material, Shader, Texture, Sprite, Font, Mesh,
// Light, RenderSettings, QualitySettings, Terrain, particle systems, post-processing): nothing is drawn. They keep the
// values set on them; drawing calls do nothing and queries answer from the plain camera geometry or "none".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();
        public Camera() { s_all.Add(this); }

        /// <summary>The first enabled, live camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_all) if (c != null && c.m_gameObject != null && !c.m_gameObject.m_isAsset && c.enabled && c.m_gameObject.activeInHierarchy && c.m_gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera current => main;
        public static Camera[] allCameras => s_all.FindAll(c => c != null && c.m_gameObject != null && !c.m_gameObject.m_isAsset && c.enabled && c.m_gameObject.activeInHierarchy).ToArray();
        public static int allCamerasCount => allCameras.Length;

        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// The setter ignores its value, so pixelRect always follows rect and Screen; in Unity,
        /// setting pixelRect changes the camera's viewport.
        /// </summary>
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { } }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        /// <summary>
        /// The setter ignores its value, so aspect is always the pixel rect's width over height, or
        /// 1 when the height is 0. Unity keeps a set aspect until ResetAspect is called.
        /// </summary>
        public float aspect { get { Rect r = pixelRect; return r.height == 0 ? 1f : r.width / r.height; } set { } }
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool hdr { get; set; }
        public bool useOcclusionCulling { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        /// <summary>
        /// The matrix stays identity until set, and the point conversions below never read it.
        /// Unity derives the projection from fieldOfView, the clip planes and aspect, and uses a
        /// set matrix for its conversions.
        /// </summary>
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// This is the plain transform inverse. Unity's worldToCameraMatrix flips z, so the camera
        /// looks down negative z.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix => transform.worldToLocalMatrix;
        public Matrix4x4 cameraToWorldMatrix => transform.localToWorldMatrix;
        /// <summary>
        /// Always zero here; Unity reports how fast the camera moved between frames.
        /// </summary>
        public Vector3 velocity => Vector3.zero;
        public void Render() { }
        public void ResetAspect() { }
        public void ResetProjectionMatrix() { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }

        // Plain pinhole/orthographic geometry, enough for placing things; nothing is drawn.
        Vector3 ViewportToCamera(Vector3 v)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
            float w = h * aspect;
            return new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.TransformPoint(ViewportToCamera(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.InverseTransformPoint(position);
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * c.z;
            float w = h * aspect;
            if (h == 0f || w == 0f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(c.x / w * 0.5f + 0.5f, c.y / h * 0.5f + 0.5f, c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(p.x * r.width + r.x, p.y * r.height + r.y, p.z); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 b = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[] { };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false here; in Unity it is true while any camera can see the renderer.
        /// </summary>
        public bool isVisible => false;
        public Material material
        {
            get { if (m_materials.Length == 0) m_materials = new[] { new Material((Shader)null) }; return m_materials[0]; }
            set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
        }
        /// <summary>
        /// material and sharedMaterial are the same object here. In Unity, reading material gives
        /// this renderer its own copy, so changing that copy leaves other renderers that share the
        /// material unchanged.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
        /// <summary>
        /// The box has zero size and sits at the transform position. Unity gives the world-space
        /// box of the drawn mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool castShadows { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
        public bool useLightProbes { get; set; }
        public Rendering.LightProbeUsage lightProbeUsage { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public Transform probeAnchor { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public SkinQuality quality { get; set; }
        public Bounds localBounds { get; set; }
        public void BakeMesh(Mesh mesh) { }
        /// <summary>
        /// Always 0, because SetBlendShapeWeight keeps nothing. Unity returns the weight that was
        /// last set.
        /// </summary>
        public float GetBlendShapeWeight(int index) => 0f;
        public void SetBlendShapeWeight(int index, float value) { }
    }
    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; }
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; }
    }
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// mesh and sharedMesh are one object here. In Unity, reading mesh gives a per-object copy
        /// of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
        public float bounceIntensity { get; set; }
    }

    /// <summary>A material keeps the values set on it; nothing is drawn with it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = "Material"; }
        public Material(Material source) { if (source != null) { shader = source.shader; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; name = source.name; renderQueue = source.renderQueue; } }
        public Material(string contents) { name = "Material"; }
        internal override Object CloneAsset() => new Material(this);
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public string[] shaderKeywords { get; set; } = new string[0];
        public int passCount => 1;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        T Get<T>(string n, T def) => n != null && m_props.TryGetValue(n, out object v) && v is T t ? t : def;
        /// <summary>
        /// Always true here. Unity returns false when the shader has no property of that name.
        /// </summary>
        public bool HasProperty(string name) => true;
        public bool HasProperty(int nameID) => true;
        public void SetFloat(string name, float value) => m_props[name] = value;
        /// <summary>
        /// Ids are stored under "#" plus the number, apart from names. So SetFloat("_X", v)
        /// followed by GetFloat(Shader.PropertyToID("_X")) gives 0. In Unity both forms reach the
        /// same property.
        /// </summary>
        public void SetFloat(int nameID, float value) => m_props["#" + nameID] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int nameID) => Get("#" + nameID, 0f);
        public void SetInt(string name, int value) => m_props[name] = (float)value;
        public int GetInt(string name) => (int)Get(name, 0f);
        public void SetColor(string name, Color value) => m_props[name] = value;
        public void SetColor(int nameID, Color value) => m_props["#" + nameID] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int nameID) => Get("#" + nameID, Color.white);
        public void SetVector(string name, Vector4 value) => m_props[name] = value;
        public void SetVector(int nameID, Vector4 value) => m_props["#" + nameID] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => m_props[name] = value;
        public void SetTexture(int nameID, Texture value) => m_props["#" + nameID] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => Get<Texture>("#" + nameID, null);
        public void SetTextureOffset(string name, Vector2 value) => m_props[name + "_ST_o"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST_o", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_props[name + "_ST_s"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST_s", Vector2.one);
        public void SetMatrix(string name, Matrix4x4 value) => m_props[name] = value;
        public void SetFloatArray(string name, float[] values) => m_props[name] = values;
        public void SetColorArray(string name, Color[] values) => m_props[name] = values;
        public void SetVectorArray(string name, Vector4[] values) => m_props[name] = values;
        public void SetOverrideTag(string tag, string val) { }
        public string GetTag(string tag, bool searchFallbacks) => "";
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        /// <summary>
        /// Keywords are never recorded, so this is always false and shaderKeywords is not changed
        /// by EnableKeyword. Unity tracks the enabled keywords.
        /// </summary>
        public bool IsKeywordEnabled(string keyword) => false;
        public void SetPass(int pass) { }
        public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (var kv in mat.m_props) m_props[kv.Key] = kv.Value; }
        /// <summary>
        /// Does nothing. Unity blends colors and floats between the two materials.
        /// </summary>
        public void Lerp(Material start, Material end, float t) { }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any non-null name gives a shader, and the same name gives the same cached instance.
            // Unity's Find returns null for a shader it doesn't have.
            if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
        /// <summary>
        /// Two names can share a hash and so share an id here. Unity gives each property name its
        /// own id.
        /// </summary>
        public static int PropertyToID(string name) => name == null ? 0 : name.GetHashCode();
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
        public static void WarmupAllShaders() { }
        public static int globalMaximumLOD { get; set; }
        public int maximumLOD { get; set; }
        public bool isSupported => true;
        public int renderQueue => 2000;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    /// <summary>A texture holds its size and a plain pixel array; nothing is decoded or drawn.</summary>
    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public int mipmapCount => 1;
        /// <summary>
        /// Each call makes a new 4×4 texture whose pixels are all Color's default (0,0,0,0), as is
        /// blackTexture's. Unity returns shared textures that really are white or black.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);
        Color[] Pixels => m_pixels ?? (m_pixels = new Color[Math.Max(0, width * height)]);
        /// <summary>
        /// Outside the texture this always gives Color.clear. Unity clamps or repeats the
        /// coordinates as wrapMode says.
        /// </summary>
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? Pixels[y * width + x] : Color.clear;
        /// <summary>
        /// Nothing is blended here: the nearest lower pixel is read. For example, u = 1 gives x =
        /// width, which is outside, so the result is Color.clear. Unity interpolates and wraps.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        /// <summary>
        /// Returns blank pixels of the block's size, and the block SetPixels below ignores its
        /// colors. In Unity both read and write that region.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) => new Color[blockWidth * blockHeight];
        public Color32[] GetPixels32() { Color32[] r = new Color32[Pixels.Length]; for (int i = 0; i < r.Length; i++) r[i] = Pixels[i]; return r; }
        public void SetPixels(Color[] colors) { if (colors != null && colors.Length == Pixels.Length) m_pixels = (Color[])colors.Clone(); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { }
        public void SetPixels32(Color32[] colors) { if (colors != null && colors.Length == Pixels.Length) for (int i = 0; i < colors.Length; i++) m_pixels[i] = colors[i]; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { width = w; height = h; m_pixels = null; return true; }
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// Only checks that data is non-empty. Size and pixels stay as they were. Unity decodes the
        /// PNG or JPG and resizes the texture to fit it.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable) { return data != null && data.Length > 0; }
        public void LoadRawTextureData(byte[] data) { }
        public byte[] GetRawTextureData() => new byte[0];
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG() => new byte[0];
        public byte[] EncodeToJPG(int quality) => new byte[0];
        public void Compress(bool highQuality) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        public void DiscardContents() { }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// The box is always centred on the origin and ignores pivot. Unity offsets the sprite's
        /// bounds by its pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Vector2[] uv => new Vector2[0];
        public Vector2[] vertices => new Vector2[0];
        public ushort[] triangles => new ushort[0];
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        { Sprite s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s; }
        internal Sprite Named(string n) { name = n; return this; }
    }

    public struct CharacterInfo
    {
        public int index;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public int size;
        public FontStyle style;
        public Rect uv;
        public Rect vert;
        public float width;
        public bool flipped;
    }

    /// <summary>A font with no glyph data: every character is a fixed-size box.</summary>
    public sealed class Font : Object
    {
        public Font() { name = "Font"; }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic => true;
        public int ascent => 16;
        public int lineHeight => 20;
        public int fontSize => 16;
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public static event Action<Font> textureRebuilt;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "Font");
        public static string[] GetOSInstalledFontNames() => new string[0];
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, 16, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size <= 0 ? 16 : size;
            // Every character gets a box half as wide as it is tall, and the call always succeeds.
            // Unity returns false for a character not yet placed in the font texture.
            info = new CharacterInfo { index = ch, size = s, style = style, advance = s / 2, glyphWidth = s / 2, glyphHeight = s, minX = 0, maxX = s / 2, minY = 0, maxY = s, width = s / 2f };
            return true;
        }
        internal static void RaiseRebuilt(Font f) => textureRebuilt?.Invoke(f);
    }

    /// <summary>A mesh keeps the arrays set on it; nothing is drawn.</summary>
    public sealed class Mesh : Object
    {
        public Mesh() { name = "Mesh"; }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public bool isReadable => true;
        public void Clear() { Clear(true); }
        /// <summary>
        /// tangents, uv2, colors32 and bindposes are kept. Unity's Clear empties all vertex data
        /// and triangles.
        /// </summary>
        public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        /// <summary>
        /// Does nothing, so bounds stays as last set (default otherwise). Unity computes it from
        /// the vertices.
        /// </summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLogerReadable) { }
        public int[] GetTriangles(int submesh) => triangles;
        public void SetTriangles(int[] t, int submesh) { triangles = t; }
        public int[] GetIndices(int submesh) => triangles;
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        /// <summary>
        /// Only channel 0 is kept. Unity also accepts channels 1 and up, and channel 1 fills uv2.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetTriangles(List<int> t, int submesh) { triangles = t.ToArray(); }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = Color.gray;
        public static Color ambientSkyColor { get; set; } = Color.gray;
        public static Color ambientEquatorColor { get; set; } = Color.gray;
        public static Color ambientGroundColor { get; set; } = Color.gray;
        public static float ambientIntensity { get; set; } = 1f;
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static float haloStrength { get; set; }
        public static float flareStrength { get; set; }
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => s_level;
        public static void SetQualityLevel(int index) { s_level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
        /// <summary>
        /// The level is never clamped, so it can rise past the three names or be set to any number.
        /// Unity keeps it within its defined levels.
        /// </summary>
        public static void IncreaseLevel() { s_level++; }
        public static void DecreaseLevel() { if (s_level > 0) s_level--; }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static float shadowDistance { get; set; }
        public static int shadowCascades { get; set; }
        public static int pixelLightCount { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static BlendWeights blendWeights { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static int particleRaycastBudget { get; set; }
    }
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; }
        public int heightmapResolution { get; set; }
        public int heightmapWidth => heightmapResolution;
        public int heightmapHeight => heightmapResolution;
        public float GetHeight(int x, int y) => 0f;
        public float GetInterpolatedHeight(float x, float y) => 0f;
        public float[,] GetHeights(int xBase, int yBase, int width, int height) => new float[height, width];
        public void SetHeights(int xBase, int yBase, float[,] heights) { }
        public Vector3 GetInterpolatedNormal(float x, float y) => Vector3.up;
        public float wavingGrassStrength { get; set; }
        public float wavingGrassSpeed { get; set; }
        public float wavingGrassAmount { get; set; }
        public Color wavingGrassTint { get; set; }
    }
    /// <summary>A terrain of a scene's objects (flat: height 0 everywhere); activeTerrain is the first live, enabled one.</summary>
    public class Terrain : Behaviour
    {
        static readonly List<Terrain> s_all = new List<Terrain>();
        public Terrain() { s_all.Add(this); }
        public static Terrain activeTerrain { get { Terrain[] a = activeTerrains; return a.Length > 0 ? a[0] : null; } }
        public static Terrain[] activeTerrains => s_all.FindAll(t => t != null && t.m_gameObject != null && !t.m_gameObject.m_isAsset && t.enabled && t.m_gameObject.activeInHierarchy).ToArray();
        public TerrainData terrainData { get; set; } = new TerrainData();
        public float basemapDistance { get; set; }
        public float detailObjectDistance { get; set; }
        public float treeDistance { get; set; }
        public float heightmapPixelError { get; set; }
        public bool drawTreesAndFoliage { get; set; }
        public float detailObjectDensity { get; set; } = 1f;
        public bool collectDetailPatches { get; set; } = true;
        public float SampleHeight(Vector3 worldPosition) => 0f;
        public Vector3 GetPosition() => transform != null ? transform.position : Vector3.zero;
        public void Flush() { }
    }

    /// <summary>A particle system keeps its settings and play state; no particle exists.</summary>
    public class ParticleSystem : Component
    {
        bool m_playing, m_paused;
        public ParticleSystem() { main = new MainModule(this); emission = new EmissionModule(); }

        public MainModule main { get; }
        public EmissionModule emission { get; }
        /// <summary>
        /// Each read makes a new module, so values set on it are lost. In Unity a module reads and
        /// writes the particle system itself.
        /// </summary>
        public ShapeModule shape => new ShapeModule();
        public bool isPlaying => m_playing;
        public bool isStopped => !m_playing && !m_paused;
        public bool isPaused => m_paused;
        public bool isEmitting => m_playing;
        /// <summary>
        /// Follows the play state only. Unity stays alive while particles remain after Stop.
        /// </summary>
        public bool IsAlive() => m_playing;
        public bool IsAlive(bool withChildren) => m_playing;
        public int particleCount => 0;
        public float time { get; set; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public float duration { get { return main.duration; } }
        public bool loop { get { return main.loop; } set { main.loop = value; } }
        public float startDelay { get { return main.startDelay.constant; } set { main.startDelay = value; } }
        public float startLifetime { get { return main.startLifetime.constant; } set { main.startLifetime = value; } }
        public float startSpeed { get { return main.startSpeed.constant; } set { main.startSpeed = value; } }
        public float startSize { get { return main.startSize.constant; } set { main.startSize = value; } }
        public Color startColor { get { return main.startColor.color; } set { main.startColor = value; } }
        public float startRotation { get; set; }
        public float playbackSpeed { get { return main.simulationSpeed; } set { main.simulationSpeed = value; } }
        public float emissionRate { get; set; }
        public bool enableEmission { get { return emission.enabled; } set { emission.enabled = value; } }
        public int maxParticles { get { return main.maxParticles; } set { main.maxParticles = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public ParticleSystemScalingMode scalingMode { get; set; }
        public float gravityModifier { get; set; }

        IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren && gameObject != null ? (IEnumerable<ParticleSystem>)GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_playing = true; p.m_paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_playing = false; p.m_paused = false; } }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop(withChildren);
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_paused = p.m_playing; p.m_playing = false; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { constantMin = min; constantMax = max; constant = max; mode = ParticleSystemCurveMode.TwoConstants; }
            /// <summary>
            /// Always returns constant, whatever mode or curve is set. Unity evaluates the curve or
            /// range.
            /// </summary>
            public float Evaluate(float time) => constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { colorMin = min; colorMax = max; color = max; mode = ParticleSystemGradientMode.TwoColors; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
        public sealed class MainModule
        {
            readonly ParticleSystem m_owner;
            internal MainModule(ParticleSystem owner) { m_owner = owner; }
            public float duration { get; set; } = 5f;
            public bool loop { get; set; } = true;
            public bool prewarm { get; set; }
            public MinMaxCurve startDelay { get; set; }
            public MinMaxCurve startLifetime { get; set; } = 5f;
            public MinMaxCurve startSpeed { get; set; } = 5f;
            public MinMaxCurve startSize { get; set; } = 1f;
            public float startSizeMultiplier { get; set; } = 1f;
            public float startLifetimeMultiplier { get; set; } = 1f;
            public float startSpeedMultiplier { get; set; } = 1f;
            public float startDelayMultiplier { get; set; } = 1f;
            public MinMaxCurve startRotation { get; set; }
            public MinMaxGradient startColor { get; set; } = Color.white;
            public MinMaxCurve gravityModifier { get; set; }
            public float simulationSpeed { get; set; } = 1f;
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
            public ParticleSystemScalingMode scalingMode { get; set; }
            public bool playOnAwake { get; set; } = true;
            public int maxParticles { get; set; } = 1000;
            public bool useUnscaledTime { get; set; }
        }
        public sealed class EmissionModule
        {
            public bool enabled { get; set; } = true;
            public MinMaxCurve rateOverTime { get; set; } = 10f;
            public MinMaxCurve rateOverDistance { get; set; }
            public MinMaxCurve rate { get; set; }
            public int burstCount { get; set; }
        }
        public sealed class ShapeModule
        {
            public bool enabled { get; set; }
            public float radius { get; set; }
            public float angle { get; set; }
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys { get; set; } = new GradientAlphaKey[0];
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
        /// <summary>
        /// Always returns the first color key, or white with no keys, whatever the time. Unity
        /// interpolates between keys.
        /// </summary>
        public Color Evaluate(float time) => colorKeys.Length > 0 ? colorKeys[0].color : Color.white;
    }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, PlayStation3 = 3, Null = 4, Xbox360 = 6, OpenGLES2 = 8, OpenGLES3 = 11, PlayStationVita = 12, PlayStation4 = 13, XboxOne = 14, PlayStationMobile = 15, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, N3DS = 19, Vulkan = 21 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
}

namespace UnityEngine.PostProcessing
{
    /// <summary>Stand-in for the post-processing stack's behaviour: holds its profile; nothing is drawn.</summary>
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
    /// <summary>The effect settings the callers toggle; nothing is drawn.</summary>
    public class PostProcessingProfile : ScriptableObject
    {
        public PostProcessingModel antialiasing = new PostProcessingModel();
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel bloom = new PostProcessingModel();
        public PostProcessingModel colorGrading = new PostProcessingModel();
        public PostProcessingModel depthOfField = new PostProcessingModel();
        public PostProcessingModel motionBlur = new PostProcessingModel();
        public PostProcessingModel vignette = new PostProcessingModel();
        public PostProcessingModel chromaticAberration = new PostProcessingModel();
        public PostProcessingModel grain = new PostProcessingModel();
        public PostProcessingModel eyeAdaptation = new PostProcessingModel();
        public PostProcessingModel fog = new PostProcessingModel();
        public PostProcessingModel screenSpaceReflection = new PostProcessingModel();
        public PostProcessingModel userLut = new PostProcessingModel();
        public PostProcessingModel dithering = new PostProcessingModel();
    }
    [Serializable]
    public class PostProcessingModel
    {
        public bool enabled { get; set; }
    }
}
