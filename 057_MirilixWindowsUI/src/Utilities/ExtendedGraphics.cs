/*
 * Provides GDI+ and WinForms drawing helpers for themed controls: DPI lookup and scaling, aligned
 * text, rounded rectangles, image fading, color blending, and collapsible header rendering.
 * DrawCollapsibleHeader chains the pieces together. It calls DrawHeader, which picks a fill
 * through CreateHeaderBrush and CalculateColorBlend, then calls DrawCollapseButton, which draws
 * either a chevron with DrawTriangleArrow or a boxed plus or minus with DrawSquare. It then lays
 * the title text out to the right of the rectangle that button returns. Sizes come from
 * FormsUtil.ScaleUIHiRes, and colors come from the current BBTheme.Theme.
 */
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.Utilities
{
    /// <summary>
    /// Most methods take the Graphics as an extension receiver. Drawing is done into whatever clip
    /// and transform the caller has already set.
    /// </summary>
    public static class ExtendedGraphics
    {
        /// <summary>
        /// Baseline DPI, used by the two-argument DPIScaling overloads and returned by CurrentDPI
        /// when the screen query fails.
        /// </summary>
        public const float DEFAULT_DPI = 96f;
        public static readonly float GraphicsEpsilon = 0.0001f;
        /// <summary>
        /// These three sizes are scaled once, in the static initializer. They keep that value even
        /// if the scale FormsUtil uses changes later in the process.
        /// </summary>
        public static readonly int COLLAPSE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(10);
        public static readonly int BUTTON_SPACER = FormsUtil.ScaleUIHiRes(8);
        public static readonly int HEADER_HEIGHT = FormsUtil.ScaleUIHiRes(35);
        /// <summary>
        /// Used to retrieve the current screen DPI, falling back to the default DPI
        /// </summary>
        public static SizeF CurrentDPI
        {
            // Queries the DPI of the whole screen on every read; nothing is cached.
            get
            {
                SizeF dpi = new SizeF(DEFAULT_DPI, DEFAULT_DPI);
                var screenDC = IntPtr.Zero;
                Graphics g = null;
                try
                {
                    // Passing a zero window handle to GetDC asks for the device context of the
                    // entire screen.
                    screenDC = GetDC(IntPtr.Zero);
                    g = Graphics.FromHdc(screenDC);
                    dpi = new SizeF(g.DpiX, g.DpiY);
                }
                catch
                {
                }
                finally
                {
                    // Each cleanup step runs only if its resource was actually obtained, so a
                    // failure in GetDC or FromHdc still falls through to the 96x96 default without
                    // leaking.
                    if (screenDC != IntPtr.Zero)
                        ReleaseDC(IntPtr.Zero, screenDC);
                    
                    if (g != null)
                        g.Dispose();
                }
                return dpi;
            }
        }
        [DllImport("User32.dll")]
        private extern static IntPtr GetDC(IntPtr hwnd);

        [DllImport("User32.dll")]
        private extern static void ReleaseDC(IntPtr hwnd, IntPtr dc);

        /// <summary>
        /// Does nothing when the Graphics is null. Otherwise it maps a ContentAlignment onto
        /// TextRenderer flags and draws with GDI text rendering.
        /// </summary>
        public static void DrawText(this Graphics g, string pText, Rectangle pBounds, Font pFont, Color pColor, ContentAlignment pContentAlignment, bool pAddEllipsis, bool pWordBreak = true)
        {
            if (g == null)
                return;

            TextFormatFlags flags;
            switch (pContentAlignment)
            {
                // For example, BottomRight yields Bottom | Right. With the default pWordBreak of
                // true it also gains WordBreak, and every case finally gains NoPadding.
                case ContentAlignment.TopLeft:
                    // 0 is top left
                    flags = TextFormatFlags.Default;
                    break;
                case ContentAlignment.TopCenter:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                    flags = TextFormatFlags.Right;
                    break;
                case ContentAlignment.MiddleLeft:
                    flags = TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleCenter:
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    flags = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    flags = TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomCenter:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.BottomRight:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.Right;
                    break;
                // Catches values outside the nine defined alignments.
                default:
                    // centered text
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
            }

            if (pWordBreak)
            {
                flags |= TextFormatFlags.WordBreak;
            }

            if (pAddEllipsis)
            {
                flags |= TextFormatFlags.WordEllipsis;
            }

            // Without NoPadding, TextRenderer adds side padding, which would shift text inside
            // pBounds.
            flags |= TextFormatFlags.NoPadding;
            TextRenderer.DrawText(g, pText, pFont, pBounds, pColor, flags);
        }

        /// <summary>
        /// Sets round caps on the caller's pen, so the Pen object itself is changed. pCornerRadius
        /// is passed as the arc box size, so it acts as the corner's diameter. With pInflate true,
        /// each side shrinks by the rounded pen width; for example, a pen of width 2 turns bounds
        /// (0,0,100,50) into (2,2,96,46), keeping the stroke inside the original rectangle.
        /// </summary>
        public static void DrawRoundedRectangleWithFill(this Graphics g, Rectangle pBounds, int pCornerRadius, Pen pPen, Brush pFillBrush, bool pInflate = true)
        {
            if (g == null)
                return;

            pPen.StartCap = pPen.EndCap = LineCap.Round;

            if (pInflate)
            {
                pBounds.Inflate((int)Math.Round(-pPen.Width), (int)Math.Round(-pPen.Width));
            }

            using (GraphicsPath path = new GraphicsPath())
            {
                // Arcs are added clockwise, starting at the top-left corner at 180 degrees.
                // CloseAllFigures then joins consecutive arcs with straight edges.
                path.AddArc(pBounds.X, pBounds.Y, pCornerRadius, pCornerRadius, 180, 90);
                path.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y, pCornerRadius, pCornerRadius, 270, 90);
                path.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 0, 90);
                path.AddArc(pBounds.X, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 90, 90);
                path.CloseAllFigures();

                // The fill goes down before the outline so that the stroke is painted over the
                // fill's edge.
                g.FillPath(pFillBrush, path);
                g.DrawPath(pPen, path);
            }
        }

        /// <summary>
        /// Builds the same path as DrawRoundedRectangleWithFill but only strokes it. This one is
        /// called as a plain static method, not an extension.
        /// </summary>
        public static void DrawRoundedRectangleNoFill(Graphics g, Rectangle pBounds, int pCornerRadius, Pen pPen, bool pInflate = true)
        {
            if (g == null)
                return;

            pPen.StartCap = pPen.EndCap = LineCap.Round;

            if (pInflate)
            {
                pBounds.Inflate((int)Math.Round(-pPen.Width), (int)Math.Round(-pPen.Width));
            }

            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(pBounds.X, pBounds.Y, pCornerRadius, pCornerRadius, 180, 90);
                path.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y, pCornerRadius, pCornerRadius, 270, 90);
                path.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 0, 90);
                path.AddArc(pBounds.X, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 90, 90);
                path.CloseAllFigures();

                g.DrawPath(pPen, path);
            }
        }

        /// <summary>
        /// Fills the same rounded path without any inflation and without touching a pen.
        /// </summary>
        public static void FillRoundedRectangle(Graphics g, Rectangle pBounds, int pCornerRadius, Brush pBrush)
        {
            if (g == null)
                return;

            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(pBounds.X, pBounds.Y, pCornerRadius, pCornerRadius, 180, 90);
                path.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y, pCornerRadius, pCornerRadius, 270, 90);
                path.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 0, 90);
                path.AddArc(pBounds.X, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 90, 90);
                path.CloseAllFigures();

                g.FillPath(pBrush, path);
            }
        }

        /// <summary>
        /// Returns a new bitmap the caller must dispose; the source image is left as it is. Only
        /// Matrix33, the alpha scale, departs from identity, so an opacity of 0.5 turns a fully
        /// opaque pixel with alpha 255 into roughly 128.
        /// </summary>
        public static Image SetImageOpacity(this Image pImage, float pOpacity)
        {
            Bitmap bitmap = new Bitmap(pImage.Width, pImage.Height);

            using (Graphics g = Graphics.FromImage(bitmap))
            using (ImageAttributes atrributes = new ImageAttributes())
            {
                ColorMatrix colorMatrix = new ColorMatrix();
                colorMatrix.Matrix33 = pOpacity;
                atrributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                g.DrawImage(pImage, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, pImage.Width, pImage.Height, GraphicsUnit.Pixel, atrributes);
            }
            return bitmap;
        }

        /// <summary>
        /// Dividing an int by a float is float division, so no truncation happens before rounding.
        /// For example, 16 px designed at 96 DPI becomes 24 at 144 DPI. Math.Round rounds halves to
        /// even, so 10 at 96 to 120 gives 12.5, which becomes 12.
        /// </summary>
        public static int DPIScaling(int pDesignedSize, float pDesignedDpi, float pNewDpi) => (int)Math.Round((pDesignedSize / pDesignedDpi) * pNewDpi);
        public static float DPIScaling(float pDesignedSize, float pDesignedDpi, float pNewDpi) => (pDesignedSize / pDesignedDpi) * pNewDpi;
        public static int DPIScaling(int pDesignedSize, float pNewDpi) => (int)Math.Round((pDesignedSize / DEFAULT_DPI) * pNewDpi);
        public static float DPIScaling(float pDesignedSize, float pNewDpi) => (pDesignedSize / DEFAULT_DPI) * pNewDpi;

        /// <summary>
        /// Performs a per-channel linear blend: opacity 0 gives the background and 1 gives the
        /// foreground. For example, a channel of 255 blended toward 0 at 0.25 gives 255 - 63.75 =
        /// 191.25, which rounds to 191. The result is always opaque. Opacity outside 0 to 1 can
        /// push a channel outside 0 to 255, and Color.FromArgb then throws.
        /// </summary>
        public static Color CalculateColorBlend(this Color pBackgroundColor, Color pForegroundColor, double pOpacity)
        {
            int red = BlendChannel(pBackgroundColor.R, pForegroundColor.R, pOpacity);
            int green = BlendChannel(pBackgroundColor.G, pForegroundColor.G, pOpacity);
            int blue = BlendChannel(pBackgroundColor.B, pForegroundColor.B, pOpacity);

            return Color.FromArgb(red, green, blue);
        }

        private static int BlendChannel(int pBackColor, int pForeColor, double pOpacity)
        {
            return (int)Math.Round(pBackColor + (pForeColor - pBackColor) * pOpacity);
        }

        /// <summary>
        /// Paints the header background only while it is hovered, pressed or highlighted; otherwise
        /// the existing background shows through. The chevron is always drawn at the left. Text
        /// starts at the button's right edge plus BUTTON_SPACER, and 24 scaled pixels are held back
        /// on the right.
        /// </summary>
        public static void DrawCollapsibleHeader(Graphics g, Font font, string text, Rectangle pTitleRect, Rectangle pTextRectangle, bool pMouseOver, bool pMousePressed, bool pCollapsed, bool pHighlight)
        {
            if (pMouseOver || pMousePressed || pHighlight)
            {
                DrawHeader(g, pTitleRect, pMouseOver, pMousePressed, pHighlight);
            }
            var collapseButtonRect = Rectangle.Empty;
            collapseButtonRect = DrawCollapseButton(g, pTitleRect, pCollapsed, DrawingJustificationEnu.Left);
            var textRectWithCollapseButton = collapseButtonRect.X + collapseButtonRect.Width;
            var x = textRectWithCollapseButton + BUTTON_SPACER;
            var y = pTextRectangle.Y;
            // x is an absolute position, so it is subtracted from the text rectangle's width. For
            // example, with a text width of 300, x at 28 and no scaling, the width is 300 - 28 -
            // 24 = 248. When the result is zero or negative, no text is drawn.
            var width = pTextRectangle.Width - x - FormsUtil.ScaleUIHiRes(24);
            var height = pTextRectangle.Height;
            if (width > 0)
            {
                var rect = new Rectangle(x, y, width, height);
                DrawingUtil.DrawText(g, font, text, rect, BBTheme.Theme.PrimaryTextColor, true, true);
            }
        }

        /// <summary>
        /// Draws the triangle style in the theme's primary text color.
        /// </summary>
        public static Rectangle DrawCollapseButton(this Graphics g, RectangleF pBoundingBox, bool pCollapsed, DrawingJustificationEnu pJustification)
        {
            return DrawCollapseButton(g, pBoundingBox, pCollapsed, pJustification, BBTheme.Theme.PrimaryTextColor);
        }

        /// <summary>
        /// Returns the rectangle the button occupies, which callers use for layout. A justification
        /// outside Left, Center and Right leaves x and y at 0.
        /// </summary>
        public static Rectangle DrawCollapseButton(this Graphics g, RectangleF pBoundingBox, bool pCollapsed, DrawingJustificationEnu pJustification, Color pColor, bool square = false)
        {
            int width = COLLAPSE_BUTTON_SIZE;
            int height = COLLAPSE_BUTTON_SIZE;

            // Square mode rounds odd sizes up to even, so the later width / 2 shift lands on a
            // whole pixel.
            if (square)
            {
                if(width % 2 == 1)
                {
                    width += 1;
                }
                if (height % 2 == 1)
                {
                    height += 1;
                }
            }

            float x = 0, y = 0;

            switch (pJustification)
            {
                case DrawingJustificationEnu.Left:
                    // Left placement leaves one button width of margin. For example, with a size
                    // of 10 and bounds (0,0,200,30), the result is x = 10 and y = (30 - 10) / 2 =
                    // 10.
                    x = width + pBoundingBox.X;
                    y = pBoundingBox.Y + ((pBoundingBox.Height - height) / 2);
                    break;
                case DrawingJustificationEnu.Center:
                    x = pBoundingBox.X + ((pBoundingBox.Width - width) / 2);
                    y = pBoundingBox.Y + ((pBoundingBox.Height - height) / 2);
                    break;
                case DrawingJustificationEnu.Right:
                    // Right placement leaves one button width between the button and the right
                    // edge.
                    x = (pBoundingBox.Width - width * 2) + pBoundingBox.X;
                    y = pBoundingBox.Y + ((pBoundingBox.Height - height) / 2);
                    break;
            }

            if (!square)
            {
                int triangleSpacer = FormsUtil.ScaleUIHiRes(7);
                int perpendicularSpacer = FormsUtil.ScaleUIHiRes(5);
                // The two spacer values swap between the states, so the tip moves right for the
                // collapsed right-pointing chevron and down for the expanded down-pointing one.
                // This keeps both chevrons inside roughly the same box.
                if (pCollapsed)
                {
                    DrawTriangleArrow(g, pColor, TriangleDirectionEnu.Right, new Point((int)Math.Round(x) + triangleSpacer, (int)Math.Round(y) + perpendicularSpacer), FormsUtil.ScaleUIHiRes(4));
                }
                else
                {
                    DrawTriangleArrow(g, pColor, TriangleDirectionEnu.Down, new Point((int)Math.Round(x) + perpendicularSpacer, (int)Math.Round(y) + triangleSpacer), FormsUtil.ScaleUIHiRes(4));
                }
            }
            else
            {
                // Square mode shifts the box left by half its width, and the returned rectangle
                // uses this shifted x.
                x -= width / 2;
                int length = width;
                SquareCollapseStateEnu m = pCollapsed ? SquareCollapseStateEnu.Closed : SquareCollapseStateEnu.Opened;
                DrawSquare(g, pColor, m, new Point((int)Math.Round(x), (int)Math.Round(y)), length, false);
            }

            return new Rectangle((int)Math.Round(x), (int)Math.Round(y), width, height);
        }

        /// <summary>
        /// Draws a square outline with a centered plus for Closed or a minus for Opened. When
        /// pScalable is true, the length can only grow. Lines stop one third of the length short of
        /// each side; for example, a length of 12 gives a deadspace of 4, so the bar runs from x+4
        /// to x+8 at y+6.
        /// </summary>
        public static void DrawSquare(Graphics pGraphics, Color pColor, SquareCollapseStateEnu pState, Point pLoc, int pLength, bool pScalable)
        {
            Pen p = new Pen(pColor);

            if (pScalable)
            {
                int length = FormsUtil.ScaleUIHiRes(pLength);
                if (length > pLength)
                {
                    pLength = length;
                }
            }

            int deadspace = pLength / 3;

            switch (pState)
            {
                case SquareCollapseStateEnu.Closed:
                    pGraphics.DrawRectangle(p, pLoc.X, pLoc.Y, pLength, pLength);
                    pGraphics.DrawLine(p, pLoc.X + deadspace, pLoc.Y + (pLength / 2), pLoc.X + pLength - deadspace, pLoc.Y + (pLength / 2));
                    pGraphics.DrawLine(p, pLoc.X + (pLength / 2), pLoc.Y + deadspace, pLoc.X + (pLength / 2), pLoc.Y + pLength - deadspace);
                    break;
                case SquareCollapseStateEnu.Opened:
                    pGraphics.DrawRectangle(p, pLoc.X, pLoc.Y, pLength, pLength);
                    pGraphics.DrawLine(p, pLoc.X + deadspace, pLoc.Y + (pLength / 2), pLoc.X + pLength - deadspace, pLoc.Y + (pLength / 2));
                    break;
            }

            p.Dispose();
        }

        /// <summary>
        /// Draws an open chevron as two strokes meeting at pTip; it is not filled. Each arm runs
        /// pLength pixels along both axes. For example, Right draws a "&gt;" whose point sits at
        /// pTip, and Down draws a "v". DownRight draws a corner whose arms run left and up.
        /// </summary>
        public static void DrawTriangleArrow(Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection, Point pTip, int pLength)
        {
            Pen p = new Pen(pColor, FormsUtil.ScaleUIHiRes(1.5f));

            switch (pDirection)
            {
                case TriangleDirectionEnu.Left:
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y - pLength);
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y + pLength);
                    break;
                case TriangleDirectionEnu.Right:
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y - pLength);
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y + pLength);
                    break;
                case TriangleDirectionEnu.Up:
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y + pLength);
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y + pLength);
                    break;
                case TriangleDirectionEnu.Down:
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y - pLength);
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y - pLength);
                    break;
                case TriangleDirectionEnu.DownRight:
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y);
                    pGraphics.DrawLine(p, pTip.X, pTip.Y, pTip.X, pTip.Y - pLength);
                    break;
            }

            p.Dispose();
        }

        public static void DrawHeader(this Graphics g, Rectangle pRect)
        {
            DrawHeader(g, pRect, false, false, false);
        }

        /// <summary>
        /// Checks in order highlight, then pressed, then hover, so highlight wins over every other
        /// state. The caller owns the returned brush and must dispose it.
        /// </summary>
        private static SolidBrush CreateHeaderBrush(bool pMouseOver, bool pMousePressed, bool pHighlight)
        {
            if (pHighlight)
            {
                return new SolidBrush(BBTheme.Theme.OrangeColor);
            }

            if (pMousePressed)
            {
                return new SolidBrush(CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity));
            }

            if (pMouseOver)
            {
                return new SolidBrush(CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity));
            }

            return new SolidBrush(BBTheme.Theme.UIBackgroundColor);
        }

        public static void DrawHeader(this Graphics g, Rectangle pRect, bool pMouseOver, bool pMousePressed, bool pHighlight)
        {
            // A rectangle with zero width or height makes the method return without creating a
            // brush.
            if (pRect.Width == 0 || pRect.Height == 0)
                return;

            using (var brush = CreateHeaderBrush(pMouseOver, pMousePressed, pHighlight))
            {
                g.FillRectangle(brush, pRect);
            }
        }

        /// <summary>
        /// Places the header at the origin, at the fixed HEADER_HEIGHT.
        /// </summary>
        public static void DrawHeader(this Graphics g, Font font, string text, int headerWidth, Color color)
        {
            DrawHeader(g, font, text, Point.Empty, new Size(headerWidth, HEADER_HEIGHT), color);
        }

        /// <summary>
        /// Fills the plain, unhovered background, then centers the measured text using integer
        /// halves. For example, a 200x35 header with 80x15 text puts the text at offset (60,10).
        /// Text wider than the header gets a negative offset and spills past the left edge.
        /// </summary>
        public static void DrawHeader(this Graphics g, Font font, string text, Point location, Size headerSize, Color color)
        {
            var borderRect = new Rectangle(location, headerSize);
            DrawHeader(g, borderRect);

            var size = TextRenderer.MeasureText(text, font);

            var rect = new Rectangle((borderRect.Width - size.Width) / 2 + location.X, (borderRect.Height - size.Height) / 2 + location.Y, size.Width, size.Height);
            TextRenderer.DrawText(g, text, font, rect, color);
        }
    }
}
