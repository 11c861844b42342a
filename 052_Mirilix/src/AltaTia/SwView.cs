/*
 * Lets the user pick a point or drag out a rectangle in a model view's window, then returns the
 * pick in model units. GetPoint and GetRectangle set a ViewState, swap the window's message
 * procedure for MainHookProc, and pump messages until a mouse handler moves the state to a FOUND
 * value or something resets it to IDLE. While hooked, each mouse move paints a snapshot of the
 * window plus the custom cursor (and the rubber-band rectangle) through an off-screen bitmap.
 * m_bCritical tells the hook to pass every message straight to the original procedure while
 * drawing or tearing down is in progress. ResetWndProc always ends a session: it restores the
 * procedure, repaints the snapshot and shows the system cursor again.
 */
namespace Mirilix.AltaTia
{
    using System;
    using System.Runtime.InteropServices;

    using Mirilix.Core.Logger;
    using Mirilix.Core.Utilities.Interop;
    using Drawing = System.Drawing;
    using WinForms = System.Windows.Forms;
    using Mirilix.Interop.sldworks;

    public partial class SwView
    {
        /// <summary>
        /// Index passed to SetWindowLong to replace the window procedure of m_hWnd.
        /// </summary>
        protected const int GWL_WNDPROC = -4;
        #region Message Contants
        /// <summary>
        /// Win32 window message identifiers; MainHookProc acts on WM_DESTROY, WM_MOUSELEAVE,
        /// WM_MOUSEMOVE, WM_LBUTTONDOWN, WM_LBUTTONUP and WM_PAINT.
        /// </summary>
        public const int WM_NULL = 0;
        public const int WM_CREATE = 1;
        public const int WM_DESTROY = 2;
        public const int WM_MOVE = 3;
        public const int WM_SIZE = 5;
        public const int WM_ACTIVATE = 6;
        public const int WM_SETFOCUS = 7;
        public const int WM_KILLFOCUS = 8;
        public const int WM_ENABLE = 10;
        public const int WM_SETREDRAW = 11;
        public const int WM_SETTEXT = 12;
        public const int WM_GETTEXT = 13;
        public const int WM_GETTEXTLENGTH = 14;
        public const int WM_PAINT = 15;
        public const int WM_CLOSE = 16;
        public const int WM_QUERYENDSESSION = 17;
        public const int WM_QUIT = 18;
        public const int WM_QUERYOPEN = 19;
        public const int WM_ERASEBKGND = 20;
        public const int WM_SYSCOLORCHANGE = 21;
        public const int WM_ENDSESSION = 22;
        public const int WM_SHOWWINDOW = 24;
        public const int WM_WININICHANGE = 26;
        public const int WM_GETMINMAXINFO = 36;
        public const int WM_SETFONT = 48;
        public const int WM_GETFONT = 49;
        public const int WM_NOTIFY = 78;
        public const int WM_INITDIALOG = 272;
        public const int WM_MOUSEMOVE = 512;
        public const int WM_LBUTTONDOWN = 513;
        public const int WM_LBUTTONUP = 514;
        public const int WM_RBUTTONDOWN = 516;
        public const int WM_COMMAND = 273;
        public const int WM_SIZING = 532;
        public const int WM_MOUSELEAVE = 675;
        public const int WM_KEYDOWN = 256;
        public const int WM_CHAR = 258;
        #endregion
        /// <summary>
        /// TRACKMOUSEEVENT flags; only TME_LEAVE is used, to get WM_MOUSELEAVE when the pointer
        /// exits the view.
        /// </summary>
        private const UInt32 TME_HOVER = 0x00000001;
        private const UInt32 TME_LEAVE = 0x00000002;
        private const UInt32 TME_QUERY = 0x40000000;
        private const UInt32 TME_CANCEL = 0x80000000;
        private const UInt32 HOVER_DEFAULT = 0xFFFFFFFF;

        /// <summary>
        /// Raster operation passed to BitBlt in CopyImage.
        /// </summary>
        private const int SRCCOPY = 13369376;

        /// <summary>
        /// Picked coordinates in model units: X1/Y1 hold the first rectangle corner, X2/Y2 the
        /// single point or the second corner.
        /// </summary>
        private double m_dX1;
        private double m_dY1;
        private double m_dX2;
        private double m_dY2;
        private ModelView m_oModelView;
        /// <summary>
        /// Owner of the model view, used to release it in DestroyView.
        /// </summary>
        private SwNativeDoc m_oNativeDoc;
        /// <summary>
        /// View window handle, fetched in OverloadWndProc and used for every drawing and hook call.
        /// </summary>
        private IntPtr m_hWnd;

        /// <summary>
        /// Kept in a field so the delegate stays alive as long as the native window holds a pointer
        /// to it; a collected delegate would crash the next message.
        /// </summary>
        private Mirilix.Core.Utilities.Interop.User32.HookProc m_oMainHookProc;
        /// <summary>
        /// Procedure that SetWindowLong replaced; zero means no hook is installed.
        /// </summary>
        private IntPtr m_oOldHookProc;

        private ViewState m_oViewState;
        /// <summary>
        /// Bitmap drawn in place of the system cursor.
        /// </summary>
        private Drawing.Bitmap m_oCursor;
        private bool m_bScaleBitmap;
        /// <summary>
        /// Extra factor multiplied into the view-dependent cursor scale when m_bScaleBitmap is set.
        /// </summary>
        private double m_dScale;
        /// <summary>
        /// True once TME_LEAVE tracking was requested and the system cursor hidden; cleared on
        /// mouse leave and on hook setup.
        /// </summary>
        private bool m_bTracking;
        /// <summary>
        /// Snapshot of the client area without the custom cursor; null forces OnMouseMove to
        /// capture it again.
        /// </summary>
        private Drawing.Bitmap m_oBackBuffer;
        /// <summary>
        /// Same size as the back buffer; each frame is composed here and then drawn to the window
        /// in one step.
        /// </summary>
        private Drawing.Bitmap m_oWorkingBuffer;
        /// <summary>
        /// While true, MainHookProc forwards all messages unhandled, so messages pumped during
        /// drawing or teardown cannot re-enter the handlers.
        /// </summary>
        private bool m_bCritical;
        /// <summary>
        /// Last mouse position, used to redraw the cursor after a WM_PAINT.
        /// </summary>
        private Drawing.Point m_oBackupPoint;

        /// <summary>
        /// Rectangle corners in window pixels for the rubber band; point 1 is fixed on button down,
        /// point 2 follows the mouse.
        /// </summary>
        private Drawing.Point m_oRectanglePoint1;
        private Drawing.Point m_oRectanglePoint2;
        /// <summary>
        /// Pick point relative to the cursor's center, not its top-left corner.
        /// </summary>
        private Drawing.Point m_oHotSpot;
        /// <summary>
        /// Half the cursor size after a Get call; after each mouse move, the top-left where the
        /// cursor was drawn.
        /// </summary>
        private int m_iOffsetX;
        private int m_iOffsetY;

        /// <summary>
        /// Factor TranslatePoint uses to turn window pixels, divided by transform element 12, into
        /// model units.
        /// </summary>
        private const double POINT_TO_METER = 2.834642808e3;
        /// <summary>
        /// Static, so it is shared by every view: 0 means the system cursor is visible as far as
        /// this class knows, -1 means hidden.
        /// </summary>
        private static int HIDE_SHOW_BALANCE;

        #region View States
        /// <summary>
        /// Point flow: GET_POINT to FOUND_POINT on button down. Rectangle flow:
        /// GET_RECTANGLE_POINT1 to GET_RECTANGLE_POINT2 on button down, then FOUND_RECTANGLE on
        /// button up. IDLE ends any wait.
        /// </summary>
        private enum ViewState
        {
            IDLE = 0,
            GET_POINT = 1,
            GET_RECTANGLE_POINT1 = 2,
            GET_RECTANGLE_POINT2 = 3,
            FOUND_POINT = 4,
            FOUND_RECTANGLE = 5
        }
        #endregion

        public SwView(SwNativeDoc pNativeDoc, IModelView pModelView)
        {
            this.m_oNativeDoc = pNativeDoc;
            // A direct cast, so an IModelView that is not a ModelView throws here.
            this.m_oModelView = (ModelView)pModelView;
            this.m_oOldHookProc = (IntPtr)0;
            this.m_oViewState = ViewState.IDLE;
            this.m_dX1 = 0;
            this.m_dY1 = 0;
            this.m_dX2 = 0;
            this.m_dY2 = 0;
            this.m_iOffsetX = 0;
            this.m_iOffsetY = 0;
            this.m_bTracking = false;
            this.m_bCritical = false;
            this.m_oBackupPoint = new Drawing.Point(0, 0);
            this.m_dScale = 1;
        }

        /// <summary>
        /// Returns whatever the native document reports for releasing this view.
        /// </summary>
        public bool DestroyView()
        {
            return this.m_oNativeDoc.ReleaseView(this.m_oModelView);
        }

        /// <summary>
        /// The goal is the get a point from the user but first setup the UI.
        /// This will custom show the cursor the the user ans well as save
        /// some required data to being the querying.
        /// </summary>
        /// <param name="pXpos">X position that the user specified</param>
        /// <param name="pYpos">Y position that the user specified</param>
        /// <param name="pBitmap">The cursor images to use (32x32 or null)</param>
        /// <param name="pHotSpot">The 'Pick point' of the image</param>
        /// <returns>if the user pressed ESC or clicked on the point</returns>
        public bool GetPoint(out double pXpos, out double pYpos, Drawing.Bitmap pBitmap, Drawing.Point pHotSpot, bool pScaleBitmap, double pBitmapScale)
        {
            double dXform = ((double[])((IMathTransform)this.m_oModelView.Transform).ArrayData)[12];
            bool ret = true;

            // Set before the hook goes in, so the first mouse message already sees a pick in
            // progress.
            this.m_oViewState = ViewState.GET_POINT;

            if (pBitmap != null)
            {
                m_oCursor = pBitmap;
            }
            else
            {
                // If the embedded bitmap cannot be loaded, m_oCursor keeps its previous value, and
                // stays null on first use, making the next line throw.
                LoadDefaultCursor();
            }

            // For a 32x32 cursor both offsets are 16.
            m_iOffsetX = m_oCursor.Width / 2;
            m_iOffsetY = m_oCursor.Height / 2;

            // Stores the hot spot relative to the center: hot spot (0,0) on a 32x32 cursor gives
            // (-16,-16), so a click at (100,100) picks (84,84), the bitmap's top-left as drawn.
            m_oHotSpot = new Drawing.Point(pHotSpot.X - m_iOffsetX, pHotSpot.Y - m_iOffsetY);

            m_bScaleBitmap = pScaleBitmap;
            m_dScale = pBitmapScale;

            // If hooking fails the state drops to IDLE, the loop below exits at once and the
            // method returns false.
            this.OverloadWndProc();
            // Keeps the UI thread pumping while polling; the hook's handlers change m_oViewState
            // from inside DoEvents.
            while (this.m_oViewState != ViewState.FOUND_POINT && this.m_oViewState != ViewState.IDLE)
            {
                System.Threading.Thread.Sleep(25);
                WinForms.Application.DoEvents();
            }
            // From here on the hook only forwards messages, so nothing alters the state or redraws
            // during teardown.
            this.m_bCritical = true;

            if (this.m_oViewState == ViewState.FOUND_POINT)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            // Also sets the state back to IDLE, which is why the result was read into ret first.
            this.ResetWndProc();
            this.m_bCritical = false;

            pXpos = this.m_dX2;
            pYpos = this.m_dY2;

            return ret;
        }

        /// <summary>
        /// The goal is the get a rectangle from the user but first setup the UI.
        /// This will custom show the cursor the the user ans well as save
        /// some required data to being the querying. As well as each time the 
        /// rectangle is drawn.
        /// </summary>
        /// <param name="pX1">The point above the rectangle</param>
        /// <param name="pY1">The point above the rectangle</param>
        /// <param name="pX2">The point below the rectangle</param>
        /// <param name="pY2">The point below the rectangle</param>
        /// <param name="pBitmap">The cursor images to use (32x32 or null)</param>
        /// <param name="pHotSpot">The 'Pick point' of the image</param>
        /// <returns>if the user pressed ESC or clicked on the point</returns>
        public bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, Drawing.Bitmap pBitmap, Drawing.Point pHotSpot, bool pScaleBitmap, double pBitmapScale)
        {
            bool ret = true;

            // The first button down fixes a corner and the button up after it fixes the opposite
            // one, so the rectangle is picked by dragging.
            this.m_oViewState = ViewState.GET_RECTANGLE_POINT1;

            if (pBitmap != null)
            {
                m_oCursor = pBitmap;
            }
            else
            {
                LoadDefaultCursor();
            }

            m_iOffsetX = m_oCursor.Width / 2;
            m_iOffsetY = m_oCursor.Height / 2;

            m_oHotSpot = new Drawing.Point(pHotSpot.X - m_iOffsetX, pHotSpot.Y - m_iOffsetY);

            m_bScaleBitmap = pScaleBitmap;
            m_dScale = pBitmapScale;

            this.OverloadWndProc();
            // Same polling loop as GetPoint, ending on FOUND_RECTANGLE or IDLE.
            while (this.m_oViewState != ViewState.FOUND_RECTANGLE && this.m_oViewState != ViewState.IDLE)
            {
                System.Threading.Thread.Sleep(25);
                WinForms.Application.DoEvents();
            }
            this.m_bCritical = true;

            if (this.m_oViewState == ViewState.FOUND_RECTANGLE)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            this.ResetWndProc();
            this.m_bCritical = false;

            // Returns both corners as set by the two handlers; on a cancelled pick they hold
            // whatever values the fields held before.
            pX1 = this.m_dX1;
            pY1 = this.m_dY1;
            pX2 = this.m_dX2;
            pY2 = this.m_dY2;
            return ret;
        }

        public ModelView View
        {
            get
            {
                return this.m_oModelView;
            }
        }

        /// <summary>
        /// Detaches, then releases the view through the native document; always returns 0.
        /// </summary>
        private int OnDestroy(int iDestroyType)
        {
            this.Detach();
            this.DestroyView();
            return 0;
        }

        /// <summary>
        /// Set the wndProc on the view to our own windows process
        /// so we can handle messages.
        /// </summary>
        /// <returns></returns>
        private bool OverloadWndProc()
        {
            try
            {
                // The model view gives the handle as an integer, wrapped here for the Win32 calls.
                this.m_hWnd = new IntPtr(((IModelView)this.m_oModelView).GetViewHWnd());
                this.m_oMainHookProc = new Mirilix.Core.Utilities.Interop.User32.HookProc(this.MainHookProc);
                // SetWindowLong returns the previous procedure, saved so unhandled messages can be
                // forwarded and the hook removed later.
                this.m_oOldHookProc = Core.Utilities.Interop.User32.SetWindowLong(this.m_hWnd, SwView.GWL_WNDPROC, this.m_oMainHookProc);
                this.m_bTracking = false;
                return true;
            }
            catch (Exception e)
            {
                // Going to IDLE makes the waiting loop in GetPoint or GetRectangle stop.
                this.m_oViewState = ViewState.IDLE;
                return false;
            }
        }

        /// <summary>
        /// Reset the wndProc on the view to the original's process
        /// so again handle message.
        /// </summary>
        /// <returns></returns>
        private bool ResetWndProc()
        {
            try
            {
                // Only restores when a previous procedure was recorded, so calling this twice is
                // harmless.
                if (m_oOldHookProc != IntPtr.Zero)
                {
                    Core.Utilities.Interop.User32.SetWindowLong(this.m_hWnd, SwView.GWL_WNDPROC, this.m_oOldHookProc);
                }
                this.m_oOldHookProc = IntPtr.Zero;
                this.m_oViewState = ViewState.IDLE;

                // Drawing the snapshot back erases the custom cursor and rubber band left on
                // screen.
                Drawing.Graphics g = Drawing.Graphics.FromHwnd(this.m_hWnd);
                if (this.m_oBackBuffer != null)
                {
                    g.DrawImage(this.m_oBackBuffer, 0, 0);
                }
                g.Dispose();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                // Runs even when restoring fails, so the next session starts without stale buffers
                // and with the system cursor shown.
                this.m_oBackBuffer = null;
                this.m_oWorkingBuffer = null;
                this.m_bCritical = false;
                this.ShowCursor();
            }
        }

        /// <summary>
        /// Main hook into the view's WndProc process. We set this programmily
        /// to capture mouse messages. When we want to capture a message we use
        /// our own handle. If not we forward it to the regular one.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private int MainHookProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            // Covers the drawing code and the teardown in the Get methods; messages pumped then
            // bypass all handling below.
            if (this.m_bCritical)
            {
                return Core.Utilities.Interop.User32.CallWindowProc(this.m_oOldHookProc, hwnd, msg, wParam, lParam);
            }

            switch (msg)
            {
                // The old procedure is copied first because ResetWndProc sets m_oOldHookProc to
                // zero, and the window still needs its own destroy handling.
                case WM_DESTROY:
                    IntPtr oldProc = this.m_oOldHookProc;
                    this.ResetWndProc();
                    return Core.Utilities.Interop.User32.CallWindowProc(oldProc, hwnd, msg, wParam, lParam);
                // Mouse messages return 1 without reaching the original procedure, so the view
                // does not act on clicks or moves during a pick.
                case WM_MOUSELEAVE:
                    return this.OnMouseLeave();
                case WM_MOUSEMOVE:
                    return this.OnMouseMove((uint)lParam.ToInt32(), this.PointFromIntPtr(lParam));
                case WM_LBUTTONDOWN:
                    return this.OnButtonDown((uint)lParam.ToInt32(), this.PointFromIntPtr(lParam));
                case WM_LBUTTONUP:
                    return this.OnButtonUp((uint)lParam.ToInt32(), this.PointFromIntPtr(lParam));
                case WM_PAINT:
                    // The window is about to repaint, so the snapshot is dropped and recaptured on
                    // the next mouse move.
                    this.m_oBackBuffer = null;
                    break;
            }
            int rtn = Core.Utilities.Interop.User32.CallWindowProc(this.m_oOldHookProc, hwnd, msg, wParam, lParam);
            if (msg == WM_PAINT)
            {
                // After the original paint, redraws the custom cursor at the last known position
                // on top of the fresh image.
                this.OnMouseMove(0, m_oBackupPoint);
            }
            return rtn;
        }

        /// <summary>
        /// Splits lParam into its low word as X and high word as Y: 0x00C80064 is 200 * 65536 +
        /// 100, giving (100, 200).
        /// </summary>
        private Drawing.Point PointFromIntPtr(IntPtr lParam)
        {
            int coords = lParam.ToInt32();
            return new Drawing.Point(coords % 65536, coords / 65536);
        }

        /// <summary>
        /// Invalidates, forces an immediate UpdateWindow and pumps messages, so pending paints
        /// finish before the client area is captured.
        /// </summary>
        private void RefreshWindow()
        {
            Drawing.Rectangle rect = Drawing.Rectangle.Empty;
            Core.Utilities.Interop.User32.InvalidateRect(this.m_hWnd, ref rect, false);
            Core.Utilities.Interop.User32.UpdateWindow(this.m_hWnd);
            WinForms.Application.DoEvents();
        }

        /// <summary>
        /// Puts the clean snapshot back and shows the system cursor; the next mouse move recaptures
        /// and restarts tracking.
        /// </summary>
        private int OnMouseLeave()
        {
            if (this.m_bTracking)
            {
                Drawing.Graphics g = Drawing.Graphics.FromHwnd(this.m_hWnd);
                g.DrawImage(this.m_oBackBuffer, 0, 0);
                g.Dispose();
                this.m_oBackBuffer = null;
                this.m_bTracking = false;
                this.ShowCursor();
            }
            return 1;
        }

        /// <summary>
        /// BitBlt from the source device context at (x, y) to the target's origin; both handles are
        /// released in reverse order of acquisition.
        /// </summary>
        private void CopyImage(Drawing.Graphics target, Drawing.Graphics source, int width, int height, int x, int y)
        {
            IntPtr nativeSource = source.GetHdc();
            IntPtr nativeTarget = target.GetHdc();

            Core.Utilities.Interop.GDI32.BitBlt(nativeTarget, 0, 0, width, height, nativeSource, x, y, SRCCOPY);

            source.ReleaseHdc(nativeSource);
            target.ReleaseHdc(nativeTarget);
        }

        private int OnMouseMove(uint pFlags, Drawing.Point pPoint)
        {
            // Mouse moves before or after a pick leave the window untouched.
            if (this.m_oViewState != ViewState.GET_POINT && this.m_oViewState != ViewState.GET_RECTANGLE_POINT1 && this.m_oViewState != ViewState.GET_RECTANGLE_POINT2)
            {
                return 0;
            }

            // RefreshWindow pumps messages below; this flag keeps those from re-entering the
            // handlers.
            this.m_bCritical = true;

            Drawing.Graphics wnd = Drawing.Graphics.FromHwnd(this.m_hWnd);
            // Captured only when missing: on the first move, after a WM_PAINT or after the mouse
            // left the view.
            if (this.m_oBackBuffer == null)
            {
                this.RefreshWindow();
                Core.Utilities.Interop.User32.RECT rect;
                Core.Utilities.Interop.User32.GetClientRect(this.m_hWnd, out rect);
                int width = rect.right - rect.left;
                int height = rect.bottom - rect.top;
                this.m_oBackBuffer = new Drawing.Bitmap(width, height);
                if (this.m_oWorkingBuffer != null)
                {
                    this.m_oWorkingBuffer.Dispose();
                }
                // Reallocated together with the back buffer so both always share the client area's
                // size.
                this.m_oWorkingBuffer = new Drawing.Bitmap(width, height);
                using (Drawing.Graphics capture = Drawing.Graphics.FromImage(this.m_oBackBuffer))
                {
                    this.CopyImage(capture, wnd, width, height, 0, 0);
                }
            }

            // Not drawn with, only disposed; the working buffer is rebuilt from the snapshot every
            // move.
            Drawing.Graphics backBuffer = Drawing.Graphics.FromImage(this.m_oBackBuffer);
            Drawing.Graphics workBuffer = Drawing.Graphics.FromImage(this.m_oWorkingBuffer);
            // Starting each frame from the clean snapshot wipes the cursor and rectangle drawn the
            // move before.
            workBuffer.Clear(Drawing.Color.White);
            workBuffer.DrawImage(this.m_oBackBuffer, 0, 0);

            // Draw the rectangle we're defining
            if (this.m_oViewState == ViewState.GET_RECTANGLE_POINT2)
            {
                // The five corners close the outline back at point 1; point 2 is updated after
                // drawing, so the outline drawn uses the position from the previous move.
                Drawing.Pen rectanglePen = new Drawing.Pen(Drawing.Color.FromArgb(220, 0, 180), 1.0f);
                Drawing.Point[] corners = new Drawing.Point[] 
                { 
                    this.m_oRectanglePoint1,
                    new Drawing.Point(this.m_oRectanglePoint2.X, this.m_oRectanglePoint1.Y),
                    this.m_oRectanglePoint2,
                    new Drawing.Point(this.m_oRectanglePoint1.X, this.m_oRectanglePoint2.Y),
                    this.m_oRectanglePoint1
                };
                workBuffer.DrawPolygon(rectanglePen, corners);
                rectanglePen.Dispose();
                this.m_oRectanglePoint2.X = pPoint.X + this.m_oHotSpot.X;
                this.m_oRectanglePoint2.Y = pPoint.Y + this.m_oHotSpot.Y;
            }

            // Draw the default new cursor
            int actualWidth = m_oCursor.Width;
            // Without scaling the cursor is drawn at its bitmap size.
            int actualHeight = m_oCursor.Height;
            if (this.m_bScaleBitmap)
            {
                // Scale factor is transform element 12 divided by POINT_TO_METER, times m_dScale;
                // the cursor size follows the view's scaling.
                double dXform = ((double[])((IMathTransform)this.m_oModelView.Transform).ArrayData)[12] * (1 / SwView.POINT_TO_METER) * m_dScale;
                actualWidth = (int)(m_oCursor.Width * dXform);
                actualHeight = (int)(m_oCursor.Height * dXform);
            }

            // Centers the cursor on the mouse: a 32x32 cursor at (100,100) is drawn from (84,84).
            this.m_iOffsetX = pPoint.X - actualWidth / 2;
            this.m_iOffsetY = pPoint.Y - actualHeight / 2;

            workBuffer.InterpolationMode = Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            workBuffer.DrawImage(this.m_oCursor, new Drawing.Rectangle(new Drawing.Point(this.m_iOffsetX, this.m_iOffsetY), new Drawing.Size(actualWidth, actualHeight)));

            // The window gets the finished frame in one draw, rather than snapshot and cursor
            // separately.
            wnd.DrawImage(this.m_oWorkingBuffer, 0, 0);
            wnd.Dispose();
            backBuffer.Dispose();
            workBuffer.Dispose();

            this.m_oBackupPoint = pPoint;

            // The leave request is made once per tracking period, since one WM_MOUSELEAVE ends it
            // and OnMouseLeave clears m_bTracking.
            if (!this.m_bTracking)
            {
                this.m_bTracking = true;
                User32.TRACKMOUSEEVENT ms = new User32.TRACKMOUSEEVENT();
                ms.cbSize = (uint)Marshal.SizeOf(ms);
                ms.dwFlags = TME_LEAVE;
                ms.hwndTrack = this.m_hWnd;
                User32.TrackMouseEvent(ref ms);
                this.HideCursor();
            }

            this.m_bCritical = false;
            return 1;
        }

        /// <summary>
        /// Hot spot handling matches OnButtonDown, so both ends of a drag are measured at the same
        /// pick point.
        /// </summary>
        private int OnButtonUp(uint pFlags, Drawing.Point pPoint)
        {
            if (this.m_bScaleBitmap)
            {
                double dXform = ((double[])((IMathTransform)this.m_oModelView.Transform).ArrayData)[12] * (1 / SwView.POINT_TO_METER) * m_dScale;
                pPoint.X += (int)(m_oHotSpot.X * dXform);
                pPoint.Y += (int)(m_oHotSpot.Y * dXform);
            }
            else
            {
                pPoint.X += m_oHotSpot.X;
                pPoint.Y += m_oHotSpot.Y;
            }

            // Only a release after the first rectangle corner counts; a release in any other state
            // is ignored.
            if (this.m_oViewState == ViewState.GET_RECTANGLE_POINT2)
            {
                this.m_bCritical = true;
                // The loop in GetRectangle sees FOUND_RECTANGLE and returns true.
                this.m_oViewState = ViewState.FOUND_RECTANGLE;
                this.TranslatePoint(pPoint, out m_dX2, out m_dY2);
                this.m_bCritical = false;
            }
            return 1;
        }

        /// <summary>
        /// With scaling, the hot spot offset is scaled by the same factor as the cursor image so it
        /// still marks the same spot on the bitmap.
        /// </summary>
        private int OnButtonDown(uint pFlags, Drawing.Point pPoint)
        {
            if (this.m_bScaleBitmap)
            {
                double dXform = ((double[])((IMathTransform)this.m_oModelView.Transform).ArrayData)[12] * (1 / SwView.POINT_TO_METER) * m_dScale;
                pPoint.X += (int)(m_oHotSpot.X * dXform);
                pPoint.Y += (int)(m_oHotSpot.Y * dXform);
            }
            else
            {
                pPoint.X += m_oHotSpot.X;
                pPoint.Y += m_oHotSpot.Y;
            }

            if (this.m_oViewState == ViewState.GET_POINT)
            {
                this.m_bCritical = true;
                // The loop in GetPoint sees FOUND_POINT and returns true.
                this.m_oViewState = ViewState.FOUND_POINT;
                this.TranslatePoint(pPoint, out m_dX2, out m_dY2);
                this.m_bCritical = false;
            }
            else if (this.m_oViewState == ViewState.GET_RECTANGLE_POINT1)
            {
                this.m_bCritical = true;
                this.m_oViewState = ViewState.GET_RECTANGLE_POINT2;
                // Both rectangle points start here, so the first rubber band drawn is just one
                // pixel.
                this.m_oRectanglePoint1 = pPoint;
                this.m_oRectanglePoint2 = pPoint;
                this.TranslatePoint(pPoint, out m_dX1, out m_dY1);
                this.m_bCritical = false;
            }
            return 1;
        }

        /// <summary>
        /// Subtracts transform elements 9 and 10 from the pixel, divides by element 12 and
        /// multiplies by POINT_TO_METER; Y is taken as element 10 minus the pixel because window Y
        /// grows downward.
        /// </summary>
        private void TranslatePoint(Drawing.Point pPoint, out double pX, out double pY)
        {
            double[] dXform = (double[])((IMathTransform)this.m_oModelView.Transform).ArrayData;
            pX = (pPoint.X - dXform[9]) / dXform[12] * SwView.POINT_TO_METER;
            pY = (dXform[10] - pPoint.Y) / dXform[12] * SwView.POINT_TO_METER;
        }

        private void LoadDefaultCursor()
        {
            try
            {
                // Loads the embedded bitmap by manifest resource name; any failure is caught and
                // leaves m_oCursor unchanged.
                Drawing.Bitmap defInternalCursor = new Drawing.Bitmap(System.Reflection.Assembly.GetAssembly(GetType()).GetManifestResourceStream("Mirilix.AltaTia.default.bmp"));
                // Pixels of color (255, 0, 255) become transparent so only the cursor shape covers
                // the view.
                defInternalCursor.MakeTransparent(Drawing.Color.FromArgb(255, 0, 255));
                m_oCursor = defInternalCursor;
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// From a balance of 0 the loop runs for i = 0 and i = -1, calling Cursor.Hide twice, and
        /// records -1; when already at -1 it does nothing.
        /// </summary>
        private void HideCursor()
        {
            if (SwView.HIDE_SHOW_BALANCE <= -1)
            {
                return;
            }

            for (int i = SwView.HIDE_SHOW_BALANCE; i >= -1; i--)
            {
                WinForms.Cursor.Hide();
            }
            SwView.HIDE_SHOW_BALANCE = -1;
        }

        /// <summary>
        /// From a balance of -1 the loop runs for i = -1 and i = 0, calling Cursor.Show twice, and
        /// records 0; when already at 0 it does nothing.
        /// </summary>
        private void ShowCursor()
        {
            if (SwView.HIDE_SHOW_BALANCE >= 0)
            {
                return;
            }

            for (int i = SwView.HIDE_SHOW_BALANCE; i <= 0; i++)
            {
                WinForms.Cursor.Show();
            }
            SwView.HIDE_SHOW_BALANCE = 0;
        }
    }
}
