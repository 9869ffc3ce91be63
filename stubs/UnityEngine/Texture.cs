// Stand-in of the Unity engine: textures holding real pixels, written to and read from PNG files.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, ARGB32, RGBA32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Pixel (0, 0) is the lower left one, as in the engine.
    public class Texture2D : Texture
    {
        Color[] pixels;
        TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The linear flag is dropped here, while Unity uses it to keep the texture's data in
        /// linear rather than sRGB colour space.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        /// <summary>
        /// Uses coordinates as given, so x past a row's end reads the next row and points outside
        /// the image throw. Unity instead clamps or repeats such coordinates by the texture's wrap
        /// mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        // A new size leaves the pixels blank.
        public void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        // The pixels are already where they are read from.
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (Bitmap bitmap = new Bitmap(width, height, format == TextureFormat.RGB24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb))
            using (MemoryStream stream = new MemoryStream())
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color c = GetPixel(x, y);
                        bitmap.SetPixel(x, height - 1 - y, System.Drawing.Color.FromArgb(Byte(c.a), Byte(c.r), Byte(c.g), Byte(c.b)));
                    }
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        // Takes the size and pixels of the image; false, and the texture kept, when the data is no image.
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
                {
                    width = bitmap.Width;
                    height = bitmap.Height;
                    pixels = new Color[width * height];
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                        {
                            System.Drawing.Color c = bitmap.GetPixel(x, height - 1 - y);
                            SetPixel(x, y, new Color(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f));
                        }
                }
                return true;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        static int Byte(float f) { return (int)(Mathf.Clamp01(f) * 255 + 0.5f); }
    }
}
