/*
 * Holds a color as four float channels and converts between that form and 32-bit packed integers
 * in ARGB or RGBA byte order, where the packed forms map 0..1 to 0..255. Colors can be scaled,
 * added and blended, and none of these operations clamps the channels. Equality compares all four
 * floats exactly, with no tolerance.
 */
using System;

namespace Mirilix.Core.NORTEVEX {
    public struct BBColor4 {
        public float Alpha;
        public float Blue;
        public float Green;
        public float Red;

        public static BBColor4 Black {
            get { return new BBColor4(0f, 0f, 0f); }
        }

        public static BBColor4 White {
            get { return new BBColor4(1f, 1f, 1f); }
        }

        public static BBColor4 HotPink {
            get { return new BBColor4(1f, 0.411764717f, 0.7058824f); }
        }

        /// <summary>
        /// Alpha is set to 1, so the color is opaque.
        /// </summary>
        public BBColor4(float pRed, float pGreen, float pBlue) {
            this.Alpha = 1f;
            this.Blue = pBlue;
            this.Green = pGreen;
            this.Red = pRed;
        }
        public BBColor4(float pAlpha, float pRed, float pGreen, float pBlue) {
            this.Alpha = pAlpha;
            this.Blue = pBlue;
            this.Green = pGreen;
            this.Red = pRed;
        }
        public BBColor4(int pColor) {
            // The uint masks widen the int to long, so a negative pColor (alpha byte 0x80 or
            // higher) still yields a byte from 0 to 255; e.g. the bit pattern 0x80FF0000 gives
            // Alpha 128/255 and Red 1.
            this.Alpha = ((pColor & 0xFF000000) >> 24) / 255.0f;
            this.Red = ((pColor & 0x00FF0000) >> 16) / 255.0f;
            this.Green = ((pColor & 0x0000FF00) >> 8) / 255.0f;
            this.Blue = (pColor & 0x000000FF) / 255.0f;
        }

        public BBColor4(BBColor3 pColor) {
            this.Alpha = 1;
            this.Red = pColor.Red;
            this.Green = pColor.Green;
            this.Blue = pColor.Blue;
        }
        /// <summary>
        /// Scales alpha as well as the three color channels.
        /// </summary>
        public static BBColor4 operator *(BBColor4 pColor, float pScale) {
            return Multiply(pColor, pScale);
        }
        internal static BBColor4 Multiply(BBColor4 pColor, float pScale) {
            return (new BBColor4(pColor.Alpha * pScale, pColor.Red * pScale, pColor.Green * pScale, pColor.Blue * pScale));
        }
        public static BBColor4 operator +(BBColor4 c1, BBColor4 c2) {
            return new BBColor4() {
                Alpha = c1.Alpha + c2.Alpha,
                Red = c1.Red + c2.Red,
                Green = c1.Green + c2.Green,
                Blue = c1.Blue + c2.Blue
            };
        }
        public int ToArgb() {
            UInt32 c = 0;
            // The float-to-byte cast truncates, so a channel of 0.5 becomes 127 rather than 128.
            c |= (UInt32)((byte)(this.Alpha * 255)) << 24;
            c |= (UInt32)((byte)(this.Red * 255)) << 16;
            c |= (UInt32)((byte)(this.Green * 255)) << 8;
            c |= ((byte)(this.Blue * 255));
            return (int)c;
        }
        /// <summary>
        /// This one is for RGBA
        /// </summary>
        public int ToRgba() {
            UInt32 c = 0;
            // Red goes in the top byte and alpha in the lowest, the reverse of where ToArgb puts
            // them.
            c |= (UInt32)((byte)(this.Red * 255)) << 24;
            c |= (UInt32)((byte)(this.Green * 255)) << 16;
            c |= (UInt32)((byte)(this.Blue * 255)) << 8;
            c |= ((byte)(this.Alpha * 255));
            return (int)c;
        }

        public static BBColor4 Lerp(BBColor4 c1, BBColor4 c2, double t) {
            // A t of 0 gives c1 and a t of 1 gives c2; values outside 0..1 extrapolate. Black to
            // White at 0.25 gives 0.25 in each color channel and alpha 1.
            float scale = (float)t;
            return new BBColor4() {
                Alpha = c1.Alpha * (1 - scale) + c2.Alpha * scale,
                Red = c1.Red * (1 - scale) + c2.Red * scale,
                Blue = c1.Blue * (1 - scale) + c2.Blue * scale,
                Green = c1.Green * (1 - scale) + c2.Green * scale
            };
        }
        public static bool operator ==(BBColor4 x, BBColor4 y) {
            return x.Alpha == y.Alpha && x.Red == y.Red && x.Green == y.Green && x.Blue == y.Blue;
        }
        public static bool operator !=(BBColor4 x, BBColor4 y) {
            return !(x == y);
        }
        public override bool Equals(object obj) {
            if (!(obj is BBColor4))
                return false;
            else
                return (this == ((BBColor4)obj));
        }
        public override int GetHashCode() {
            // The hash mixes all four channels with different weights before hashing the float
            // sum.
            return ((this.Red * 4013)
                + (this.Green * 1999)
                + (this.Blue * 2311)
                + (this.Alpha * 1031)).GetHashCode();
        }

        public override string ToString() {
            return "<R:" + Red + ",G:" + Green + ",B:" + Blue + ",A:" + Alpha + ">";
        }

        /// <summary>
        /// Only the low 24 bits of pColor are used; the alpha comes from pAlpha instead.
        /// </summary>
        public static BBColor4 FromArgb(byte pAlpha, int pColor) {
            return new BBColor4(
                pAlpha / 255.0f,
                ((pColor & 0x00FF0000) >> 16) / 255.0f,
                ((pColor & 0x0000FF00) >> 8) / 255.0f,
                ((pColor & 0x000000FF)) / 255.0f);
        }
    }
}
