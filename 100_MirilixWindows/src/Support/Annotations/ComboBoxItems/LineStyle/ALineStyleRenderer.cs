/*
 * Draws line-style previews for owner-drawn combo-box rows. CreateRenderer picks a renderer
 * subclass from the style's concrete type. The row-level DrawItem lays out the row, paints the
 * background and passes a sample line's rectangle and end points to the virtual DrawItem, which
 * subclasses can override. The base virtual DrawItem draws only line-end decorations, through
 * DrawLineEnd, which builds each decoration path with the PDF graphics layer, mirrors it about the
 * line, and fills or outlines it. In drop-down rows the row-level method also writes the style's
 * name and description.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using static Mirilix.Windows.UI.Themes.BBTheme;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle
{
    /// <summary>
    /// Base renderer for line styles shown in combo boxes.
    /// </summary>
    public class ALineStyleRenderer
    {
        /// <summary>
        /// The style this renderer shows, fixed at construction; its Name and Description supply
        /// the row text.
        /// </summary>
        protected ILineStyle m_oLineStyle;

        /// <summary>
        /// The factory method for LineStyle Renderers.
        /// </summary>
        /// <param name="pLineStyle">The line style to render.</param>
        /// <returns>A renderer for the style.</returns>
        public static ALineStyleRenderer CreateRenderer(ILineStyle pLineStyle)
        {
            // The style is built in
            if (pLineStyle is LineStyleBuiltIn)
            {
                return new LineStyleRendererBuiltIn(pLineStyle);
            }
            // or, the style is custom
            else if(pLineStyle is LineStyleCustom)
            {
                return new LineStyleRendererCustom(pLineStyle);
            }
            // otherwise throw an error
            else
            {
                // Any other ILineStyle ends here with a plain Exception. So does a null argument,
                // since a null reference matches neither type test.
                throw new Exception("Unsupported line style type");
            }
        }

        /// <summary>
        /// Protected CTOR.
        /// </summary>
        /// <param name="pLineStyle">The line style to render.</param>
        protected ALineStyleRenderer(ILineStyle pLineStyle)
        {
            m_oLineStyle = pLineStyle;
        }

        #region Public Methods

        /// <summary>
        /// Draws the line style preview with its name and description.
        /// </summary>
        public void DrawItem(DrawItemEventArgs e, Font pFont, Font pFontItalic, bool pDrawBackground, bool isEnabled)
        {
            // When the item is disabled, the combo box's own colours are replaced by the theme
            // background and disabled text colours.
            Color oBackColor = isEnabled ? e.BackColor : Theme.UIBackgroundColor;

            Color oTextColor = isEnabled ? e.ForeColor : Theme.DisabledColor;

            // Callers pass false to leave the background as it was already painted.
            if (pDrawBackground)
            {
                using (var oBackBrush = new SolidBrush(oBackColor))
                {
                    e.Graphics.FillRectangle(oBackBrush, e.Bounds);
                }
            }

            int nWidth = e.Bounds.Width;
            int nHeight = e.Bounds.Height;
            // A fixed 6-pixel margin around the sample line, not scaled for the display.
            int nBorderOffset = 6;

            BBRectangle oLineRectangle;

            // Normal item
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
            {
                // In the combo box's edit area the sample line spans the row less 6 pixels at each
                // side, and no text is drawn.
                oLineRectangle = e.Bounds.ToBB();
                oLineRectangle.X += nBorderOffset;
                oLineRectangle.Width -= (nBorderOffset * 2);
            }
            // Drop down item
            else
            {
                // In drop-down rows the line box sits at the right. Its height is the row height
                // less both margins, and its width is four times that. For a 200×40 row the box is
                // 112 wide and 28 high, placed at X + 82 and Y + 6 and drawn 111×27, and the text
                // gets the left 76 pixels in two 20-pixel bands.
                int nSquareHeight = e.Bounds.Height - (nBorderOffset * 2);
                int nLineWidth = nSquareHeight * 4;

                oLineRectangle = new BBRectangle(
                    e.Bounds.X + e.Bounds.Width - nLineWidth - nBorderOffset, 
                    e.Bounds.Y + nBorderOffset, 
                    nLineWidth - 1, 
                    nSquareHeight - 1);

                nWidth = e.Bounds.Width - nLineWidth - (nBorderOffset * 2);
                // Halving the height puts the name in the top band and the description in the
                // bottom band.
                nHeight = e.Bounds.Height / 2;
            }

            // Both points sit at the vertical middle of the line box, at its left and right edges.
            BBPoint p1 = new BBPoint(oLineRectangle.X, oLineRectangle.Height / 2 + oLineRectangle.Y);
            BBPoint p2 = new BBPoint(
                oLineRectangle.X + oLineRectangle.Width,
                oLineRectangle.Height / 2 + oLineRectangle.Y);

            // Rows too narrow to leave any line width skip the preview but still get their text.
            if (oLineRectangle.Width > 0)
            {
                // Both decorations are passed as None, and the colour is always the theme icon
                // colour whatever the enabled state.
                DrawItem(e.Graphics,
                         oLineRectangle,
                         p1,
                         p2,
                         (e.State & DrawItemState.Selected) == DrawItemState.Selected,
                         (e.State & DrawItemState.Disabled) == DrawItemState.Disabled,
                         LineEndEnum.None,
                         LineEndEnum.None,
                         Theme.IconColor);
            }
            
            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
            {
                // Draw the string value
                TextRenderer.DrawText(e.Graphics,
                                      m_oLineStyle.Name,
                                      pFont,
                                      new Rectangle(
                                            e.Bounds.X,
                                            e.Bounds.Y,
                                            nWidth,
                                            nHeight),
                                      oTextColor,
                                      TextFormatFlags.EndEllipsis);

                if (m_oLineStyle.Description != null)
                {
                    // The description band starts at Y + nHeight. This test is false only when
                    // halving gives no smaller band, as with a zero-height row.
                    if (nHeight < e.Bounds.Height)
                    {
                        // Draw the string value
                        TextRenderer.DrawText(e.Graphics,
                                              m_oLineStyle.Description,
                                              pFontItalic,
                                              new Rectangle(
                                                    e.Bounds.X,
                                                    e.Bounds.Y + nHeight,
                                                    nWidth,
                                                    nHeight),
                                              oTextColor,
                                              TextFormatFlags.EndEllipsis);
                    }
                }
            }
        }

        /// <summary>
        /// This is the concrete method that will be drawn for built in and custom renderers.  Any
        /// sort of renderer that doesn't use the built in or custom types will override this method.
        /// </summary>
        /// <param name="pGraphics">The graphics to draw on.</param>
        /// <param name="pRectangle">The area of the line.</param>
        /// <param name="p1">The line start.</param>
        /// <param name="p2">The line end.</param>
        /// <param name="pSelected">Whether the item is selected.</param>
        /// <param name="pDisabled">Whether the item is disabled.</param>
        /// <param name="pStart">The line start decoration.</param>
        /// <param name="pEnd">The line end decoration.</param>
        /// <param name="pLineColor">The line color.</param>
        public virtual void DrawItem(
            Graphics pGraphics,
            BBRectangle pRectangle,
            BBPoint p1,
            BBPoint p2,
            bool pSelected,
            bool pDisabled,
            LineEndEnum pStart,
            LineEndEnum pEnd,
            Color pLineColor)
        {
            // With both decorations None nothing is drawn; the base method never draws the line
            // between p1 and p2 itself.
            if (pStart != LineEndEnum.None || pEnd != LineEndEnum.None)
            {
                Pen oPen = new Pen(pLineColor, 2);
                SolidBrush oBrush = new SolidBrush(pLineColor);

                // Draw begin and end
                if (pStart != LineEndEnum.None)
                {
                    // The start decoration sits at p1 and the end decoration at p2; the flag tells
                    // DrawLineEnd which point to build at.
                    DrawLineEnd(pGraphics, pStart, oBrush, oPen, p1, p2, true);
                }

                if (pEnd != LineEndEnum.None)
                {
                    DrawLineEnd(pGraphics, pEnd, oBrush, oPen, p1, p2, false);
                }

                // Free memory.
                oBrush.Dispose();
                oPen.Dispose();
            }
        }

        /// <summary>
        /// Builds the decoration path at p1, pointing away from p2, for a start, or at p2 for an
        /// end. The radius is a fixed 2.5 that is not scaled for the display. The path is drawn
        /// under a vertical mirror, and then the caller's transform is restored.
        /// </summary>
        private void DrawLineEnd(Graphics pGraphics, LineEndEnum pLineEnd, Brush pFillBrush, Pen pLinePen, BBPointF p1, BBPointF p2, bool pStart)
        {
            PDFGraphicsGDI oPDFGraphics = new PDFGraphicsGDI(pGraphics, APDFGraphicsType.Normal);
            PDFGraphicsPathGDI oPath;

            if (pStart)
            {
                oPath = (PDFGraphicsPathGDI)oPDFGraphics.CreateGraphicsPathEndPoint(p1, p2, pLineEnd, 2.5f);
            }
            else
            {
                oPath = (PDFGraphicsPathGDI)oPDFGraphics.CreateGraphicsPathEndPoint(p2, p1, pLineEnd, 2.5f);
            }

            Matrix oMatrixOriginal = pGraphics.Transform;

            // The mirror maps y to 2·p1.Y − y, so it flips the path about the line's own height.
            // The caller gives p1 and p2 the same Y, so the line itself stays put. With p1.Y 20, a
            // path point at y 23 is drawn at 17.
            using (Matrix oMirror = new Matrix(1f, 0, 0, -1, 0, p1.Y * 2))
            {
                pGraphics.MultiplyTransform(oMirror);
            }

            // Only closed shapes are filled; every decoration gets the outline below.
            switch (pLineEnd)
            {
                case LineEndEnum.Square:
                case LineEndEnum.Circle:
                case LineEndEnum.Diamond:
                case LineEndEnum.ClosedArrow:
                case LineEndEnum.RClosedArrow:
                {
                    pGraphics.FillPath(pFillBrush, oPath.GraphicsPath);
                    break;
                }
            }
            
            pGraphics.DrawPath(pLinePen, oPath.GraphicsPath);
            // Restoring the saved copy undoes the mirror; this method owns that copy, so it
            // disposes of it next.
            pGraphics.Transform = oMatrixOriginal;
            oMatrixOriginal.Dispose();
            oPath.Dispose();
        }

        #endregion Public Methods
    }
}
