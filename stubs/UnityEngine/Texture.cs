// Stand-in for UnityEngine.Texture, Texture2D, Sprite and TextAsset, written for this project's
// host; not Unity's code. Pixels are RGBA bytes with row 0 at the bottom, as Unity counts them.
using System;
using System.Text;

namespace UnityEngine {
    public enum FilterMode { Point = 0, Bilinear = 1 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture {
        byte[] pixels;

        public Texture2D(int width, int height) {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture has out of range width / height");
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
            name = "";
        }

        // rgba: width*height*4 bytes, row 0 at the bottom.
        internal Texture2D(int width, int height, byte[] rgba) {
            this.width = width;
            this.height = height;
            pixels = rgba;
            name = "";
        }

        // A read outside the texture wraps around, as the default Repeat mode does.
        static int Wrap(int v, int size) { return ((v % size) + size) % size; }

        public Color GetPixel(int x, int y) { return GetPixel32(Wrap(x, width), Wrap(y, height)); }

        Color32 GetPixel32(int x, int y) {
            int i = (y * width + x) * 4;
            return new Color32(pixels[i], pixels[i + 1], pixels[i + 2], pixels[i + 3]);
        }

        public void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Color32 c = color;
            int i = (y * width + x) * 4;
            pixels[i] = c.r; pixels[i + 1] = c.g; pixels[i + 2] = c.b; pixels[i + 3] = c.a;
        }

        // Uploads the pixel changes; here the CPU copy is the only copy, so there is nothing to do.
        public void Apply() { }
    }

    public class Sprite : Object {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit = 100f;

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            if (texture == null) {
                Debug.LogError("Sprite.Create: the texture is null.");
                return null;
            }
            if (rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0
                || rect.x + rect.width > texture.width + 1e-3f || rect.y + rect.height > texture.height + 1e-3f) {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
                    + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = pivot;
            s.m_PixelsPerUnit = pixelsPerUnit;
            s.name = "";
            return s;
        }
    }

    public class TextAsset : Object {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; name = ""; }

        public string text {
            get {
                // Drops a UTF-8 byte order mark as Unity does.
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
    }
}
