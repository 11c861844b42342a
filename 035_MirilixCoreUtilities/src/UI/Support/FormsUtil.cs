/*
 * Static Windows Forms helpers built around a scale factor derived from the screen DPI. ScreenDPI
 * reads the device caps, ScaleFactorHiRes turns that into a factor, and ScaleUIHiRes and the image
 * scaling sizes multiply base pixel edges by it. Each result is kept in a static field on first
 * read and reused after that. Button helpers use these sizes to resize images and stack buttons
 * beside a control. Further helpers shorten text with ellipses, fit list view columns, move
 * rectangles into bounds, bring windows to the front, restart mouse hover tracking and add drop
 * shadows.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Collections.Immutable;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.UI.Support
{
    /// <summary>
    /// A lightly organized namespace for Windows Forms utility methods.
    /// </summary>
    public static class FormsUtil
    {
        #region Public Static Fields

        /// <summary>
        /// Upper limit for a monitor resolution to be considered "low res".
        /// </summary>
        public const int LOW_RES_CUTOFF = 120;

        /// <summary>
        /// Multiplier which we can use to increase the 16x16 size modestly even on small screens
        /// (assuming the user is able to see it in a large icon mode)
        /// </summary>
        private const float LARGE_ICON_FACTOR = 1f;

        #endregion Public Static Fields

        #region Private Const Fields

        /// <summary>
        /// GetDeviceCaps indexes for logical pixels per inch, horizontal and vertical.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;
        /// <summary>
        /// Window class style that gives the window a drop shadow.
        /// </summary>
        private const Int32 CS_DROPSHADOW = 0x00020000;
        /// <summary>
        /// TrackMouseEvent flags; HOVER_DEFAULT asks for the system default hover time.
        /// </summary>
        private const UInt32 TME_HOVER = 0x00000001;
        private const UInt32 TME_LEAVE = 0x00000002;
        private const UInt32 TME_QUERY = 0x40000000;
        private const UInt32 TME_CANCEL = 0x80000000;
        private const UInt32 HOVER_DEFAULT = 0xFFFFFFFF;

        #endregion Private Const Fields

        #region Public Static Methods

        /// <summary>
        /// Computed during type initialization, which reads the DPI and factor. Static fields are
        /// initialized in textual order, so the cache fields declared further down are set back to
        /// empty afterwards and are filled again on their next read.
        /// </summary>
        public static readonly int WINDOW_CONTEXTED_MENU_MARGIN = FormsUtil.ScaleUIHiRes(24);

        /// <summary>
        /// A disabled scroll bar never moves; otherwise the float result is truncated to whole
        /// units.
        /// </summary>
        public static int GetScrollJump(ScrollBar pScrollBar, float pTicks)
        {
            if (!pScrollBar.Enabled)
            {
                return 0;
            }

            return (int)GetScrollJump(pScrollBar.SmallChange, pScrollBar.LargeChange, pTicks);
        }

        /// <summary>
        /// With 3 wheel lines, a small change of 1 and 2 ticks, this gives 6. A zero or negative
        /// lines setting falls back to the large change and ignores the tick count.
        /// </summary>
        public static float GetScrollJump(float pSmallChange, float pLargeChange, float pTicks)
        {
            if (SystemInformation.MouseWheelScrollLines > 0)
            {
                return pSmallChange * SystemInformation.MouseWheelScrollLines * pTicks;
            }

            return pLargeChange;
        }

        /// <summary>
        /// Major version 6 or higher.
        /// </summary>
        public static bool IsVistaOrNewer => Environment.OSVersion.Version.Major >= 6;

        /// <summary>
        /// Compares the full version against 6.2.9200.0, so any build at or above it counts.
        /// </summary>
        public static bool IsEightOrNewer
        {
            get
            {
                Version windows8_0 = new Version(6, 2, 9200, 0);
                return Environment.OSVersion.Version >= windows8_0;
            }
        }

        #endregion Public Static Methods

        #region CS_DROPSHADOW Static Methods

        /// <summary>
        /// True on Windows NT platforms at version 5.1 or later.
        /// </summary>
        private static bool DropShadowSupported
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                return (os.Platform == PlatformID.Win32NT) && !(os.Version.CompareTo(new Version(5, 1, 0, 0)) < 0);
            }
        }

        #endregion CS_DROPSHADOW Static Methods

        #region HiRes Static Methods

        /// <summary>
        /// Set only by SetUseLargeIcons; it is read when the scale factor is first computed and in
        /// EnforceButtonImageSize.
        /// </summary>
        private static bool USE_LARGE_ICONS = false;

        /// <summary>
        /// Size.Empty means the DPI has not been read yet.
        /// </summary>
        private static Size SCREEN_DPI = Size.Empty;
        private static Size IMAGE_SCALING_SIZE = Size.Empty;
        private static Size IMAGE_SCALING_SIZE_SMALL = Size.Empty;
        private static Size IMAGE_SCALING_SIZE_TINY = Size.Empty;
        /// <summary>
        /// Zero means not yet computed; once computed the factor is at least 1, so the cache check
        /// passes from then on.
        /// </summary>
        private static float SCALE_FACTOR = 0.0f;

        /// <summary>
        /// Has no effect on a factor or image size that is already cached.
        /// </summary>
        public static void SetUseLargeIcons()
        {
            USE_LARGE_ICONS = true;
        }

        /// <summary>
        /// Reference DPI of 120 on both axes that ScaledSizeFFactory divides by.
        /// </summary>
        public static Size NormalizedScreenDPI => new Size(LOW_RES_CUTOFF, LOW_RES_CUTOFF);

        /// <summary>
        /// Only a successful read is cached. If GetDC returns zero or the interop throws, 96 x 96
        /// is returned without caching, so the next read tries again.
        /// </summary>
        public static Size ScreenDPI
        {
            get
            {
                // Just do this once
                if (SCREEN_DPI != Size.Empty)
                {
                    return SCREEN_DPI;
                }

                Size default_dpi = new Size(96, 96);

                try
                {
                    IntPtr deviceContext = Interop.User32.GetDC(IntPtr.Zero);
                    if (deviceContext == IntPtr.Zero)
                    {
                        return default_dpi;
                    }

                    int horizontalPixels = Interop.GDI32.GetDeviceCaps(deviceContext, LOGPIXELSX);
                    int verticalPixels = Interop.GDI32.GetDeviceCaps(deviceContext, LOGPIXELSY);

                    Interop.User32.ReleaseDC(IntPtr.Zero, deviceContext);

                    default_dpi = SCREEN_DPI = new Size(horizontalPixels, verticalPixels);
                }
                catch
                {
                }

                return default_dpi;
            }
        }

        public static int ImageScalingSizeEdge => 20;

        /// <summary>
        /// At factor 1.5 the 20-pixel edge becomes 30 x 30.
        /// </summary>
        public static Size ImageScalingSize
        {
            get
            {
                if (IMAGE_SCALING_SIZE != Size.Empty)
                {
                    return IMAGE_SCALING_SIZE;
                }

                var pixels = ScaleUIHiRes(ImageScalingSizeEdge);
                IMAGE_SCALING_SIZE = new Size(pixels, pixels);

                return IMAGE_SCALING_SIZE;
            }
        }

        /// <summary>
        /// Keeps the scaled height and derives the width with integer division, so a 4:3 ratio at
        /// height 30 gives 40 x 30; a zero-height ratio returns the square size.
        /// </summary>
        public static Size GetImageScalingSize(Size aspectRatio)
        {
            Size scalingSize = ImageScalingSize;
            if (aspectRatio.Height == 0)
            {
                return scalingSize;
            }

            int scalingHeight = scalingSize.Height;

            return new Size(scalingHeight * aspectRatio.Width / aspectRatio.Height, scalingHeight);
        }

        public static int ImageScalingSizeSmallEdge => 16;

        /// <summary>
        /// At factor 1.5 the 16-pixel edge becomes 24 x 24.
        /// </summary>
        public static Size ImageScalingSizeSmall
        {
            get
            {
                if (IMAGE_SCALING_SIZE_SMALL != Size.Empty)
                {
                    return IMAGE_SCALING_SIZE_SMALL;
                }

                var pixels = ScaleUIHiRes(ImageScalingSizeSmallEdge);
                IMAGE_SCALING_SIZE_SMALL = new Size(pixels, pixels);

                return IMAGE_SCALING_SIZE_SMALL;
            }
        }

        public static int ImageScalingSizeTinyEdge => 12;

        /// <summary>
        /// At factor 1.5 the 12-pixel edge becomes 18 x 18.
        /// </summary>
        public static Size ImageScalingSizeTiny
        {
            get
            {
                if (IMAGE_SCALING_SIZE_TINY != Size.Empty)
                {
                    return IMAGE_SCALING_SIZE_TINY;
                }

                var pixels = ScaleUIHiRes(ImageScalingSizeTinyEdge);
                IMAGE_SCALING_SIZE_TINY = new Size(pixels, pixels);

                return IMAGE_SCALING_SIZE_TINY;
            }
        }

        /// <summary>
        /// True when the factor below is above 1.0.
        /// </summary>
        public static bool IsHiRes => ScaleFactorHiRes > 1.0f;

        /// <summary>
        /// Only the vertical DPI is used. At 120 DPI or below the factor is 1.0; above that it is
        /// DPI / 96. This jumps from 1.0 at 120 to about 1.26 at 121, and gives 1.5 at 144.
        /// </summary>
        public static float ScaleFactorHiRes
        {
            get
            {
                if (SCALE_FACTOR > 0.0f)
                {
                    return SCALE_FACTOR;
                }

                int height = ScreenDPI.Height;

                if (height <= LOW_RES_CUTOFF)
                {
                    SCALE_FACTOR = 1.0f;
                }
                else
                {
                    SCALE_FACTOR = height/96.0f;
                }

                if (USE_LARGE_ICONS)
                {
                    SCALE_FACTOR *= LARGE_ICON_FACTOR;
                }

                return SCALE_FACTOR;
            }
        }

        /// <summary>
        /// Truncates toward zero, so 15 at factor 1.25 gives 18, not 19.
        /// </summary>
        public static int ScaleUIHiRes(int pSize) => (int)(pSize * ScaleFactorHiRes);

        public static float ScaleUIHiRes(float pSize) => pSize * ScaleFactorHiRes;

        #endregion HiRes Static Methods

        #region Ellipses String Static Methods

        /// <summary>
        /// Target width is base scale × 72/96 × (control width − padding), so scale 1, width 200
        /// and padding 8 give 144. PathCompactPath shortens the path in place to fit that width,
        /// and any exception returns the input unchanged.
        /// </summary>
        public static string PathEllipsesString(string pPath, Control pControl, float pBaseScale, int pPadding)
        {
            try
            {
                StringBuilder path_sb = new StringBuilder(pPath);
                int width = (int)(pBaseScale * 72f / 96f * (pControl.Width - pPadding));

                IntPtr DC = Interop.User32.GetWindowDC(pControl.Handle);
                Interop.Shlwapi.PathCompactPath(DC, path_sb, width);
                Interop.User32.ReleaseDC(pControl.Handle, DC);

                return path_sb.ToString();
            }
            catch
            {
                return pPath;
            }
        }

        /// <summary>
        /// Keeps the end of the string. The share of characters kept matches the share of the
        /// measured width that fits, and three of them are traded for "...". Example: 40 characters
        /// measuring 300 against a goal of 150 give ratio 0.5 and 20 characters, so the start index
        /// is 23 and the result is "..." plus the last 17 characters. Fewer than three kept
        /// characters leave only "...".
        /// </summary>
        public static string TruncatedEllipsesString(string pSource, Control pControl, float pBaseScale, int pPadding)
        {
            if (string.IsNullOrEmpty(pSource))
            {
                return pSource;
            }

            string returnValue = pSource;
            float goalWidth = pBaseScale * 72f / 96f * (pControl.Width - pPadding);
            Size size = TextRenderer.MeasureText(returnValue, pControl.Font);
            if (size.Width < goalWidth)
            {
                return returnValue;
            }

            float ratio = goalWidth / size.Width;
            int chars = (int)(returnValue.Length * ratio);

            int startIndex = Math.Min(returnValue.Length, returnValue.Length - chars + 3);
            return "..." + returnValue.Substring(startIndex);
        }

        #endregion Ellipses String Static Methods

        #region Mouse Hover Static Methods

        /// <summary>
        /// cbSize is set once the struct is filled, as TrackMouseEvent requires, so the window gets
        /// a fresh hover notification after the default delay.
        /// </summary>
        public static void ResetMouseHover(IntPtr pHandle)
        {
            Interop.User32.TRACKMOUSEEVENT trackMouseEvent = new Interop.User32.TRACKMOUSEEVENT();
            trackMouseEvent.hwndTrack = pHandle;
            trackMouseEvent.dwFlags = TME_HOVER;
            trackMouseEvent.dwHoverTime = HOVER_DEFAULT;
            trackMouseEvent.cbSize = (UInt32)(Marshal.SizeOf(trackMouseEvent));
            Interop.User32.TrackMouseEvent(ref trackMouseEvent);
        }

        #endregion Mouse Hover Static Methods

        #region CS_DROPSHADOW Static Methods

        /// <summary>
        /// Changes the passed object and returns that same object.
        /// </summary>
        public static CreateParams CreateParamsForDropShadow(CreateParams pBaseParams)
        {
            if (DropShadowSupported)
            {
                pBaseParams.ClassStyle = pBaseParams.ClassStyle | CS_DROPSHADOW;
            }

            return pBaseParams;
        }

        #endregion CS_DROPSHADOW Static Methods

        #region Forms Manipulation Static Methods

        public static void ActivateWindow(IWin32Window pWinder)
        {
            ActivateWindow(pWinder.Handle);
        }

        /// <summary>
        /// Does nothing if the window is already in front. When it belongs to another thread than
        /// the foreground window, the input queues are joined only around SetForegroundWindow and
        /// then separated. A minimized window is then restored, any other one is shown, and any
        /// exception is swallowed.
        /// </summary>
        public static void ActivateWindow(IntPtr pHwnd)
        {
            try
            {
                IntPtr foregroundWindowHandle = Interop.User32.GetForegroundWindow();
                if (pHwnd == foregroundWindowHandle)
                {
                    return;
                }

                Int32 ignore = 0; // [OUT PARAMETER] Required by method GetWindowThreadProcessId
                int foregroundThreadID = Interop.User32.GetWindowThreadProcessId(foregroundWindowHandle, ref ignore);
                int windowThreadID = Interop.User32.GetWindowThreadProcessId(pHwnd, ref ignore);

                if (foregroundThreadID != windowThreadID)
                {
                    Interop.User32.AttachThreadInput(foregroundThreadID, windowThreadID, true);
                    Interop.User32.SetForegroundWindow(pHwnd);
                    Interop.User32.AttachThreadInput(foregroundThreadID, windowThreadID, false);
                }
                else
                {
                    Interop.User32.SetForegroundWindow(pHwnd);
                }

                if (Interop.User32.IsIconic(pHwnd))
                {
                    // Restore the window from minimize to normal
                    Interop.User32.ShowWindow(pHwnd, Interop.User32.WindowShowStyle.Restore);
                }
                else
                {
                    Interop.User32.ShowWindow(pHwnd, Interop.User32.WindowShowStyle.Show);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Places buttons on the left side with the header offset.
        /// </summary>
        public static void LayoutVerticalButtons(Control pControl, params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, false, true, pButtons);
        }

        public static void LayoutVerticalButtons(Control pControl, bool pRight, params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, pRight, true, pButtons);
        }

        /// <summary>
        /// The vertical start is the control's top plus 24, or plus the top of a ListView's first
        /// visible item when there is one. Buttons are centered in the gap beside the control: Left
        /// on the left side, parent width minus Right on the right. For example, Left 40 and button
        /// width 24 give x = 8. Each step uses the first button's vertical margin, and the
        /// right-hand case needs a non-null Parent.
        /// </summary>
        public static void LayoutVerticalButtons(Control pControl, bool pRight, 
            bool pOffsetHeader, params Button[] pButtons)
        {
            if (pButtons == null || pButtons.Length == 0)
            {
                return;
            }

            int offsetY = 0;
            if (pOffsetHeader)
            {
                offsetY = 24;

                ListView lv = pControl as ListView;
                if (lv != null)
                {
                    var topItem = lv.TopItem; 
                    if (topItem != null)
                    {
                        Rectangle rectangle = topItem.Bounds;
                        offsetY = rectangle.Top;
                    }
                }              
            }

            int x = pControl.Left;
            if (pRight)
            {
                x = pControl.Parent.Width - pControl.Right;
            }

            // Sizes must be final before layout, because the button widths and heights set the
            // positions below.
            foreach (Button button in pButtons)
            {
                // We are enforcing the size of the buttons first rather than
                // laying out and then adjusting because this will affect the
                // margin and position.
                EnforceButtonImageSize(button, true);
            }

            int buttonMargin = pButtons[0].Margin.Vertical;
            int buttonX = (x - pButtons[0].Width) / 2;
            buttonX += pRight ? pControl.Right : 0;
            int buttonY = pControl.Top + offsetY;

            foreach (Button button in pButtons)
            {
                button.Location = new Point(buttonX, buttonY);
                buttonY += button.Height + buttonMargin;
            }
        }

        /// <summary>
        /// Centers the button in the gap left of the control, one pixel further right, with its
        /// bottom aligned to the control's bottom.
        /// </summary>
        public static void LayoutVerticalButtonBottom(Control pControl, Button pButton)
        {
            int x = (pControl.Left - pButton.Width) / 2 + 1;
            int y = pControl.Bottom - pButton.Height;
            pButton.Location = new Point(x, y);
        }

        /// <summary>
        /// Below 120 DPI the image is forced to 20 x 20; from 120 up it uses ImageScalingSize,
        /// which is also 20 x 20 at exactly 120. A button with no image, or one already at the
        /// target size, is left alone, so repeated calls stop changing it.
        /// </summary>
        public static void EnforceButtonImageSize(Button pButton, bool pIgnoreLargeIconMode = false)
        {
            var img = pButton.Image;
            if (img == null)
                return;
            Size size;
            if (ScreenDPI.Height < LOW_RES_CUTOFF)
            {
                size = new Size(ImageScalingSizeEdge, ImageScalingSizeEdge);
            }
            else
            {
                size = ImageScalingSize; // We want a larger image
                if (pIgnoreLargeIconMode && USE_LARGE_ICONS)
                {
                    // We're entering hacky territory here.
                    // If pIgnoreLargeIconMode is true, that LARGE_ICON_FACTOR is applied, 
                    // divide size so that isn't present to get the baseline unaffected size.
                    size = new Size((int)(size.Width / LARGE_ICON_FACTOR),
                        (int)(size.Height / LARGE_ICON_FACTOR));
                }
            }
            if (img.Size == size)
                return;

            // Redraws onto a transparent 32-bit ARGB bitmap at the target size.
            Bitmap scaled = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.Clear(Color.Transparent);
                g.DrawImage(img, 0, 0, size.Width, size.Height);
            }

            // Replace the button image with a scaled version of itself

            pButton.Image = scaled;
        }

        #endregion Forms Manipulation Static Methods

        #region ListView Static Methods

        /// <summary>
        /// Its border override draws nothing and does not call the base renderer, so tool strips
        /// using it show no border.
        /// </summary>
        public class NorraReltripRenderer : ToolStripSystemRenderer
        {
            public NorraReltripRenderer()
            {
                
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                                
            }
        }


        /// <summary>
        /// Fits the columns to the client width less the vertical scroll bar and one pixel, scaling
        /// each column by its share of the current total. The last column takes what is left over,
        /// so the widths add up exactly; columns of 100 and 300 in a 200-pixel area become 50 and
        /// 150.
        /// </summary>
        public static void LayoutListViewColumns(ListView pListView)
        {
            int numColumns = pListView.Columns.Count;
            if (numColumns == 0) 
                return;

            int clientWidth = pListView.ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth - 1;
            int totalColumnWidth = 0;
            for (int i = 0; i < numColumns; ++i)
            {
                totalColumnWidth += pListView.Columns[i].Width;
            }

            // Suspends redrawing while the widths change and resumes it at EndUpdate.
            pListView.BeginUpdate();

            int columnWidthUsed = 0;

            for (int i = 0; i < numColumns; ++i)
            {
                ColumnHeader column = pListView.Columns[i];
                if (i == numColumns - 1)
                {
                    // Last column, give it everything
                    int remainingWidth = clientWidth - columnWidthUsed;
                    column.Width = remainingWidth;
                }
                else
                {
                    // Otherwise its a normalized ratio
                    int newWidth = (int)(((float)column.Width / (float)totalColumnWidth) * clientWidth);
                    column.Width = newWidth;
                    columnWidthUsed += newWidth;
                }
            }

            pListView.EndUpdate();
        }

        #endregion ListView Static Methods

        /// <summary>
        /// A rectangle already inside is returned as is. Otherwise it is shrunk to at most the
        /// outer size minus 2 and moved onto the right or left edge. Vertically it is moved to the
        /// top, or to one pixel above the bottom. Example: outer 0,0,100,100 and inner x 90, width
        /// 30 give x = 70. The caller's Rectangle, a value type, is not changed.
        /// </summary>
        public static Rectangle FitInRectangle(Rectangle pOutsideRectangle, Rectangle pRectangle)
        {
            if (!pOutsideRectangle.Contains(pRectangle))
            {
                pRectangle.Width = Math.Min(pOutsideRectangle.Width - 2, pRectangle.Width);
                pRectangle.Height = Math.Min(pOutsideRectangle.Height - 2, pRectangle.Height);

                // pRectangle is wider than base rectangle
                if (pRectangle.Right > pOutsideRectangle.Right)
                {
                    // X position is to the right of the base rectangle
                    pRectangle.X = pOutsideRectangle.Right - pRectangle.Width;
                }
                else if (pRectangle.Left < pOutsideRectangle.Left)
                {
                    // X position is to the left of the base rectangle
                    pRectangle.X = pOutsideRectangle.Left;
                }

                // pRectangle is taller than base rectangle
                if (pRectangle.Bottom > pOutsideRectangle.Bottom)
                {
                    // Y position is to below of the base rectangle
                    pRectangle.Y = pOutsideRectangle.Bottom - 1 - pRectangle.Height;
                }
                else if (pRectangle.Top < pOutsideRectangle.Top)
                {
                    // Y position is to the above of the base rectangle
                    pRectangle.Y = pOutsideRectangle.Top;
                }
            }

            return pRectangle;
        }

        /// <summary>
        /// On a high-DPI screen the bitmap is redrawn with high-quality interpolation at
        /// ImageScalingSizeSmall, for example 24 x 24 at factor 1.5; otherwise the given bitmap is
        /// assigned directly.
        /// </summary>
        public static void SetImageOnButton(Button pButton, Bitmap pBitmap)
        {
            if (FormsUtil.IsHiRes)
            {
                var newSize = FormsUtil.ImageScalingSizeSmall;
                Bitmap newbit = new Bitmap(newSize.Width, newSize.Height);
                using (var gfxnew = Graphics.FromImage(newbit))
                {
                    gfxnew.InterpolationMode = InterpolationMode.High;
                    gfxnew.DrawImage(pBitmap, new Rectangle(Point.Empty, newSize));
                }
                pButton.Image = newbit;
            }
            else
            {
                pButton.Image = pBitmap;
            }
        }
    }
}
