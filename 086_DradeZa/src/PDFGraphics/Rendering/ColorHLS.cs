/*
 * Holds a colour as hue, saturation and luminosity, each stored from 0 to 1 and exposed through
 * properties scaled to 0 to 240. Implicit conversions run both ways with BBColor. From RGB it
 * takes the colour's hue divided by 360 plus its brightness and saturation. Back to RGB it uses
 * the two-temporary HSL formula with per-channel hue offsets of a third. The SetRGB overloads and
 * the colour constructors all go through the BBColor conversion, and Adjust shifts each component
 * toward 1 or 0 by a fraction; no alpha is stored.
 */
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Rendering
{
	public class ColorHLS
	{
		private const double ONE_THRID = 1.0 / 3.0;
		private const double TWO_THRIDS = 2.0 / 3.0;
		private const double ONE_SIXTH = 1.0 / 6.0;

		public const double SCALE = 240;
		private const double SCALE_OVER_ONE = 1.0 / SCALE;

		/// <summary>
		/// Setting 120 stores 0.5; setting 300 is clamped to 1 and reads back as 240.
		/// </summary>
		public double Hue
		{
			get { return hue * SCALE; }
			set { hue = CheckRange( value * SCALE_OVER_ONE ); }
		}

		public double Saturation
		{
			get { return saturation * SCALE; }
			set { saturation = CheckRange( value * SCALE_OVER_ONE ); }
		}

		public double Luminosity
		{
			get { return luminosity * SCALE; }
			set { luminosity = CheckRange( value * SCALE_OVER_ONE ); }
		}

		private double CheckRange( double value )
		{
			if ( value < 0.0 )
			{
				value = 0.0;
			}
			else if ( value > 1.0 )
			{
				value = 1.0;
			}
			return value;
		}

		public override string ToString()
		{
			return string.Format( "H: {0:#0.##} S: {1:#0.##} L: {2:#0.##}", Hue, Saturation, Luminosity );
		}

		public string ToRGBString()
		{
			BBColor color = this;
			return string.Format( "R: {0:#0.##} G: {1:#0.##} B: {2:#0.##}", color.R, color.G, color.B );
		}

		public static implicit operator BBColor( ColorHLS colorHLS )
		{
			var red = 0.0;
			var green = 0.0;
			var blue = 0.0;
			// Zero luminosity gives black; zero saturation gives a grey equal to the luminosity.
			if ( colorHLS.luminosity != 0.0 )
			{
				if ( colorHLS.saturation == 0.0 )
				{ // greyscale image
					var rgb = colorHLS.luminosity;
					blue = rgb;
					green = rgb;
					red = rgb;
				}
				else
				{
					var temp2 = GetTemp2( colorHLS );
					// For hue 0 at full saturation and half luminosity, temp2 is 1 and temp1 is 0;
					// red uses hue 1/3 and yields 1, and green uses hue 0 and yields 0.
					var temp1 = 2.0 * colorHLS.luminosity - temp2;

					red =		GetColorComponent( temp1, temp2, colorHLS.hue + ONE_THRID );
					green =	GetColorComponent( temp1, temp2, colorHLS.hue + 0.0 );
					blue =	GetColorComponent( temp1, temp2, colorHLS.hue - ONE_THRID );
				}
			}
			// Each channel is truncated, so 0.5 becomes 127.
			return BBColor.FromArgb( (int)( 255.0 * red ), (int)( 255.0 * green ), (int)( 255.0 * blue ) );
		}

		private static double GetColorComponent( double temp1, double temp2, double temp3 )
		{
			temp3 = MoveIntoRange( temp3 );
			if ( temp3 < ONE_SIXTH )
			{
				return temp1 + ( temp2 - temp1 ) * 6.0 * temp3;
			}
			else if ( temp3 < 0.5 )
			{
				return temp2;
			}
			else if ( temp3 < TWO_THRIDS )
			{
				return temp1 + ( ( temp2 - temp1 ) * ( TWO_THRIDS - temp3 ) * 6.0 );
			}
			else
			{
				return temp1;
			}
		}

		/// <summary>
		/// Wraps by a single step, which covers hue plus or minus a third for hues from 0 to 1.
		/// </summary>
		private static double MoveIntoRange( double temp3 )
		{
			if ( temp3 < 0.0 )
			{
				temp3 += 1.0;
			}
			else if ( temp3 > 1.0 )
			{
				temp3 -= 1.0;
			}
			return temp3;
		}

		private static double GetTemp2( ColorHLS colorHLS )
		{
			double temp2;
			if ( colorHLS.luminosity < 0.5 )
			{
				temp2 = colorHLS.luminosity * ( 1.0 + colorHLS.saturation );
			}
			else
			{
				temp2 = ( colorHLS.luminosity + colorHLS.saturation ) - ( colorHLS.luminosity * colorHLS.saturation );
			}
			return temp2;
		}

		private const double ONE_OVER_360 = 1.0 / 360.0;
		public static implicit operator ColorHLS( BBColor color )
		{
			return new ColorHLS { hue = color.GetHue() * ONE_OVER_360, luminosity = color.GetBrightness(), saturation = color.GetSaturation() };
		}

		public ColorHLS()
		{
		}

		public ColorHLS( BBColor color )
		{
			SetRGB( color );
		}

		public ColorHLS( int red, int green, int blue )
		{
			SetRGB( red, green, blue );
		}

		public ColorHLS( int color )
		{
			SetRGB( color );
		}

		public ColorHLS( double hue, double saturation, double luminosity )
		{
			Hue = hue;
			Saturation = saturation;
			Luminosity = luminosity;
		}

		/// <summary>
		/// Defaults of 1 convert to white: temp2 and temp1 both become 1, so every channel is 255.
		/// </summary>
		private double hue = 1.0;
		private double saturation = 1.0;
		private double luminosity = 1.0;

		public void SetRGB( int red, int green, int blue )
		{
			ColorHLS color = BBColor.FromArgb( red, green, blue );
			hue = color.hue;
			saturation = color.saturation;
			luminosity = color.luminosity;
		}

		public void SetRGB( BBColor color )
		{
			ColorHLS colorHLS = color;
			hue = colorHLS.hue;
			saturation = colorHLS.saturation;
			luminosity = colorHLS.luminosity;
		}

		public void SetRGB( int color )
		{
			ColorHLS colorHLS = BBColor.FromArgb( color );
			hue = colorHLS.hue;
			saturation = colorHLS.saturation;
			luminosity = colorHLS.luminosity;
		}

		/// <summary>
		/// A positive factor moves the value that fraction of the way toward 1, and a negative one
		/// scales it toward 0: luminosity 0.4 with 0.5 becomes 0.7, and with -0.5 becomes 0.2. A
		/// factor of 0 leaves that component untouched, and hue is clamped rather than wrapped.
		/// </summary>
		public void Adjust( float pHueFactor, float pLuminosityFactor, float pSaturationFactor )
		{
			if ( pLuminosityFactor != 0.0 )
			{
				if ( pLuminosityFactor > 0.0 ) // Lightening?
				{
					luminosity += ( 1.0 - luminosity ) * pLuminosityFactor;
				}
				else
				{
					luminosity *= 1.0f + pLuminosityFactor;
				}

				if ( luminosity < 0.0 )
				{
					luminosity = 0.0;
				}
				if ( luminosity > 1.0 )
				{
					luminosity = 1.0;
				}
			}

			if ( pSaturationFactor != 0.0 )
			{
				if ( pSaturationFactor > 0.0 ) // More Saturation?
				{
					saturation += ( 1.0 - saturation ) * pSaturationFactor;
				}
				else
				{
					saturation *= 1.0f + pSaturationFactor;
				}

				if ( saturation < 0.0 )
				{
					saturation = 0.0;
				}
				if ( saturation > 1.0 )
				{
					saturation = 1.0;
				}
			}

			if ( pHueFactor != 0.0 )
			{
				if ( pHueFactor > 0.0 ) // Warmer?
				{
					hue += ( 1.0 - hue ) * pHueFactor;
				}
				else
				{
					hue *= 1.0f + pHueFactor;
				}

				if ( hue < 0.0 )
				{
					hue = 0.0;
				}
				if ( hue > 1.0 )
				{
					hue = 1.0;
				}
			}
		}
	}
}
