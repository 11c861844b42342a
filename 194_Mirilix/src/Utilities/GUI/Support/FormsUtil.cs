using Mirilix.Core.Utilities.Interop;
namespace Mirilix.Utilities.GUI.Support
{
    using Mirilix.Utilities.Interop;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Security.Principal;

    /// <summary>
    /// Class with static methods for Windows.Forms operations that benefit from interop.
    /// </summary>
    public static class FormsUtil
    {
        #region Public Constants

        /// <summary>
        /// DPI at or below this value counts as low resolution. ScaleFactorHiRes then stays at 1,
        /// and EnforceButtonImageSize uses 16x16 icons below it.
        /// </summary>
        public const int LOW_RES_CUTOFF = 120;

        /// <summary>
        /// PDF points in one inch.
        /// </summary>
        public const float POINTS_PER_INCH = Mirilix.Types.Core.Constants.PointsPerInch;

        /// <summary>
        /// Centimetres in one inch.
        /// </summary>
        public const float CENTIMETER_PER_INCH = 2.54f;

        #endregion

        #region Public Static Properties

        /// <summary>
        /// Computes the number of pixels to scroll based on the given change ticks.
        /// </summary>
        /// <param name="pScrollBar">The scroll bar for which to compute the number of pixels.</param>
        /// <param name="pTicks">The number of "ticks" - i.e., units of scrolling, probably given by a wheel - to scroll. Can be fractional.</param>
        /// <returns>An integer number of pixels to scroll by.</returns>
        public static int GetScrollJump(ScrollBar pScrollBar, float pTicks)
        {
            // A disabled scroll bar never scrolls, whatever the tick count.
            if (!pScrollBar.Enabled)
                return 0;
            else
                return (int)FormsUtil.GetScrollJump(pScrollBar.SmallChange, pScrollBar.LargeChange, pTicks);
        }

        /// <summary>
        /// Computes the number of pixels to scroll based on the given change ticks.
        /// </summary>
        /// <param name="pSmallChange">The value of the small change property of a <see cref="ScrollBar"/>.</param>
        /// <param name="pLargeChange">The value of the large change property of a <see cref="ScrollBar"/>.</param>
        /// <param name="pTicks">The number of "ticks" - i.e., units of scrolling, probably given by a wheel - to scroll. Can be fractional.</param>
        /// <returns>The number of pixels to scroll by.</returns>
        public static float GetScrollJump(float pSmallChange, float pLargeChange, float pTicks)
        {
            // A system setting of zero or less means no per-line scrolling, so one large change is
            // used and the tick count is ignored.
            int linesToScroll = SystemInformation.MouseWheelScrollLines;
            // For example, small change 16, 3 lines per notch and 0.5 ticks give 16 * 3 * 0.5 = 24
            // pixels.
            if (linesToScroll > 0)
                return pSmallChange * SystemInformation.MouseWheelScrollLines * pTicks;
            else
                return pLargeChange;
        }

        /// <summary>
        /// Whether or not the OS is Vista or newer.
        /// </summary>
        public static bool IsVistaOrNewer
        {
            get { return Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// Whether or not the OS is 8 or newer.
        /// </summary>
        public static bool IsEightOrNewer
        {
            get
            {
                // Version 6.2 build 9200 is compared as a whole, so 6.2.9200 and anything later
                // counts as eight or newer.
                Version eight = new Version(6, 2, 9200, 0);
                return Environment.OSVersion.Version >= eight;
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Read by ScaleFactorHiRes only on its first computation. Calling SetUseLargeIcons after
        /// any scaled size has been read does not change the cached values.
        /// </summary>
        private static bool s_bUseLargeIconOverride = false;

        public static void SetUseLargeIcons()
        {
            s_bUseLargeIconOverride = true;
        }

        /// <summary>
        /// These caches use Size.Empty and 0 to mean "not yet computed". They are filled lazily and
        /// never reset for the life of the process.
        /// </summary>
        private static Size s_ScreenDPI = Size.Empty;
        private static Size s_ImageScalingSize = Size.Empty;
        private static Size s_ImageScalingSizeSmall = Size.Empty;
        private static Size s_ImageScalingSizeTiny = Size.Empty;
        /// <summary>
        /// A cached value of zero marks the factor as uncomputed, because a real factor is always
        /// positive.
        /// </summary>
        private static float s_fScaleFactorHiRes = 0f;

        /// <summary>
        /// Gets the normalized screen DPI.
        /// </summary>
        public static Size NormalizedScreenDPI
        {
            get { return new Size(LOW_RES_CUTOFF, LOW_RES_CUTOFF); }

        }

        /// <summary>
        /// Gets the screen DPI.
        /// </summary>
        /// <returns>A new <see cref="Size"/> structure.</returns>
        public static Size ScreenDPI
        {
            get
            {
                // Only a successful query is cached. After a failure or a null DC the default of
                // 96 is returned and the query is tried again on the next read.
                if (s_ScreenDPI != Size.Empty)
                    return s_ScreenDPI;

                Size dpi = new Size(96, 96);

                try
                {
                    // get a DC representing the entire screen.
                    IntPtr screenDC =  User32.GetDC(IntPtr.Zero);
                    // No screen DC means no device caps can be read, so the 96 default is returned
                    // without caching.
                    if (screenDC == IntPtr.Zero)
                        return dpi;

                    int dpiX = GDI32.GetDeviceCaps(screenDC, (int)GDI32.DeviceCap.LOGPIXELSX);
                    int dpiY = GDI32.GetDeviceCaps(screenDC, (int)GDI32.DeviceCap.LOGPIXELSY);
                    // The DC is released only when both queries succeed. An exception between
                    // GetDC and ReleaseDC skips the release.
                    User32.ReleaseDC(IntPtr.Zero, screenDC);
                    dpi = s_ScreenDPI = new Size(dpiX, dpiY);
                }
                catch
                {
                    // stick with the default, just in case
                }

                return dpi;
            }
        }

        /// <summary>
        /// Gets the size of a scaled image to scale an image with on the button.  This is
        /// the long edge of the aspect ratio pair.
        /// </summary>
        public static int ImageScalingSizeEdge
        {
            get { return 20; }
        }

        /// <summary>
        /// Gets the <see cref="Size"/> of a scaled image to scale an image with on the button.
        /// </summary>
        public static Size ImageScalingSize
        {
            get
            {
                if (s_ImageScalingSize != Size.Empty)
                    return s_ImageScalingSize;

                // For example, at 144 DPI the factor is 1.5, so the edge becomes 30 and the size
                // 30x30. With the large icon override it becomes 45x45.
                int size = FormsUtil.ScaleUIHiRes(ImageScalingSizeEdge);
                s_ImageScalingSize = new Size(size, size);
                return s_ImageScalingSize;
            }
        }

        // For aspect ratio images
        public static Size GetImageScalingSize(Size aspectRatio)
        {
            Size unitSize = ImageScalingSize;

            // A zero height would divide by zero, so the square unit size is returned instead.
            if (aspectRatio.Height == 0)
                return unitSize;

            int height = unitSize.Height;
            return new Size((height * aspectRatio.Width) / aspectRatio.Height, height);
        }

        /// <summary>
        /// Gets the size of a scaled image to scale an image with on the button.  This is
        /// the long edge of the aspect ratio pair.
        /// </summary>
        public static int ImageScalingSizeSmallEdge
        {
            get { return 16; }
        }

        /// <summary>
        /// Gets the <see cref="Size"/> of a scaled image to scale an image with on the button.
        /// </summary>
        public static Size ImageScalingSizeSmall
        {
            get
            {
                if (s_ImageScalingSizeSmall != Size.Empty)
                    return s_ImageScalingSizeSmall;

                // For example, 16 at a factor of 1.5 gives 24x24.
                int size = FormsUtil.ScaleUIHiRes(ImageScalingSizeSmallEdge);
                s_ImageScalingSizeSmall = new Size(size, size);
                return s_ImageScalingSizeSmall;
            }
        }

        /// <summary>
        /// Gets the size of a scaled image to scale an image with on the button.  This is
        /// the long edge of the aspect ratio pair.
        /// </summary>
        public static int ImageScalingSizeTinyEdge
        {
            get { return 12; }
        }

        /// <summary>
        /// Gets the <see cref="Size"/> of a scaled image to scale an image with on the button.
        /// </summary>
        public static Size ImageScalingSizeTiny
        {
            get
            {
                if (s_ImageScalingSizeTiny != Size.Empty)
                    return s_ImageScalingSizeTiny;

                // For example, 12 at a factor of 1.5 gives 18x18.
                int size = FormsUtil.ScaleUIHiRes(ImageScalingSizeTinyEdge);
                s_ImageScalingSizeTiny = new Size(size, size);
                return s_ImageScalingSizeTiny;
            }
        }

        /// <summary>
        /// Is Hi Res by current rules (scale factor above 1).
        /// </summary>
        public static bool IsHiRes
        {
            get { return FormsUtil.ScaleFactorHiRes > 1f; }
        }

        /// <summary>
        /// Gets the scale factor for hi res resolutions.
        /// </summary>
        /// <returns>A scale factor; 1 if not hi-res.</returns>
        /// <seealso cref="LOW_RES_CUTOFF"/>
        public static float ScaleFactorHiRes
        {
            get
            {
                if (s_fScaleFactorHiRes > 0)
                    return s_fScaleFactorHiRes;

                // Only the vertical DPI decides the factor.
                int dpi = FormsUtil.ScreenDPI.Height;

                // Up to 120 DPI there is no scaling. Above it the factor is relative to 96, so 144
                // DPI gives 1.5 and 192 DPI gives 2.
                if (dpi <= LOW_RES_CUTOFF)
                    s_fScaleFactorHiRes = 1;
                else
                    s_fScaleFactorHiRes = dpi / 96.0f;

                // The override multiplies whatever factor was found. For example, 1.5 becomes
                // 2.25, and a low-res 1 becomes 1.5.
                if (s_bUseLargeIconOverride)
                    s_fScaleFactorHiRes *= 1.5f;

                return s_fScaleFactorHiRes;
            }
        }

        /// <summary>
        /// Scales the base unit size for screen resolutions.
        /// </summary>
        /// <param name="pSize">The screen resolution size to scale.</param>
        /// <returns>The scaled size.</returns>
        public static int ScaleUIHiRes(int pSize)
        {
            // The cast truncates rather than rounds. For example, 13 * 1.5 = 19.5 becomes 19.
            return (int)(pSize * ScaleFactorHiRes);
        }

        /// <summary>
        /// Scales the base unit size for screen resolutions.
        /// </summary>
        /// <param name="pSize">The screen resolution size to scale.</param>
        /// <returns>The scaled size.</returns>
        public static float ScaleUIHiRes(float pSize)
        {
            return pSize * ScaleFactorHiRes;
        }

        #endregion

        #region Private Constants

        private const int HIDDEN_MENU_MARGIN_DEFAULT = 24;
        /// <summary>
        /// Evaluated once during static initialization, so it reflects the scale factor and
        /// override state at that moment.
        /// </summary>
        public static readonly int WINDOW_CONTEXTED_MENU_MARGIN = FormsUtil.ScaleUIHiRes(24);

        #endregion

        #region Public Extensions

        /// <summary>
        /// Builds a <see cref="ContextMenuStrip"/> with common features.
        /// </summary>
        public static ContextMenuStrip BuildContextMenu()
        {
            var menuStrip = new ContextMenuStrip();
            // Renderer, scaling size and fore color come from shared static instances, so every
            // menu built here looks the same.
            menuStrip.Renderer = ColorUtil.BB_RENDERER;
            menuStrip.ImageScalingSize = FormsUtil.ImageScalingSize;
            menuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            return menuStrip;
        }

        /// <summary>
        /// A <see cref="ToolStripRenderer"/> that does not "paint" a border.
        /// </summary>
        /// <seealso cref="System.Windows.Forms.ToolStripSystemRenderer"/>
        public class NorraReltripRenderer : ToolStripSystemRenderer
        {
            public NorraReltripRenderer()
                : base()
            {
            }

            // Removes the outer navy border of the toolstrip.
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }

        #endregion

        /// <summary>
        /// Adds a path ellipses to the given string metering based on the given control.
        /// Note: This relies on FormsUtil, but can also be applied to the non-contract
        /// components of Utilities.
        /// </summary>
        /// <param name="pPath">The path to meter.</param>
        /// <param name="pControl">The control whose width needs metering.</param>
        /// <param name="pPadding">Any padding that must be added to the control.</param>
        /// <returns>The control metered string or the original if normal measuring did not succeed.</returns>
        public static string PathEllipsesString(string pPath, Control pControl, float pBaseScale, int pPadding)
        {
            try
            {
                StringBuilder sb = new StringBuilder(pPath);
                // The available width is the control width minus padding, scaled by pBaseScale *
                // 72 / 96. For example, width 200, padding 20 and scale 1 give 180 * 0.75 = 135.
                int width = (int)(pBaseScale * 72f / 96 * (pControl.Width - pPadding));

                // Use window DC, not control DC.  The DC is for the non-hi-res devices measuring.
                IntPtr hDC = User32.GetWindowDC(pControl.Handle);
                // PathCompactPath rewrites the builder in place. Its capacity starts at the path
                // length, so the result can only be shorter.
                Shlwapi.PathCompactPath(hDC, sb, width);
                User32.ReleaseDC(pControl.Handle, hDC);

                return sb.ToString();
            }
            catch
            {
                // Any failure, such as a missing handle or a failed interop call, returns the path
                // unchanged.
                return pPath;
            }
        }

        /// <summary>Truncates a specified string to fit within a user-specified size, and adds ellipses to the end.</summary>
        /// <param name="pSource">The source text to format.</param>
        /// <param name="pControl">The control over which to shorten and add ellipses.</param>
        /// <param name="pPadding">The padding of the control, if any.</param>
        /// <returns>The truncated string.</returns>
        public static string TruncatedEllipsesString(string pSource, Control pControl, float pBaseScale, int pPadding)
        {
            // Null and empty input are returned as given, without measuring.
            if (string.IsNullOrEmpty(pSource))
                return pSource;

            string text = pSource;
            // Uses the same 72/96 scaled width as PathEllipsesString.
            float width = pBaseScale * 72f / 96 * (pControl.Width - pPadding);
            Size textSize = TextRenderer.MeasureText(text, pControl.Font);

            if (textSize.Width < width)
                return text;

            // The number of characters kept is proportional to the width that fits. For example,
            // 135 of 270 pixels keeps half the characters.
            float percentVisible = width / textSize.Width;
            int numCharacters = (int)(text.Length * percentVisible);

            // Verify we have 3 spaces before this so we can add just the ... chars
            if (numCharacters < 3)
                numCharacters = 3;

            // Keeps the tail of the text, with three of the kept characters replaced by the
            // leading "...".
            return @"..." + text.Substring(text.Length - numCharacters + 3);
        }

        /// <summary>
        /// Certain controls do not fire the MouseHover event.  To overcome this manually track it and then retrigger
        /// the state.
        /// </summary>
        /// <param name="pHandle">The control handle to reset the mouse hover for.</param>
        public static void ResetMouseHover(IntPtr pHandle)
        {
            User32.TRACKMOUSEEVENT tme = new User32.TRACKMOUSEEVENT();
            tme.hwndTrack = pHandle;
            tme.dwFlags = User32.TRACKMOUSEFLAGS.TME_HOVER;
            tme.dwHoverTime = User32.HOVER_DEFAULT;
            // cbSize must hold the structure's marshaled size, or TrackMouseEvent rejects the
            // call.
            tme.cbSize = (uint)Marshal.SizeOf(tme);
            // Requests one WM_HOVER for the window after the default hover time. The request must
            // be repeated to get another.
            User32.TrackMouseEvent(ref tme);
        }

        /// <summary>
        /// Extends the windows shadow on a <see cref="ContextMenuStrip"/>.
        /// </summary>
        /// <remarks>
        /// A <see cref="ContextMenuStrip"/> inherits a drop shadow from its template class.
        /// What we really want is a rectangular drop shadow like the toolbar.
        /// By adding the <see cref="NativeConstants.CS_DROPSHADOW"/> to the window class style, we extend the shadow to outside its boundary both below and
        /// to the right.  This can then be drawn outside the action area, if desired.
        /// <para>
        /// Example Usage:
        /// </para>
        /// <code>
        /// protected override CreateParams CreateParams
        /// {
        ///	    get { return FormsUtil.CreateParamsForDropShadow(base.CreateParams); }
        /// }
        /// </code>
        /// </remarks>
        public static CreateParams CreateParamsForDropShadow(CreateParams pBaseParams)
        {
            // Adds the drop shadow class style only on NT-platform versions that pass the check
            // below. Otherwise the parameters are returned as they were.
            if (IsWindows2KOrNewer)
                pBaseParams.ClassStyle |= NativeConstants.CS_DROPSHADOW;

            return pBaseParams;
        }

        private static bool IsWindows2KOrNewer
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                bool isNt = (os.Platform == PlatformID.Win32NT);
                return isNt && os.Version.CompareTo(new Version(5, 1, 0, 0)) >= 0;
            }
        }

        /// <summary>
        /// Attempts to activate a form by forcibly attaching to and forcing window focus on inactive processes.
        /// </summary>
        /// <param name="pWinder">The window to activate.</param>
        public static void ActivateWindow(IWin32Window pWinder)
        {
            ActivateWindow(pWinder.Handle);
        }

        /// <summary>
        /// Attempts to activate a form by forcibly attaching to and forcing window focus on inactive processes.
        /// </summary>
        /// <param name="pHwnd">The window to activate.</param>
        public static void ActivateWindow(IntPtr pHwnd)
        {
            try
            {
                IntPtr fgHwnd = User32.GetForegroundWindow();
                // A window that is already in the foreground is left as it is, including its
                // minimized or shown state.
                if (pHwnd == fgHwnd)
                    return;

                int processId = 0;
                // GetWindowThreadProcessId returns the thread id, which is what AttachThreadInput
                // expects. The process id written through processId is not used.
                int fgProcess = User32.GetWindowThreadProcessId(fgHwnd, ref processId);
                int thisProcess = User32.GetWindowThreadProcessId(pHwnd, ref processId);
                if (fgProcess != thisProcess)
                {
                    // Attaching the foreground window's input thread lets SetForegroundWindow
                    // succeed from another thread. The threads are detached straight afterwards so
                    // their input stays separate.
                    User32.AttachThreadInput(fgProcess, thisProcess, true);
                    User32.SetForegroundWindow(pHwnd);
                    User32.AttachThreadInput(fgProcess, thisProcess, false);
                }
                else
                {
                    User32.SetForegroundWindow(pHwnd);
                }

                // A minimized window is restored. Any other window is only shown, keeping its
                // current size and position.
                if (User32.IsIconic(pHwnd))
                {
                    User32.ShowWindow(pHwnd, 9); // SW_RESTORE
                }
                else
                {
                    User32.ShowWindow(pHwnd, 5); // SW_SHOW
                }
            }
            catch
            {
            }
        }

        #region Parsing Pages

        /// <summary>
        /// Parses a list of page numbers into a string.
        /// </summary>
        /// <param name="pPages">A list of page numbers</param>
        /// <param name="pPrefix">A string prefix</param>
        /// <param name="pSuffix">A string suffix</param>
        /// <returns></returns>
        public static string ParsePageListToRanges(List<int> pPages, string pPrefix, string pSuffix)
        {
            // The caller's list is copied, but the copy is not sorted. The pages must already be
            // in ascending order for runs to merge.
            pPages = new List<int>(pPages); // Copy.
            StringBuilder sb = new StringBuilder();
            if (pPrefix != null)
                sb.Append(pPrefix);

            // A value of -1 means no range has started. Pages are zero-based and are written
            // one-based.
            int rangeStart = -1;
            int rangeCount = 0;
            bool firstRange = true;
            foreach (int page in pPages)
            {
                if (rangeStart == -1)
                {
                    rangeStart = page;
                    rangeCount = 0;
                }
                else if (page == rangeStart + rangeCount + 1)
                {
                    ++rangeCount;
                }
                else // rangeStart+rangeCount+1 < page
                {
                    if (!firstRange)
                        sb.Append(@", ");
                    sb.Append(rangeStart + 1);
                    if (rangeCount > 0)
                    {
                        sb.Append('-');
                        sb.Append(rangeStart + rangeCount + 1);
                    }
                    rangeStart = page;
                    rangeCount = 0;
                    firstRange = false;
                }
            }

            // Writes the last open range, which the loop never flushes. For example, pages 0, 1,
            // 2, 5 give "1-3, 6". An empty list opened no range, so nothing is written.
            if (pPages.Count > 0)
            {
                if (!firstRange)
                    sb.Append(@", ");
                sb.Append(rangeStart + 1);
                if (rangeCount > 0)
                {
                    sb.Append('-');
                    sb.Append(rangeStart + rangeCount + 1);
                }
            }

            if (pSuffix != null)
                sb.Append(pSuffix);

            return sb.ToString();
        }

        #endregion

        #region Layout Behaviors

        public static void LayoutVerticalButtons(
            Control pControl,
            params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, false, true, pButtons);
        }

        public static void LayoutVerticalButtons(
            Control pControl,
            bool pRight,
            params Button[] pButtons)
        {
            LayoutVerticalButtons(pControl, pRight, true, pButtons);
        }

        public static void LayoutVerticalButtons(
            Control pControl,
            bool pRight,
            bool pOffsetHeader,
            params Button[] pButtons)
        {
            // A null or empty button list is a no-op. Otherwise the first button supplies the
            // spacing and width for all of them.
            if (pButtons == null || pButtons.Length == 0)
                return;

            int baseTop = 0;
            // The default offset is used unless the control is a ListView with a visible top item.
            // In that case the buttons line up with that item's top.
            if (pOffsetHeader)
            {
                // Account for ListView headers, which aren't adjusted with the control position
                baseTop = HIDDEN_MENU_MARGIN_DEFAULT;
                ListView listView = pControl as ListView;
                if (listView != null)
                {
                    if (listView.TopItem != null)
                        baseTop = listView.TopItem.Bounds.Top;
                }
            }

            int midX = pControl.Left;
            // When aligned right, midX is the gap between the control's right edge and the
            // parent's width. The buttons are centred in that gap. pControl.Parent must not be
            // null here.
            if (pRight)
            {
                int width = pControl.Parent.Width;
                midX = width - pControl.Right;
            }

            foreach (Button button in pButtons)
            {
                // Images are resized before layout because the image size changes the button
                // height used for stacking.
                FormsUtil.EnforceButtonImageSize(button, true);
            }

            // Every button uses the first button's vertical margin and width for spacing and the x
            // position.
            int padY = pButtons[0].Margin.Vertical;
            int x = (midX - pButtons[0].Width) / 2 + (pRight ? pControl.Right : 0); // top-right aligned
            int y = pControl.Top + baseTop;
            foreach (Button button in pButtons)
            {
                button.Location = new Point(x, y);
                y += button.Height + padY;
            }
        }

        public static void LayoutVerticalButtonBottom(Control pControl, Button pButton)
        {
            int midX = pControl.Left;
            // Centred in the space left of the control, then shifted one pixel right.
            int x = (midX - pButton.Width) / 2 + 1; // align it one pixel right from the horizontal center for nicer spacing
            int y = pControl.Bottom - pButton.Height;
            pButton.Location = new Point(x, y);
        }

        public static void EnforceButtonImageSize(
            Button pButton,
            bool pIgnoreLargeIconMode = false)
        {
            Image image = pButton.Image;
            if (image == null)
                return;

            Size maxSize;
            // Below 120 DPI, icons are fixed at 16x16. At 120 DPI and above they use the scaled
            // image size.
            if (FormsUtil.ScreenDPI.Height < LOW_RES_CUTOFF)
            {
                // Low res icons
                maxSize = new Size(16, 16);
            }
            else
            {
                maxSize = FormsUtil.ImageScalingSize;
                // Dividing by 1.5 removes the large icon override, so these buttons keep the
                // normal scaled size. For example, 45 goes back to 30.
                if (pIgnoreLargeIconMode && s_bUseLargeIconOverride)
                {
                    maxSize = new Size((int)(maxSize.Width / 1.5f), (int)(maxSize.Height / 1.5f));
                }
            }

            // An image that already has the target size is kept as it is, so repeated calls do
            // nothing.
            if (image.Size == maxSize)
                return;

            Bitmap resizedImage = new Bitmap(maxSize.Width, maxSize.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(resizedImage))
            {
                g.Clear(Color.Transparent);
                g.DrawImage(image, 0, 0, maxSize.Width, maxSize.Height);
            }

            // AutoSize is turned off and a fixed size is set before the new image is assigned,
            // then AutoSize is turned back on. The button then re-fits around the new image rather
            // than keeping its old size.
            pButton.AutoSize = false;
            pButton.Size = new Size(20, 20);
            pButton.Image = resizedImage;
            pButton.AutoSize = true;
        }

        public static void LayoutListViewColumns(
            ListView pListView)
        {
            int cols = pListView.Columns.Count;
            if (cols == 0)
                return;

            // One pixel and the vertical scroll bar width are always held back, whether or not a
            // scroll bar is shown.
            int fullWidth = pListView.ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth - 1;

            // First get the full width of all columns.
            int baseWidth = 0;
            for (int i = 0; i < cols; i++)
            {
                baseWidth += pListView.Columns[i].Width;
            }
            // BeginUpdate and EndUpdate wrap the resize so the list redraws once after all columns
            // change.
            pListView.BeginUpdate();

            int curWidth = 0;
            // Every column but the last keeps its share of the old total width. The last column
            // takes whatever remains, so truncation never leaves a gap. For example, widths 100
            // and 300 in a 600-pixel client become 150 and 450.
            for (int i = 0; i < cols; i++)
            {
                ColumnHeader col = pListView.Columns[i];
                if (i == cols - 1)
                {
                    // This is the last column.
                    int newWidth = fullWidth - curWidth;
                    col.Width = newWidth;
                }
                else
                {
                    float ratio = (float)col.Width / (float)baseWidth;
                    int newWidth = (int)(ratio * fullWidth);
                    col.Width = newWidth;
                    curWidth += newWidth;
                }
            }

            pListView.EndUpdate();
        }

        #endregion

        #region Image Handling

        public static Rectangle FitInRectangle(Rectangle pOutsideRectangle, Rectangle pRectangle)
        {
            // A rectangle already inside the outer one is returned untouched.
            if (pOutsideRectangle.Contains(pRectangle) == false)
            {
                // The rectangle is shrunk to at most two pixels less than the outer size in each
                // direction, then moved back inside.
                pRectangle.Width = Math.Min(pOutsideRectangle.Width - 2, pRectangle.Width);
                pRectangle.Height = Math.Min(pOutsideRectangle.Height - 2, pRectangle.Height);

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
                    // The bottom is aligned one pixel above the outer bottom edge, unlike the
                    // right edge, which is aligned flush.
                    pRectangle.Y = pOutsideRectangle.Bottom - 1 - pRectangle.Height;
                }
                else if (pRectangle.Top < pOutsideRectangle.Top)
                {
                    pRectangle.Y = pOutsideRectangle.Top;
                }
            }
            return pRectangle;
        }

        /// <summary>
        /// Sets an image on a button using the rules established for hi-res and standard-res monitors.
        /// </summary>
        /// <param name="pButton">The button to set the image on.</param>
        /// <param name="pBitmap">The <see cref="Bitmap"/> to set the image to.</param>
        public static void SetImageOnButton(Button pButton, Bitmap pBitmap)
        {
            // In hi-res, a new bitmap at the small scaled size is created and the caller's bitmap
            // is left untouched. In low res, the caller's bitmap is assigned directly.
            if (IsHiRes)
            {
                Size scalingSize = ImageScalingSizeSmall;
                Bitmap sizedBitmap = new Bitmap(scalingSize.Width, scalingSize.Height);
                using (Graphics g = Graphics.FromImage(sizedBitmap))
                {
                    g.InterpolationMode = InterpolationMode.High;
                    g.DrawImage(pBitmap, new Rectangle(Point.Empty, scalingSize));
                }
                pButton.Image = sizedBitmap;
            }
            else
            {
                pButton.Image = pBitmap;
            }
        }

        #endregion
    }
}
