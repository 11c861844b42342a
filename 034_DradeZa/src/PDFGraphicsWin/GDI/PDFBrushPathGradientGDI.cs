/*
 * Wraps a GDI+ PathGradientBrush as a PDF brush that shades from a centre colour out to colours on
 * the boundary of a path. The constructor takes the GDI+ path out of the given path wrapper,
 * converts the centre colour and each surround colour from BBColor, and sets the focus scales. The
 * typed property is a cast view of the base Brush slot, which Color, SurroundColors and Dispose
 * all go through.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI
{
    public class PDFBrushPathGradientGDI : PDFBrushGDI
    {
        #region "Constructors"

        /// <summary>
        /// pGradiantPath must be a PDFGraphicsPathGDI, because its GraphicsPath is read straight
        /// after an as cast.
        /// </summary>
        public PDFBrushPathGradientGDI(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales) : 
            base(new PathGradientBrush((pGradiantPath as PDFGraphicsPathGDI).GraphicsPath))
        {
            PathGradientBrush.CenterColor = pColor.ToGDIColor();
            // Builds a new array of the same length, so index i keeps the i-th surround colour
            // given, converted to a GDI Color.
            Color[] lSurroundColors = new Color[pSuroundColors.Length];
            for (int lIdx = 0; lIdx < pSuroundColors.Length; lIdx++)
            {
                lSurroundColors[lIdx] = pSuroundColors[lIdx].ToGDIColor();
            }
            PathGradientBrush.SurroundColors = lSurroundColors;
            PathGradientBrush.FocusScales = pFocusScales.ToGDI();
        }

        private PDFBrushPathGradientGDI(PathGradientBrush pPathGradientBrush, bool pDisposable)
            : base(pPathGradientBrush, pDisposable)
        {
        }

        #endregion
        #region "GDI Specific Public Members"

        public PathGradientBrush PathGradientBrush
        {
            get { return Brush as PathGradientBrush; }
            protected set
            {
                Brush = value;
            }
        }

        public override BBColor Color
        {
            get
            {
                return PathGradientBrush.CenterColor.ToBBColor();
            }
            set
            {
                PathGradientBrush.CenterColor = value.ToGDIColor();
            }
        }

        /// <summary>
        /// Unlike Color, this reads and writes GDI+ Color values directly, with no BBColor
        /// conversion.
        /// </summary>
        public Color[] SurroundColors
        {
            get
            {
                return PathGradientBrush.SurroundColors;
            }
            set
            {
                PathGradientBrush.SurroundColors= value;
            }
        }


        #endregion
        #region "Implementation of IPDFBrush"

        /// <summary>
        /// Disposes the brush, then clears the Brush slot through the protected setter; later calls
        /// find null and skip disposal.
        /// </summary>
        public override void Dispose()
        {
            if (PathGradientBrush != null)
            {
                PathGradientBrush.Dispose();
            }
            
            PathGradientBrush = null;
        }

        #endregion
    }
}
