// Stand-in for Unity's rendering types: textures, render targets, Graphics/GL, sprites, camera, animator, particles, mesh, immediate-mode GUI.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    // Pixels are stored row by row from the bottom row up (Unity's y axis), index x + y * width.
    public class Texture : Object
    {
        internal int w, h;
        internal Color[] pixels = new Color[0];
        public FilterMode filterMode = FilterMode.Bilinear;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }

        internal void Allocate(int width, int height, Color fill)
        {
            w = width; h = height;
            pixels = new Color[width * height];
            Array.Fill(pixels, fill);
        }
        // Coordinates out of range repeat (the default wrap mode).
        internal int Index(int x, int y) { return ((y % h + h) % h) * w + ((x % w + w) % w); }
    }

    public class Texture2D : Texture
    {
        TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height, Color.clear);
        }

        Color Stored(Color c) { if (format == TextureFormat.RGB24) c.a = 1f; return c; }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = Stored(color); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public Color32[] GetPixels32()
        {
            var result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < colors.Length; i++) pixels[i] = Stored(colors[i]);
        }

        // The pixel buffer is what gets drawn, so there is nothing to upload.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            Allocate(width, height, Color.clear);
            return true;
        }

        // Copies the source rect of the active render target (the screen when none) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Texture src = Graphics.ActiveTarget;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int x = sx + i, y = sy + j, dx = destX + i, dy = destY + j;
                    if (x < 0 || y < 0 || x >= src.w || y >= src.h || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
                    pixels[dx + dy * w] = Stored(src.pixels[x + y * src.w]);
                }
        }

        // Decodes PNG or JPEG; the image's top row becomes the highest y.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            format = TextureFormat.RGBA32;
            Allocate(image.Width, image.Height, Color.clear);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    pixels[x + y * w] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.depth = depth;
            Allocate(width, height, Color.clear);
        }
    }

    public class Graphics
    {
        static RenderTexture screenBuffer;

        // Host-facing: the screen's frame buffer (opaque black, nothing draws the scene into it), sized to Screen.
        public static RenderTexture ScreenBuffer
        {
            get
            {
                if ((object)screenBuffer == null || screenBuffer.w != Screen.width || screenBuffer.h != Screen.height)
                {
                    screenBuffer = new RenderTexture(Screen.width, Screen.height, 24);
                    Array.Fill(screenBuffer.pixels, Color.black);
                }
                return screenBuffer;
            }
        }

        internal static Texture ActiveTarget { get { return RenderTexture.active != null ? RenderTexture.active : ScreenBuffer; } }

        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }

        // Draws the texture into screenRect (in GL's pixel matrix; the texture's top at the rect's yMin), replacing the pixels.
        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            Texture dst = ActiveTarget;
            if (texture.w == 0 || texture.h == 0) return;
            float l = 0, r = dst.w, b = 0, t = dst.h;
            if (GL.matrixSet) { l = GL.left; r = GL.right; b = GL.bottom; t = GL.top; }
            for (int py = 0; py < dst.h; py++)
                for (int px = 0; px < dst.w; px++)
                {
                    float mx = l + (px + 0.5f) / dst.w * (r - l), my = b + (py + 0.5f) / dst.h * (t - b);
                    float u = (mx - screenRect.xMin) / screenRect.width, v = 1f - (my - screenRect.yMin) / screenRect.height;
                    if (u < 0 || u >= 1 || v <= 0 || v > 1) continue;
                    dst.pixels[px + py * dst.w] = Sample(texture, u, v);
                }
        }

        static Color Sample(Texture t, float u, float v)
        {
            Func<int, int, Color> at = (x, y) => t.pixels[Mathf.Clamp(x, 0, t.w - 1) + Mathf.Clamp(y, 0, t.h - 1) * t.w];
            if (t.filterMode == FilterMode.Point) return at((int)(u * t.w), (int)(v * t.h));
            float fx = u * t.w - 0.5f, fy = v * t.h - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float ax = fx - x0, ay = fy - y0;
            return Color.Lerp(Color.Lerp(at(x0, y0), at(x0 + 1, y0), ax), Color.Lerp(at(x0, y0 + 1), at(x0 + 1, y0 + 1), ax), ay);
        }
    }

    public class GL
    {
        // The pixel matrix maps (left..right, bottom..top) onto the target; until set, the target's own pixels.
        internal static float left, right, bottom, top;
        internal static bool matrixSet;

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
            GL.left = left; GL.right = right; GL.bottom = bottom; GL.top = top;
            matrixSet = true;
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            // Only the colour is cleared: with no depth buffer, clearDepth and depth are ignored,
            // while Unity clears depth too.
            if (clearColor) Array.Fill(Graphics.ActiveTarget.pixels, backgroundColor);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] string state;
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // Host-facing: the state last played.
        public string CurrentState { get { return state; } }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Only the name is kept. The layer and normalizedTime are ignored, nothing plays or
            // transitions, and the float and bool parameters below affect nothing, while in Unity
            // they can drive the controller's transitions.
            state = stateName;
        }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Only the emission rate is stored, and no particles are made or simulated, unlike Unity.
        /// </summary>
        MinMaxCurve rateOverTime = 10f;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor = Color.black; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUI
    {
        // Host-facing: the texts of the labels drawn this frame (the engine clears it before OnGUI).
        public static List<string> Labels = new List<string>();

        /// <summary>
        /// Records the text and draws nothing, ignoring position and style, whereas Unity draws the
        /// label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Labels.Add(text); }
    }
}
