// Stand-in for UnityEngine.Resources, written for this project's host; not Unity's code.
// Assets are files under `Resources/` beside the program: TextAsset from .xml/.txt/.json/.bytes,
// Texture2D (and a whole-texture Sprite) from .png/.jpg, decoded with StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine {
    public static class Resources {
        static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
        static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The folder assets come from; the host may point it elsewhere.
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance) {
            if (path == null) return null;
            if (systemTypeInstance == typeof(Object)) {
                return Load(path, typeof(TextAsset)) ?? Load(path, typeof(Texture2D));
            }
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (loaded.TryGetValue(key, out cached) && cached != null) return cached;

            Object asset = null;
            if (systemTypeInstance == typeof(TextAsset)) {
                string file = FindFile(path, TextExtensions);
                if (file != null) asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture)) {
                string file = FindFile(path, ImageExtensions);
                if (file != null) asset = Decode(file);
            }
            else if (systemTypeInstance == typeof(Sprite)) {
                Texture2D tex = (Texture2D)Load(path, typeof(Texture2D));
                if (tex != null) asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        static string FindFile(string path, string[] extensions) {
            foreach (string ext in extensions) {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        static Texture2D Decode(string file) {
            ImageResult image;
            using (FileStream stream = File.OpenRead(file)) {
                image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            }
            int w = image.Width, h = image.Height, row = w * 4;
            byte[] flipped = new byte[w * h * 4];
            // The file's first row is the top; Unity's row 0 is the bottom.
            for (int y = 0; y < h; y++) Buffer.BlockCopy(image.Data, (h - 1 - y) * row, flipped, y * row, row);
            return new Texture2D(w, h, flipped);
        }
    }
}
