// Part of the AutoCAD stand-in: entity colours (by layer, by block, colour index or true colour).
using System;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 0xC0,
        ByBlock = 0xC1,
        ByColor = 0xC2,
        ByAci = 0xC3
    }

    /// <summary>An immutable colour. ColorIndex is 256 for by layer, 0 for by block, 1..255 for an
    /// index colour and the nearest index for a true colour.</summary>
    public sealed class Color
    {
        ColorMethod method;
        short index;
        byte r, g, b;

        Color() { }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            var c = new Color { method = colorMethod, index = colorIndex };
            if (colorMethod == ColorMethod.ByLayer) c.index = 256;
            else if (colorMethod == ColorMethod.ByBlock) c.index = 0;
            else if (colorMethod == ColorMethod.ByAci && (colorIndex < 0 || colorIndex > 256))
                throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidInput");
            else if (colorMethod == ColorMethod.ByAci && colorIndex == 256) c.method = ColorMethod.ByLayer;
            else if (colorMethod == ColorMethod.ByAci && colorIndex == 0) c.method = ColorMethod.ByBlock;
            System.Drawing.Color v = Aci(c.index);
            c.r = v.R; c.g = v.G; c.b = v.B;
            return c;
        }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            return new Color { method = ColorMethod.ByColor, r = red, g = green, b = blue, index = Nearest(red, green, blue) };
        }

        public static Color FromColor(System.Drawing.Color color) { return FromRgb(color.R, color.G, color.B); }

        public short ColorIndex { get { return index; } }
        public bool IsByLayer { get { return method == ColorMethod.ByLayer; } }
        public bool IsByBlock { get { return method == ColorMethod.ByBlock; } }
        public bool IsByAci { get { return method == ColorMethod.ByAci; } }
        public byte Red { get { return r; } }
        public byte Green { get { return g; } }
        public byte Blue { get { return b; } }
        public System.Drawing.Color ColorValue { get { return System.Drawing.Color.FromArgb(r, g, b); } }

        public override bool Equals(object o)
        {
            var c = o as Color;
            return c != null && c.method == method && c.index == index && c.r == r && c.g == g && c.b == b;
        }
        public override int GetHashCode() { return ((int)method << 24) ^ (r << 16) ^ (g << 8) ^ b ^ (index << 4); }

        public override string ToString()
        {
            if (IsByLayer) return "BYLAYER";
            if (IsByBlock) return "BYBLOCK";
            if (IsByAci) return index.ToString();
            return r + "," + g + "," + b;
        }

        /// <summary>The index palette: 1-9 the basic colours, 10-249 hue rings, 250-255 greys.</summary>
        static System.Drawing.Color Aci(int i)
        {
            switch (i)
            {
                case 1: return System.Drawing.Color.FromArgb(255, 0, 0);
                case 2: return System.Drawing.Color.FromArgb(255, 255, 0);
                case 3: return System.Drawing.Color.FromArgb(0, 255, 0);
                case 4: return System.Drawing.Color.FromArgb(0, 255, 255);
                case 5: return System.Drawing.Color.FromArgb(0, 0, 255);
                case 6: return System.Drawing.Color.FromArgb(255, 0, 255);
                case 8: return System.Drawing.Color.FromArgb(128, 128, 128);
                case 9: return System.Drawing.Color.FromArgb(192, 192, 192);
            }
            if (i >= 250 && i <= 255) { int v = 51 + (i - 250) * 41; return System.Drawing.Color.FromArgb(v, v, v); }
            if (i < 10 || i > 249) return System.Drawing.Color.FromArgb(255, 255, 255);
            // Hue rings are computed here from hue, shade and paleness rather than read from
            // AutoCAD's fixed palette table, so a colour component can differ slightly from
            // AutoCAD's value.
            double hue = (i / 10 - 1) * 15.0;
            int shade = (i % 10) / 2;                       // 0 brightest .. 4 darkest
            double value = new[] { 1.0, 0.65, 0.5, 0.3, 0.15 }[shade];
            double sat = (i % 2 == 0) ? 1.0 : 0.5;          // odd indices are the paler half
            return Hsv(hue, sat, value);
        }

        static System.Drawing.Color Hsv(double h, double s, double v)
        {
            double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - c;
            double r = 0, g = 0, b = 0;
            if (h < 60) { r = c; g = x; } else if (h < 120) { r = x; g = c; } else if (h < 180) { g = c; b = x; }
            else if (h < 240) { g = x; b = c; } else if (h < 300) { r = x; b = c; } else { r = c; b = x; }
            return System.Drawing.Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }

        static short Nearest(byte r, byte g, byte b)
        {
            short best = 7;
            int bestD = int.MaxValue;
            for (short i = 1; i < 256; i++)
            {
                System.Drawing.Color c = Aci(i);
                int d = (c.R - r) * (c.R - r) + (c.G - g) * (c.G - g) + (c.B - b) * (c.B - b);
                if (d < bestD) { bestD = d; best = i; }
            }
            return best;
        }
    }
}
