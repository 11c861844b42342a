using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Mirilix.Windows.Utilities.Interop;
using Control = System.Windows.Forms.Control;
using Point = System.Drawing.Point;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.Utilities.UI.Support
{
    /// <summary>
    /// Stores utility class for using common variables and methods for buttons, toolbars, and related widgets.
    /// </summary>
    public static class FormsUtil
    {
        /// <summary>
        /// Returns 0 for a disabled bar so wheel input on it never moves the scroll value.
        /// </summary>
        public static int GetScrollJump(ScrollBar pScrollBar, float pTicks)
        {
            if (!pScrollBar.Enabled)
                return 0;

            return (int)GetScrollJump(pScrollBar.SmallChange, pScrollBar.LargeChange, pTicks);
        }

        /// <summary>
        /// The jump is SmallChange times the system lines-per-wheel-notch times the ticks, e.g. 5 *
        /// 3 * 1 = 15. A non-positive line count falls back to one LargeChange, which ignores
        /// pTicks.
        /// </summary>
        public static float GetScrollJump(float pSmallChange, float pLargeChange, float pTicks)
        {
            if (SystemInformation.MouseWheelScrollLines > 0)
                return pSmallChange * SystemInformation.MouseWheelScrollLines * pTicks;
            else
                return pLargeChange;
        }

        /// <summary>
        /// The screen DPI below which the forms utilties will normalize scaling and resource
        /// </summary>
        public const int LOW_RES_CUTOFF = 120;

        /// <summary>
        /// Set to true through SetUseLargeIcons, in which case it will favor large icons.
        /// </summary>
        private static bool USE_LARGE_ICONS = false;
        /// <summary>
        /// The scale factor for using large icons.
        /// </summary>
        private const float LARGE_ICON_FACTOR = 1f;

        /// <summary>
        /// Used for Screen DPI calculations. Captures screen device capabilities.
        /// </summary>
        private const int LOGPIXELSX = 88;
        /// <summary>
        /// Used for Screen DPI calculations. Captures screen device capabilities.
        /// </summary>
        private const int LOGPIXELSY = 90;

        /// <summary>
        /// The screen DPI that was captured at startup.
        /// </summary>
        private static Size SCREEN_DPI = Size.Empty;
        /// <summary>
        /// The base size for UI controls that display image content.
        /// </summary>
        private static Size IMAGE_SCALING_SIZE = Size.Empty;
        /// <summary>
        /// The fractional image size for USB-like buttons
        /// </summary>
        private static Size IMAGE_SCALING_SIZE_SMALL = Size.Empty;
        /// <summary>
        /// The fractional image size for embedded propert controls.
        /// </summary>
        private static Size IMAGE_SCALING_SIZE_TINY = Size.Empty;

        /// <summary>
        /// The factor for scaling UI by.
        /// </summary>
        private static float SCALE_FACTOR = 0;

        /// <summary>
        /// Constant added to WINDOW_CONTEXED_MENU_MARGIN wise drag locations when snapping in.
        /// </summary>
        public static readonly int WINDOW_CONTEXTED_MENU_MARGIN = ScaleUIHiRes(24);

        /// <summary>
        /// This is the window creation constant that says we want a drop
        /// shadow. Annoyingly, not defined already.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;

        /// <summary>
        /// Gets the value indicating whether drop shadows are supported on the system.
        /// </summary>
        private static bool DropShadowSupported
        {
            // Drop shadows need an NT-based system at version 5.1 or later.
            get
            {
                OperatingSystem OSInfo = Environment.OSVersion;
                return OSInfo.Platform == PlatformID.Win32NT &&
                    OSInfo.Version.CompareTo(new Version(5, 1, 0, 0)) >= 0;
            }
        }

        /// <summary>
        /// Brings form (window) to front - forcing it if needed.
        /// </summary>
        /// <param name="pWinder">The handle to the window</param>
        public static void ActivateWindow(IWin32Window pWinder)
        {
            ActivateWindow(pWinder.Handle);
        }

        /// <summary>
        /// Brings form (window) to front - forcing it if needed.
        /// </summary>
        /// <param name="pHwnd">The Handle to the window</param>
        public static void ActivateWindow(IntPtr pHwnd)
        {
            // Any failure while switching focus is swallowed, so this call never throws to the
            // caller.
            try
            {
                IntPtr foreground = User32.GetForegroundWindow();
                if (pHwnd == foreground)
                    return;

                // The same ref variable receives both process ids; only the returned thread ids
                // are compared.
                int foregroundProcessID = 0;
                int window_thread_process_id = User32.GetWindowThreadProcessId(foreground, ref foregroundProcessID);
                int our_thread_id = User32.GetWindowThreadProcessId(pHwnd, ref foregroundProcessID);

                if (window_thread_process_id != our_thread_id)
                {                   
                    // Attaching the two threads' input queues lets SetForegroundWindow take focus
                    // from another thread's window. The queues are detached again right after, so
                    // the attachment lasts only for that call.
                    User32.AttachThreadInput(window_thread_process_id, our_thread_id, true);

                    User32.SetForegroundWindow(pHwnd);
                    User32.AttachThreadInput(window_thread_process_id, our_thread_id, false);
                } 
                else // if we are both running on the same thread...
                    User32.SetForegroundWindow(pHwnd);

                // If we're minimized - force it, otherwise try re-focusing
                if (User32.IsIconic(pHwnd)) 
                    User32.ShowWindow(pHwnd, 9);
                else 
                    User32.ShowWindow(pHwnd, 5);

            }
            catch // eat all exceptions for safety
            { }
            return;
        }

        /// <summary>
        /// Layout a set of buttons on the left side to form a column.
        /// </summary>
        /// <param name="pControl">The control that these buttons are attached to.</param>
        /// <param name="pButtons">The buttons to be laid out.</param>
        public static void LayoutVerticalButtons(Control pControl, params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, false, true, pButtons);
        }

        /// <summary>
        /// Layout a set of buttons on the left or right side to form a column.
        /// </summary>
        /// <param name="pControl">The control that these buttons are attached to.</param>
        /// <param name="pRight">true to align buttons on the right, false to align on the left</param>
        /// <param name="pButtons">The buttons to be laid out.</param>
        public static void LayoutVerticalButtons(Control pControl, bool pRight, params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, pRight, true, pButtons);
        }

        /// <summary>
        /// Layout a set of buttons on the left or right side to form a column.
        /// </summary>
        /// <param name="pControl">The control that these buttons are attached to.</param>
        /// <param name="pRight">true to align buttons on the right, false to align on the left</param>
        /// <param name="pOffsetHeader">true to lay out after the list view header, false to lay out along the top border</param>
        /// <param name="pButtons">The buttons to be laid out.</param>
        public static void LayoutVerticalButtons(Control pControl, bool pRight, bool pOffsetHeader, params Button[] pButtons)
        {
            // Null or empty button lists are a no-op, so pButtons[0] below is always present.
            if (pButtons == null || pButtons.Length < 1)
                return;

            int topOffset = 0;
            // The default offset is 24 pixels. For a ListView with a visible top item, the top of
            // that item's bounds is used instead, which clears the column header.
            if (pOffsetHeader)
            {
                // add header height to offset on list view
                topOffset = 24;
                var lvw = pControl as ListView;
                if (lvw != null && lvw.TopItem != null)
                    topOffset = lvw.TopItem.Bounds.Top;
            }

            // Center the buttons against the control
            int controlAnchorX = pControl.Left;
            // On the right, the anchor width is the gap between the control's right edge and the
            // parent's width, so pControl.Parent must not be null here.
            if (pRight)
                controlAnchorX = pControl.Parent.Width - pControl.Right;

            // enforce size first
            foreach (var button in pButtons)
                EnforceButtonImageSize(button, true);

            // All buttons are spaced using the first button's vertical margin.
            int margins = pButtons[0].Margin.Vertical;            

            // Centered ----
            int x = (controlAnchorX - pButtons[0].Width) / 2;
            x += pRight ? pControl.Right : 0;
            int y = pControl.Top + topOffset;

            // Vertical ----
            foreach (var button in pButtons)
            {
                button.Location = new Point(x, y);
                y += button.Height + margins;
            }             
        }

        /// <summary>
        /// Centres the button in the space left of the control and aligns its bottom with the
        /// control's bottom.
        /// </summary>
        public static void LayoutVerticalButtonBottom(Control pControl, Button pButton)
        {
            // Center the button against the control, bottom
            int x = (pControl.Left - pButton.Width) / 2 + 1;
            int y = pControl.Bottom - pButton.Height;
            pButton.Location = new Point(x, y);
        }

        /// <summary>
        /// Redraws the button image to the current scaling size. Below the low-res cutoff the
        /// unscaled 20 px edge is used. An image already at the target size, or no image, is left
        /// untouched.
        /// </summary>
        public static void EnforceButtonImageSize(Button pButton, bool pIgnoreLargeIconMode = false)
        {
            Image img = pButton.Image;
            if (img == null)
                return;

            Size scalingSize;
            if (FormsUtil.ScreenDPI.Height < FormsUtil.LOW_RES_CUTOFF)
                scalingSize = new Size(ImageScalingSizeEdge, ImageScalingSizeEdge);
            else
            {
                scalingSize = ImageScalingSize;

                // With large icons enabled and pIgnoreLargeIconMode set, the size is divided by
                // LARGE_ICON_FACTOR, undoing that factor. At the current factor of 1 the size does
                // not change.
                if (pIgnoreLargeIconMode && USE_LARGE_ICONS)
                    scalingSize = new Size((int)(scalingSize.Width / LARGE_ICON_FACTOR), (int)(scalingSize.Height / LARGE_ICON_FACTOR));
            }

            if (img.Size == scalingSize)
                return;

            // The new bitmap replaces the button image. The previous image is not disposed here.
            Bitmap bmp = new Bitmap(scalingSize.Width, scalingSize.Height, PixelFormat.Format32bppArgb);
            using (Graphics gfx = Graphics.FromImage(bmp))
            {
                gfx.Clear(Color.Transparent);
                gfx.DrawImage(img, 0, 0, scalingSize.Width, scalingSize.Height);
            }
            pButton.Image = bmp;
        }

        /// <summary>
        /// Layout the columns of the listview to occupy the entire list view, assuming a vertical scroll bar.
        /// </summary>
        /// <param name="pListView">The ListView to layout.</param>
        public static void LayoutListViewColumns(System.Windows.Forms.ListView pListView)
        {
            // Columns are resized in proportion to their current widths so that together they fill
            // the client width, less a scroll bar and a 1 px divider.
            int colCount = pListView.Columns.Count;
            if (colCount == 0)
                return;

            // workspace width includes the divider, and vertical scroll bar width
            int ccFullRowWidth = pListView.ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth - 1;
            // get current total width
            int ccTotalWidth = 0;
            for (int i = 0; i < colCount; i++)
                ccTotalWidth += pListView.Columns[i].Width;

            // Layout the columns to fit
            pListView.BeginUpdate();

            int ccAllocatedWidth = 0;
            for (int i = 0; i < colCount; i++)
            {
                ColumnHeader c = pListView.Columns[i];
                // The last column takes whatever the truncated proportional widths left over, so
                // the total matches the row width exactly.
                if (i == colCount - 1) // last column gets all remaining                                                                        
                {
                    int width = ccFullRowWidth - ccAllocatedWidth;
                    c.Width = width;
                }
                else
                {
                    // new width = current width * current workspace width, divided by the sum of all columns widths
                    int width = (int)(c.Width / (float)ccTotalWidth * ccFullRowWidth);
                    c.Width = width;
                    ccAllocatedWidth += width;
                }
            }
            pListView.EndUpdate();
        }

        /// <summary>
        /// Shortens a path with ellipses so it fits the control width. The width is scaled by
        /// pBaseScale * 72/96, e.g. scale 1 and a 200 px control with 8 padding gives 144. Any
        /// failure returns the path unchanged.
        /// </summary>
        public static string PathEllipsesString(string pPath, System.Windows.Forms.Control pControl, float pBaseScale, int pPadding)
        {
            try
            {
                var lmp = new StringBuilder(pPath);
                int lWidthInPixel = (int)(pBaseScale * 72f / 96f * (pControl.Width - pPadding));
                IntPtr hFontDC = User32.GetWindowDC(pControl.Handle);
                Shlwapi.PathCompactPath(hFontDC, lmp, lWidthInPixel);
                // The window DC has to be released once the path is compacted.
                User32.ReleaseDC(pControl.Handle, hFontDC);
                return lmp.ToString();
            }
            catch
            {
                return pPath;
            }
        }

        /// <summary>
        /// Keeps the tail of the string behind a leading "...". The character count is estimated
        /// from the ratio of the allowed width to the measured width. Null or empty input is
        /// returned as is.
        /// </summary>
        public static string TruncatedEllipsesString(string pSource, System.Windows.Forms.Control pControl, float pBaseScale, int pPadding)
        {
            if (string.IsNullOrEmpty(pSource))
                return pSource;

            string retString = pSource;

            float lWidthInPixel = (pBaseScale * 72f / 96f * (pControl.Width - pPadding));

            Size lS = System.Windows.Forms.TextRenderer.MeasureText(retString, pControl.Font);

            if (lS.Width < lWidthInPixel)
                return retString;

            // With a 100 px limit, a 200 px measurement and 40 characters, lScale is 0.5 and
            // lboundary is 20, which keeps the last 17 characters.
            float lScale = lWidthInPixel / lS.Width;

            int lboundary = Math.Max(3, (int)(retString.Length * lScale));

            return "..." + (retString.Substring(retString.Length - (lboundary - 3)));
        }

        private const uint TME_HOVER = 0x00000001;
        private const uint TME_LEAVE = 0x00000002;
        private const uint TME_QUERY = 0x40000000;
        private const uint TME_CANCEL = 0x80000000;
        private const uint HOVER_DEFAULT = 0xFFFFFFFF;

        /// <summary>
        /// Requests a new WM_MOUSEHOVER with the system default hover time. Hover tracking
        /// otherwise stops after one hover message.
        /// </summary>
        public static void ResetMouseHover(IntPtr pHandle)
        {
            User32.TRACKMOUSEEVENT tme = new User32.TRACKMOUSEEVENT();
            tme.hwndTrack = pHandle;
            tme.dwFlags = TME_HOVER;
            tme.dwHoverTime = HOVER_DEFAULT;
            // cbSize has to hold the marshalled struct size for TrackMouseEvent to accept it.
            tme.cbSize = (uint)Marshal.SizeOf(tme);

            User32.TrackMouseEvent(ref tme);
        }

        /// <summary>
        /// Meant for use from a CreateParams override. The shadow class style is added only when
        /// the OS supports it.
        /// </summary>
        public static CreateParams CreateParamsForDropShadow(CreateParams pBaseParams)
        {
            if (DropShadowSupported)
                pBaseParams.ClassStyle |= CS_DROPSHADOW;

            return pBaseParams;
        }

        public static bool IsVistaOrNewer
        {
            get
            {
                return System.Environment.OSVersion.Version.Major >= 6;
            }
        }

        public static bool IsEightOrNewer
        {
            get
            {
                // Windows 8 reports 6.2.9200. Without a compatibility manifest, later versions may
                // also report 6.2.
                Version WIN8_VERSION = new Version(6, 2, 9200, 0);
                return System.Environment.OSVersion.Version >= WIN8_VERSION;
            }
        }

        /// <summary>
        /// Suppresses the toolstrip border by drawing nothing.
        /// </summary>
        public class NorraReltripRenderer : ToolStripSystemRenderer
        {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }

        /// <summary>
        /// Switches the UI over to favor large icons.
        /// </summary>
        public static void SetUseLargeIcons()
        {
            // Must be called before ScaleFactorHiRes is first read, because the factor is cached
            // on that first read.
            USE_LARGE_ICONS = true;
        }

        public static Size NormalizedScreenDPI
        {
            get
            {
                return new Size(LOW_RES_CUTOFF, LOW_RES_CUTOFF);
            }
        }

        /// <summary>
        /// Reads the desktop DPI once and caches it. If no DC is available, or an exception occurs,
        /// 96x96 is returned and nothing is cached, so the next call tries again.
        /// </summary>
        public static Size ScreenDPI
        {
            get
            {
                if (SCREEN_DPI != Size.Empty)
                    return SCREEN_DPI;

                Size dpi = new Size(96, 96);
                try
                {
                    IntPtr hdc = User32.GetDC(IntPtr.Zero);
                    if (hdc == IntPtr.Zero)
                        return dpi;

                    int dpiX = GDI32.GetDeviceCaps(hdc, LOGPIXELSX);
                    int dpiY = GDI32.GetDeviceCaps(hdc, LOGPIXELSY);
                    User32.ReleaseDC(IntPtr.Zero, hdc);
                    dpi = SCREEN_DPI = new Size(dpiX, dpiY);
                }
                catch { }
                return dpi;
            }
        }

        /// <summary>
        /// The edge length of the ImageScalingSize before scaling
        /// </summary>        
        public static int ImageScalingSizeEdge
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// Caches the scaled 20 px edge on first use. Changes to the scale factor after that point
        /// are not picked up.
        /// </summary>
        public static Size ImageScalingSize
        {
            get
            {
                if (IMAGE_SCALING_SIZE != Size.Empty)
                    return IMAGE_SCALING_SIZE;

                int edgeSize = ScaleUIHiRes(ImageScalingSizeEdge);
                IMAGE_SCALING_SIZE = new Size(edgeSize, edgeSize);
                return IMAGE_SCALING_SIZE;
            }
        }

        /// <summary>
        /// Keeps the scaled height and derives the width from the ratio, e.g. a height of 30 with a
        /// 4:3 ratio gives 40x30. A zero-height ratio returns the square size.
        /// </summary>
        public static Size GetImageScalingSize(Size aspectRatio)
        {
            Size imgSize = ImageScalingSize;
            if (aspectRatio.Height == 0)
                return imgSize;

            int height = imgSize.Height;
            return new Size(height * aspectRatio.Width / aspectRatio.Height, height);
        }

        /// <summary>
        /// The edge length of the ImageScalingSizeSmall before scaling
        /// </summary>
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
                if (IMAGE_SCALING_SIZE_SMALL != Size.Empty)
                    return IMAGE_SCALING_SIZE_SMALL;

                int edgeSize = ScaleUIHiRes(ImageScalingSizeSmallEdge);
                IMAGE_SCALING_SIZE_SMALL = new Size(edgeSize, edgeSize);
                return IMAGE_SCALING_SIZE_SMALL;
            }
        }

        /// <summary>
        /// The edge length of the ImageScalingSizeTiny before scaling
        /// </summary>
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
                if (IMAGE_SCALING_SIZE_TINY != Size.Empty)
                    return IMAGE_SCALING_SIZE_TINY;

                int edgeSize = ScaleUIHiRes(ImageScalingSizeTinyEdge);
                IMAGE_SCALING_SIZE_TINY = new Size(edgeSize, edgeSize);
                return IMAGE_SCALING_SIZE_TINY;
            }
        }

        /// <summary>
        /// Returns true if this computer uses high resolution scaling
        /// </summary>
        public static bool IsHiRes
        {
            get { return ScaleFactorHiRes > 1; }
        }

        /// <summary>
        /// The scale factor
        /// </summary>
        public static float ScaleFactorHiRes
        {
            // DPI at or below 120 scales by 1. Higher DPI scales relative to 96, e.g. 144 DPI
            // gives 1.5. The result is computed once and then cached.
            get
            {
                if (SCALE_FACTOR > 0)
                    return SCALE_FACTOR;

                // Get the DPI.  
                int scalePixel = ScreenDPI.Height;

                if (scalePixel <= LOW_RES_CUTOFF)
                    SCALE_FACTOR = 1;
                else
                    SCALE_FACTOR = scalePixel / 96f;

                if (USE_LARGE_ICONS)
                    SCALE_FACTOR *= LARGE_ICON_FACTOR;

                return SCALE_FACTOR;
            }
        }

        /// <summary>
        /// Scales the value using hiRes UI if necessary.  Use for UI dimensions - not fonts.
        /// </summary>
        /// <param name="pSize">The size to scale.</param>
        /// <returns>The scaled size.</returns>        
        public static int ScaleUIHiRes(int pSize)
        {
            // The result is truncated, e.g. 24 at 1.25 gives 30, and 13 at 1.25 gives 16.
            return (int)(pSize * ScaleFactorHiRes);
        }

        /// <summary>
        /// Scales the value using hiRes UI if necessary.  Use for UI dimensions - not fonts.
        /// </summary>
        /// <param name="pSize">The size to scale.</param>
        /// <returns>The scaled size.</returns>        
        public static float ScaleUIHiRes(float pSize)
        {
            return (float)(pSize * ScaleFactorHiRes);
        }


        /// <summary>
        /// Sets the given image on a button, scaled to the small image scaling size for hi-res.
        /// </summary>
        /// <param name="pButton">The button to set the image on.</param>
        /// <param name="pBitmap">The bitmap to set.</param>
        public static void SetImageOnButton(Button pButton, Bitmap pBitmap)
        {
            if (IsHiRes)
            {
                Size scalingSize = ImageScalingSizeSmall;
                Bitmap scaledBitmap = new Bitmap(scalingSize.Width, scalingSize.Height);
                using (Graphics graphics = Graphics.FromImage(scaledBitmap))
                {
                    graphics.InterpolationMode = InterpolationMode.High;
                    graphics.DrawImage(pBitmap, new Rectangle(Point.Empty, scalingSize));
                }

                pButton.Image = scaledBitmap;
            }
            else
            {
                pButton.Image = pBitmap;
            }
        }

        /// <summary>
        /// Instead of using Form.Bounds.IntersetsWith(), which is inclusive
        /// IntersectsWith(), use this, which is exclusive
        /// </summary>
        /// <param name="pOutsideRectangle">The rectangle we don't want to intersect</param>
        /// <param name="pRectangle">The rectangle to fit</param>
        /// <returns></returns>
        public static Rectangle FitInRectangle(Rectangle pOutsideRectangle, Rectangle pRectangle)
        {
            // A rectangle that does not fit is shrunk to 2 px less than the outer size and then
            // shifted inside. The bottom is kept 1 px above the outer bottom edge.
            if (!pOutsideRectangle.Contains(pRectangle))
            {
                pRectangle.Width = Math.Min(pOutsideRectangle.Width - 2, pRectangle.Width);
                pRectangle.Height = Math.Min(pOutsideRectangle.Height - 2, pRectangle.Height);

                if (pRectangle.Right > pOutsideRectangle.Right)
                    pRectangle.X = pOutsideRectangle.Right - pRectangle.Width;
                else if (pRectangle.Left < pOutsideRectangle.Left)
                    pRectangle.X = pOutsideRectangle.Left;

                if (pRectangle.Bottom > pOutsideRectangle.Bottom)
                    pRectangle.Y = pOutsideRectangle.Bottom - 1 - pRectangle.Height;
                else if (pRectangle.Top < pOutsideRectangle.Top)
                    pRectangle.Y = pOutsideRectangle.Top;
            }

            return pRectangle;
        }
    }

}
