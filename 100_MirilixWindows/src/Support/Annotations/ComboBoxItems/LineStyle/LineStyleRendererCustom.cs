/*
 * Draws the combo-box preview of a custom line style. It wraps the GDI+ Graphics in a
 * PDFGraphicsGDI adapter, hands drawing to the style's own Data.DrawPreview, then lets the base
 * renderer finish the item.
 */
using System.Drawing;
using System.Windows.Media;

using Mirilix.Core.Graphics;

using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle
{
    public class LineStyleRendererCustom : ALineStyleRenderer
    {
        //=========================================================================================================
        #region LineStyleRendererCustom(ILineStyle pLineStyle)
        public LineStyleRendererCustom(ILineStyle pLineStyle)
            : base(pLineStyle)
        {
        }
        #endregion

        //=========================================================================================================
        #region DrawItem
        public override void DrawItem(
            System.Drawing.Graphics pGraphics,
            BBRectangle pRectangle,
            BBPoint p1,
            BBPoint p2,
            bool pSelected,
            bool pDisabled,
            LineEndEnum pStart,
            LineEndEnum pEnd,
            System.Drawing.Color pLineColor)
        {
            var customLineStyle = m_oLineStyle as LineStyleCustom;

            // The adapter lets the style's drawing code, written against the PDF graphics API,
            // paint straight onto the GDI+ surface.
            PDFGraphicsGDI gfx = new PDFGraphicsGDI(pGraphics, APDFGraphicsType.Normal);

            var color = pLineColor.ToBBColor();
            // DrawPreview takes float geometry and a BBColor, so the integer rectangle, points and
            // GDI color are converted first.
            var rect1 = (BBRectangleF)pRectangle;
            var peff1 = (BBPointF)p1;
            var peff2 = (BBPointF)p2;
            var intensity = -1;

            customLineStyle.Data.DrawPreview(gfx, color, rect1, peff1, peff2, intensity);
            // Called after the preview, so whatever the base class draws is painted over it.
            base.DrawItem(pGraphics, pRectangle, p1, p2, pSelected, pDisabled, pStart, pEnd, pLineColor);    
        }
        #endregion
    }
}
