/*
 * Wraps a GDI+ LinearGradientBrush as a PDF brush that blends between two end colours, and exposes
 * the first and second colours as BBColor values. The constructor builds the brush from two points
 * and two colours converted to GDI types and hands it to the base class's Brush slot. The typed
 * property is a cast view of that slot, so Color, Color2 and Dispose all read and write through
 * it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI
{
    public class PDFBrushLinearGradientGDI : PDFBrushGDI
    {
        #region "GDI Specific Public Members"

        public LinearGradientBrush LinearGradientBrush
        {
            // Yields null if the base Brush holds another brush type or has been cleared by
            // Dispose.
            get { return Brush as LinearGradientBrush; }
            protected set
            {
                Brush = value;
            }
        }
        #endregion
        #region "Constructors"

        public PDFBrushLinearGradientGDI(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2) : 
            base(new LinearGradientBrush(pPoint1.ToGDI(), pPoint2.ToGDI(), pColor1.ToGDIColor(), pColor2.ToGDIColor()))
        {

        }

        private PDFBrushLinearGradientGDI(LinearGradientBrush pLinearGradientBrush, bool pDisposable)
            : base(pLinearGradientBrush, pDisposable)
        {
        }

        #endregion
        #region "IPDFBrush Members"

        public override BBColor Color
        {
            get
            {
                return LinearGradientBrush.LinearColors[0].ToBBColor();
            }
            set
            {
                // LinearColors returns a copy of the two-colour array, so the edited array must be
                // assigned back for the change to reach the brush. Only element 0 changes here, so
                // a red-to-blue brush set to green becomes green-to-blue.
                Color[] lColors = LinearGradientBrush.LinearColors;
                lColors[0] = value.ToGDIColor();
                LinearGradientBrush.LinearColors = lColors;
            }
        }

        public BBColor Color2
        {
            get
            {
                return LinearGradientBrush.LinearColors[1].ToBBColor();
            }
            set
            {
                Color[] lColors = LinearGradientBrush.LinearColors;
                lColors[1] = value.ToGDIColor();
                LinearGradientBrush.LinearColors = lColors;
            }
        }

        /// <summary>
        /// Disposes the GDI+ brush and then clears the shared Brush slot, so Color and Color2 must
        /// not be read or set afterwards; a second call finds null and skips disposal.
        /// </summary>
        public override void Dispose()
        {
            if (LinearGradientBrush != null)
            {
                LinearGradientBrush.Dispose();
            }
            
            LinearGradientBrush = null;
        }

        #endregion
    }
}
