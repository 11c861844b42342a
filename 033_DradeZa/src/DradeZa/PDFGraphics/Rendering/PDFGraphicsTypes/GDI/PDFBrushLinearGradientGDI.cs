using System.Drawing;

using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI
{
    /// <summary>
    /// Represents a GDI+ linear gradient brush that fills the interior of a Graphic shape with a gradient of a given color.
    /// Although this is inherited from <see cref="Brush"/> - It should NEVER be needed for colors, and should be disposed to free system resources.
    /// </summary>
	/// <exclude />
    public class PDFBrushLinearGradientGDI : PDFBrushGDI
    {
        /// <summary>
        /// Returns null if the wrapped brush is not a LinearGradientBrush.
        /// </summary>
        public LinearGradientBrush LinearGradientBrush
        {
            get
            {
                return (this.Brush as LinearGradientBrush);
            }
            protected set
            {
                this.Brush = value;
            }
        }

	    /// <summary>
        /// Initializes a new instance of the <see cref="PDFBrushLinearGradientGDI"/> class 
        /// using the specified points and colors.
	    /// </summary>
        public PDFBrushLinearGradientGDI(Point pPoint1, Point pPoint2, Color pColor1, Color pColor2)
            : base (new LinearGradientBrush(pPoint1, pPoint2, pColor1, pColor2))
        {
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        private PDFBrushLinearGradientGDI(LinearGradientBrush pLinearGradientBrush, bool pDisposable)
            : base (pLinearGradientBrush, pDisposable)
        {
        }

        /// <summary>
        /// Get / Set brush color
        /// </summary>
        public override Color Color
        {
            get
            {
                return this.LinearGradientBrush.LinearColors[0];
            }
            set
            {
                // LinearColors returns a copy, so the array has to be assigned back for the change
                // to take effect.
                Color[] lColors = this.LinearGradientBrush.LinearColors;
                lColors[0] = value;
                this.LinearGradientBrush.LinearColors = lColors;
            }
        }

        /// <summary>
        /// Get / Set brush color2
        /// </summary>
        public Color Color2
        {
            get
            {
                return this.LinearGradientBrush.LinearColors[1];
            }
            set
            {
                Color[] lColors = this.LinearGradientBrush.LinearColors;
                lColors[1] = value;
                this.LinearGradientBrush.LinearColors = lColors;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // The base class dispose is not called; only the gradient brush is released here.
            if (this.LinearGradientBrush != null)
            {
                this.LinearGradientBrush.Dispose();
            }
            this.LinearGradientBrush = null;
        }
    }
}
