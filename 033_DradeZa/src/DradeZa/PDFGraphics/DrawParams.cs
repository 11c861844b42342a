using System;
using System.Drawing;
using Mirilix.Utilities;

namespace DradeZa.PDFGraphics
{
	/// <summary>
	/// Class for storing variables needed to properly render the Page. There are two different ways to create a Draw
	/// Params object: Through the DrawOn page Funciton and creating one through the constructor. Through the DrawOn 
	/// page, the Clone is also created as well as the needed values like UseLineWeights and HideHeaderFooter
	/// </summary>
	public class DrawParams
	{
		/// <summary>
		/// If True we are initializing the page.
		/// </summary>
		public bool Initialize;

		/// <summary>
		/// If True we are dimming the page.
		/// </summary>
		public bool Dim;

		/// <summary>
		/// When Dimming the page 0 = white, 255 = Normal Page
		/// </summary>
		public byte DimValue;

		/// <summary>
		/// If True does not clip to the Crop box.
		/// Turn this on/off when drawing Tools, Text Boxes and Annotationes while editing.
		/// </summary>
		public bool NoClip;

		/// <summary>
		/// If True we draw text
		/// </summary>
		public bool DrawText;
		/// <summary>
		/// If True the page has only been drawn once.
		/// </summary>
		public bool FirstDraw;

		/// <summary>
		/// If True use the Line Weights
		/// </summary>
		public bool UseLineWeights;
		/// <summary>
		/// True if SmoothingMode should be set to None. Is used for getting thumbnails and a few other purposes.
		/// </summary>
		public bool NoSmoothing;
		/// <summary>
		/// If True then do not allow header/footer drawing.
		/// </summary>
		public bool HideHeaderFooter;

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DrawParams"/> class for an annotation.
		/// Do not create Draw Params this way, this function is for Annotation renders only, use DrawOn page
		/// and pass in a DrawParams as a parameter.
		/// </summary>
		/// <param name="pDim">True to dim the annotation.</param>
		/// <param name="pDimfaction">The dim factor.</param>
		/// <param name="pDrawText">True to draw the text part of the annotation.</param>
		/// <param name="pNoSmoothing">
		/// True if SmoothingMode should be set to None. Is used for getting thumbnails and a few other purposes.
		/// </param>
		/// <returns>A new DrawParams instance for an annotation</returns>
		public static DrawParams Annotation(bool pDim, float pDimfaction, bool pDrawText, bool pNoSmoothing)
		{
			// The dim factor is clamped to 0..1 and scaled to a byte, so 0.5 gives 127 and values
			// outside the range give 0 or 255; clipping is always on for annotations.
			var b = new DrawParams(true, pDim, false, pNoSmoothing)
			{
				DimValue = (byte) (Math.Min(1, Math.Max(pDimfaction, 0f))*255f),
				DrawText = pDrawText,
				UseLineWeights = true,
				FirstDraw = false,
			};
			return b;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawParams"/> class for a page.
		/// Do not create Draw Params this way, this function is for Page renders only, use DrawOn page
		/// and pass in a DrawParams as a parameter.
		/// </summary>
		/// <param name="pDim">True to dim the page.</param>
		/// <param name="pNoClip">If True, does not clip to the Crop box.</param>
		/// <param name="pNoSmoothing">
		/// True if SmoothingMode should be set to None. Is used for getting thumbnails and a few other purposes.
		/// </param>
		/// <returns>A new DrawParams instance for a page</returns>
		public static DrawParams Page(bool pDim, bool pNoClip, bool pNoSmoothing)
		{
			// The pNoClip argument is passed on, so pages created here clip to the crop box unless
			// it is true.
			var b = new DrawParams(true, pDim, pNoClip, pNoSmoothing)
			{
				UseLineWeights = PreferenceKeg.LineWeightsOn
			};
			return b;
		}

		/// <summary>
		/// Defaults mean no dimming, full brightness, clipping on, text and line weights drawn, and
		/// smoothing allowed.
		/// </summary>
		internal DrawParams(bool pInitialize)
		{
			Initialize = pInitialize;
			Dim = false;
			DimValue = 255;
			NoClip = false;
			DrawText = true;
			FirstDraw = true;
			UseLineWeights = true;
			this.NoSmoothing = false;
			this.HideHeaderFooter = false;
		}

		private DrawParams(bool pInitialize, bool pDim, bool pNoClip, bool pNoSmoothing)
		{
			Initialize = pInitialize;
			Dim = pDim;
			DimValue = 255;
			NoClip = pNoClip;
			DrawText = true;
			FirstDraw = true;
			UseLineWeights = true;
			this.NoSmoothing = pNoSmoothing;
			this.HideHeaderFooter = false;
		}
		#endregion constructors
		/// <summary>
		/// Creates a copy of this DrawParams.
		/// </summary>
		/// <returns>A new DrawParams.</returns>
		public DrawParams Clone()
		{
			// Starts from the internal constructor and then copies every public field, so a new
			// field must also be added here or clones will fall back to its default.
			var b = new DrawParams(Initialize)
			{
				Dim = Dim,
				DimValue = DimValue,
				DrawText = DrawText,
				FirstDraw = FirstDraw,
				NoClip = NoClip,
				NoSmoothing = NoSmoothing,
				UseLineWeights = UseLineWeights,
				HideHeaderFooter = HideHeaderFooter,
			};
			return b;
		}

		/// <summary>
		///		Control of dimming per the supplied parameters
		/// </summary>
		/// <param name="pDim">True if dimming, False otherwise</param>
		/// <param name="pDimValue">The dim value, 0 = white, 255 = normal.</param>
		public void SetDim(Boolean pDim, Byte pDimValue)
		{
			Dim = pDim;
			DimValue = pDimValue;
		}


		/// <summary>
		/// Takes the Color passed in and dims it by the Dim Value if the page is dimmed otherwise return the passed in
		/// color.
		/// </summary>
		/// <param name="dimIn">Color to dim</param>
		/// <returns>Result dimming onDimValue of the color passed in, IF Draw Params is set to dim otherwise just returns the color passed in. </returns>
		internal Color DimColor(Color dimIn)
		{
			// converts the color to its gray luminance and blends it toward white by DimValue
			if (Dim)
			{
				// Uses 0.3/0.59/0.11 luminance weights, so pure red (255,0,0) gives 76.
				var avg = (int) ((float) dimIn.R*0.3f + (float) dimIn.G*0.59f + (float) dimIn.B*0.11f);
				// Shifting by 8 divides by 256 rather than 255, so with DimValue 255 a white input
				// gives 254+0 = 254, not 255. With DimValue 0 every color becomes 255, which is
				// white.
				int falloff = (avg*DimValue >> 8) + 255 - DimValue;
				// The result is always an opaque gray, and the alpha of the input is dropped.
				return Color.FromArgb(falloff, falloff, falloff);
			}
			return dimIn;
		}
	}
}
