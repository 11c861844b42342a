using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;



namespace Mirilix.Utilities.GUI.Support
{
    /// <summary>
    /// Utility class to assist when drawing with the System.Drawing namespace
    /// </summary>
    public static class DrawingUtil
    {
        #region Public variables
        /// <summary>Text border.</summary>
        public static readonly int TEXT_BORDER = FormsUtil.ScaleUIHiRes(2);
        /// <summary>Width of the button spacer.</summary>
        public static readonly int BUTTON_SPACER = FormsUtil.ScaleUIHiRes(8);
        /// <summary>Width and height of collapse button</summary>
        public static readonly int COLLAPSE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(10);
        /// <summary>Height of header before DPI scaling</summary>
        public static readonly int HEADER_HEIGHT = FormsUtil.ScaleUIHiRes(27);
        #endregion

        /// <summary>
        /// Utility line spacing constant - 1.15.
        /// </summary>
        public const float LEADING = 1.15f;

        /// <summary>
        /// Cache of all measured texts.
        /// </summary>
        private static Dictionary<Font, Dictionary<string, int>> sMeasuredTexts;

        /// <summary>
        /// Cached gray-scale image attributes used to draw disabled images.
        /// </summary>
        private static ImageAttributes mAttrGrayScale;

        /// <summary>
        /// Justification of a drawn element within its bounding area.
        /// </summary>
        public enum DrawingJustificationEnu : int
        {
            Left = 0,
            Right = 1,
            Center = 2,
        }

        #region Public methods
        /// <summary>
        /// Draw triangle on given graphics context with given parameters.
        /// </summary>
        /// <param name="pGraphics">Graphics context this method will draw on</param>
        /// <param name="pColor">Color for home icon</param>
        /// <param name="pDirection">Direction to draw triangle</param>
        /// <param name="pTip">Point (pixels) for the tip of the triangle</param>
        /// <param name="pLength">Length of triangle</param>
        public static void DrawTriangle(Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength)
        {
            DrawTriangle(pGraphics, pColor, pDirection, pTip, pLength, false);
        }

        /// <summary>
        /// Draw triangle on given graphics context with given parameters.
        /// </summary>
        /// <param name="pGraphics">Graphics context this method will draw on</param>
        /// <param name="pColor">Color for home icon</param>
        /// <param name="pDirection">Direction to draw triangle</param>
        /// <param name="pTip">Point (logical units) for the tip of the triangle</param>
        /// <param name="pLength">Length of triangle</param>
        /// <param name="pScalable">Whether to use DPI-scaled height</param>
        public static void DrawTriangle(Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength, bool pScalable)
        {
            Pen color = new Pen(pColor);

            if (pScalable)
            {
                // The length only ever grows. The scaled length, or with large icons at least 1.5
                // times the given length, replaces pLength only when larger; for example, length 4
                // with large icons becomes at least 6.
                int heightInPixels = FormsUtil.ScaleUIHiRes(pLength);
                if (Mirilix.Utilities.Redline.PreferenceCan.UIUseLargeIcons)
                {
                    // 50% larger than minimum when enabling large icons
                    heightInPixels = Math.Max(heightInPixels, (int) Math.Round(pLength * 1.5));
                }

                if (heightInPixels > pLength)
                {
                    pLength = heightInPixels;
                }
            }

            // Each case draws one line per step, each two units longer than the last, so a length
            // of n gives n rows and a base of 2n-1 pixels. A pLength of 0 or less draws nothing,
            // and so does a direction not listed.
            switch (pDirection)
            {
                case TriangleDirectionEnu.Left:
                    for (int i = 0; i < pLength; i++)
                    {
                        // The start is nudged by a tenth so that the i = 0 line at the tip has
                        // non-zero length.
                        pGraphics.DrawLine(color, pTip.X + i, pTip.Y - i - .1f, pTip.X + i, pTip.Y + i);
                    }
                    break;
                case TriangleDirectionEnu.Right:
                    for (int i = 0; i < pLength; i++)
                    {
                        pGraphics.DrawLine(color, pTip.X - i, pTip.Y - i - .1f, pTip.X - i, pTip.Y + i);
                    }
                    break;
                case TriangleDirectionEnu.Up:
                    for (int i = 0; i < pLength; i++)
                    {
                        pGraphics.DrawLine(color, pTip.X - i - .1f, pTip.Y + i, pTip.X + i, pTip.Y + i);
                    }
                    break;
                case TriangleDirectionEnu.Down:
                    for (int i = 0; i < pLength; i++)
                    {
                        pGraphics.DrawLine(color, pTip.X - i - .1f, pTip.Y - i, pTip.X + i, pTip.Y - i);
                    }
                    break;
                case TriangleDirectionEnu.DownRight:
                    for (int i = 0; i < pLength; i++)
                    {
                        // DownRight draws a right-angled triangle. The column at the tip is
                        // pLength-1 tall and each column to the left is one shorter, so the square
                        // corner sits at the tip.
                        pGraphics.DrawLine(color, pTip.X - i, pTip.Y, pTip.X - i, pTip.Y - (pLength - 1) + i - .1f);
                    }
                    break;
            }
            color.Dispose();
        }

        /// <summary>
        /// Draw the "Active" collapsible header at the given rectangle.
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pRect">Bounding box of the header to draw</param>
        public static void DrawActiveHeader(Graphics g, Rectangle pRect)
        {
            // Use a gradient brush to draw the header
            LinearGradientBrush lgb = new LinearGradientBrush(pRect, ColorUtil.BB_COLOR_TABLE.ButtonPressedGradientBegin, ColorUtil.BB_COLOR_TABLE.ButtonPressedGradientEnd, LinearGradientMode.Vertical);
            // This is the same three-stop blend as DrawHeader, using the pressed-button colors.
            // The brush above needs pRect to have non-zero width and height.
            ColorBlend cb = new ColorBlend(3);
            cb.Colors = new[] { ColorUtil.BB_COLOR_TABLE.ButtonPressedGradientBegin,
                                ColorUtil.BB_COLOR_TABLE.ButtonPressedGradientMiddle,
                                ColorUtil.BB_COLOR_TABLE.ButtonPressedGradientEnd };
            cb.Positions = new[] { 0.0f, 0.5f, 1.0f };

            lgb.InterpolationColors = cb;

            g.FillRectangle(lgb, pRect);
            lgb.Dispose();
        }

        /// <summary>
        /// Draw the "inactive" header at the given rectangle.
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pRect">Bounding box of the header to draw</param>
        public static void DrawHeader(Graphics g, Rectangle pRect)
        {
            DrawHeader(g, pRect, false);
        }

        /// <summary>
        /// Draw the "inactive" header at the given rectangle where it can be highlighted.
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pRect">Bounding box of the header to draw</param>
        /// <param name="pHighlight">Whether to highlight this header</param>
        public static void DrawHeader(Graphics g, Rectangle pRect, bool pHighlight)
        {
            // The gradient brush cannot be built from an empty rectangle, so zero width or height
            // draws nothing.
            if (pRect.Width == 0 || pRect.Height == 0)
            {
                return;
            }

            Color beg = ColorUtil.BB_COLOR_TABLE.ToolStripGradientBegin;
            Color mid = ColorUtil.BB_COLOR_TABLE.ToolStripGradientMiddle;
            Color fin = ColorUtil.BB_COLOR_TABLE.ToolStripGradientEnd;

            // HACK: This should not have worked, but this bug was able to draw 
            //       headers expanded horizontally outside the panel. This needs
            //       further investigation into the commonality between these headers
            //       drawn with this bug fixed and the ones that are drawn expanded.
            Rectangle inflated = pRect;
            // The brush spans one unit more above and below than the filled area, so the fill's
            // top and bottom rows stop just short of the end colors.
            inflated.Inflate(0, 1);

            LinearGradientBrush lgb = new LinearGradientBrush(inflated, beg, fin, LinearGradientMode.Vertical);
            ColorBlend cb = new ColorBlend(3);
            cb.Colors = new[] { beg, mid, fin };
            cb.Positions = new[] { 0.0f, 0.5f, 1.0f };

            // The three-stop blend replaces the two colors given to the brush constructor. The
            // positions must start at 0 and end at 1.
            lgb.InterpolationColors = cb;

            g.FillRectangle(lgb, pRect);
            lgb.Dispose();

            // Highlight with an orange overlay if the header is active
            if (pHighlight)
            {
                // Alpha 192 of 255, about 75 percent, lets some of the gradient show through the
                // orange.
                SolidBrush brush = new SolidBrush(Color.FromArgb(192, ColorUtil.BB_ORANGE));
                g.FillRectangle(brush, pRect);
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the section header with the given text. Used to break up the dialog box into "sections"
        /// </summary>
        /// <param name="g"></param>
        /// <param name="font"></param>
        /// <param name="text"></param>
        /// <param name="headerWidth">Width of the header</param>
        /// <param name="color">Color of the text</param>
        public static void DrawHeader(Graphics g, Font font, string text, int headerWidth, Color color)
        {
            // Draws at the origin of g with height HEADER_HEIGHT.
            DrawHeader(g, font, text, Point.Empty, new Size(headerWidth, HEADER_HEIGHT), color);
        }

        /// <summary>
        /// Draws the section header with the given text. Used to break up the dialog box into "sections"
        /// </summary>
        /// <param name="g"></param>
        /// <param name="font"></param>
        /// <param name="text"></param>
        /// <param name="location"></param>
        /// <param name="headerSize"></param>
        /// <param name="color">Color of the text</param>
        public static void DrawHeader(Graphics g, Font font, string text, Point location, Size headerSize, Color color)
        {
            Rectangle rect = new Rectangle(location, headerSize);
            DrawHeader(g, rect);

            Size textSize = TextRenderer.MeasureText( text, font);
            // Centres the text in the header. A header 200 wide with text 80 wide puts the text at
            // 60 past location.X. Text wider than the header gets a negative offset and starts
            // left of it.
            Rectangle txtrect = new Rectangle((rect.Width - textSize.Width) / 2 + location.X, (rect.Height - textSize.Height) / 2 + location.Y, textSize.Width, textSize.Height);
            TextRenderer.DrawText(g, text, font, txtrect, color);
        }

        /// <summary>
        /// Draws the section header with the given text. Used to break up the dialog box into "sections".
        /// Text is drawn on the left side of the header plus an offset pixel count.
        /// </summary>
        /// <param name="g">Graphics object to draw on</param>
        /// <param name="font">Font to write with</param>
        /// <param name="text">Text to write (will not wrap)</param>
        /// <param name="headerSize">Bounding box of the header</param>
        /// <param name="offset">Number of pixels to indent the text</param>
        /// <param name="color">Color of the text</param>
        public static void DrawHeaderTextLeft(Graphics g, Font font, string text, Size headerSize, int offset, Color color)
        {
            // No background is drawn here. offset is the x of the text, which is centred in
            // headerSize's height measured from y 0.
            Rectangle rect = new Rectangle(new Point(offset, 0), headerSize);

            Size textSize = TextRenderer.MeasureText(text, font);
            Rectangle txtrect = new Rectangle(rect.X, (rect.Height - textSize.Height) / 2, textSize.Width, textSize.Height);
            TextRenderer.DrawText( g, text, font, txtrect, color);
        }

        /// <summary>
        /// Draws a collapsible header used to break up the UI into "sections" that can be collapse / expanded by the user.
        /// </summary>
        /// <param name="g">Graphics object to draw on</param>
        /// <param name="font">Font to write text with</param>
        /// <param name="text">Text to write (will not wrap)</param>
        /// <param name="pTitleRect">Bounding box of the title, used for rendering and collapse/expand click events</param>
        /// <param name="pCollapsed">Whether or not to draw in a collapsed state - this changes position of the triangle icon</param>
        public static void DrawCollapsibleHeader(Graphics g, Font font, string text, Rectangle pTitleRect, bool pCollapsed)
        {
            DrawCollapsibleHeader(g, font, text, pTitleRect, true, pCollapsed, false);
        }

        /// <summary>
        /// Overload to <see cref="DrawCollapsibleHeader(Graphics, Font, string, Rectangle, bool)"/> with extra
        /// options for drawing header.
        /// </summary>
        /// <param name="pBackground">Whether or not to draw the gradient header background</param>
        /// <param name="pCollapsed">Whether or not to draw in a collapsed state - this changes position of the triangle icon</param>
        /// <param name="pHighlight">Whether or not to highlight the header as active</param>
        public static void DrawCollapsibleHeader(Graphics g, Font font, string text, Rectangle pTitleRect, bool pBackground, bool pCollapsed, bool pHighlight)
        {
            DrawCollapsibleHeader(g, font, text, pTitleRect, pTitleRect, pBackground, pCollapsed, pHighlight);
        }

        /// <summary>
        /// Overload to <see cref="DrawCollapsibleHeader(Graphics, Font, string, Rectangle, bool)"/>
        /// that allows specifying text region to make text truncate correctly when headers are
        /// resized.
        /// </summary>
        /// <param name="pTitleRect">Title/header area, collapse button, and other non-resizable things use this</param>
        /// <param name="pTextRectangle">Text area - allows resize to be accounted for in truncation. This should be the RIGHT edge of the header - the button spacer, but not the scroll buttons</param>
        public static void DrawCollapsibleHeader(Graphics g, Font font, string text, Rectangle pTitleRect, Rectangle pTextRectangle, bool pBackground, bool pCollapsed, bool pHighlight)
        {
            // A highlight draws the header background even when pBackground is false.
            if (pBackground || pHighlight)
            {
                DrawHeader(g, pTitleRect, pHighlight);
            }

            // Draw collapse / expand button
            Rectangle button = Rectangle.Empty;
            button = DrawCollapseButton(g, pTitleRect, pCollapsed, DrawingJustificationEnu.Left);

            // The button is placed one button width in from pTitleRect.X, and text starts
            // BUTTON_SPACER past its right edge. With scaled sizes of 10 and 8 and X of 0, the
            // button spans 10 to 20 and text starts at 28.
            int indent = button.X + button.Width + BUTTON_SPACER;

            // pTextRectangle.Y gives the text's vertical position. The horizontal position always
            // comes from indent.
            int textOffset_X = pTextRectangle.Y;

            // The width deducts indent as a whole plus 24 scaled units reserved at the right;
            // pTextRectangle.X is not used. For example, width 300 and indent 28 leave 248 with an
            // unscaled reserve.
            int textWidth = pTextRectangle.Width - indent - FormsUtil.ScaleUIHiRes(24);
            int textHeight = pTextRectangle.Height;

            // Draw text
            if (textWidth > 0)
            {
                Rectangle textRect = new Rectangle(indent, textOffset_X, textWidth, textHeight);
                // End ellipsis and vertical centring are on, so DrawText leaves the clip alone and
                // drops the top border offset.
                DrawText(g, font, text, textRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
            }
        }

        /// <summary>
        /// Measures a string using a certain font
        /// </summary>
        /// <param name="pFont">Font to draw text with</param>
        /// <param name="pString">String to measure</param>
        /// <returns>Size needed to draw the string</returns>
        public static Size MeasureText(Font pFont, string pString)
        {
            // The maximal size keeps the proposed size from limiting the result. NoPrefix makes
            // '&' measure as a literal character rather than a mnemonic marker.
            return TextRenderer.MeasureText(pString, pFont, new Size(Int32.MaxValue, Int32.MaxValue), 
                TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// Measures a string assuming word wrap using TextRenderer.MeasureText
        /// </summary>
        /// <param name="pFont">Font to draw text with</param>
        /// <param name="pString">String to measure</param>
        /// <param name="pWidth">Width to word wrap the string using</param>
        /// <returns>Size needed to draw the string</returns>
        public static Size MeasureText(Font pFont, string pString, int pWidth)
        {
            // Height is unbounded, so only pWidth limits the proposed size.
            return TextRenderer.MeasureText(pString, pFont, new Size(pWidth, Int32.MaxValue),
                TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// Measures a string assuming word wrap using TextRenderer.MeasureText
        /// </summary>
        /// <param name="pGraphics">The graphics context in question</param>
        /// <param name="pFont">Font to draw text with</param>
        /// <param name="pString">String to measure</param>
        /// <param name="pWidth">Width to word wrap the string using</param>
        /// <returns>Size needed to draw the string</returns>
        public static Size MeasureText(Graphics g, Font pFont, string pString, int pWidth)
        {
            // Same as above, but measured against the device context of g.
            return TextRenderer.MeasureText(g, pString, pFont, new Size(pWidth, Int32.MaxValue),
                TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// Draws right-justiffied text on a single line at the given location
        /// </summary>
        /// <param name="g">Graphics to draw text on</param>
        /// <param name="font">Font to draw with</param>
        /// <param name="text">String of text to draw</param>
        /// <param name="location">Top-left point to draw text at</param>
        /// <param name="color">Color of text</param>
        public static void DrawTextRightJustified(Graphics g, Font font, string text, Point location, Color color)
        {
            Size size = TextRenderer.MeasureText(text, font);

            // location.X is the right edge of the text, and the text occupies its measured width
            // to the left of it.
            Rectangle boundingRect = new Rectangle(location.X - size.Width, location.Y, size.Width, size.Height);
            
            TextRenderer.DrawText(g, text, font, boundingRect, color, TextFormatFlags.NoPrefix | TextFormatFlags.Right);
        }

        /// <summary>
        /// Draws text on a single wrap at a given location. This does not include word wrap.
        /// </summary>
        /// <param name="g">Graphics to draw on</param>
        /// <param name="font">Font to write with</param>
        /// <param name="text">Text to write</param>
        /// <param name="location">Top left corner of the text block</param>
        /// <param name="color">Color of the text</param>
        public static void DrawText(Graphics g, Font font, string text, Point location, Color color)
        {
            Size size = TextRenderer.MeasureText(text, font);

            // The box is exactly the measured size, so it neither wraps nor clips the text.
            Rectangle boundingRect = new Rectangle(location, size);

            TextRenderer.DrawText(g, text, font, boundingRect, color);
        }

        /// <summary>
        /// Draws text using similar logic as <see cref="DrawText(Graphics, Font, string, Point, Color)"/>
        /// with opportunity for customized rendering with text formatting flags
        /// </summary>
        /// <param name="pBounding">Bounding box to draw the text in</param>
        /// <param name="pFlags"><see cref="TextFormatFlags"/> for drawing.</param>
        public static void DrawText(Graphics g, Font font, string text, Rectangle pBounding, Color color, TextFormatFlags pFlags)
        {
            TextRenderer.DrawText(g, text, font, pBounding, color, pFlags);
        }

        /// <summary>
        /// This specific function exists to draw a string truncated at the start of the text.
        /// This option is not available within the TextFormatFlags enumeration, nor is there
        /// a way to choose this option in the GDI Text Rendering API (according to MSDN). So,
        /// unfortunately, it was necessary to "hack" this capability together using the method
        /// of 'measure and write' until that width matches the target length.
        /// 
        /// Note: This implementation is not particularly fast or effecient, performing a mass of
        /// unoptimized DLL calls. Ideal for use with a single line of text in conjuction with
        /// <see cref="TextFormatFlags.EndEllipsis"/> prior to rendering this line.
        /// </summary>
        /// <param name="g">The graphics to draw on</param>
        /// <param name="font">The font with which to draw the text</param>
        /// <param name="text">The text to draw</param>
        /// <param name="pBounding">Bounding box to draw the text in</param>
        /// <param name="pFlags"><see cref="TextFormatFlags"/> for drawing.</param>
        public static void DrawTextStartEllipses(Graphics g, Font font, string text, Rectangle pBounding, Color color, TextFormatFlags pFlags)
        {
            #region Validate the input flags
            // If we were passed the endEllipsis or pathEllipsis or WordEllipsis flag in the format throw
            if ((pFlags & TextFormatFlags.EndEllipsis) == TextFormatFlags.EndEllipsis)
            {
                // Any flag that asks the renderer to add its own ellipsis is rejected with
                // ArgumentException before anything is drawn.
                throw new ArgumentException("The format parameter passed to the DrawTextStartEllipsis method includes the endEllipsis flag. This method requires the startEllipsis flag.");
            }
            if ((pFlags & TextFormatFlags.PathEllipsis) == TextFormatFlags.PathEllipsis)
            {

                throw new ArgumentException("The format parameter passed to the DrawTextStartEllipsis method includes the PathEllipsis flag. This method requires the startEllipsis flag.");
            }
            if ((pFlags & TextFormatFlags.WordEllipsis) == TextFormatFlags.WordEllipsis)
            {

                throw new ArgumentException("The format parameter passed to the DrawTextStartEllipsis method includes the WordEllipsis flag. This method requires the startEllipsis flag.");
            }
            #endregion

            // Default size.
            Size fit = TextRenderer.MeasureText(g, text, font, pBounding.Size, pFlags);

            // The text already fits.
            if (fit.Width <= pBounding.Width)
            {
                // Text that fits is drawn once with the caller's flags and no ellipsis.
                DrawText(g, font, text, pBounding, color, pFlags);
                return;
            }

            // No-padding text
            Size spaceNPW = TextRenderer.MeasureText(g, "...", font, pBounding.Size, pFlags | TextFormatFlags.NoPadding);

            // This is the width of "..." measured without padding. What is left of the bounds is
            // the width the kept tail of the text must stay below.
            int workingWidthEllipsis = (int)((float)spaceNPW.Width * 1.0f);

            int workingWidthText = pBounding.Width - workingWidthEllipsis;

            // Ellipsis is longer than target bounds
            if (workingWidthText <= 0)
            {
                // When the bounds cannot hold even the ellipsis, nothing is drawn.
                return;
            }
            else
            {
                // Does the text already fit?
                // Let the text write itself to the target area.


                string tail = text;

                // Searches for the longest tail of the text narrower than workingWidthText. It
                // starts at the midpoint and, while the tail is too wide, moves the start forward
                // by half the tail. For example, 20 characters start at 10; if too wide, the start
                // moves to 15; if those 5 fit, it then moves back one character at a time while
                // the tail stays narrower.
                int index = text.Length / 2;

                int truncatedWidth = 0;

                // Start measuring were the input text starts. If the size of this string
                // is greater than the bounding box then we truncate the string to the beginning,
                // otherwise we truncate starting at the end.
                while (tail.Length > 0)
                {
                    tail = text.Substring(index);

                    Size sizeOfSubstring = TextRenderer.MeasureText(g, tail, font, pBounding.Size, pFlags);

                    truncatedWidth = sizeOfSubstring.Width;
                    // The comparison is strict, so the kept tail is always narrower than
                    // workingWidthText.
                    if (sizeOfSubstring.Width < workingWidthText)
                    {
                        // Grows the tail leftwards until one more character would reach the limit
                        // or the whole text is used.
                        while (index > 0) //write the rest
                        {
                            index--;
                            string test = text.Substring(index);

                            sizeOfSubstring = TextRenderer.MeasureText(g, test, font, pBounding.Size, pFlags);

                            if (sizeOfSubstring.Width >= workingWidthText)
                            {
                                break;
                            }

                            tail = test;
                            truncatedWidth = sizeOfSubstring.Width;
                        }

                        break;
                    }
                    else if (tail.Length > 1)
                    {
                        index += tail.Length / 2;
                    }
                    else
                    {
                        // Reaching the end of the text empties tail and ends the loop, and then
                        // nothing is drawn.
                        index++;
                    }
                }

                // The tail is right-aligned against the right edge of pBounding, and the ellipsis
                // is placed directly to its left. For example, bounds at X 0 and width 200, with
                // an ellipsis of 12 and a tail of 150, put the ellipsis at 38 and the tail from 50
                // to 200.
                if (tail.Length > 0)
                {
                    // Draw the ellipsis at the beginning
                    TextRenderer.DrawText(g, "...", font, new Rectangle(pBounding.X + (pBounding.Width - truncatedWidth - workingWidthEllipsis), pBounding.Y, spaceNPW.Width, pBounding.Height), color, pFlags | TextFormatFlags.NoPadding);

                    // Draw the truncated text
                    TextRenderer.DrawText(g, tail, font, new Rectangle(pBounding.X + workingWidthEllipsis, pBounding.Y, workingWidthText, pBounding.Height), color, pFlags | TextFormatFlags.Right);
                }
            }
        }

        /// <summary>
        /// Draws text using similar logic as <see cref="DrawText(Graphics, Font, string, Point, Color)"/>
        /// </summary>
        /// <param name="pBounding">Bounding box to draw the text in</param>
        /// <param name="pEndEllipses">Draw "..." at end of string if it doesn't fit in the bounding box</param>
        /// <param name="pVerticalCenter">True if string should be verticaly centered. Cannot be used in combination with pDescender.</param>
        public static void DrawText(Graphics g, Font pFont, string pString, Rectangle pBoundingBox, Color pColor, 
            bool pEndEllipses, bool pVerticalCenter)
        {
            DrawText(g, pFont, pString, pBoundingBox, pColor, pEndEllipses, pVerticalCenter, false);
        }

        /// <summary>
        /// Draws text using similar logic as <see cref="DrawText(Graphics, Font, string, Point, Color)"/>
        /// </summary>
        /// <param name="pBounding">Bounding box to draw the text in</param>
        /// <param name="pEndEllipses">Draw "..." at end of string if it doesn't fit in the bounding box</param>
        /// <param name="pVerticalCenter">True if string should be verticaly centered. Cannot be used in combination with pDescender.</param>
        public static void DrawText(Graphics g, Font pFont, string pString, Rectangle pBoundingBox, Color pColor,
            bool pEndEllipses, bool pVerticalCenter, bool pRight)
        {
            // These flags make TextRenderer honour the translation and clip set on g, which it
            // otherwise ignores. The clip narrowing below depends on PreserveGraphicsClipping.
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsTranslateTransform;
            // Top-aligned text is pushed down by TEXT_BORDER. Vertical centring sets the offset to
            // 0.
            int yLoc = TEXT_BORDER;

            if (pEndEllipses)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }
            flags |= TextFormatFlags.PreserveGraphicsClipping;

            if (pVerticalCenter)
            {
                flags |= TextFormatFlags.VerticalCenter;
                yLoc = 0;
            }
            if (pRight)
            {
                flags |= TextFormatFlags.Right;
            }

            Region currRegion = null;
            // Without an ellipsis the text would run past the box, so the clip is narrowed to the
            // box for this call and the previous clip is put back afterwards. With an ellipsis,
            // the renderer shortens the text instead.
            if (!pEndEllipses)
            {
                currRegion = g.Clip;
                g.IntersectClip(pBoundingBox);
            }
            TextRenderer.DrawText(g, pString, pFont, new Rectangle(pBoundingBox.X, pBoundingBox.Y + yLoc, pBoundingBox.Width, pBoundingBox.Height), pColor, flags);

            if (!pEndEllipses)
            {
                // Restore clipping region
                g.Clip = currRegion;
                currRegion.Dispose();
            }
        }

        /// <summary>
        /// Draws a lock button and returns the bounding box of the "clickable" area to be used
        /// for mouse events
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pBoundingBox">Collapsible header of the field frame to draw this in</param>
        /// <param name="pJustification">The justification within the header the button will be drawn</param>
        /// <param name="pImage">The lock on / lock off image to draw for the button</param>
        /// <param name="pIndent">The number of pixels this will be indented by</param>
        /// <returns>The bounding box of the drawn button</returns>
        public static Rectangle DrawLockButton(Graphics g, RectangleF pBoundingBox, DrawingJustificationEnu pJustification, 
            Image pImage, int pIndent)
        {
            int width = FormsUtil.ScaleUIHiRes(12);
            int height = FormsUtil.ScaleUIHiRes(12);

            float x = 0;
            float y = 0;

            switch (pJustification)
            {
                case DrawingJustificationEnu.Left:
                    // Placement is the same as in DrawJustifiedButton. Any other justification
                    // value leaves x and y at 0. The returned rectangle is exactly the image area.
                    x = width + pIndent + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Center:
                    x = pBoundingBox.X + (pBoundingBox.Width - width) / 2;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Right:
                    x = (pBoundingBox.Width - (width * 2) - pIndent) + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
            }
            Rectangle button = new Rectangle((int)Math.Round(x), (int)Math.Round(y), width, height);
            g.DrawImage(pImage, button);
            return button;
        }

        /// <summary>
        /// Draws a lock button and returns the bounding box of the "clickable" area to be used
        /// for mouse events
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pBoundingBox">Collapsible header of the field frame to draw this in</param>
        /// <param name="pJustification">The justification within the header the button will be drawn</param>
        /// <param name="pImage">The lock on / lock off image to draw for the button</param>
        /// <param name="pIndent">The number of pixels this will be indented by</param>
        /// <param name="pBackgroundMode">Whether to draw a selected or active background for this</param>
        /// <returns>The bounding box of the drawn button</returns>
        public static Rectangle DrawLockButton(Graphics g, RectangleF pBoundingBox, DrawingJustificationEnu pJustification,
            Image pImage, int pIndent, ButtonBackgroundMode pBackgroundMode)
        {
            return DrawJustifiedButton(g, pImage, pBoundingBox, pJustification, pIndent, pBackgroundMode);
        }

        /// <summary>
        /// Draw a button justified as appropriate with a background and return its bounding box.
        /// </summary>
        /// <param name="g">Graphics to draw button on</param>
        /// <param name="pImage">Image for button</param>
        /// <param name="pBoundingBox">Area that the button will be justified in</param>
        /// <param name="pJustification">Justification of button</param>
        /// <param name="pIndent">Indentation of button</param>
        /// <param name="pBackgroundMode">Type of background highight</param>
        /// <returns>Bounding box of drawn button</returns>
        public static Rectangle DrawJustifiedButton(Graphics g, Image pImage, RectangleF pBoundingBox, 
            DrawingJustificationEnu pJustification, int pIndent,
            ButtonBackgroundMode pBackgroundMode)
        {
            int width = FormsUtil.ScaleUIHiRes(12);
            int height = FormsUtil.ScaleUIHiRes(12);

            float x = 0;
            float y = 0;

            switch (pJustification)
            {
                case DrawingJustificationEnu.Left:
                    // Left leaves one button width of space before the indent, Right leaves one
                    // button width after it, and Center ignores pIndent. For example, with a
                    // 12-unit button, box X 0, width 100 and indent 4, Left puts x at 16 and Right
                    // at 72.
                    x = width + pIndent + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Center:
                    x = pBoundingBox.X + (pBoundingBox.Width - width) / 2;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Right:
                    x = (pBoundingBox.Width - (width * 2) - pIndent) + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
            }
            Rectangle button = new Rectangle((int)Math.Round(x), (int)Math.Round(y), width, height);
            
            // Expand by a pixel to have background be slightly larger than the image. Also,
            // reduce changing both dimensions to exclude the borders
            Rectangle bgRect = button;
            // The net effect of inflating by 2 and shrinking by 1 is that the background starts 2
            // units above and left of the image. Its drawn outline, which covers width plus one,
            // ends 2 units past it. A 12×12 image at (16, 10) gives bgRect (14, 8, 15, 15).
            bgRect.Inflate(2, 2);

            // Reduce the size of the background to decrease the right and bottom side
            // of the rectangle by one pixel to account for actual rendering width
            bgRect.Width -= 1;
            bgRect.Height -= 1;

            // Disable smoothing while drawing the lock button background, which means
            // it will be drawn slightly smaller
            SmoothingMode oldSmoothing = g.SmoothingMode;
            // Smoothing is off only for the background, so its edges land on whole pixels. It is
            // restored before the image is drawn, so the image uses the caller's setting.
            g.SmoothingMode = SmoothingMode.None;

            switch (pBackgroundMode)
            {
                case ButtonBackgroundMode.Active:
                    // The gradient runs from GradientEnd at the top to GradientBegin at the
                    // bottom.
                    using (LinearGradientBrush lgbLock =
                               new LinearGradientBrush(new Point(bgRect.X, bgRect.Y), new Point(bgRect.X, bgRect.Y + bgRect.Height),
                                   ColorUtil.BB_COLOR_TABLE.GradientEnd, ColorUtil.BB_COLOR_TABLE.GradientBegin))
                    {
                        g.FillRectangle(lgbLock, bgRect);
                    }

                    using (Pen borderPen = new Pen(ColorUtil.BB_BLUE10, 1))
                    {
                        g.DrawRectangle(borderPen, bgRect);
                    }

                    break;
                case ButtonBackgroundMode.Selected:
                    using (Pen borderPen = new Pen(ColorUtil.BB_BLUE10, 1))
                    {
                        g.DrawRectangle(borderPen, bgRect);
                    }

                    break;
                case ButtonBackgroundMode.AlternateActive:
                    // The alternate brush and pen belong to the shared color table and are not
                    // disposed here.
                    g.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate, bgRect);
                    break;
                case ButtonBackgroundMode.AlternateSelected:
                    g.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelectionAlternate, bgRect);
                    break;
                // None, or any mode not listed, draws no background.
                case ButtonBackgroundMode.None:
                    break;
            }
            
            // Revert back to the original smoothing for remainder of painting
            g.SmoothingMode = oldSmoothing;

            // The image is drawn last so it sits on top of the background.
            g.DrawImage(pImage, button);
            // The returned area is the background rectangle, not the image, so hit testing
            // includes the margin around the image.
            return bgRect;
        }

        /// <summary>
        /// Draws a close button (X) and returns the bounding box of the "clickable" area to be used for mouse events
        /// X icon and bounding box sizes are based off of collapse button sizes
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pBoundingBox">Bounding Rectangle for the close button</param>
        /// <param name="pJustification">The justification within the header the button will be drawn</param>
        /// <returns>The bounding box of the drawn close button</returns>
        public static Rectangle DrawCloseButton(Graphics g, RectangleF pBoundingBox, DrawingJustificationEnu pJustification)
        {
            int width = COLLAPSE_BUTTON_SIZE;
            int height = COLLAPSE_BUTTON_SIZE;

            float x = 0;
            float y = 0;

            // These are the same placement rules as the collapse button, so the two line up; no
            // indent is taken.
            switch (pJustification)
            {
                case DrawingJustificationEnu.Left:
                    x = width + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Center:
                    x = pBoundingBox.X + (pBoundingBox.Width - width) / 2;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Right:
                    x = (pBoundingBox.Width - (width * 2)) + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
            }

            // The X is inset 2 units from each corner. The pen belongs to the shared color table
            // and is not disposed.
            g.DrawLine(ColorUtil.BB_COLOR_TABLE.PenForeColor, x + 2, y + 2, x + width - 2, y + height - 2);
            g.DrawLine(ColorUtil.BB_COLOR_TABLE.PenForeColor, x + 2, y + height - 2, x + width - 2, y + 2);

            // The returned rectangle is the whole button box, not just the lines.
            return new Rectangle((int)Math.Round(x), (int)Math.Round(y), width, height);
        }

        /// <summary>
        /// Backwards-compatible overload to DrawCollapseButton using the standard text color as it's color
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pBoundingBox">Collapsible header of the field frame to draw this in</param>
        /// <param name="pCollapsed">Whether or not to draw in a collapsed state - this changes the position
        /// of the triangle icon</param>
        /// <param name="pJustification">The justification within the header the button will be drawn</param>
        /// <returns>The bounding box of the drawn button</returns>
        public static Rectangle DrawCollapseButton(Graphics g, RectangleF pBoundingBox, bool pCollapsed, DrawingJustificationEnu pJustification)
        {
            return DrawCollapseButton(g, pBoundingBox, pCollapsed, pJustification, ColorUtil.BB_COLOR_TABLE.ForeColor);
        }

        /// <summary>
        /// Draws the collapse / expand button
        /// </summary>
        /// <param name="g">Graphics object to draw the header on</param>
        /// <param name="pBoundingBox">Collapsible header of the field frame to draw this in</param>
        /// <param name="pCollapsed">Whether or not to draw in a collapsed state - this changes the position 
        /// of the triangle icon</param>
        /// <param name="pJustification">The justification within the header the button will be drawn</param>
        /// <param name="pColor">Color to draw the icon</param>
        /// <returns>The bounding box of the drawn button</returns>
        public static Rectangle DrawCollapseButton(Graphics g, RectangleF pBoundingBox, bool pCollapsed, 
            DrawingJustificationEnu pJustification, Color pColor)
        {
            int width = COLLAPSE_BUTTON_SIZE;
            int height = COLLAPSE_BUTTON_SIZE;

            float x = 0;
            float y = 0;

            switch (pJustification)
            {
                case DrawingJustificationEnu.Left:
                    x = width + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Center:
                    x = pBoundingBox.X + (pBoundingBox.Width - width) / 2;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
                case DrawingJustificationEnu.Right:
                    x = (pBoundingBox.Width - (width * 2)) + pBoundingBox.X;
                    y = pBoundingBox.Y + (pBoundingBox.Height - height) / 2f;
                    break;
            }

            // Collapse Button Graphic
            // collapsed state will draw the triangle facing right
            // expanded state will draw the triangle facing down

            // Calculate the Offset of the graphic within the collapse button
            int offsetX = FormsUtil.ScaleUIHiRes(7);
            int offsetY = FormsUtil.ScaleUIHiRes(5);

            if (pCollapsed)
            {
                // A Right triangle grows leftwards from its tip and a Down triangle grows upwards,
                // so the offsets are swapped between the two states. With offsets 7 and 5 and
                // length 4, the collapsed triangle covers x+4 to x+7 and y+2 to y+8. The expanded
                // one has its tip at (x+5, y+7) and spans x+2 to x+8.
                DrawTriangle(g, pColor, TriangleDirectionEnu.Right, 
                    new Point((int)Math.Round(x) + offsetX, (int)Math.Round(y) + offsetY), 4);
            }
            else
            {
                DrawTriangle(g, pColor, TriangleDirectionEnu.Down, 
                    new Point((int)Math.Round(x) + offsetY, (int)Math.Round(y) + offsetX), 4);
            }

            // The returned rectangle is the whole button box used for clicks, not the triangle.
            return new Rectangle((int)Math.Round(x), (int)Math.Round(y), width, height);
        }

        /// <summary>
        /// Word wrap a string assuming it's already wrapped at some number of lines returned in a string array of lines
        /// </summary>
        /// <param name="pString">String that's already been split up</param>
        /// <returns>Array of lines delimitted by returns only.</returns>
        public static string[] DoWordWrapLineReturnsOnly(string pString)
        {
            // Null or empty input gives one empty line. Only '\r' splits, so text with "\r\n"
            // keeps a '\n' at the start of each following line, and empty lines are kept.
            if (String.IsNullOrEmpty(pString))
            {
                return new[] { "" };
            }
            return pString.Split('\r');
        }

        /// <summary>
        /// Utility method to perform a word wrap on a string using TextRenderer.MeasureText to find
        /// the width of the string.
        /// </summary>
        /// <param name="pFont">Font to draw string with</param>
        /// <param name="pString">String to word wrap</param>
        /// <param name="pWidth">Width of paragraph formatted string given</param>
        /// <returns>Returns an array of lines in the paragraph</returns>
        public static string[] DoWordWrap(Font pFont, string pString, int pWidth)
        {
            return DoWordWrap(pFont, pString, pWidth, 0, 0, 0);
        }

        /// <summary>
        /// Utility method to perform a word wrap on a string using TextRenderer.MeasureText to find
        /// the width of the string.
        /// </summary>
        /// <param name="pFont">Font to draw string with</param>
        /// <param name="pString">String to word wrap</param>
        /// <param name="pWidth">Width of paragraph formatted string given</param>
        /// <param name="pOffset">Indent by which to length lines by</param>
        /// <returns>Returns an array of lines in the paragraph</returns>
        public static string[] DoWordWrap(Font pFont, string pString, int pWidth, int pFirstLineOffset, int pOffset, int pRecursiveIndex)
        {
            if (String.IsNullOrEmpty(pString))
            {
                return new[] { "" };
            }

            List<string> wrapped = new List<string>();
            // Blank lines are dropped by RemoveEmptyEntries. A string made only of line breaks
            // yields no lines at all, so the method then returns an empty array rather than one
            // empty line.
            string[] lines = pString.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            if (lines.Length == 1)
            {
                // Perf optimisation for searching - text that fits on one single line does not need additional processing
                if (sMeasuredTexts == null)
                {
                    // The cache is created on first use. It maps each font to the measured widths
                    // of strings drawn with it.
                    sMeasuredTexts = new Dictionary<Font, Dictionary<string, int>>();
                }
                if (!sMeasuredTexts.TryGetValue(pFont, out Dictionary<string, int> pcfonts))
                {
                    pcfonts = new Dictionary<string, int>();
                    sMeasuredTexts[pFont] = pcfonts;
                }
                // Widths come from the per-font cache when present. Strings of 128 characters or
                // more are measured every time and never stored.
                if (!pcfonts.TryGetValue(lines[0], out int width))
                {
                    Size size = TextRenderer.MeasureText(lines[0], pFont);
                    width = size.Width;

                    // Don't cache strings > 128 characters because this can lead to excessive memory usage
                    // with the Searcher fuzzing tests
                    if (lines[0].Length < 128)
                    {
                        pcfonts[lines[0]] = width;
                    }
                }

                // If it's the first entry with an offset check against that to see if it fits
                // Otherwise check just against the width
                if (pRecursiveIndex == 0)
                {
                    // The comparison is strict, so a line exactly as wide as the room goes on to
                    // be split. With recursion index 0 the first-line offset is deducted;
                    // otherwise this check uses the full pWidth without pOffset.
                    if (width < (pWidth - pFirstLineOffset))
                    {
                        return new[] { lines[0] };
                    }
                }
                else if (width < pWidth)
                {
                    return new[] { lines[0] };
                }

                string s = lines[0];
                string[] words = s.Split(' ');
                // sLine holds the output line being built. firstInLine is true while sLine, or the
                // word just started on a new line, has not yet been measured on its own; only then
                // is an over-wide piece broken by characters.
                string sLine = "";
                bool firstInLine = true;

                for (int idx = 0; idx < words.Length; idx++)
                {
                    string word = words[idx];
                    string sTest = sLine;
                    if (!string.IsNullOrEmpty(sTest))
                    {
                        sTest += ' ';
                    }

                    sTest += word;
                    if (!pcfonts.TryGetValue(sTest, out width))
                    {
                        width = TextRenderer.MeasureText(sTest, pFont).Width;

                        if (sTest.Length < 128)
                        {
                            pcfonts[sTest] = width;
                        }
                    }

                    int width1 = pWidth;
                    // width1 is the room on the line being built. It is pWidth less
                    // pFirstLineOffset for the very first output line of a top-level call, and
                    // pWidth less pOffset for every later line. For example, pWidth 200, first
                    // offset 30 and offset 10 give 170, then 190.
                    if (wrapped.Count == 0 && pRecursiveIndex == 0)
                    {
                        width1 -= pFirstLineOffset;
                    }
                    else
                    {
                        width1 -= pOffset;
                    }

                    if (width > width1)
                    {
                        if (firstInLine)
                        {
                            bool specialCase = false;
                            string line;
                            // sLine is empty only for the first word of the paragraph. Otherwise
                            // it holds a word or remainder that was moved to a new line without
                            // being measured.
                            if (string.IsNullOrEmpty(sLine))
                            {
                                line = sTest;
                            }
                            else
                            {
                                line = sLine;
                                specialCase = true;
                            }

                            // Breaks the piece character by character, adding each full line to
                            // wrapped. The remainder that fits is returned and becomes the start
                            // of the new line.
                            sLine = WriteAndCarryLine(line, wrapped, pFont, pWidth, pOffset, ref width1);

                            if (specialCase)
                            {
                                // Start over iteration
                                firstInLine = false;
                                // After the pending piece is broken, the same word is tried again
                                // against the remainder, so idx steps back. firstInLine is false,
                                // so the retry takes the normal append-or-overflow path.
                                idx--;
                                continue;
                            }
                        }
                        else
                        {
                            // overflow - append this line and start a new line for this word
                            if (!string.IsNullOrEmpty(sLine))
                            {
                                wrapped.Add(sLine);
                            }

                            // The word starts the next line unmeasured. firstInLine is set below,
                            // so if the next word also overflows, this word is broken by
                            // characters first.
                            sLine = word;
                        }

                        firstInLine = true;
                    }
                    else
                    {
                        sLine = sTest;
                        firstInLine = false;
                    }

                    // Prevent excessive build up of caches in situations like the Searcher fuzz and repeated
                    // tabbing through fields where a handful of characters are added at a time, creating
                    // a lot of memory usage
                    if (pcfonts.Count > 16000)
                    {
                        // The whole cache for this font is dropped once it passes 16000 entries,
                        // so later measurements start cold.
                        pcfonts.Clear();
                    }
                }

                // The last word may have started a new line without being checked on its own. It
                // is broken here if still too wide, using the same width rule as inside the loop.
                if (firstInLine && !string.IsNullOrEmpty(sLine))
                {
                    int width1 = pWidth;
                    if (wrapped.Count == 0 && pRecursiveIndex == 0)
                    {
                        width1 -= pFirstLineOffset;
                    }
                    else
                    {
                        width1 -= pOffset;
                    }

                    sLine = WriteAndCarryLine(sLine, wrapped, pFont, pWidth, pOffset, ref width1);
                }

                if (!string.IsNullOrEmpty(sLine))
                {
                    wrapped.Add(sLine);
                }
            }
            else
            {
                int index = 0;
                // Recursive Calls
                foreach (var blockOfLines in lines)
                {
                    // Each block is wrapped on its own with the same pRecursiveIndex and starts
                    // with an empty list. So with index 0, the first-line offset is applied to the
                    // first line of every block.
                    wrapped.AddRange(DoWordWrap(pFont, blockOfLines, pWidth, pFirstLineOffset, pOffset, pRecursiveIndex));
                    index++;
                }
            }

            return wrapped.ToArray();
        }

        /// <summary>
        /// Utility method to assist with word wrap method
        /// </summary>
        /// <param name="pLine">Line to write of word wrap</param>
        /// <param name="pWrappedLines">Word wrap list to add to</param>
        /// <param name="pFont">Font string to write with</param>
        /// <param name="pWidth">Width of bounding area to draw in</param>
        /// <param name="pLineLength">Length of the current line to draw into</param>
        private static string WriteAndCarryLine(string pStringToAdd, List<string> pStringList, Font pFont, int pWidth, int pOffset, ref int pLineLength)
        {
            int written = 0;
            string temp = "";
            bool lineFull = false;
            
            do
            {
                // Input consumed entirely by full lines ends as an empty string.
                if (pStringToAdd.Length == 0)
                {
                    return String.Empty;
                }
                // When lines have already been written, the first character is always taken, even
                // if it alone is wider than the line. This way each pass consumes at least one
                // character and the loop ends. For the very first line nothing is forced, so an
                // over-wide first character adds an empty line before the next pass takes it.
                written = pStringList.Count == 0 ? 0 : 1;
                temp = written > 0 ? new string(pStringToAdd[0], 1) : String.Empty;

                lineFull = false;
                // Measure adding one character at a time until it doesn't fit
                for (; written < pStringToAdd.Length; written++)
                {
                    // Each step measures the whole prefix again, so a string of n characters costs
                    // about n measurements per line.
                    string strsetup = temp + pStringToAdd[written];
                    Size measure = TextRenderer.MeasureText(strsetup, pFont);
                    float width = measure.Width;

                    // The comparison is strict, so a prefix exactly as wide as the line still
                    // fits.
                    if (width > pLineLength)
                    {
                        lineFull = true;
                        break;
                    }

                    temp = strsetup;
                }

                if (lineFull)
                {
                    // Write this line and start over subtracting what was already written for
                    // the next line
                    pStringList.Add(temp);
                    pStringToAdd = pStringToAdd.Substring(written);

                    // pLineLength is passed by reference. After the first break it becomes pWidth
                    // minus pOffset for all following lines, and the caller sees that value.
                    pLineLength = pWidth;
                    pLineLength -= pOffset;

                    // Measure, if it will also not fit on the next line, 
                    // we need to call the function again
                    float width2 = TextRenderer.MeasureText(pStringToAdd, pFont).Width;

                    // A remainder narrower than the new line length is returned for the caller to
                    // keep building on; otherwise the loop writes another full line. A string that
                    // fits from the start leaves after one pass unchanged.
                    if (width2 < pLineLength)
                    {
                        return pStringToAdd; // Return remainder
                    }
                    // It does not fit, continue through the loop to write the second line
                }
            } while (lineFull);

            return pStringToAdd;
        }

        /// <summary>
        /// Returns the standard height for a text textbox at the given font
        /// </summary>
        /// <param name="pFont">Font that will be used to draw text</param>
        /// <returns>The standard height that should be used for this font</returns>
        public static int GetStandardTextHeight(Font pFont)
        {
            int dpi = FormsUtil.ScreenDPI.Width;
            // DPI above 120 divides by 96; 120 and below divides by 72. Taking TEXT_BORDER as 2, a
            // 9-unit font gives 9 × 1.15 + 4 = 14.35. At 96 DPI that is 14.35 × 1.333 = 19.13,
            // giving 20. At 120 DPI it is 23.9, giving 24, and at 144 DPI it is 21.5, giving 22.
            float dpiActual = dpi > 120 ? 96.0f : 72.0f;

            // The font size is taken in the font's own unit, times LEADING, plus one border above
            // and one below.
            float electronic96DPI = dpi / dpiActual * ((pFont.Size * DrawingUtil.LEADING) + (2 * DrawingUtil.TEXT_BORDER));
            int standard96DPI = (int)Math.Ceiling(electronic96DPI);

            return standard96DPI;
        }

        /// <summary>
        /// Returns the standard height for a header at the given font
        /// </summary>
        /// <param name="pFont">Font that will be used to draw text</param>
        /// <param name="pImageheight">Height of images in the header - takes precedence over height of text if greater</param>
        /// <returns>The standard height that should be used for this font</returns>
        public static int GetHeaderHeight(Font pFont, int pImageHeight)
        {
            int standardTextHeight = GetStandardTextHeight(pFont);
            // The image height plus scaled padding wins when it is taller than the text height.
            int standardHeaderHeight = pImageHeight + FormsUtil.ScaleUIHiRes(4);   // small padding is needed

            return Math.Max(standardTextHeight, standardHeaderHeight);
        }

        /// <summary>
        /// Returns the standard height for a header at the given font for any "small" icons
        /// </summary>
        /// <param name="pFont">Font that will be used to draw text</param>
        /// <returns>The standard height that should be used for this font</returns>
        public static int GetHeaderHeightSmall(Font pFont)
        {
            return GetHeaderHeight(pFont, FormsUtil.ImageScalingSizeSmall.Height);
        }

        /// <summary>
        /// Create a new GraphicsPath for a rounded rectangle
        /// </summary>
        /// <param name="pRectangle">The rectangle to base the new shape off of</param>
        /// <param name="pRadius">The radius of the rounded corners</param>
        /// <returns>A new GraphicsPath representing the rounded rectangle</returns>
        public static GraphicsPath BuildRoundedRectangle(RectangleF pRectangle, float pRadius)
        {
            float x = pRectangle.X;
            float y = pRectangle.Y;
            float w = pRectangle.Width;
            float h = pRectangle.Height;

            // The caller owns and disposes the returned path, which is not closed. A pRadius over
            // half the width or height makes the edges run backwards.
            GraphicsPath gp = new GraphicsPath();
            
            // Top Edge
            gp.AddLine(x + pRadius, y, x + w - (pRadius * 2), y);
            // The top line ends at the left of the arc's box, while the arc starts at the box's
            // top centre. The path joins them with a short segment along the same edge.
            gp.AddArc(x + w - (pRadius * 2), y, pRadius * 2, pRadius * 2, 270, 90);

            // Right Edge
            gp.AddLine(x + w, y + pRadius, x + w, y + h - (pRadius * 2));
            gp.AddArc(x + w - (pRadius * 2), y + h - (pRadius * 2), pRadius * 2, pRadius * 2, 0, 90);

            // Bottom Edge
            gp.AddLine(x + w - (pRadius * 2), y + h, x + pRadius, y + h);
            gp.AddArc(x, y + h - (pRadius * 2), pRadius * 2, pRadius * 2, 90, 90);

            // Left Edge
            gp.AddLine(x, y + h - (pRadius * 2), x, y + pRadius);
            gp.AddArc(x, y, pRadius * 2, pRadius * 2, 180, 90);

            return gp;
        }


        /// <summary>
        /// Draw an image in a disabled gray-scale state
        /// </summary>
        /// <param name="pGraphics">The Graphics surface to draw on</param>
        /// <param name="pImage">The Image to render disabled</param>
        /// <param name="pBounds">The bounds to draw this image</param>
        public static void DrawImageDisabled(Graphics pGraphics, Image pImage, Rectangle pBounds)
        {
            // The GrayScale Transform
            if (mAttrGrayScale == null)
            {
                // The matrix is built once and kept in a static field for all later calls.
                float[][] GrayMatrix = new float[5][]
                {
                    new float[]{.2125f,.2125f,.2125f,0,0},
					new float[]{.2577f,.2577f,.2577f,0,0},
					new float[]{.0361f,.0361f,.0361f,0,0},
					new float[]{0,0,0,1,0},
					new float[]{.38f,.38f,.38f,0,1}
                };

                // Each of red, green and blue receives the same weighted sum, giving gray, and
                // alpha is copied. The .38 row lightens the result: black becomes about 97 of 255,
                // and white about 226 (.5063 + .38).
                ColorMatrix Gray = new ColorMatrix(GrayMatrix);

                mAttrGrayScale = new ImageAttributes();
                mAttrGrayScale.ClearColorKey();
                mAttrGrayScale.SetColorMatrix(Gray);
            }

            // Draw this GRAY
            Size size = pImage.Size;
            // The whole source image, in pixels, is scaled into pBounds.
            pGraphics.DrawImage(pImage, pBounds, 0, 0, size.Width, size.Height, GraphicsUnit.Pixel, mAttrGrayScale);
        }
        #endregion
    }

}
