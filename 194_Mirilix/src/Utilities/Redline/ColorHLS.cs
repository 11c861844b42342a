/*
 * Holds a color as hue, saturation and luminosity fractions between 0 and 1 and exposes them on a
 * 0 to 240 scale. Implicit conversions carry it to and from System.Drawing.Color. Incoming colors
 * take their values from the Color's own hue, saturation and brightness, and outgoing colors are
 * rebuilt channel by channel from the stored fractions. The SetRGB overloads and the color
 * constructors go through the Color-to-HLS conversion and copy its three fields, while Adjust
 * moves the stored fractions toward 0 or 1 in place.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Forms.Design;


namespace Mirilix.Utilities.Redline
{
    public class ColorHLS
    {
        /// <summary>
        /// Scales the stored fraction by 240, as do the other two properties; a setter value
        /// outside 0 to 240 is clamped, so setting 300 stores 1.25 clamped to 1 and reads back as
        /// 240.
        /// </summary>
        public double Hue
        {
            get { return _fHue * 240; }
            set { _fHue = Constrain(value / 240); }
        }
        public double Saturation
        {
            get { return _fSaturation * 240; }
            set { _fSaturation = Constrain(value / 240); }
        }
        public double Luminosity
        {
            get { return _fLuminosity * 240; }
            set { _fLuminosity = Constrain(value / 240); }
        }
        /// <summary>
        /// Clamps to the 0 to 1 range the private fields use; values already inside pass through
        /// unchanged.
        /// </summary>
        private double Constrain(double fNumber)
        {
            if (fNumber < 0)
                fNumber = 0;
            else if (fNumber > 1)
                fNumber = 1;
            return fNumber;
        }
        public override string ToString()
        {
            return $"H: {Hue} S: {Saturation} L: {Luminosity}";
        }
        public string ToRGBString()
        {
            // Goes through the implicit Color conversion, so the printed channels are the
            // truncated 0 to 255 results of that rebuild.
            Color c = (Color)this;
            return $"r: {c.R} g: {c.G} b: {c.B}";
        }

        #region Color conversion helper functions
        // The following functions provide translation to/from RGB color values and HLS
        private static double CalculateRGB(double fValue1, double fValue2, double fHue)
        {
            // Returns one channel as a 0 to 1 value: the hue, offset per channel by the caller, is
            // wrapped into 0 to 1 and then picks a ramp up, the high value, a ramp down or the low
            // value across four hue bands. For pure red, with bounds 0 and 1, red passes hue 1/3
            // and gets 1, green passes 0 and gets 0, and blue passes -1/3, which wraps to 2/3 and
            // gets 0.
            fHue = Normalize(fHue);
            if (fHue < 1.0 / 6.0)
                return (fValue1 + ((fValue2 - fValue1) * 6 * fHue));
            else if (fHue < 0.5)
                return (fValue2);
            else if (fHue < (2.0 / 3.0))
                return (fValue1 + ((fValue2 - fValue1) * ((2.0 / 3.0) - fHue) * 6));
            else
                return (fValue1);
        }
        /// <summary>
        /// Shifts by exactly one in either direction, which covers the offsets of plus or minus one
        /// third added to a hue already in 0 to 1.
        /// </summary>
        private static double Normalize(double fColorValue)
        {
            if (fColorValue < 0)
                fColorValue++;
            else if (fColorValue > 1)
                fColorValue--;
            return (fColorValue);
        }
        private static double FindHValue(ColorHLS c)
        {
            double fHValue;

            // Computes the upper of the two channel bounds: for L 0.25 and S 0.5 this gives 0.25
            // times 1.5, which is 0.375; for L 0.75 and S 0.5 it gives 0.75 + 0.5 - 0.375, which
            // is 0.875.
            if (c._fLuminosity < 0.5)
                fHValue = c._fLuminosity * (1 + c._fSaturation);
            else
                fHValue = c._fLuminosity + c._fSaturation - (c._fLuminosity * c._fSaturation);

            return fHValue;
        }
        #endregion Color conversion helper functions
        #region Operator overrides

        public static implicit operator Color(ColorHLS colorHLS)
        {
            double r = 0;
            double g = 0;
            double b = 0;

            // Zero luminosity leaves all channels at 0, giving black whatever the hue or
            // saturation.
            if (colorHLS._fLuminosity != 0)
            {
                if (colorHLS._fSaturation == 0)
                {
                    // With no saturation the color is a gray whose channels all equal the
                    // luminosity.
                    r = g = b = colorHLS._fLuminosity;
                }
                else
                {
                    double temp2 = FindHValue(colorHLS);
                    // The lower bound mirrors the upper one around the luminosity, so with L 0.25
                    // and upper 0.375 it is 0.125.
                    double temp1 = 2.0 * colorHLS._fLuminosity - temp2;

                    // Red and blue sample the hue a third of a turn on either side of green.
                    r = CalculateRGB(temp1, temp2, colorHLS._fHue + (1.0 / 3.0));
                    g = CalculateRGB(temp1, temp2, colorHLS._fHue);
                    b = CalculateRGB(temp1, temp2, colorHLS._fHue - (1.0 / 3.0));
                }
            }
            // Channels are scaled to 0 to 255 and truncated, so 0.5 becomes 127; FromArgb with
            // three arguments yields a fully opaque color.
            return Color.FromArgb(((int)(255 * r)), ((int)(255 * g)), ((int)(255 * b)));
        }

        public static implicit operator ColorHLS(System.Drawing.Color color)
        {
            ColorHLS c = new ColorHLS();
            // Color.GetHue reports degrees from 0 to 360, so 180 degrees is stored as 0.5;
            // GetBrightness and GetSaturation already report 0 to 1.
            c._fHue = (color.GetHue() * (1.0 / 360.0));     // we store hue as 0-1 as opposed to 0-360 
            c._fLuminosity = color.GetBrightness();         // what we colloquially 'Luminance'
            c._fSaturation = color.GetSaturation();
            return c;
        }



        #endregion Operator overrides
        #region Public access methods
        public void SetRGB(int red, int green, int blue)
        {
            // The implicit conversion turns the new Color into a temporary whose fractions are
            // copied here.
            ColorHLS temp = Color.FromArgb(red, green, blue);
            this._fHue = temp._fHue;
            this._fSaturation = temp._fSaturation;
            this._fLuminosity = temp._fLuminosity;
        }
        public void SetRGB(Color color)
        {
            ColorHLS temp = (ColorHLS)color;
            this._fHue = temp._fHue;
            this._fSaturation = temp._fSaturation;
            this._fLuminosity = temp._fLuminosity;
        }
        public void SetRGB(int color)
        {
            // Color.FromArgb(int) reads a packed ARGB value; its alpha byte plays no part in the
            // stored fractions.
            ColorHLS temp = (ColorHLS)Color.FromArgb(color);
            this._fHue = temp._fHue;
            this._fSaturation = temp._fSaturation;
            this._fLuminosity = temp._fLuminosity;
        }

        #endregion Public access methods


        // We store H, S, and L values internally as doubles that range from 0-1 instead of ints that range
        // from 0-240 to make the internal manipulations a bit more straightforward, yet we allow users
        // to get/set the 'real' 0-240 values should they so desire
        private double _fHue = 1.0;
        /// <summary>
        /// All three fractions start at 1, so a parameterless instance converts to white.
        /// </summary>
        private double _fSaturation = 1.0;
        private double _fLuminosity = 1.0;

        public ColorHLS()
        {
        }
        public ColorHLS(Color color)
        {
            SetRGB(color);
        }
        public ColorHLS(int red, int green, int blue)
        {
            SetRGB(red, green, blue);
        }
        public ColorHLS(int color)
        {
            SetRGB(color);
        }
        public ColorHLS(double hue, double saturation, double luminosity)
        {     // accept 0-240 values for hue, saturation, luminosity
            // Assigning through the properties divides each value by 240 and clamps it.
            Hue = hue;
            Saturation = saturation;
            Luminosity = luminosity;
        }

        /// <summary>
        /// Adjust a color's hue, luminosity, or saturation by a percentage.
        /// </summary>
        /// <param name="pHueFactor">Percent to adjust hue. 0 = no adjustment, 1... increase by 100%. -1 = decrease by 100%</param>
        /// <param name="pLuminosityFactor">Percent to adjust luminosity. 0 = no adjustment, 1... increase by 100% (100% white). -1 = decrease by 100% (completely dark)</param>
        /// <param name="pSaturationFactor">Percent to adjust saturation. 0 = no adjustment, 1... increase by 100% (100% color). -1 = decrease by 100% (no intensity)</param>
        public void Adjust(float pHueFactor, float pLuminosityFactor, float pSaturationFactor)
        {
            // Each factor is skipped at zero. A positive factor moves the fraction that share of
            // the way toward 1, and a negative one scales it toward 0. With a fraction of 0.4, a
            // factor of 0.5 gives 0.7 and a factor of -0.5 gives 0.2.
            if (pLuminosityFactor != 0)
            {
                if (pLuminosityFactor > 0)
                    _fLuminosity += ((1.0 - _fLuminosity) * pLuminosityFactor);
                else
                    _fLuminosity *= (1.0f + pLuminosityFactor);

                // Factors beyond 1 or below -1 can push the value outside 0 to 1, so it is clamped
                // back.
                if (_fLuminosity < 0) _fLuminosity = 0;
                if (_fLuminosity > 1) _fLuminosity = 1;
            }

            if (pSaturationFactor != 0)
            {
                if (pSaturationFactor > 0)
                    _fSaturation += ((1.0 - _fSaturation) * pSaturationFactor);
                else
                    _fSaturation *= (1.0f + pSaturationFactor);

                if (_fSaturation < 0) _fSaturation = 0;
                if (_fSaturation > 1) _fSaturation = 1;
            }

            if (pHueFactor != 0)
            {
                // Hue follows the same rule and is clamped at 1, so repeated positive factors
                // approach 1, which converts to the same color as a hue of 0.
                if (pHueFactor > 0)
                    _fHue += ((1.0 - _fHue) * pHueFactor);
                else
                    _fHue *= (1.0f + pHueFactor);

                if (_fHue < 0) _fHue = 0;
                if (_fHue > 1) _fHue = 1;
            }
        }

    }
}
