using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	/// <summary>
	/// Interface for using GDI PathGradientBrush.
	/// </summary>
	public class PDFBrushPathGradientGDI : PDFBrushGDI
	{					
		/// <summary>
		/// Path gradient brush.
		/// </summary>
		public System.Drawing.Drawing2D.PathGradientBrush PathGradientBrush
		{
			get
			{
				// Returns null when the base Brush holds some other brush type, so this typed view
				// is only set for path gradient brushes.
				return Brush as PathGradientBrush;
			}	
			
			protected set 
			{
				Brush = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFBrushPathGradientGDI"/> class.
		/// </summary>
		/// <param name="pGradiantPath">
		/// A <see cref="IPDFGraphicsPath"/> which is the gradient path.
		/// </param>
		/// <param name="pColor">
		/// A <see cref="BBColor"/> which is the center color.
		/// </param>
		/// <param name="pSuroundColors">
		/// A <see cref="BBColor[]"/> which is array of surround colors.
		/// </param>
		/// <param name="pFocusScales">
		/// A <see cref="BBPointF"/> which is the focus scales.
		/// </param>
		public PDFBrushPathGradientGDI(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
			: base(new PathGradientBrush((pGradiantPath as PDFGraphicsPathGDI).GraphicsPath))
		{		
			// The base constructor has already stored the brush, so the typed property can read it
			// back here.
			PathGradientBrush.CenterColor = pColor.ToGDIColor();
			// GDI+ needs System.Drawing colors, so each surround color is converted one by one. An
			// empty input array gives an empty surround array.
			Color[] lSurroundColors = new Color[pSuroundColors.Length];
			
			for (int i = 0; i < pSuroundColors.Length; ++i)
			{
				lSurroundColors[i] = pSuroundColors[i].ToGDIColor();
			}
			
			PathGradientBrush.SurroundColors = lSurroundColors;
			// Focus scales set how far the center color spreads toward the boundary. For example,
			// (0.5, 0.5) fills the inner half of the path with the center color.
			PathGradientBrush.FocusScales = pFocusScales.ToGDI();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFBrushPathGradientGDI"/> class.
        /// </summary>
        /// <param name="pPathGradientBrush">
        /// A <see cref="PathGradientBrush"/>
        /// </param>
		private PDFBrushPathGradientGDI(PathGradientBrush pPathGradientBrush, bool pDisposable) : base(pPathGradientBrush, pDisposable)
		{
		}
				
		
		#region PDFBrushGDI Implementation
		public override BBColor Color
		{
			get
			{
				// Only the center color is exposed as the brush color. Surround colors go through
				// SurroundColors.
				return PathGradientBrush.CenterColor.ToBBColor();
			}
			
			set
			{
				PathGradientBrush.CenterColor = value.ToGDIColor();;
			}
		}
		
		/// <summary>
		/// Surround Colors of the gradient
		/// </summary>
		public Color[] SurroundColors
		{
			get { return PathGradientBrush.SurroundColors; }
			set { PathGradientBrush.SurroundColors = value; }
		}
		
		public override void Dispose()
		{
			// With this guard, a second Dispose call sees null and does nothing.
			if (PathGradientBrush != null)
			{
				 PathGradientBrush.Dispose();
			}
			
			// Clearing Brush stops later typed access from reaching a disposed brush.
			PathGradientBrush = null;
		}
		#endregion
	}
}
