namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// RGB colour with float components, where 0 to 1 is the range that ToArgb and the int
    /// constructor map onto 0 to 255.
    /// </summary>
    public struct BBColor3
    {
        public static BBColor3 Black
        {
            get
            {
                return new BBColor3(0.0f, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// The blue component.
        /// </summary>
        public float Blue;

        /// <summary>
        /// The green component.
        /// </summary>
        public float Green;

        /// <summary>
        /// The red component.
        /// </summary>
        public float Red;

        /// <summary>
        /// Initializes a new instance of the BBColor class with the given values.
        /// </summary>
        /// <param name="pRed">Red Value</param>
        /// <param name="pGreen">Green Value</param>
        /// <param name="pBlue">Blue Value</param>
        public BBColor3(float pRed, float pGreen, float pBlue)
        {
            Blue = pBlue;
            Green = pGreen;
            Red = pRed;
        }

        /// <summary>
        /// Reads a packed 0xRRGGBB value and ignores the top byte; for example 0xFF8000 gives Red
        /// 1, Green 128/255 (about 0.502), Blue 0.
        /// </summary>
        public BBColor3(int pColor)
        {
            // get red component  
            Red = ((pColor & 0xff0000) >> 16) / 255.0f;
            // get green component  
            Green = ((pColor & 0xff00) >> 8) / 255.0f;
            // get blue component  
            Blue = (pColor & 0xff) / 255.0f;
        }

        /// <summary>
        /// Each component is scaled without clamping, so the result can fall outside 0 to 1.
        /// </summary>
        internal static BBColor3 Multiply(BBColor3 pCol, float d)
        {
            return new BBColor3(
                pCol.Red * d,
                pCol.Green * d,
                pCol.Blue * d
                );
        }

        /// <summary>
        /// Components add without clamping, so the sums can exceed 1.
        /// </summary>
        public static BBColor3 operator +(BBColor3 c1, BBColor3 c2)
        {
            BBColor3 color =
                new BBColor3
                {
                    Red = c1.Red + c2.Red,
                    Green = c1.Green + c2.Green,
                    Blue = c1.Blue + c2.Blue,
                };

            return color;
        }

        public int ToArgb()
        {
            // Alpha is always forced to 255, giving an opaque colour.
            uint argb = 0x00000000;
            argb |= 0xff000000;
            // The cast to byte keeps only the low 8 bits, so values outside 0 to 1 wrap instead of
            // saturating; Red 0.5 gives 127.
            argb |= ((uint)(byte)(this.Red * 255f) << 16);
            argb |= ((uint)(byte)(this.Green * 255f) << 8);
            argb |= (byte)(this.Blue * 255f);

            return (int)argb;
        }


        /// <summary>
        /// Performs a linear interpolation between two colors.
        /// </summary>
        /// <param name="c1">Source color.</param>
        /// <param name="c2">Destination color.</param>
        /// <param name="t">Interpolation value between 0 (Color1) and 1 (Color2).</param>
        /// <returns>The interpolated color.</returns>
        public static BBColor3 Lerp(BBColor3 c1, BBColor3 c2, float t)
        {
            BBColor3 color =
                new BBColor3
                {
                    Red = c1.Red * (1 - t) + c2.Red * t,
                    Blue = c1.Blue * (1 - t) + c2.Blue * t,
                    Green = c1.Green * (1 - t) + c2.Green * t,
                };

            return color;
        }


        /// <summary>
        /// Indicates whether the current color is equal to another instance.
        /// </summary>
        /// <param name="obj">The color to compare with the current instance.</param>
        /// <returns><c>true</c> if the specified <see cref="Object"/> is equal to the current instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is BBColor3))
            {
                return false;
            }
            // Equality is exact float comparison, with no tolerance.
            return (this == (BBColor3)obj);
        }


        /// <summary>
        /// Returns a hash code for the current color.
        /// </summary>
        /// <returns>A hash code built from the color components.</returns>
        public override int GetHashCode()
        {
            // The hash truncates a weighted sum to int, so colours that differ only slightly can
            // share a hash; equal colours always hash alike.
            return (int)(Red * 0x2CE1 + Blue * 0x299B + Green * 0x2303);
        }

        /// <summary>
        /// Compares two BBColor instances for equality.
        /// </summary>
        /// <param name="x">Color on the left side of the equal sign.</param>
        /// <param name="y">Color on the right side of the equal sign.</param>
        /// <returns><c>true</c> if the right equals the left; otherwise,<c>false</c>.</returns>
        public static bool operator ==(BBColor3 x, BBColor3 y)
        {
            return ((x.Red == y.Red) && (x.Green == y.Green) && (x.Blue == y.Blue));
        }


        /// <summary>
        /// Compares two BBColor instances for inequality.
        /// </summary>
        /// <param name="x">Color on the left side of the equal sign.</param>
        /// <param name="y">Color on the right side of the equal sign.</param>
        /// <returns><c>true</c> if the right does not equal the left; otherwise,<c>false</c>.</returns>
        public static bool operator !=(BBColor3 x, BBColor3 y)
        {
            return !(x == y);
        }


        /// <summary>
        /// Gets a string representation of the color.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            return "<R:" + Red + ",G:" + Green + ",B:" + Blue + ">";
        }
    }
}
