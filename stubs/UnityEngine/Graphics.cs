/*
 * Stand-in for the Unity engine's graphics objects: Texture2D with real pixels (decoded and
 * encoded through StbImageSharp / StbImageWriteSharp), RenderTexture, Sprite, Material, Shader,
 * Font, Camera (orthographic screen/world mapping; Render draws nothing), Renderer,
 * SpriteRenderer. Nothing is drawn: the screen stays blank.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal Color32[] m_Pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        /// <summary>
        /// Each read builds a new 4x4 texture here, while Unity returns one shared built-in
        /// texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 0, 255), 16).ToArray()); return t; } }

        /// <summary>Decodes PNG or JPG bytes into this texture, resizing it.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            m_Width = img.Width;
            m_Height = img.Height;
            m_Pixels = new Color32[m_Width * m_Height];
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    int i = ((m_Height - 1 - y) * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            }
            return true;
        }

        private byte[] TopDownRgba()
        {
            var data = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    int i = ((m_Height - 1 - y) * m_Width + x) * 4;
                    data[i] = c.r;
                    data[i + 1] = c.g;
                    data[i + 2] = c.b;
                    data[i + 3] = c.a;
                }
            }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }

        /// <summary>Copies pixels from the active RenderTexture, or from the blank screen.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    m_Pixels[ty * m_Width + tx] = from != null ? from.PixelAt((int)source.x + x, (int)source.y + y) : new Color32(0, 0, 0, 255);
                }
            }
        }

        /// <summary>
        /// Apply and Compress do nothing here, since m_Pixels is read directly and format never
        /// changes, whereas Unity uploads the pixels to the GPU or compresses the texture.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public void Compress(bool highQuality) { }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
            // according to wrapMode.
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels.Length == 0 ? Color.clear : (Color)m_Pixels[y * m_Width + x];
        }

        /// <summary>
        /// Returns the nearest pixel with no filtering, unlike Unity, which blends neighbouring
        /// pixels; for example, u = 0.5 on a texture 4 pixels wide reads column 2.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return m_Pixels.Select(c => (Color)c).ToArray(); }
        public Color32[] GetPixels32() { return m_Pixels.ToArray(); }
        public void SetPixels(Color[] colors) { m_Pixels = colors.Select(c => (Color32)c).ToArray(); }
        public void SetPixels32(Color32[] colors) { m_Pixels = colors.ToArray(); }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        [NonSerialized] internal Color background = Color.clear;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }

        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        /// <summary>
        /// Each call allocates a new texture and ReleaseTemporary does nothing, where Unity reuses
        /// released textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }

        internal Color32 PixelAt(int x, int y) { return background; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3(rect.width / 2f - pivot.x, rect.height / 2f - pivot.y, 0f) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
                name = texture != null ? texture.name : ""
            };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, while Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.properties) properties[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public int renderQueue { get; set; }

        /// <summary>
        /// Here this is true only for properties that were set and for _Color and _MainTex,
        /// whatever the shader, while Unity asks the shader itself.
        /// </summary>
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex"; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return properties.TryGetValue(propertyName, out object v) && v is float f ? f : 0f; }
        public void SetInt(string propertyName, int value) { properties[propertyName] = (float)value; }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
        public Color GetColor(string propertyName) { return properties.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white; }
        public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return properties.TryGetValue(propertyName, out object v) ? v as Texture : null; }
        public void SetVector(string propertyName, Vector4 value) { properties[propertyName] = value; }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 0; } }
        /// <summary>
        /// Always 16 here, whatever the font, while Unity reports the font's own line height.
        /// </summary>
        public int lineHeight { get { return 16; } }
        public Material material { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                }
                return null;
            }
        }

        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        /// <summary>
        /// Setting aspect is ignored here, while Unity keeps the set ratio until ResetAspect is
        /// called.
        /// </summary>
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }

        private float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

        /// <summary>
        /// Always uses an orthographic mapping that ignores rotation, rect and the orthographic
        /// flag, unlike Unity, and adds p.z to the camera's z; for example, with orthographicSize 5
        /// on a screen 1000 pixels high, one pixel is 2 * 5 / 1000 = 0.01 units.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (w.y - c.y) / UnitsPerPixel + pixelHeight / 2f, w.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }
        public Vector3 WorldToViewportPoint(Vector3 w) { return ScreenToViewportPoint(WorldToScreenPoint(w)); }

        /// <summary>Nothing is drawn: the target is cleared to the background colour.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.background = backgroundColor;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public Material material;
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return material != null ? new[] { material } : new Material[0]; } set { material = value.FirstOrDefault(); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale;
                // The size takes scale but not rotation, unlike Unity's bounds, which enclose the
                // rotated sprite.
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), 0f));
            }
        }
    }
}
