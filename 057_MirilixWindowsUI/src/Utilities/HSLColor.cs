using System;

namespace Mirilix.Windows.UI.Utilities
{
    /// <summary>
    /// A colour as hue, saturation and luminosity on the 0 to 240 scale of the Windows colour
    /// dialog. Luminosity 120 is the pure colour, 0 is black and 240 is white. The alpha of the
    /// source colour is kept.
    /// </summary>
    internal class HSLColor
    {
        private const double Scale = 240.0;

        private readonly double _hue;
        private readonly double _saturation;
        private double _luminosity;
        private readonly byte _alpha;

        public HSLColor(System.Drawing.Color color)
        {
            _alpha = color.A;
            double r = color.R / 255.0;
            double g = color.G / 255.0;
            double b = color.B / 255.0;
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double luminosity = (max + min) / 2.0;
            double hue = 0.0;
            double saturation = 0.0;

            if (max != min)
            {
                double delta = max - min;
                saturation = luminosity <= 0.5 ? delta / (max + min) : delta / (2.0 - max - min);
                if (max == r)
                {
                    hue = (g - b) / delta + (g < b ? 6.0 : 0.0);
                }
                else if (max == g)
                {
                    hue = (b - r) / delta + 2.0;
                }
                else
                {
                    hue = (r - g) / delta + 4.0;
                }
                hue /= 6.0;
            }

            _hue = hue * Scale;
            _saturation = saturation * Scale;
            _luminosity = luminosity * Scale;
        }

        public double Luminosity
        {
            get { return _luminosity; }
            set { _luminosity = Clamp(value); }
        }

        public System.Windows.Media.Color ToMediaColor()
        {
            double h = _hue / Scale;
            double s = _saturation / Scale;
            double l = _luminosity / Scale;
            double r = l, g = l, b = l;

            if (s > 0.0)
            {
                double q = l < 0.5 ? l * (1.0 + s) : l + s - l * s;
                double p = 2.0 * l - q;
                r = HueToChannel(p, q, h + 1.0 / 3.0);
                g = HueToChannel(p, q, h);
                b = HueToChannel(p, q, h - 1.0 / 3.0);
            }

            return System.Windows.Media.Color.FromArgb(_alpha, ToByte(r), ToByte(g), ToByte(b));
        }

        private static double HueToChannel(double p, double q, double t)
        {
            if (t < 0.0)
            {
                t += 1.0;
            }
            if (t > 1.0)
            {
                t -= 1.0;
            }
            if (t < 1.0 / 6.0)
            {
                return p + (q - p) * 6.0 * t;
            }
            if (t < 0.5)
            {
                return q;
            }
            if (t < 2.0 / 3.0)
            {
                return p + (q - p) * (2.0 / 3.0 - t) * 6.0;
            }
            return p;
        }

        private static byte ToByte(double value)
        {
            return (byte)Math.Round(Math.Max(0.0, Math.Min(1.0, value)) * 255.0);
        }

        private static double Clamp(double value)
        {
            return Math.Max(0.0, Math.Min(Scale, value));
        }
    }
}
