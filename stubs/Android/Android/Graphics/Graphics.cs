// Stand-in for Android.Graphics (Mono.Android): colours, bitmaps that keep their pixels, typefaces.
using System;
using System.Globalization;

namespace Android.Graphics
{
    /// <summary>
    /// Colours are plain ARGB ints, while bitmaps, drawables and canvases keep their data but draw
    /// nothing.
    /// </summary>
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b, int a = 255) { argb = (a << 24) | (r << 16) | (g << 8) | b; }
        public int ToArgb() => argb;
        public static implicit operator int(Color c) => c.argb;
        public override bool Equals(object o) => o is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8");

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color Transparent => new Color(0);
        public static Color Brown => new Color(unchecked((int)0xFFA52A2A));
        public static Color DarkRed => new Color(unchecked((int)0xFF8B0000));
        public static Color ForestGreen => new Color(unchecked((int)0xFF228B22));
        public static Color IndianRed => new Color(unchecked((int)0xFFCD5C5C));

        /// <summary>
        /// The three-digit "#RGB" form is accepted and doubled, so "#f80" gives 0xFFFF8800, and
        /// colour names such as "red" make uint.Parse throw, unlike Android, which accepts names
        /// and rejects three digits.
        /// </summary>
        public static Color ParseColor(string s)
        {
            var h = s.TrimStart('#');
            if (h.Length == 3) h = string.Concat(h[0], h[0], h[1], h[1], h[2], h[2]);
            var v = uint.Parse(h, NumberStyles.HexNumber);
            return new Color(unchecked((int)(h.Length <= 6 ? v | 0xFF000000 : v)));
        }
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int[] Pixels { get; private set; }
        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
        }
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height, Pixels = new int[width * height] };
        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int r = 0; r < height; r++)
                for (int c = 0; c < width; c++)
                    Pixels[(y + r) * Width + x + c] = pixels[offset + r * stride + c];
        }
        public enum CompressFormat { Jpeg }
        /// <summary>Writes the pixels (as raw ARGB ints) so that a file exists where the app expects one.</summary>
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            foreach (var p in Pixels) stream.Write(BitConverter.GetBytes(p));
            return true;
        }
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1 }

    public class Typeface : Java.Lang.Object
    {
        public TypefaceStyle Style { get; private set; }
        public static readonly Typeface Default = new Typeface();
        /// <summary>
        /// The family argument is ignored; only the style is kept.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { Style = style };
    }
}

namespace Android.Graphics.Fonts
{
    public class FontFamily : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable remembers the resource (or colour) it stands for; nothing is drawn.</summary>
    public class Drawable : Java.Lang.Object
    {
        public Drawable() { }
        public Drawable(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
        public void SetBounds(int left, int top, int right, int bottom) { }
        public void Draw(Canvas canvas) { }
        public override string ToString() => Android.App.Device.ResourceName(ResourceId).name ?? "drawable";
    }
}

namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object { public Canvas(Bitmap b) { Bitmap = b; } public Bitmap Bitmap { get; } }

    /// <summary>Decoding gives a small blank bitmap (images are not rendered).</summary>
    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
        public static Bitmap DecodeFile(string path) => System.IO.File.Exists(path) ? Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888) : null;
    }
}

namespace Android.Graphics.Drawables
{
    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }
        public float CornerRadius { get; private set; }
        public void SetColor(Color c) => Color = c;
        public void SetCornerRadius(float r) => CornerRadius = r;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Android.Graphics.Color color) { DefaultColor = color.ToArgb(); }
        public int DefaultColor { get; }
    }
}
