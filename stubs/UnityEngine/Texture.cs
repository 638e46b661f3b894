// Stand-in for UnityEngine.Texture, Texture2D, Sprite and TextAsset, written for this project's
// host; not Unity's code. Pixels are RGBA bytes with row 0 at the bottom, as Unity counts them.
using System;
using System.Text;

namespace UnityEngine {
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public class Texture : Object {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture {
        byte[] pixels;
        int version, appliedVersion;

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

        // True while SetPixel changes wait for Apply (the GPU copy is stale).
        public bool hasPendingChanges { get { return version != appliedVersion; } }

        int Wrap(int v, int size) {
            switch (wrapMode) {
                case TextureWrapMode.Clamp:
                    return v < 0 ? 0 : v >= size ? size - 1 : v;
                case TextureWrapMode.Mirror: {
                    int p = ((v % (2 * size)) + 2 * size) % (2 * size);
                    return p < size ? p : 2 * size - 1 - p;
                }
                case TextureWrapMode.MirrorOnce: {
                    int m = v < 0 ? -v - 1 : v;
                    return m >= size ? size - 1 : m;
                }
                default:
                    return ((v % size) + size) % size;
            }
        }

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
            version++;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
        // A block, row by row from the bottom.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel32(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors) {
            if (colors == null || colors.Length != width * height) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    SetPixel(i, j, colors[j * width + i]);
        }

        // Uploads the pixel changes; here the CPU copy is the only copy, so this marks them applied.
        public void Apply() { appliedVersion = version; }
        public void Apply(bool updateMipmaps) { Apply(); }
    }

    public class Sprite : Object {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_PivotNormalized;
        float m_PixelsPerUnit = 100f;

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get { return new Vector2(m_PivotNormalized.x * m_Rect.width, m_PivotNormalized.y * m_Rect.height); } }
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
            s.m_PivotNormalized = pivot;
            s.m_PixelsPerUnit = pixelsPerUnit;
            s.name = "";
            return s;
        }
    }

    public class TextAsset : Object {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); name = ""; }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; name = ""; }

        public string text {
            get {
                // Drops a UTF-8 byte order mark as Unity does.
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public override string ToString() { return text; }
    }
}
