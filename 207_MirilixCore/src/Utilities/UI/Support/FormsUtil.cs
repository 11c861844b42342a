/*
 * Provides WinForms helpers for DPI-aware sizing, mouse-wheel scrolling, path and text ellipses,
 * window activation, drop shadows and the layout of buttons and columns. Screen DPI is read once
 * through GDI and cached. ScaleFactorHiRes turns it into one scale factor, and ImageScalingSize
 * and its small and tiny variants cache fixed edges scaled by that factor. No code resets these
 * caches after type initialization, so SetUseLargeIcons only takes effect if it runs before
 * ScaleFactorHiRes is next computed. The vertical layout helpers resize button images through
 * EnforceButtonImageSize and then place the buttons beside a control.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.UI.Support
{
    public static class FormsUtil
    {
        #region Public Methods

        /// <summary>
        /// Gets the Jump based on the property and scrollbar enabling, and setting MouseWheelFactor
        /// </summary>
        /// <param name="pScrollBar"></param>
        /// <param name="pTicks"></param>
        /// <returns></returns>
        public static int GetScrollJump(ScrollBar pScrollBar, float pTicks)
        {
            // A disabled scroll bar gives no movement; otherwise the float result is truncated, so
            // a jump of 2.7 becomes 2.
            return !pScrollBar.Enabled
                ? 0
                : (int)
                  GetScrollJump(pScrollBar.SmallChange, pScrollBar.LargeChange, pTicks);
        }

        public static float GetScrollJump(float pSmallChange, float pLargeChange, float pTicks)
        {
            // The system reports -1 when the wheel scrolls a page at a time, and zero turns line
            // scrolling off; both fall back to one large change, whatever pTicks is. Small change
            // 1, three lines and one tick give 3.
            if (SystemInformation.MouseWheelScrollLines > 0)
            {
                return pSmallChange * SystemInformation.MouseWheelScrollLines * pTicks;
            }
            return pLargeChange;
        }

        /// <summary>
        /// Gets whether the OS is vista or greater
        /// </summary>
        /// <value>The is vista or older.</value>
        public static bool IsVistaOrNewer
        {
            get
            {
                return Environment.OSVersion.Version.Major >= 6;
            }
        }

        public static bool IsEightOrNewer
        {
            get
            {
                // Version comparison checks major, minor, build and revision in order, so 6.1
                // fails and 6.3 passes.
                Version eight = new Version(6, 2, 9200, 0);
                return Environment.OSVersion.Version >= eight;
            }
        }

        /// <summary>
        /// Forcefully uses large icons instead of the normal small icons
        /// </summary>
        public static void SetUseLargeIcons()
        {
            // Affects ScaleFactorHiRes only while its value is not yet cached, and affects
            // EnforceButtonImageSize when that method is told to ignore large-icon mode.
            USE_LARGE_ICONS = true;
        }

        /// <summary>
        /// Static initializers run in textual order, so this computes the scale factor before the
        /// fields below are set; their initializers then reset SCREEN_DPI and SCALE_FACTOR, and the
        /// next read computes them again.
        /// </summary>
        public static readonly int WINDOW_CONTEXTED_MENU_MARGIN = FormsUtil.ScaleUIHiRes(24);

        public static Size NormalizedScreenDPI
        {
            get
            {
                // Reports the 120 DPI cutoff, not 96, as the reference; ScaledSizeFFactory divides
                // screen DPI by it, so a 144 DPI screen gives a factor of 1.2.
                return new Size(LOW_RES_CUTOFF, LOW_RES_CUTOFF);
            }
        }

        private static Boolean USE_LARGE_ICONS = false;
        private static Size SCREEN_DPI = Size.Empty;
        private static Size IMAGE_SCALING_SIZE = Size.Empty;
        private static Size IMAGE_SCALING_SIZE_SMALL = Size.Empty;
        private static Size IMAGE_SCALING_SIZE_TINY = Size.Empty;

        private const float LARGE_ICON_FACTOR = 1f;
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        public static Size ScreenDPI
        {
            get
            {
                // Size.Empty marks a value not yet read, so a real reading of 0x0 would be read
                // again on every call.
                if (SCREEN_DPI != Size.Empty) return SCREEN_DPI;

                Size result = new Size(96, 96); // default to sane size.
                try
                {
                    IntPtr hDC = User32.GetDC(IntPtr.Zero);
                    // A failed GetDC or any exception returns 96x96 without caching it, so the
                    // next call tries again.
                    if (hDC == IntPtr.Zero) return result; // fail gracefully
                    int x = GDI32.GetDeviceCaps(hDC, LOGPIXELSX);
                    int y = GDI32.GetDeviceCaps(hDC, LOGPIXELSY);
                    User32.ReleaseDC(IntPtr.Zero, hDC);
                    // The reading is cached only after both values have been read successfully.
                    result = SCREEN_DPI = new Size(x, y);
                }
                catch { }
                return result;
            }
        }

        public static int ImageScalingSizeEdge
        {
            get
            {
                return 20;
            }
        }

        public const int LOW_RES_CUTOFF = 120;

        public static Size ImageScalingSize
        {
            get
            {
                if (IMAGE_SCALING_SIZE != Size.Empty) return IMAGE_SCALING_SIZE;

                // At factor 1.5 this gives 30x30, and the value stays fixed after the first read.
                int size = ScaleUIHiRes(ImageScalingSizeEdge);
                IMAGE_SCALING_SIZE = new Size(size, size);
                return IMAGE_SCALING_SIZE;
            }
        }

        public static Size GetImageScalingSize(Size aspectRatio)
        {
            var preferred = ImageScalingSize;

            // A zero height returns the square preferred size instead of dividing by zero.
            if (aspectRatio.Height == 0) return preferred;

            var height = preferred.Height;

            // Keeps the preferred height and scales the width by integer division: height 30 with
            // a 16x9 ratio gives 480/9 = 53.
            return new Size(height*aspectRatio.Width/aspectRatio.Height, height);
        }

        public static int ImageScalingSizeSmallEdge
        {
            get
            {
                return 16;
            }
        }

        public static Size ImageScalingSizeSmall
        {
            get
            {
                if (IMAGE_SCALING_SIZE_SMALL != Size.Empty) return IMAGE_SCALING_SIZE_SMALL;

                // Gives 24 at factor 1.5.
                int size = ScaleUIHiRes(ImageScalingSizeSmallEdge);
                IMAGE_SCALING_SIZE_SMALL = new Size(size, size);
                return IMAGE_SCALING_SIZE_SMALL;
            }
        }

        public static int ImageScalingSizeTinyEdge
        {
            get
            {
                return 12;
            }
        }

        public static Size ImageScalingSizeTiny
        {
            get
            {
                if (IMAGE_SCALING_SIZE_TINY != Size.Empty) return IMAGE_SCALING_SIZE_TINY;

                // Gives 18 at factor 1.5.
                int size = ScaleUIHiRes(ImageScalingSizeTinyEdge);
                IMAGE_SCALING_SIZE_TINY = new Size(size, size);
                return IMAGE_SCALING_SIZE_TINY;
            }
        }

        public static bool IsHiRes
        {
            get
            {
                // True only when the DPI height is above 120, because lower values force a factor
                // of exactly 1.
                return FormsUtil.ScaleFactorHiRes > 1;
            }
        }

        private static float SCALE_FACTOR = 0;

        public static float ScaleFactorHiRes
        {
            get
            {
                // Zero means not yet computed; once the value is positive it is reused.
                if (SCALE_FACTOR > 0) return SCALE_FACTOR;

                int screenHeight = ScreenDPI.Height;
                // At or below 120 DPI there is no scaling, so 120 gives 1 rather than 1.25; above
                // that the factor is DPI over 96, so 144 gives 1.5 and 192 gives 2.
                if (screenHeight <= LOW_RES_CUTOFF)
                {
                    SCALE_FACTOR = 1;
                }
                else
                {
                    SCALE_FACTOR = screenHeight / 96.0f;
                }
                if (USE_LARGE_ICONS)
                {
                    SCALE_FACTOR *= LARGE_ICON_FACTOR;
                }

                return SCALE_FACTOR;
            }
        }

        /// <summary>
        /// Use these methods for larger than 96x96 DPI
        /// </summary>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public static int ScaleUIHiRes(this int pSize)
        {
            // Truncates toward zero: 15 at factor 1.5 is 22.5, which returns 22.
            return (int)((float)pSize * ScaleFactorHiRes);
        }

        public static float ScaleUIHiRes(float pSize)
        {
            return (float)pSize * ScaleFactorHiRes;
        }

        /// <summary>
        /// Shortens the string as a file path. Add W suffixed DLLImports when cross-platform is an issue.
        /// </summary>
        /// <param name="pPath">The path.</param>
        /// <param name="pControl">The control to derive available width from.</param>
        /// <param name="pBaseScale">
        /// Use this if you're further scaling the font, OR there are more characters than this
        /// string in the control which will grow/shrink the available space (title bar).
        /// </param>
        /// <param name="pPadding">
        /// Use this if you'd like to squeeze the ellipses more aggressively.
        /// sets padding that comes off the overall width available
        /// </param>
        /// <returns>string.</returns>
        public static string PathEllipsesString(string pPath, Control pControl, float pBaseScale, int pPadding)
        {
            try
            {
                StringBuilder sb = new StringBuilder(pPath);
                // Scale 1, width 400 and padding 0 give a budget of 300.
                int cw = (int)(pBaseScale * 72 / 96 * (pControl.Width - pPadding)); // it appears the calculation takes into account
                             // the DPI already -> at its heart it uses points and not pixels
                IntPtr dc = User32.GetWindowDC(pControl.Handle);
                // PathCompactPath rewrites the builder's text in place to fit the budget, putting
                // an ellipsis in place of path parts.
                Shlwapi.PathCompactPath(dc, sb, cw);
                User32.ReleaseDC(pControl.Handle, dc);
                return sb.ToString();
            }
            catch
            {
                // Any exception returns the path unchanged.
                return pPath;
            }
        }

        public static string TruncatedEllipsesString(string pSource, Control pControl, float pBaseScale, int pPadding)
        {
            // Null or empty input is returned as given.
            if (String.IsNullOrEmpty(pSource)) return pSource;
            string source = pSource;
            // Uses the same budget as PathEllipsesString and compares it with the pixel width
            // measured by TextRenderer.
            float cw = (pBaseScale * 72 / 96 * (pControl.Width - pPadding));

            Size sz = TextRenderer.MeasureText(source, pControl.Font);
            if (sz.Width < cw)
            {
                return source;
            }

            // Keeps a trailing share of characters equal to the fitting ratio, minus three for the
            // dots: 100 characters measuring 400 against a budget of 300 give ratio 0.75 and start
            // index 28, so the result is the dots plus the last 72 characters.
            float ratio = cw / sz.Width;
            int charIndex = (int)(source.Length * ratio);
            // The clamp keeps the start between 0 and the length, so a tiny budget returns just
            // the dots.
            int startIndex = Math.Min(source.Length, Math.Max(0, source.Length - charIndex + 3));

            return "..." + source.Substring(startIndex);
        }

        /// <summary>
        /// Rest the mouse hover state for the given control Handle.
        /// Typically necessary when a mouse has been hovering over a control and is then moved sfaely when
        /// SetOwner is called on the control or to the win form. This drives some folks CRAZY.
        /// </summary>
        /// <param name="pHandle"></param>
        public static void ResetMouseHover(IntPtr pHandle)
        {
            // TME_HOVER with HOVER_DEFAULT re-arms hover tracking for the handle with the system
            // hover time, so a new hover notification can be sent.
            User32.TRACKMOUSEEVENT tme = new User32.TRACKMOUSEEVENT();
            tme.hwndTrack = pHandle;
            tme.dwFlags = TME_HOVER;
            tme.dwHoverTime = HOVER_DEFAULT;
            // TrackMouseEvent requires cbSize to hold the structure's marshaled size.
            tme.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(tme);
            User32.TrackMouseEvent(ref tme);
        }

        private const uint TME_HOVER = 0x00000001;
        private const uint TME_LEAVE = 0x00000002;
        private const uint TME_QUERY = 0x40000000;
        private const uint TME_CANCEL = 0x80000000;
        private const uint HOVER_DEFAULT = 0xFFFFFFFF;
        #endregion

        #region Drop Shadows
        public static CreateParams CreateParamsForDropShadow(CreateParams pBaseParams)
        {
            if (DropShadowSupported)
            {
                // Changes the passed CreateParams and returns the same object; when shadows are
                // unsupported it is returned untouched.
                pBaseParams.ClassStyle |= CS_DROPSHADOW;
            }
            return pBaseParams;
        }

        /// <summary>
        /// Gets whether creating windows with drop shadows works in this environment.
        /// </summary>
        /// <value><c>true</c> if [drop shadow supported]; otherwise, <c>false</c>.</value>
        private static bool DropShadowSupported
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                // True only on the NT platform at version 5.1 or later.
                return !(os.Platform != PlatformID.Win32NT || os.Version.CompareTo(new Version(5, 1, 0, 0)) < 0);
            }
        }
        private const int CS_DROPSHADOW = 0x00020000;
        #endregion

        /// <summary>
        /// Sets Foreground (Input Focus) to the specified window
        /// </summary>
        /// <param name="pWinder">The window.</param>
        public static void ActivateWindow(IWin32Window pWinder)
        {
            ActivateWindow(pWinder.Handle);
        }

        /// <summary>
        /// Sets Foreground (Input Focus) to the specified window using its handle
        /// </summary>
        /// <param name="pHwnd">The window handle.</param>
        public static void ActivateWindow(IntPtr pHwnd)
        {
            // Any exception is swallowed, leaving the window as it was.
            try
            {
                IntPtr currentHwnd = User32.GetForegroundWindow();
                // Does nothing if the target already has the foreground.
                if (pHwnd == currentHwnd) return;

                int currentWindowProcessId = 0;
                int currentThreadId = User32.GetWindowThreadProcessId(currentHwnd, ref currentWindowProcessId);
                int targetThreadId = User32.GetWindowThreadProcessId(pHwnd, ref currentWindowProcessId);
                if (currentThreadId != targetThreadId)
                {
                    // Windows limits which thread may set the foreground window; attaching the
                    // foreground thread's input to the target thread lets SetForegroundWindow
                    // succeed, and detaching right afterwards ends the shared input state.
                    User32.AttachThreadInput(currentThreadId, targetThreadId, true);
                    User32.SetForegroundWindow(pHwnd);
                    User32.AttachThreadInput(currentThreadId, targetThreadId, false);
                }
                else
                {
                    User32.SetForegroundWindow(pHwnd);
                }

                // A minimized window is restored; any other window is only shown.
                if (User32.IsIconic(pHwnd))
                {
                    User32.ShowWindow(pHwnd, 9);    // ShowWindow(hWnd, SW_RESTORE);  
                }
                else
                {
                    User32.ShowWindow(pHwnd, 5);   // ShowWindow(hWnd, SW_SHOW);  
                }
            }
            catch
            {
            }
        }

        // Sizes image based on Windows DPI configuration
        public static void LayoutVerticalButtons(Control pControl, params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, false, true, pButtons);
        }

        // Pass in control.parent to base on Left instead
        public static void LayoutVerticalButtons(Control pControl, bool pRight, params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, pRight, true, pButtons);
        }
        
        public static void LayoutVerticalButtons(Control pControl, bool pRight, bool pOffsetHeader, params Button[] pButtons)
        {
            if (pButtons == null || pButtons.Length == 0) return;

            int headerOffset = 0;

            if (pOffsetHeader)
            {
                // Skips 24 pixels by default; a ListView with a visible top item uses that item's
                // Top instead, so the buttons line up with its first row.
                headerOffset = 24; // the standard header height

                if (pControl is ListView)
                {
                    var lv = (ListView) pControl;
                    var topItem = lv.TopItem;
                    if (topItem != null)
                    {
                        var rect = topItem.Bounds;
                        headerOffset = rect.Top;
                    }
                }
            }
            // The gap to center in is the control's left edge or, with pRight, the space between
            // its right edge and the parent's width, which requires a parent.
            int right = pControl.Left;
            if (pRight)
            {
                right = pControl.Parent.Width - pControl.Right;
            }
            foreach (var button in pButtons)
            {
                // Images are resized before placement, with large-icon mode ignored.
                EnforceButtonImageSize(button, true);
            }
            // The first button's margin sets the spacing for every button, and its width sets the
            // shared x position.
            int vertMargin = pButtons[0].Margin.Vertical;
            // A left gap of 100 and width 60 give x 20; with pRight, parent width 500 and control
            // right 400 give a gap of 100 and x 420.
            int x = (right - pButtons[0].Width) / 2;
            x += (pRight ? pControl.Right : 0);
            int y = pControl.Top + headerOffset;
            foreach (var button in pButtons)
            {
                button.Location = new System.Drawing.Point(x, y);
                y += button.Height + vertMargin;
            }
        }

        public static void LayoutVerticalButtonBottom(Control pControl, Button pButton)
        {
            // Centers the button in the gap left of the control, shifted one pixel right, with its
            // bottom on the control's bottom: left 100 and width 60 give x 21.
            int x = ((pControl.Left - pButton.Width) / 2 + 1);
            int y = pControl.Bottom - pButton.Height;
            pButton.Location = new System.Drawing.Point(x, y);
        }

        /// <summary>
        /// Resizes the image if you're not in low res so that images can scale to screen resolution.
        /// </summary>
        /// <param name="pButton">The button to resize for.</param>
        public static void EnforceButtonImageSize(Button pButton, bool pIgnoreLargeIconMode = false)
        {
            Image originalImage = pButton.Image;
            if (originalImage == null) return;

            Size newSize;
            // Below 120 DPI a fixed 20x20 applies; from 120 up ImageScalingSize applies, which is
            // also 20x20 at exactly 120 DPI and 30x30 at 144.
            if (ScreenDPI.Height < LOW_RES_CUTOFF)
            {
                newSize = new Size(20, 20);
            }
            else
            {
                newSize = ImageScalingSize;
                if (pIgnoreLargeIconMode && USE_LARGE_ICONS)
                {
                    // Dividing by LARGE_ICON_FACTOR reverses the large-icon multiplication applied
                    // in ScaleFactorHiRes.
                    newSize = new Size((Int32)(newSize.Width / LARGE_ICON_FACTOR), (Int32)(newSize.Height / LARGE_ICON_FACTOR));
                }
            }

            // Only an image of the wrong size is stretched into a new transparent 32-bit bitmap
            // that replaces it, so repeated calls leave a resized image alone.
            if (originalImage.Size != newSize)
            {
                Bitmap fudgedImage = new Bitmap(
                    newSize.Width,
                    newSize.Height,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(fudgedImage))
                {
                    g.Clear(Color.Transparent);
                    g.DrawImage(originalImage, 0, 0, newSize.Width, newSize.Height);
                }
                pButton.Image = fudgedImage;
            }
        }

        public static void LayoutListViewColumns(ListView pListView)
        {
            int colCount = pListView.Columns.Count;
            if (colCount == 0) return;

            // Always subtracts the vertical scroll bar width plus one pixel, whether or not a
            // scroll bar is showing.
            var clientWidth = pListView.ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth - 1;
            int colWidths = 0;
            for (int i = 0; i < colCount; i++)
            {
                colWidths += pListView.Columns[i].Width;
            }
            
            // BeginUpdate and EndUpdate stop the list repainting after each column change.
            pListView.BeginUpdate();
            int widthOfPreviousLastColumn = 0;
            for (int i = 0; i < colCount; i++)
            {
                ColumnHeader curColumn = pListView.Columns[i];
                if (i == colCount - 1)
                {
                    // The last column takes whatever remains, so truncation in earlier columns
                    // never leaves the total short of the client width.
                    int availableWidth = clientWidth - widthOfPreviousLastColumn;
                    curColumn.Width = availableWidth;
                }
                else
                {
                    // Each earlier column keeps its share of the old total: columns of 100 and 200
                    // in a 600-pixel client become 200 and 400.
                    var lastColumnWidth = (int) ((float)curColumn.Width/(float) colWidths*clientWidth);
                    curColumn.Width = lastColumnWidth;
                    widthOfPreviousLastColumn += lastColumnWidth;
                }
            }
            pListView.EndUpdate();
        }

        public static Rectangle FitInRectangle(Rectangle pOutsideRectangle, Rectangle pRectangle)
        {
            // A rectangle already inside is returned unchanged; Rectangle is a struct, so edits
            // here change only the returned copy.
            if (!pOutsideRectangle.Contains(pRectangle))
            {
                // Shrinks to at most two pixels less than the outer size so the rectangle can fit.
                pRectangle.Width = Math.Min(pOutsideRectangle.Width - 2, pRectangle.Width);
                pRectangle.Height = Math.Min(pOutsideRectangle.Height - 2, pRectangle.Height);

                // Horizontal and vertical moves are independent: with outer 0,0,100,100, a
                // rectangle at X 80 with width 50 moves to X 50; an overflowing bottom is placed
                // one pixel above the outer bottom.
                if (pRectangle.Right > pOutsideRectangle.Right)
                {
                    pRectangle.X = pOutsideRectangle.Right - pRectangle.Width;
                }
                else if (pRectangle.Left < pOutsideRectangle.Left)
                {
                    pRectangle.X = pOutsideRectangle.Left;
                }
                
                if (pRectangle.Bottom > pOutsideRectangle.Bottom)
                {
                    pRectangle.Y = pOutsideRectangle.Bottom - 1 - pRectangle.Height;
                }
                else if (pRectangle.Top < pOutsideRectangle.Top)
                {
                    pRectangle.Y = pOutsideRectangle.Top;
                }
            }
            return pRectangle;
        }

        public static void SetImageOnButton(Button pButton, Bitmap pBitmap)
        {
            // At high resolution the bitmap is redrawn with high-quality interpolation at
            // ImageScalingSizeSmall, 24x24 at factor 1.5; otherwise it is used at its own size.
            if (IsHiRes)
            {
                Size size = ImageScalingSizeSmall;
                Bitmap bmp = new Bitmap(size.Width, size.Height);
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bmp))
                {
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    graphics.DrawImage(pBitmap, new Rectangle(Point.Empty, size));
                }
                pButton.Image = bmp;
            }
            else
            {
                pButton.Image = pBitmap;
            }
        }

        /// <summary>
        /// Draws tool strips as the system renderer does, except that the empty override suppresses
        /// border painting.
        /// </summary>
        public class NorraReltripRenderer : ToolStripSystemRenderer
        {
            public NorraReltripRenderer()
                : base()
            {
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }
    }
}
