/*
 * Turns source colors into dimmed colors using one of three modes chosen by DimType: grays lifted
 * toward white by Value, plain grays, or grays tinted with Color. The four entry points take
 * different color forms: a BBColor, a packed XRGB int forced opaque, a packed XRGB int with caller
 * alpha bits, and a packed ARGB int that keeps its alpha. Each one first computes a luminance and
 * then applies the same per-mode formula. The BBColor path uses float weights and truncation,
 * while the packed paths use integer weights 77, 151 and 28, which total 256, plus rounding, so
 * results may differ slightly between them.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Util;
using SkiaSharp;
using SD = System.Drawing;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Holds information about dimming parameters.
    /// </summary>
    public struct DimParams
    {
        /// <summary>
        /// No dimming.
        /// </summary>
        public static readonly DimParams None;

        /// <summary>
        /// Type of dimming information.
        /// </summary>
        public DimType DimType;

        /// <summary>
        /// Percentage of dimming.
        /// </summary>
        public byte Value;

        /// <summary>
        /// Determines whether the resulting dimmed color is fixed.
        /// </summary>
        /// <remarks>
        /// This only applies after a luminance of 240.
        /// </remarks>
        public bool FixedColor;

        /// <summary>
        /// Color to use when <see cref="FixedColor"/> is set to true.
        /// </summary>
        public BBColor Color;

        /// <summary>
        /// Determines whether this struct contains information about dimming.
        /// </summary>
        public bool IsNone
        {
            // Only DimType is checked; Value, FixedColor and Color play no part.
            get { return DimType == DimType.None; }
        }

        /// <summary>
        /// Acquires the dimmed color with the given color.
        /// </summary>
        /// <param name="pColor">Color.</param>
        /// <returns>Dimmed color.</returns>
        internal BBColor GetColor(BBColor pColor)
        {
            // A DimType value outside the listed cases falls through to the final return, which
            // leaves the color unchanged.
            switch (DimType)
            {
                case DimType.None:
                    return pColor;
                case DimType.ValueBased:
                {
                    // The weights 0.3, 0.59 and 0.11 total 1.0, so the truncated sum lands near 0
                    // to 255; the clamp holds it at 255 should float rounding push it over.
                    int iLuminance = (int) (pColor.R*0.3f + pColor.G*0.59f + pColor.B*0.11f);
                    if (iLuminance > 0xFF)
                    {
                        iLuminance = 0xFF;
                    }

                    // Scales the luminance by Value/256 and adds 255 minus Value, so output runs
                    // from 255 - Value for black up to about 255 for white. With Value 128, black
                    // becomes 127 and white 254; with Value 0, every color turns white.
                    int iRGBRes = ((iLuminance*Value) >> 8) + 0xFF - Value;
                    // The source alpha is kept, and the single gray level fills all three
                    // channels.
                    return BBColor.FromArgb(pColor.A, iRGBRes, iRGBRes, iRGBRes);
                }
                case DimType.BlackAndWhite:
                {
                    int iLuminance = (int) (pColor.R*0.3f + pColor.G*0.59f + pColor.B*0.11f);
                    if (iLuminance > 0xFF)
                    {
                        iLuminance = 0xFF;
                    }
                    return BBColor.FromArgb(pColor.A, iLuminance, iLuminance, iLuminance);
                }
                case DimType.ColorBased:
                {
                    int iLuminance = (int) (pColor.R*0.3f + pColor.G*0.59f + pColor.B*0.11f);
                    if (iLuminance > 0xFF)
                    {
                        iLuminance = 0xFF;
                    }

                    // Below luminance 240, FixedColor makes the result Color itself, alpha
                    // included, instead of a blend; luminances of 240 and above still blend.
                    if ((FixedColor == true) && (iLuminance < 240))
                    {
                        return Color;
                    }

                    // Blends Color toward white by luminance as (255 - lum) * C / 256 + lum. Black
                    // (lum 0) gives about C minus one, so C 200 gives 199, while white (lum 255)
                    // stays 255. The sum never exceeds 255, so the byte casts do not wrap.
                    byte bR = (byte) (((0xFF - iLuminance)*Color.R >> 8) + iLuminance);
                    byte bG = (byte) (((0xFF - iLuminance)*Color.G >> 8) + iLuminance);
                    byte bB = (byte) (((0xFF - iLuminance)*Color.B >> 8) + iLuminance);
                    return BBColor.FromArgb(pColor.A, bR, bG, bB);
                }
            }
            return pColor;
        }

        /// <summary>
        /// Acquires the dimmed ARGB color in XRGB format with the given color.
        /// </summary>
        /// <param name="pColor">XRGB color.</param>
        /// <returns>Dimmed color (XRGB).</returns>
        internal int GetColorRGB(int pColor)
        {
            switch (DimType)
            {
                    case DimType.None:
                    return pColor;
                    case DimType.ValueBased:
                    {
                    // Reads byte 0 into bLowRed and shifts pColor right by 8 in place, so the
                    // later pColor >> 8 reads what was byte 2 (bits 16 to 23). That byte gets
                    // weight 77 and byte 0 gets weight 28.
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    // Adding 128 before the shift rounds the weighted sum to the nearest level.
                    // Since * binds before >>, the scaling is (lum * Value) >> 8, the same formula
                    // as GetColor's ValueBased case.
                    bLowRed = (byte)((Math.Min(((((byte)(pColor >> 8) * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF) * Value >> 8) + (0xFF - Value));
                    // Alpha is forced to 0xFF whatever the input's top byte held, and the gray
                    // level is copied into all three low bytes.
                    return unchecked((int)0xff000000) | (((bLowRed << 8) | bLowRed) << 8) | bLowRed;
                }
                    case DimType.BlackAndWhite:
                    {
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    bLowRed = (byte)Math.Min(((((byte)(pColor >> 8) * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF);
                    return unchecked((int)0xff000000) | (((bLowRed << 8) | bLowRed) << 8) | bLowRed;
                }
                    case DimType.ColorBased:
                    {
                    // Here the byte at bits 16 to 23 lands in bLowBlue and gets weight 77, and
                    // byte 0 in bLowRed gets 28, so the luminance matches the other cases.
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    byte bLowBlue = (byte)(pColor >> 8);
                    int iLuminance = Math.Min((((bLowBlue * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF);
                    if (FixedColor && iLuminance < 240)
                    {
                        // The fixed color keeps Color's own alpha from ToArgb, not the forced 0xFF
                        // used in the blend below.
                        return Color.ToArgb();
                    }
                    bLowRed = (byte)(((0xFF - iLuminance) * Color.R >> 8) + iLuminance);
                    bLowGreen = (byte)(((0xFF - iLuminance) * Color.G >> 8) + iLuminance);
                    bLowBlue = (byte)(((0xFF - iLuminance) * Color.B >> 8) + iLuminance);
                    return unchecked((int)0xff000000) | (((bLowRed << 8) | bLowGreen) << 8) | bLowBlue;
                }
            }
            return pColor;
        }

        /// <summary>
        /// Acquires the dimmed ARGB color in XRGB format with the given color.
        /// </summary>
        /// <param name="pColor">XRGB color.</param>
        /// <param name="pAlphaMask">ARGB alpha mask.</param>
        /// <returns>Dimmed color (XRGB).</returns>
        internal int GetColorRGB(int pColor, int pAlphaMask)
        {
            switch (DimType)
            {
                    case DimType.None:
                    // pAlphaMask is ORed over the result, not masked, so any bits it sets in its
                    // low 24 bits also show in the color; only the input's top byte is cleared
                    // first.
                    return (pColor&0x00FFFFFF) | pAlphaMask;
                    case DimType.ValueBased:
                    {
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    bLowRed = (byte)((Math.Min(((((byte)(pColor >> 8) * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF) * Value >> 8) + (0xFF - Value));
                    // Unlike the one-argument overload, the alpha bits come from pAlphaMask
                    // instead of a forced 0xFF.
                    return pAlphaMask | (((bLowRed << 8) | bLowRed) << 8) | bLowRed;
                }
                    case DimType.BlackAndWhite:
                    {
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    bLowRed = (byte)Math.Min(((((byte)(pColor >> 8) * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF);
                    return pAlphaMask | (((bLowRed << 8) | bLowRed) << 8) | bLowRed;
                }
                    case DimType.ColorBased:
                    {
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    byte bLowBlue = (byte)(pColor >> 8);
                    int iLuminance = Math.Min((((bLowBlue * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF);
                    if (FixedColor && iLuminance < 240)
                    {
                        // Color's own alpha is stripped and replaced by pAlphaMask.
                        return (Color.ToArgb() & 0x00FFFFFF) | pAlphaMask;
                    }
                    bLowRed = (byte)(((0xFF - iLuminance) * Color.R >> 8) + iLuminance);
                    bLowGreen = (byte)(((0xFF - iLuminance) * Color.G >> 8) + iLuminance);
                    bLowBlue = (byte)(((0xFF - iLuminance) * Color.B >> 8) + iLuminance);
                    return pAlphaMask | (((bLowRed << 8) | bLowGreen) << 8) | bLowBlue;
                }
            }
            // An unknown DimType returns pColor as given, without pAlphaMask applied.
            return pColor;
        }

        /// <summary>
        /// Acquires the dimmed ARGB color in ARGB format with the given color.
        /// </summary>
        /// <param name="pColor">ARGB color.</param>
        /// <returns>Dimmed color (XRGB).</returns>
        public int GetColorARGB(int pColor)
        {
            switch (DimType)
            {
                    case DimType.None:
                    return pColor;
                    case DimType.ValueBased:
                    {
                    // Three shifts pull bytes 0, 1 and 2, and byte 3 is kept as bHighAlpha. The
                    // byte casts take only the low 8 bits, so sign extension from shifting a
                    // negative pColor does not matter.
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    byte bLowBlue = (byte)(pColor >>= 8);
                    byte bHighAlpha = (byte)(pColor >> 8);
                    bLowRed = (byte)((Math.Min((((bLowBlue * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF) * Value >> 8) + (0xFF - Value));
                    // bHighAlpha << 24 is computed as int, so alphas of 128 and up give a negative
                    // result, which is the usual packed form.
                    return bHighAlpha << 24 | (((bLowRed << 8) | bLowRed) << 8) | bLowRed;
                }
                    case DimType.BlackAndWhite:
                    {
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    byte bLowBlue = (byte)(pColor >>= 8);
                    byte bHighAlpha = (byte)(pColor >> 8);
                    bLowRed = (byte)Math.Min((((bLowBlue * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF);
                    return bHighAlpha << 24 | (((bLowRed << 8) | bLowRed) << 8) | bLowRed;
                }
                    case DimType.ColorBased:
                    {
                    byte bLowRed = (byte)(pColor);
                    byte bLowGreen = (byte)(pColor >>= 8);
                    byte bLowBlue = (byte)(pColor >>= 8);
                    byte bHighAlpha = (byte)(pColor >> 8);
                    int iLuminance = Math.Min((((bLowBlue * 77) + (bLowGreen * 151) + (bLowRed * 28)) + (1 << 7)) >> 8, 0xFF);
                    if (FixedColor && iLuminance < 240)
                    {
                        // The source alpha is handed to Color.ToRGB instead of using Color's own
                        // alpha.
                        return Color.ToRGB(bHighAlpha);
                    }
                    bLowRed = (byte)(((0xFF - iLuminance) * Color.R >> 8) + iLuminance);
                    bLowGreen = (byte)(((0xFF - iLuminance) * Color.G >> 8) + iLuminance);
                    bLowBlue = (byte)(((0xFF - iLuminance) * Color.B >> 8) + iLuminance);
                    return bHighAlpha << 24 | (((bLowRed << 8) | bLowGreen) << 8) | bLowBlue;
                }
            }
            return pColor;
        }

        /// <summary>
        /// Determines whether the given parameters equal to this one.
        /// </summary>
        /// <param name="pDimParams">Other parameters.</param>
        /// <returns>True if equal, otherwise false.</returns>
        public bool Equals(DimParams pDimParams)
        {
            // Compares all four settings field by field, including Value and Color even when
            // DimType is None, so two None instances with different leftover fields compare
            // unequal.
            return DimType == pDimParams.DimType && Value == pDimParams.Value && FixedColor == pDimParams.FixedColor && Color == pDimParams.Color;
        }
    }
}
