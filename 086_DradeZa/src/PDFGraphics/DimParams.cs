/*
 * Recolors pixels for dimmed display modes. DimType picks the transform, Value sets the strength
 * of the value-based ones, and FixedColor with Color supplies a tint or a replacement color.
 * GetColor works on a BBColor with float luminance weights. The three integer overloads work on
 * packed 32-bit pixels with integer weights out of 256, and they differ mainly in where the
 * result's alpha comes from. DrawParams holds one of these and forwards its color requests here.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics
{
    public struct DimParams
    {
        /// <summary>
        /// All four fields hold their type defaults.
        /// </summary>
        public static readonly DimParams None = new DimParams();

        /// <summary>
        /// Selects the branch in every GetColor method; a type with no case of its own, Transparent
        /// included, returns the input unchanged, except that the masked GetColorRGB still replaces
        /// the alpha.
        /// </summary>
        public DimType DimType;
        /// <summary>
        /// Strength for ValueBased and InvertedValueBased: gray becomes gray*Value/256 + (255 -
        /// Value), so 0 turns every pixel to 255 and 255 keeps close to the plain gray; gray 0 with
        /// Value 128 gives 0 + 127 = 127.
        /// </summary>
        public byte Value;
        /// <summary>
        /// In ColorBased it replaces every pixel whose gray is below 240 with Color; in Inverted
        /// and InvertedValueBased it affects only opaque pure white input.
        /// </summary>
        public bool FixedColor;
        /// <summary>
        /// Tint for the ColorBased blend, and the replacement used wherever FixedColor applies.
        /// </summary>
        public BBColor Color;

        public bool IsNone { get { return DimType == DimType.None; } }

        /// <summary>
        /// The luminance weights 0.30, 0.59 and 0.11 sum to 1, and Math.Min keeps float rounding
        /// from passing 255.
        /// </summary>
        internal BBColor GetColor( BBColor pColor )
        {
            switch ( DimType )
            {
                case DimType.ColorBased:
                    // The blend below gives channel = (255 - gray) * Color.C / 256 + gray, so
                    // black takes nearly the tint and white stays 255; gray 100 with Color.R 200
                    // gives 155*200 >> 8 = 121, plus 100 = 221.
                    int gray = Math.Min( (int)( pColor.R * 0.30f + pColor.G * 0.59f + pColor.B * 0.11f ), 255 );
                    // Only pixels with gray 240 or more still go through the blend when FixedColor
                    // is set.
                    if ( FixedColor && gray < 240 )
                    {
                        return this.Color;
                    }
                    return BBColor.FromArgb( pColor.A,
                                             (byte)( ( ( ( 255 - gray ) * this.Color.R ) >> 8 ) + gray ),
                                             (byte)( ( ( ( 255 - gray ) * this.Color.G ) >> 8 ) + gray ),
                                             (byte)( ( ( ( 255 - gray ) * this.Color.B ) >> 8 ) + gray ) );
                case DimType.ValueBased:
                    // Same luminance, then squeezed into the range from 255 - Value up to about
                    // 255, keeping the input alpha.
                    gray = ( ( ( Math.Min( (int)( pColor.R * 0.30f + pColor.G * 0.59f + pColor.B * 0.11f ), 255 ) ) * this.Value ) >> 8 ) + ( 255 - this.Value );
                    return BBColor.FromArgb( pColor.A, gray, gray, gray );
                case DimType.BlackAndWhite:
                    gray = Math.Min( (int)( pColor.R * 0.30f + pColor.G * 0.59f + pColor.B * 0.11f ), 255 );
                    return BBColor.FromArgb( pColor.A, gray, gray, gray );

                case DimType.Inverted:
                    // With FixedColor set, only opaque pure white is swapped for Color; all other
                    // input, translucent white included, gets its luminosity flipped.
                    if ( FixedColor && pColor.A == 255 && pColor.R == 255 && pColor.G == 255 && pColor.B == 255 )
                    {
                        return this.Color;
                    }
                    var hls = new ColorHLS( pColor );
                    // Luminosity is flipped against 240 while hue and saturation stay as ColorHLS
                    // holds them, whereas the integer overloads invert each channel instead.
                    hls.Luminosity = 240 - hls.Luminosity;
                    // The input alpha is reapplied only when it is below 255; opaque input uses
                    // the converted color as it stands.
                    return pColor.A != 255
                               ? BBColor.FromArgb( pColor.A, (BBColor)hls )
                               : (BBColor)hls;
                case DimType.InvertedValueBased:
                    // Opaque white with FixedColor becomes the Value-scaled gray of Color itself,
                    // built with the three-argument FromArgb instead of the input alpha.
                    if ( FixedColor && pColor.A == 255 && pColor.R == 255 && pColor.G == 255 && pColor.B == 255 )
                    {
                        gray = ( ( ( Math.Min( (int)( this.Color.R * 0.30f + this.Color.G * 0.59f + this.Color.B * 0.11f ), 255 ) ) * this.Value ) >> 8 ) +
                               ( 255 - this.Value );
                        return BBColor.FromArgb( gray, gray, gray );
                    }
                    // Otherwise the channels are inverted before the luminance is taken, so dark
                    // input gives light gray, which Value then squeezes as in ValueBased.
                    int r = 255 - pColor.R, g = 255 - pColor.G, b = 255 - pColor.B;
                    gray = ( ( ( Math.Min( (int)( r * 0.30f + g * 0.59f + b * 0.11f ), 255 ) ) * this.Value ) >> 8 ) +
                               ( 255 - this.Value );
                    return BBColor.FromArgb( pColor.A, gray, gray, gray );
                case DimType.Dim50:
                    // Each channel goes halfway toward white; alpha is kept.
                    return BBColor.FromArgb( pColor.A,
                                             (byte)( ( pColor.R + 255 ) >> 1 ),
                                             (byte)( ( pColor.G + 255 ) >> 1 ),
                                             (byte)( ( pColor.B + 255 ) >> 1 ) );
                case DimType.Transparent:
                    // We're drawing for an image. The Transparent value is only used in that context.
                    // The background should pull from our scene
                default:
                    return pColor;
            }
        }
        /// <summary>
        /// The low byte is read into r and the third into b. The weights 28, 151 and 77 match
        /// GetColor's 0.11, 0.59 and 0.30, so r's byte is weighted as blue. They sum to 256 and the
        /// +128 rounds the &gt;&gt; 8, so equal bytes v come back as v: 255*256 + 128 = 65408,
        /// &gt;&gt; 8 = 255.
        /// </summary>
        internal int GetColorRGB( int pColor )
        {
            switch ( DimType )
            {
                case DimType.BlackAndWhite:
                    byte r = (byte)pColor, g = (byte)( pColor >>= 8 ), b = (byte)( pColor >>= 8 );
                    r = (byte)Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 );
                    // 0xFF000000 forces full alpha and drops the input's top byte.
                    return unchecked((int)0xFF000000) | ( r << 8 | r ) << 8 | r;
                case DimType.ValueBased:
                    r = (byte)pColor;
                    g = (byte)( pColor >>= 8 );
                    b = (byte)( pColor >>= 8 );
                    r = (byte)((( Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 ) ) * Value >> 8 )
                              + ( 255 - Value ));
                    return unchecked((int)0xFF000000) | ( r << 8 | r ) << 8 | r;
                case DimType.ColorBased:
                    r = (byte)pColor;
                    g = (byte)( pColor >>= 8 );
                    b = (byte)( pColor >>= 8 );
                    int gray = Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 );
                    if ( FixedColor && gray < 240 )
                    {
                        // Color's own alpha is returned with it, not forced to 255.
                        return Color.ToArgb();
                    }
                    r = (byte)( ( ( ( 255 - gray ) * Color.R ) >> 8 ) + gray );
                    g = (byte)( ( ( ( 255 - gray ) * Color.G ) >> 8 ) + gray );
                    b = (byte)( ( ( ( 255 - gray ) * Color.B ) >> 8 ) + gray );
                    // Packed as ARGB, with the tint's R channel in bits 16 to 23 and its B channel
                    // in the low byte.
                    return unchecked((int)0xFF000000) | ( r << 8 | g ) << 8 | b;
                case DimType.Inverted:
                    r = (byte)( 255 - (byte)pColor );
                    g = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    b = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    // Each inverted byte goes back to the position it was read from.
                    return unchecked((int)0xFF000000) | ( b << 8 | g ) << 8 | r;
                case DimType.InvertedValueBased:
                    r = (byte)( 255 - (byte)pColor );
                    g = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    b = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    r = (byte)( ( ( ( Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 ) ) * Value ) >> 8 ) +
                               ( 255 - Value ) );
                    return unchecked((int)0xFF000000) | ( r << 8 | r ) << 8 | r;
                case DimType.Dim50:
                    // Each byte keeps its place: r holds the low byte and goes back low, b the
                    // high one.
                    r = (byte)( ( (byte)pColor + 255 ) >> 1 );
                    g = (byte)( ( (byte)( pColor >>= 8 ) + 255 ) >> 1 );
                    b = (byte)( ( (byte)( pColor >>= 8 ) + 255 ) >> 1 );
                    return unchecked((int)0xFF000000) | ( b << 8 | g ) << 8 | r;
                case DimType.Transparent:
                    // We're drawing for an image. The Transparent value is only used in that context.
                    // The background should pull from our scene
                default:
                    // pColor is returned untouched, its top byte included.
                    return pColor;
            }
        }

        /// <summary>
        /// Same transforms as the one-argument overload, but the top byte comes from pAlphaMask,
        /// which is ORed in unmasked and so should only set bits 24 to 31.
        /// </summary>
        internal int GetColorRGB( int pColor, int pAlphaMask )
        {
            switch ( DimType )
            {
                case DimType.BlackAndWhite:
                    byte r = (byte)pColor, g = (byte)( pColor >>= 8 ), b = (byte)( pColor >>= 8 );
                    r = (byte)Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 );
                    return pAlphaMask | ( r << 8 | r ) << 8 | r;
                case DimType.ValueBased:
                    r = (byte)pColor;
                    g = (byte)( pColor >>= 8 );
                    b = (byte)( pColor >>= 8 );
                    r = (byte)((( Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 ) ) * Value >> 8 )
                              + ( 255 - Value ));
                    return pAlphaMask | ( r << 8 | r ) << 8 | r;
                case DimType.ColorBased:
                    r = (byte)pColor;
                    g = (byte)( pColor >>= 8 );
                    b = (byte)( pColor >>= 8 );
                    int gray = Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 );
                    if ( FixedColor && gray < 240 )
                    {
                        // Color's RGB is kept and its alpha replaced by the mask.
                        return ( Color.ToArgb() & 0x00FFFFFF ) | pAlphaMask;
                    }
                    r = (byte)( ( ( ( 255 - gray ) * Color.R ) >> 8 ) + gray );
                    g = (byte)( ( ( ( 255 - gray ) * Color.G ) >> 8 ) + gray );
                    b = (byte)( ( ( ( 255 - gray ) * Color.B ) >> 8 ) + gray );
                    return pAlphaMask | ( r << 8 | g ) << 8 | b;
                case DimType.Inverted:
                    r = (byte)( 255 - (byte)pColor );
                    g = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    b = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    return pAlphaMask | ( b << 8 | g ) << 8 | r;
                case DimType.InvertedValueBased:
                    r = (byte)( 255 - (byte)pColor );
                    g = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    b = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    r = (byte)( ( ( ( Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 ) ) * Value ) >> 8 ) +
                               ( 255 - Value ) );
                    return pAlphaMask | ( r << 8 | r ) << 8 | r;
                case DimType.Dim50:
                    r = (byte)( ( (byte)pColor + 255 ) >> 1 );
                    g = (byte)( ( (byte)( pColor >>= 8 ) + 255 ) >> 1 );
                    b = (byte)( ( (byte)( pColor >>= 8 ) + 255 ) >> 1 );
                    return pAlphaMask | ( b << 8 | g ) << 8 | r;
                case DimType.Transparent:
                    // We're drawing for an image. The Transparent value is only used in that context.
                    // The background should pull from our scene
                default:
                    // Even unchanged pixels get the caller's alpha.
                    return ( pColor & 0x00FFFFFF ) | pAlphaMask;
            }
        }

        /// <summary>
        /// Also reads the top byte into a and writes it back, so every transform keeps the input
        /// alpha; Transparent has no case here and reaches default like any other unlisted type.
        /// </summary>
        public int GetColorARGB( int pColor )
        {
            switch ( DimType )
            {
                case DimType.BlackAndWhite:
                    byte r = (byte)pColor, g = (byte)( pColor >>= 8 ), b = (byte)( pColor >>= 8 ), a = (byte)( pColor >>= 8 );
                    r = (byte)Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 );
                    return a << 24 | ( r << 8 | r ) << 8 | r;
                case DimType.ValueBased:
                    r = (byte)pColor;
                    g = (byte)( pColor >>= 8 );
                    b = (byte)( pColor >>= 8 );
                    a = (byte)( pColor >>= 8 );
                    r = (byte)((( Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 ) ) * Value >> 8 )
                              + ( 255 - Value ));
                    return a << 24 | ( r << 8 | r ) << 8 | r;
                case DimType.ColorBased:
                    r = (byte)pColor;
                    g = (byte)( pColor >>= 8 );
                    b = (byte)( pColor >>= 8 );
                    a = (byte)( pColor >>= 8 );
                    int gray = Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 );
                    if ( FixedColor && gray < 240 )
                    {
                        // ToRGB is handed the input alpha for the fixed color.
                        return Color.ToRGB( a );
                    }
                    r = (byte)( ( ( ( 255 - gray ) * Color.R ) >> 8 ) + gray );
                    g = (byte)( ( ( ( 255 - gray ) * Color.G ) >> 8 ) + gray );
                    b = (byte)( ( ( ( 255 - gray ) * Color.B ) >> 8 ) + gray );
                    return a << 24 | ( r << 8 | g ) << 8 | b;
                case DimType.Inverted:
                    r = (byte)( 255 - (byte)pColor );
                    g = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    b = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    a = (byte)( pColor >>= 8 );
                    return a << 24 | ( b << 8 | g ) << 8 | r;
                case DimType.InvertedValueBased:
                    r = (byte)( 255 - (byte)pColor );
                    g = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    b = (byte)( 255 - (byte)( pColor >>= 8 ) );
                    a = (byte)( pColor >>= 8 );
                    r = (byte)( ( ( ( Math.Min( ( r * 28 + g * 151 + b * 77 + 128 ) >> 8, 255 ) ) * Value ) >> 8 ) +
                               ( 255 - Value ) );
                    return a << 24 | ( r << 8 | r ) << 8 | r;
                case DimType.Dim50:
                    r = (byte)( ( (byte)pColor + 255 ) >> 1 );
                    g = (byte)( ( (byte)( pColor >>= 8 ) + 255 ) >> 1 );
                    b = (byte)( ( (byte)( pColor >>= 8 ) + 255 ) >> 1 );
                    a = (byte)( pColor >>= 8 );
                    return a << 24 | ( b << 8 | g ) << 8 | r;
                default:
                    return pColor;
            }
        }

        public bool Equals( DimParams pDimParams )
        {
            // Compares all four fields, Color through its == operator.
            return DimType == pDimParams.DimType
                   && Value == pDimParams.Value
                   && FixedColor == pDimParams.FixedColor
                   && Color == pDimParams.Color;
        }
    }
}
