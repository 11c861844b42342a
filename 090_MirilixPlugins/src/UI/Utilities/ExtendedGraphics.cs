using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugins.UI.Themes;

namespace Mirilix.Plugins.UI.Utilities
{
    using Image = System.Drawing.Image; // Mirilix.Plugins.Image, a namespace, hides the type here
    /// <summary>
    /// Static class providing
    /// </summary>
    public static class ExtendedGraphics
    {
        #region Constants

        /// <summary>
        /// the screen dpi at which all the images in Mirilix have been designed
        /// </summary>
        public const float DEFAULT_DPI = 96;

        #endregion

        #region DLL Functions

        [DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("User32.dll")]
        private static extern void ReleaseDC(IntPtr hwnd, IntPtr dc);

        #endregion
        
        #region Static Properties

        /// <summary>
        /// gets the current DPI setting of the machine in Mirilix
        /// </summary>
        public static SizeF CurrentDPI
        {
            get
            {
                // Falls back to 96 by 96 if the screen DC cannot be read or wrapped.
                SizeF ret = new SizeF(DEFAULT_DPI, DEFAULT_DPI);
                IntPtr screenDC = IntPtr.Zero;
                Graphics g = null;
                
                try
                {
                    // A null window handle asks for the DC of the whole screen. The DC has to be
                    // released with the same null handle.
                    screenDC = GetDC(IntPtr.Zero);
                    g = Graphics.FromHdc(screenDC);

                    ret = new SizeF(g.DpiX, g.DpiY);
                }
                catch {}
                finally
                {
                    if (screenDC != IntPtr.Zero)
                        ReleaseDC(IntPtr.Zero, screenDC);

                    if (g != null)
                        g.Dispose();
                }
     
                return ret;
            }
        }

        #endregion

        #region Custom Draw Functions

        /// <summary>
        /// a replacement procedure for the TextRenderer.DrawText function that has been tested
        /// and is known to produce the same text alignment results as using DrawString with the
        /// same arguments. Should take advantage of the rendering speed of the TextRenderer.
        /// </summary>
        public static void DrawText(Graphics g, string pText, Rectangle pBounds, Font pFont, Color pColor,
                                    ContentAlignment pContentAlignment, bool pAddEllipsis, bool pWordBreak = true)
        {
            if (g == null)
                return;

            TextFormatFlags tffFlag;
            switch (pContentAlignment)
        	{
		        // TextFormatFlags.Default is top-left, so TopLeft needs no extra flags.
		        case ContentAlignment.TopLeft:
                    tffFlag = TextFormatFlags.Default;
                    break;
                case ContentAlignment.TopCenter:
                    tffFlag = TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                    tffFlag = TextFormatFlags.Right;
                    break;
                case ContentAlignment.MiddleLeft:
                    tffFlag = TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleCenter:
                    tffFlag = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    tffFlag = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    tffFlag = TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomCenter:
                    tffFlag = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.BottomRight:
                    tffFlag = TextFormatFlags.Bottom | TextFormatFlags.Right;
                    break;
                // Any value outside the nine alignments draws centred on both axes.
                default:
                    tffFlag = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
	        }

            if (pWordBreak)
                tffFlag = tffFlag | TextFormatFlags.WordBreak;

            if (pAddEllipsis)
                tffFlag = tffFlag | TextFormatFlags.WordEllipsis;

            // NoPadding removes the side padding TextRenderer adds by default, so the text fills
            // the whole of pBounds.
            tffFlag = tffFlag | TextFormatFlags.NoPadding;

            // Text is drawn with GDI through TextRenderer, so it may render differently from
            // Graphics.DrawString on a transformed Graphics.
            TextRenderer.DrawText(g, pText, pFont, pBounds, pColor, tffFlag);    
        }

        public static void DrawRoundedRectangleWithFill(Graphics g, Rectangle pBounds, int pCornerRadius, Pen pPen, 
                                                        Brush pFillBrush, bool pInflate = true)
        {
            if (g == null)
                return;
            
            // This sets the caps on the caller's Pen, and the change remains after the call
            // returns.
            pPen.EndCap = pPen.StartCap = LineCap.Round;

            // Shrinks each side by the pen width, rounded. For example, a 2px pen turns a 100x40
            // box into 96x36, which keeps the stroke inside the original bounds.
            if (pInflate)
                pBounds.Inflate((int)Math.Round(-pPen.Width), (int)Math.Round(-pPen.Width));

            using (GraphicsPath gp = new GraphicsPath())
            {
                // pCornerRadius is passed as the arc's width and height, so it acts as the corner
                // diameter. A value of 10 gives corners 5px in radius. The arcs run top-left,
                // top-right, bottom-right, then bottom-left, to trace the outline clockwise.
                gp.AddArc(pBounds.X, pBounds.Y, pCornerRadius, pCornerRadius, 180, 90);
                gp.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y, pCornerRadius, pCornerRadius, 270, 90);
                gp.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y + pBounds.Height - pCornerRadius,
                          pCornerRadius, pCornerRadius, 0, 90);
                gp.AddArc(pBounds.X, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 90, 90);
                gp.CloseAllFigures();

                // The fill goes first so the outline is drawn on top of it and is not covered.
                g.FillPath(pFillBrush, gp);
                g.DrawPath(pPen, gp);
            }
        }

        public static void DrawRoundedRectangleNoFill(Graphics g, Rectangle pBounds, int pCornerRadius, Pen pPen,
                                                      bool pInflate = true)
        {
            if (g == null)
                return;
            
            pPen.EndCap = pPen.StartCap = LineCap.Round;

            if (pInflate)
                pBounds.Inflate((int)Math.Round(-pPen.Width), (int)Math.Round(-pPen.Width));

            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddArc(pBounds.X, pBounds.Y, pCornerRadius, pCornerRadius, 180, 90);
                gp.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y, pCornerRadius, pCornerRadius, 270, 90);
                gp.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y + pBounds.Height - pCornerRadius,
                          pCornerRadius, pCornerRadius, 0, 90);
                gp.AddArc(pBounds.X, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 90, 90);
                gp.CloseAllFigures();

                g.DrawPath(pPen, gp);
            }
        }

        public static void FillRoundedRectangle(Graphics g, Rectangle pBounds, int pCornerRadius, Brush pBrush)
        {
            if (g == null)
                return;

            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddArc(pBounds.X, pBounds.Y, pCornerRadius, pCornerRadius, 180, 90);
                gp.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y, pCornerRadius, pCornerRadius, 270, 90);
                gp.AddArc(pBounds.X + pBounds.Width - pCornerRadius, pBounds.Y + pBounds.Height - pCornerRadius,
                          pCornerRadius, pCornerRadius, 0, 90);
                gp.AddArc(pBounds.X, pBounds.Y + pBounds.Height - pCornerRadius, pCornerRadius, pCornerRadius, 90, 90);
                gp.CloseAllFigures();

                g.FillPath(pBrush, gp);
            }
        }

        public static Image SetImageOpacity(Image pImage, float pOpacity)
        {
            // The copy keeps the source pixel size, and only the alpha changes.
            Bitmap transparentImage = new Bitmap(pImage.Width, pImage.Height);
            using (Graphics g = Graphics.FromImage(transparentImage))
            {
                using (ImageAttributes imgAttrs = new ImageAttributes())
                {
                    // Matrix33 scales alpha. A value of 0.5 halves each pixel's alpha, 1 leaves it
                    // unchanged and 0 makes the image fully transparent.
                    ColorMatrix mtx = new ColorMatrix { Matrix33 = pOpacity };
                    imgAttrs.SetColorMatrix(mtx, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    g.DrawImage(pImage, new Rectangle(0, 0, transparentImage.Width, transparentImage.Height), 0, 0,
                                pImage.Width, pImage.Height, GraphicsUnit.Pixel, imgAttrs);
                }
            }
            return transparentImage;
        }

        #endregion

        #region DPI Scaling

        /// <summary>
        /// <para>This function is intended to provide a simple way to scale various values based on the difference
        /// between the current Monitor DPI and the DPI setting of the images in Mirilix. The intent is that the user know the
        /// designed size (in pixels) of images/icons/values, as well as the designed DPI and the new DPI of the monitor.
        /// </para>
        /// <para><b>NOTE:</b> you will <b>not</b> want to use this function to scale Point objects! Use <see cref="CanvasAdapter.Scale"/>
        /// or the functions in <see cref="ApplicationUtil"/> to make those adjustments properly.</para>
        /// </summary>
        /// <param name="pDesignedSize">any value computed for a specific DPI (pixel)</param>
        /// <param name="pDesignedDpi">the original DPI of the designed value</param>
        /// <param name="pNewDpi">the new (monitor) DPI that needs to be accounted for</param>
        /// <returns>an int that represents the designed size scaled based on the difference
        /// between the original DPI and the current monitor DPI</returns>
        public static int DPIScaling(int pDesignedSize, float pDesignedDpi, float pNewDpi)
        {
            // For example, 16px designed at 96 DPI on a 144 DPI screen gives 16/96*144 = 24.
            // Division happens first and is done in float, so integer truncation cannot occur.
            // Rounding is half-to-even, so 2.5 becomes 2.
            return (int)Math.Round(pDesignedSize / pDesignedDpi * pNewDpi);
        }

        /// <summary>
        /// <para>This function is intended to provide a simple way to scale various values based on the difference
        /// between the current Monitor DPI and the DPI setting of the images in Mirilix. The intent is that the user know the
        /// designed size (in pixels) of images/icons/values, as well as the designed DPI and the new DPI of the monitor.
        /// </para>
        /// <para><b>NOTE:</b> you will <b>not</b> want to use this function to scale Point objects! Use <see cref="CanvasAdapter.Scale"/>
        /// or the functions in <see cref="ApplicationUtil"/> to make those adjustments properly.</para>
        /// </summary>
        /// <param name="pDesignedSize">any value computed for a specific DPI (pixel)</param>
        /// <param name="pDesignedDpi">the original DPI of the designed value</param>
        /// <param name="pNewDpi">the new (monitor) DPI that needs to be accounted for</param>
        /// <returns>an float that represents the designed size scaled based on the difference
        /// between the original DPI and the current monitor DPI</returns>
        public static float DPIScaling(float pDesignedSize, float pDesignedDpi, float pNewDpi)
        {
            return pDesignedSize / pDesignedDpi * pNewDpi;
        }

        /// <summary>
        /// <para>This function is intended to provide a simple way to scale various values based on the difference
        /// between the current Monitor DPI and the DPI setting of the images in Mirilix. The intent is that the user know the
        /// designed size (in pixels) of images/icons/values, and it will assume an original design DPI value of <see cref="DEFAULT_DPI"/>.
        /// </para>
        /// <para><b>NOTE:</b> you will <b>not</b> want to use this function to scale Point objects! Use <see cref="CanvasAdapter.Scale"/>
        /// or the functions in <see cref="ApplicationUtil"/> to make those adjustments properly.</para>
        /// </summary>
        /// <param name="pDesignedSize">any value computed for a specific DPI (pixel)</param>
        /// <param name="pNewDpi">the new (monitor) DPI that needs to be accounted for</param>
        /// <returns>an int that represents the designed size scaled based on the difference
        /// between the original DPI and the current monitor DPI</returns>
        public static int DPIScaling(int pDesignedSize, float pNewDpi)
        {
            // At 120 DPI, 10 / 96 * 120 = 12.5, which rounds to 12 under half-to-even rounding.
            return (int)Math.Round(pDesignedSize / DEFAULT_DPI * pNewDpi);
        }

        /// <summary>
        /// <para>This function is intended to provide a simple way to scale various values based on the difference
        /// between the current Monitor DPI and the DPI setting of the images in Mirilix. The intent is that the user know the
        /// designed size (in pixels) of images/icons/values, and it will assume an original design DPI value of <see cref="DEFAULT_DPI"/>.
        /// </para>
        /// <para><b>NOTE:</b> you will <b>not</b> want to use this function to scale Point objects! Use <see cref="CanvasAdapter.Scale"/>
        /// or the functions in <see cref="ApplicationUtil"/> to make those adjustments properly.</para>
        /// </summary>
        /// <param name="pDesignedSize">any value computed for a specific DPI (pixel)</param>
        /// <param name="pNewDpi">the new (monitor) DPI that needs to be accounted for</param>
        /// <returns>an float that represents the designed size scaled based on the difference
        /// between the original DPI and the current monitor DPI</returns>
        public static float DPIScaling(float pDesignedSize, float pNewDpi)
        {
            return pDesignedSize / DEFAULT_DPI * pNewDpi;
        }
        #endregion

        #region Color Operations
        /// <summary>
        /// This function computes the blend of the Back color and the Fore color
        /// at the desired opacity
        /// </summary>
        public static Color CalculateColorBlend(Color pBackgroundColor, Color pForegroundColor, double pOpacity)
        {
            int newR = BlendChannel(pBackgroundColor.R, pForegroundColor.R, pOpacity);
            int newG = BlendChannel(pBackgroundColor.G, pForegroundColor.G, pOpacity);
            int newB = BlendChannel(pBackgroundColor.B, pForegroundColor.B, pOpacity);
            // The alpha of both input colors is dropped, and the result is always opaque.
            return Color.FromArgb(newR, newG, newB);
        }

        private static int BlendChannel(int pBackColor, int pForeColor, double pOpacity)
        {
            // Linear blend per channel. Opacity 0 gives the background and 1 gives the foreground.
            // For example, back 200 and fore 100 at 0.25 gives 200 - 25 = 175. Values of opacity
            // outside 0..1 can produce channels outside 0..255, and Color.FromArgb then throws.
            return (int)Math.Round(pBackColor + (pForeColor - pBackColor) * pOpacity);
        }

        #endregion

        #region Custom Draw Functions

        /// <summary>
        /// Used to help compare float values with 0.00000 float inaccuracies
        /// </summary>
        public static readonly float GraphicsEpsilon = 0.0001f;

        /// <summary>
        /// Constant Collapse Button Size for both legacy header and custom one
        /// </summary>
        public static readonly int COLLAPSE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(10);

        /// <summary>
        /// Constant Collapse Button Spacer for both legacy header and custom one
        /// </summary>
        public static readonly int BUTTON_SPACER = FormsUtil.ScaleUIHiRes(8);

        /// <summary>
        /// Constant Header Height for both legacy header and custom one
        /// </summary>
        public static readonly int HEADER_HEIGHT = FormsUtil.ScaleUIHiRes(35);

        public static void DrawCollapsibleHeader(Graphics g, Font font, string text, Rectangle pTitleRect,
                                                 Rectangle pTextRectangle, bool pMouseOver, bool pMousePressed,
                                                 bool pCollapsed, bool pHighlight)
        {
            //pTitleRect returns the full width of the class
            if (pMouseOver | pMousePressed | pHighlight)
            {
                //overdraw the header
                DrawHeader(g, pTitleRect, pMouseOver, pMousePressed, pHighlight);
            }

            Rectangle collapseRect = Rectangle.Empty;

            collapseRect = DrawCollapseButton(g, pTitleRect, pCollapsed, DrawingJustificationEnu.Left);

            // The text starts one spacer to the right of the collapse button's right edge.
            int collapseButtonMaxX = (collapseRect.X + collapseRect.Width + ExtendedGraphics.BUTTON_SPACER);
            // The text rectangle's Y is used as the top of the text area.
            int textMinX = pTextRectangle.Y;
            // The text width is pTextRectangle.Width minus the absolute X where the text starts,
            // minus 24 scaled pixels of right margin.
            int textMaxW = (pTextRectangle.Width - 
                            (collapseButtonMaxX) - 
                            FormsUtil.ScaleUIHiRes(24));
            int textMaxH = pTextRectangle.Height;

            //only draw if we are wide enough
            if (textMaxW > 0)
            {
                Rectangle headlineFinalRectangle = new Rectangle(collapseButtonMaxX,
                                                                 textMinX,
                                                                 textMaxW,
                                                                 textMaxH);
                DrawingUtil.DrawText(g, font, text, headlineFinalRectangle, BBTheme.Theme.PrimaryTextColor, true, true);
            }
        }

        public static Rectangle DrawCollapseButton(Graphics g, RectangleF pBoundingBox, bool pCollapsed, 
                                                   DrawingJustificationEnu pJustification)
        {
            return DrawCollapseButton(g, pBoundingBox, pCollapsed, pJustification, BBTheme.Theme.PrimaryTextColor);
        }
        
        public static Rectangle DrawCollapseButton(Graphics g, RectangleF pBoundingBox, bool pCollapsed,
                                                   DrawingJustificationEnu pJustification, Color pColor, bool square = false)
        {
            //compute width and height first
            int width = COLLAPSE_BUTTON_SIZE;
            // Both sides are the same, so the button is always square.
            int height = COLLAPSE_BUTTON_SIZE;

            if (square)
            {
                // In square mode the side is bumped to an even number, so that half the width in
                // the centring below is a whole pixel.
                if (width % 2 == 1)
                {
                    width += 1;
                }

                if (height % 2 == 1)
                {
                    height += 1;
                }
            }

            float upperLeftX = 0;
            float upperLeftY = 0;

            switch (pJustification)
            {
                case DrawingJustificationEnu.Left:
                    // Left justification places the button one button-width in from the left edge
                    // and centres it vertically.
                    upperLeftX = (width + pBoundingBox.X);
                    upperLeftY = (pBoundingBox.Y + (((float) pBoundingBox.Height) - height) / 2);
                    break;
                case DrawingJustificationEnu.Center:
                    upperLeftX = (float) (pBoundingBox.X + (((float) (pBoundingBox.Width - width)) / 2));
                    upperLeftY = (float) (pBoundingBox.Y + (((float) (pBoundingBox.Height - height)) / 2));
                    break;
                case DrawingJustificationEnu.Right:
                    // Right justification leaves a gap of one button-width from the right edge.
                    upperLeftX = (pBoundingBox.Width - width * 2 + pBoundingBox.X);
                    upperLeftY = (float) (pBoundingBox.Y + (((float) (pBoundingBox.Height - height)) / 2));
                    break;
            }

            if (!(square))
            {
                int offsetX = FormsUtil.ScaleUIHiRes(7);
                int offsetY = FormsUtil.ScaleUIHiRes(5);

                // The arrow point is the tip of a chevron. When collapsed it points East, and the
                // offsets are used as x+7 and y+5. When expanded it points South, and the offsets
                // are swapped so the tip sits lower and more centred.
                if (pCollapsed)
                {
                    DrawTriangleArrow(g, pColor, TriangleDirectionEnu.Right,
                                      new Point((int) Math.Round(upperLeftX) + offsetX, (int) Math.Round(upperLeftY) + offsetY),
                                      FormsUtil.ScaleUIHiRes(4));
                }
                else
                {
                    DrawTriangleArrow(g, pColor, TriangleDirectionEnu.Down,
                                      new Point((int) Math.Round(upperLeftX) + offsetY,
                                                (int) Math.Round(upperLeftY) + offsetX), FormsUtil.ScaleUIHiRes(4));
                }
            }
            else
            {
                // Square mode shifts the box left by half its width, so for Left justification it
                // starts half a button-width in from the edge.
                upperLeftX = upperLeftX - (width / 2);
                
                SquareCollapseStateEnu state = pCollapsed ? SquareCollapseStateEnu.Closed : SquareCollapseStateEnu.Opened;

                DrawSquare(g, pColor, state, new Point((int) Math.Round(upperLeftX), (int) Math.Round(upperLeftY)), width, false);
            }

            // The returned rectangle is the button area used for layout and hit testing. For
            // arrows, it is not the exact extent of the drawn lines.
            return new Rectangle((int) Math.Round(upperLeftX), (int) Math.Round(upperLeftY), width, height);
        }

        public static void DrawSquare(Graphics pGraphics, Color pColor, SquareCollapseStateEnu pState, 
                                      Point pLoc, int pLength, bool pScalable)
        {
            Pen sqPen = new Pen(pColor);

            if (pScalable)
            {
                // Scaling only ever enlarges pLength. On screens below 96 DPI the designed length
                // is kept.
                int newLength = FormsUtil.ScaleUIHiRes(pLength);
                if (newLength > pLength)
                {
                    pLength = newLength;
                }
            }

            // The minus and plus strokes are inset by a third of the side. For example, a side of
            // 12 gives lines from 4 to 8.
            int offset = pLength / 3;

            switch (pState)
            {
                case SquareCollapseStateEnu.Opened:
                    pGraphics.DrawRectangle(sqPen, pLoc.X, pLoc.Y, pLength, pLength);
                    // This is the minus sign for the expanded state. The Collapsed case adds a
                    // vertical stroke to make a plus.
                    pGraphics.DrawLine(sqPen, pLoc.X + offset, (pLoc.Y + pLength / 2), pLoc.X + pLength - offset, (pLoc.Y + pLength / 2));
                    break;
                case SquareCollapseStateEnu.Closed:
                    pGraphics.DrawRectangle(sqPen, pLoc.X, pLoc.Y, pLength, pLength);
                    pGraphics.DrawLine(sqPen, pLoc.X + offset, (pLoc.Y + pLength / 2), (pLoc.X + pLength - offset), (pLoc.Y + pLength / 2));
                    pGraphics.DrawLine(sqPen, pLoc.X + pLength / 2, (pLoc.Y + offset), (pLoc.X + pLength / 2), pLoc.Y + pLength - offset);
                    break;
            }

            sqPen.Dispose();
        }

        public static void DrawTriangleArrow(Graphics pGraphics, Color pColor, TriangleDirectionEnu pDirection,
                                             Point pTip, int pLength)
        {
            // The pen width of 1.5 is also DPI scaled, so the stroke thickens along with the
            // arrow.
            Pen arrowPen = new Pen(pColor, FormsUtil.ScaleUIHiRes(1.5f));
            
            switch (pDirection)
            {
                case TriangleDirectionEnu.Left:
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y - pLength);
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y + pLength);
                    break;
                case TriangleDirectionEnu.Right:
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y - pLength);
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y + pLength);
                    break;
                case TriangleDirectionEnu.Up:
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y + pLength);
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y + pLength);
                    break;
                case TriangleDirectionEnu.Down:
                    // The tip is the lowest point, and both legs rise pLength up and out, forming
                    // a V.
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X + pLength, pTip.Y - pLength);
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y - pLength);
                    break;
                // The Small case draws only a corner, with one leg to the left of the tip and one
                // leg above it.
                case TriangleDirectionEnu.DownRight:
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X - pLength, pTip.Y);
                    pGraphics.DrawLine(arrowPen, pTip.X, pTip.Y, pTip.X, pTip.Y - pLength);
                    break;
            }
            
            arrowPen.Dispose();
        }

        public static void DrawHeader(Graphics g, Rectangle pRect)
        {
            DrawHeader(g, pRect, false, false, false);
        }

        private static SolidBrush CreateHeaderBrush(bool pMouseOver, bool pMousePressed, bool pHighlight)
        {
            // Priority is highlight, then pressed, then hover, so highlight overrides any mouse
            // state.
            if (pHighlight)
            {
                return new SolidBrush(BBTheme.Theme.OrangeColor);
            }

            if (pMousePressed)
            {
                return new SolidBrush(CalculateColorBlend(BBTheme.Theme.UIBackgroundColor,
                                                          BBTheme.Theme.ItemFocusedColor, 
                                                          BBTheme.Theme.PressedOpacity));
            }
            
            if (pMouseOver)
            {
                return new SolidBrush(CalculateColorBlend(BBTheme.Theme.UIBackgroundColor,
                                                          BBTheme.Theme.ItemFocusedColor, 
                                                          BBTheme.Theme.HoverOpacity));
            }
            
            return new SolidBrush(BBTheme.Theme.UIBackgroundColor);
        }

        public static void DrawHeader(Graphics g, Rectangle pRect, bool pMouseOver, bool pMousePressed,
                                      bool pHighlight)
        {
            // Returns early for a zero-sized rectangle, so no brush is made and nothing is
            // painted.
            if (pRect.Width == 0 || pRect.Height == 0)
            {
                return;
            }
            
            using (Brush brush = CreateHeaderBrush(pMouseOver, pMousePressed, pHighlight))
            {
                g.FillRectangle(brush, pRect);
            }
        }
        //helper method

        public static void DrawHeader(Graphics g, Font font, string text, int headerWidth, Color color)
        {
            DrawHeader(g, font, text, Point.Empty, new Size(headerWidth, ExtendedGraphics.HEADER_HEIGHT), color);
        }

        //helper method

        public static void DrawHeader(Graphics g, Font font, string text, Point location, Size headerSize, Color color)
        {
            Rectangle headerRectangle = new Rectangle(location, headerSize);
            DrawHeader(g, headerRectangle);
            // The text is measured with no size limit, so long text is not wrapped and may run
            // past the header edges.
            Size tSize = TextRenderer.MeasureText(text, font);
            //readjust final rectangle for text
            Rectangle textRect = new Rectangle((headerRectangle.Width - tSize.Width) / 2 + location.X,
                                               (headerRectangle.Height - tSize.Height) / 2 + location.Y, tSize.Width,
                                               tSize.Height);
            TextRenderer.DrawText(g, text, font, textRect, color);
        }
        #endregion
    }
}
