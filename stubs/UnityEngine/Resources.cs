// Stand-in for UnityEngine.Resources, written for this project's host; not Unity's code.
// Assets are files under `Resources/` beside the program: TextAsset from .xml, Texture2D from .png,
// decoded with StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The folder assets come from.
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance) {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (loaded.TryGetValue(key, out cached) && cached != null) return cached;

            Object asset = null;
            if (systemTypeInstance == typeof(TextAsset)) {
                string file = FindFile(path, ".xml");
                if (file != null) asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (systemTypeInstance == typeof(Texture2D)) {
                string file = FindFile(path, ".png");
                if (file != null) asset = Decode(file);
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        static string FindFile(string path, string extension) {
            string file = Path.Combine(root, path + extension);
            return File.Exists(file) ? file : null;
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
