/*
 * Wraps a raw Win32 window handle so managed code can read and change its position, size, text,
 * font, focus, enabled and shown state through user32 calls. When built as a main window, SetHwnd
 * subclasses the window by swapping its window procedure for MainHookProc, and creates a table of
 * child wrappers keyed by handle. MainHookProc routes WM_COMMAND notifications to the registered
 * child's OnCommand and lets OnSizeBefore, OnSizeAfter and OnGetMinMaxInfo intercept sizing. Every
 * message that is not ended early goes on to the saved procedure. Position and size are cached
 * fields, refreshed by GetSize, SetSize, SetPos and WM_SIZE rather than read live.
 */
namespace Mirilix.Brewery.GUI
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Text;

    // Hwnd interface wrapper for the windows int handles
    internal class BBControl
    {
        /// <summary>
        /// Callback for size events; a true return tells MainHookProc the message is handled, so it
        /// returns 1 instead of the default procedure's result.
        /// </summary>
        public delegate bool BBEvent(BBControl pSender);
        /// <summary>
        /// Callback for WM_GETMINMAXINFO; the handler edits a copied structure through the ref
        /// parameter, the edits are written back to the message's memory, and a true return keeps
        /// the default procedure from seeing the message.
        /// </summary>
        public delegate bool BBEventInfo(BBControl pSender,ref MINMAXINFO pMinMaxInfo);

        // window extended and normal style definitions
        protected const uint WS_EX_DLGMODALFRAME = 0x00000001;
        protected const uint WS_EX_NOPARENTNOTIFY = 0x00000004;
        protected const uint WS_EX_TOPMOST = 0x00000008;
        protected const uint WS_EX_ACCEPTFILES = 0x00000010;
        protected const uint WS_EX_TRANSPARENT = 0x00000020;
        protected const uint WS_EX_MDICHILD = 0x00000040;
        protected const uint WS_EX_TOOLWINDOW = 0x00000080;
        protected const uint WS_EX_WINDOWEDGE = 0x00000100;
        protected const uint WS_EX_CLIENTEDGE = 0x00000200;
        protected const uint WS_EX_CONTEXTHELP = 0x00000400;
        protected const uint WS_EX_RIGHT = 0x00001000;
        protected const uint WS_EX_LEFT = 0x00000000;
        protected const uint WS_EX_RTLREADING = 0x00002000;
        protected const uint WS_EX_LTRREADING = 0x00000000;
        protected const uint WS_EX_LEFTSCROLLBAR = 0x00004000;
        protected const uint WS_EX_RIGHTSCROLLBAR = 0x00000000;
        protected const uint WS_EX_CONTROLPARENT = 0x00010000;
        protected const uint WS_EX_STATICEDGE = 0x00020000;
        protected const uint WS_EX_APPWINDOW = 0x00040000;
        /// <summary>
        /// Combined styles are bitwise ORs of the flags above, e.g. WS_EX_OVERLAPPEDWINDOW is 0x100
        /// | 0x200 = 0x300.
        /// </summary>
        protected const uint WS_EX_OVERLAPPEDWINDOW = WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE;
        protected const uint WS_EX_PALETTEWINDOW = WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST;

        protected const uint WS_OVERLAPPED = 0x00000000;
        protected const uint WS_POPUP = 0x80000000;
        protected const uint WS_CHILD = 0x40000000;
        protected const uint WS_MINIMIZE = 0x20000000;
        protected const uint WS_VISIBLE = 0x10000000;
        protected const uint WS_DISABLED = 0x08000000;
        protected const uint WS_CLIPSIBLINGS = 0x04000000;
        protected const uint WS_CLIPCHILDREN = 0x02000000;
        protected const uint WS_MAXIMIZE = 0x01000000;
        protected const uint WS_CAPTION = 0x00C00000;     /* WS_BORDER | WS_DLGFRAME  */
        protected const uint WS_BORDER = 0x00800000;
        protected const uint WS_DLGFRAME = 0x00400000;
        protected const uint WS_VSCROLL = 0x00200000;
        protected const uint WS_HSCROLL = 0x00100000;
        protected const uint WS_SYSMENU = 0x00080000;
        protected const uint WS_THICKFRAME = 0x00040000;
        protected const uint WS_GROUP = 0x00020000;
        protected const uint WS_TABSTOP = 0x00010000;

        /* shell window messages */
        public const UInt32 WM_USER = 0x0400;

        /* windows window messages */
        public const int WM_NULL = 0x0000;
        public const int WM_CREATE = 0x0001;
        public const int WM_DESTROY = 0x0002;
        public const int WM_MOVE = 0x0003;
        public const int WM_SIZE = 0x0005;
        public const int WM_ACTIVATE = 0x0006;
        public const int WM_SETFOCUS = 0x0007;
        public const int WM_KILLFOCUS = 0x0008;
        public const int WM_ENABLE = 0x000A;
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_SETTEXT = 0x000C;
        public const int WM_GETTEXT = 0x000D;
        public const int WM_GETTEXTLENGTH = 0x000E;
        public const int WM_PAINT = 0x000F;
        public const int WM_CLOSE = 0x0010;
        public const int WM_QUERYENDSESSION = 0x0011;
        public const int WM_QUIT = 0x0012;
        public const int WM_QUERYOPEN = 0x0013;
        public const int WM_ERASEBKGND = 0x0014;
        public const int WM_SYSCOLORCHANGE = 0x0015;
        public const int WM_ENDSESSION = 0x0016;
        public const int WM_SHOWWINDOW = 0x0018;
        public const int WM_WININICHANGE = 0x001A;
        public const int WM_GETMINMAXINFO = 0x0024;
        public const int WM_SETFONT = 0x0030;
        public const int WM_GETFONT = 0x0031;
        public const int WM_NOTIFY = 0x004E;
        public const int WM_INITDIALOG = 0x0110;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_RBUTTONDOWN = 0x0204;
        public const int WM_COMMAND = 0x0111;
        public const int WM_SIZING = 0x0214;

        /* windows window extended Bit Position offset values */
        protected const int GWL_WNDPROC = -4;
        protected const int GWL_HINSTANCE = -6;
        protected const int GWL_HWNDPARENT = -8;
        protected const int GWL_STYLE = -16;
        protected const int GWL_EXSTYLE = -20;
        protected const int GWL_USERDATA = -21;
        protected const int GWL_ID = -12;

        /* windows SetWindowPos() flags */
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_NOREDRAW = 0x0008;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int SWP_FRAMECHANGED = 0x0020;
        private const int SWP_SHOWWINDOW = 0x0040;
        private const int SWP_HIDEWINDOW = 0x0080;
        private const int SWP_NOCOPYBITS = 0x0100;
        private const int SWP_NOOWNERZORDER = 0x0200;
        private const int SWP_NOSENDCHANGING = 0x0400;

        /* windows SetWindowPos() hWndInsertAfter values */
        private const int HWND_TOP = 0;
        private const int HWND_BOTTOM = 1;
        private const int HWND_TOPMOST = -1;
        private const int HWND_NOTOPMOST = -2;

        protected const int DEFAULT_GUI_FONT = 17;

        /* windows ShowWindow() command definitions */
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int SW_MAXIMIZE = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_SHOW = 5;
        private const int SW_MINIMIZE = 6;
        private const int SW_SHOWMINNOACTIVE = 7;
        private const int SW_SHOWNA = 8;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;
        private const int SW_FORCEMINIMIZE = 11;
        private const int SW_MAX = 11;

        //RedrawWindow flags
        private const int RDW_INVALIDATE = 0x1;
        private const int RDW_INTERNALPAINT = 0x2;
        private const int RDW_ERASE = 0x4;
        private const int RDW_VALIDATE = 0x8;
        private const int RDW_NOINTERNALPAINT = 0x10;
        private const int RDW_NOERASE = 0x20;
        private const int RDW_NOCHILDREN = 0x40;
        private const int RDW_ALLCHILDREN = 0x80;
        private const int RDW_UPDATENOW = 0x100;
        private const int RDW_ERASENOW = 0x200;
        private const int RDW_FRAME = 0x400;
        private const int RDW_NOFRAME = 0x800;

        [DllImport("user32.dll")]
        protected static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Keeps the delegate installed as the window procedure referenced from a managed field, so
        /// the garbage collector does not reclaim it while Windows still calls through its function
        /// pointer.
        /// </summary>
        private Mirilix.Core.Utilities.Interop.User32.HookProc m_MainHookProc;

        /// <summary>
        /// Public delegate fields that any caller may replace; they are only invoked through
        /// MainHookProc, so they fire only on an instance bound with pMainWindow true.
        /// </summary>
        public BBEvent OnSizeBefore;
        public BBEvent OnSizeAfter;
        public BBEventInfo OnGetMinMaxInfo;

        /// <summary>
        /// Handle of the wrapped window; it is IntPtr.Zero after the default constructor, and
        /// GetSize then skips GetWindowRect.
        /// </summary>
        protected IntPtr m_hwnd;
        /// <summary>
        /// Parent handle from GetParent, used by GetSize as the coordinate frame for the cached
        /// position.
        /// </summary>
        protected IntPtr m_parentHwnd;
        private int m_X;
        private int m_Y;
        private int m_Width;
        private int m_Height;
        /// <summary>
        /// Window procedure active before subclassing; every message not ended early is passed on
        /// to it, and WM_DESTROY reinstalls it.
        /// </summary>
        private IntPtr m_oldProc;

        /// <summary>
        /// Child wrappers keyed by their window handle; created only for a main window, so
        /// AddControl does nothing on other instances.
        /// </summary>
        private Hashtable bbControls;

        public BBControl()
        {
            // Starts unattached; SetHwnd can bind a handle later.
            this.SetHwnd(IntPtr.Zero, false);
        }

        public BBControl(IntPtr pHwnd, bool pMainWindow)
        {
            // pMainWindow true subclasses the window, which is what makes the size, min/max and
            // command callbacks fire.
            this.SetHwnd(pHwnd, pMainWindow);
        }

        public BBControl(IntPtr pParentHwnd, uint pControlID)
        {
            // Looks up the child with the given ID in the parent dialog; GetDlgItem returns zero
            // when there is none, leaving the wrapper unattached.
            this.m_hwnd = Mirilix.Core.Utilities.Interop.User32.GetDlgItem(pParentHwnd, pControlID);
            this.SetHwnd(this.m_hwnd, false);
        }

        public void AddControl(BBControl pChildControl)
        {
            // Registration lets MainHookProc route this child's WM_COMMAND to the child's own
            // OnCommand; a second wrapper with the same handle replaces the first.
            if (null != this.bbControls)
                this.bbControls[pChildControl.m_hwnd] = pChildControl;
        }

        public void SetHwnd(IntPtr pHwnd, bool pMainWindow)
        {
            // SetSize and SetPos call this with the same handle and false, only to refresh the
            // parent and cached geometry without subclassing again.
            this.m_hwnd = pHwnd;
            if (this.m_hwnd != IntPtr.Zero)
            {
                this.m_parentHwnd = Mirilix.Core.Utilities.Interop.User32.GetParent(this.m_hwnd);
            }
            else
            {
                this.m_parentHwnd = IntPtr.Zero;
            }

            this.GetSize();

            // Call with pMainWindow true once per window: each such call replaces the child table
            // and saves whatever procedure is current as the one to forward to.
            if (this.m_hwnd != IntPtr.Zero && pMainWindow)
            {
                this.bbControls = new Hashtable();
                this.m_MainHookProc = new Mirilix.Core.Utilities.Interop.User32.HookProc(MainHookProc);
                // SetWindowLong returns the previous procedure, which MainHookProc forwards to
                // from then on.
                this.m_oldProc = Mirilix.Core.Utilities.Interop.User32.SetWindowLong(this.m_hwnd, GWL_WNDPROC, m_MainHookProc);
            }
        }

        public void GetSize()
        {
            // Left all zero when there is no handle, so the geometry below comes from an empty
            // rectangle.
            Mirilix.Core.Utilities.Interop.User32.RECT rect = new Mirilix.Core.Utilities.Interop.User32.RECT();

            if (this.m_hwnd != IntPtr.Zero)
            {
                Mirilix.Core.Utilities.Interop.User32.GetWindowRect(this.m_hwnd, ref rect);
            }

            Mirilix.Core.Utilities.Interop.User32.POINT topLeftPos = new Mirilix.Core.Utilities.Interop.User32.POINT(rect.left, rect.top);
            Mirilix.Core.Utilities.Interop.User32.POINT bottomRightPos = new Mirilix.Core.Utilities.Interop.User32.POINT(rect.right, rect.bottom);
            // Converts the screen rectangle into the parent's client coordinates, e.g. a window at
            // screen (300,200)-(500,260) in a parent whose client origin is at screen (250,150)
            // becomes (50,50)-(250,110).
            Mirilix.Core.Utilities.Interop.User32.ScreenToClient(this.m_parentHwnd, ref topLeftPos);
            Mirilix.Core.Utilities.Interop.User32.ScreenToClient(this.m_parentHwnd, ref bottomRightPos);

            // Keeps client coordinates only when the bottom-right corner lands right of and below
            // the parent's client origin; the example above gives X=50, Y=50, Width=200,
            // Height=60.
            if (bottomRightPos.x > 0 && bottomRightPos.y > 0)
            {
                this.m_X = topLeftPos.x;
                this.m_Y = topLeftPos.y;
                this.m_Width = bottomRightPos.x - topLeftPos.x;
                this.m_Height = bottomRightPos.y - topLeftPos.y;
            }
            else
            {
                // Otherwise, e.g. when the window lies left of or above the parent's client
                // origin, the screen rectangle is kept, so X and Y are then screen coordinates.
                this.m_X = rect.left;
                this.m_Y = rect.top;
                this.m_Width = rect.right - rect.left;
                this.m_Height = rect.bottom - rect.top;
            }
        }

        public void SetSize(int width, int height)
        {
            // SWP_NOZORDER | SWP_NOMOVE
            int retVal = Mirilix.Core.Utilities.Interop.User32.SetWindowPos(this.m_hwnd, IntPtr.Zero, 0, 0, width, height, 6);
            // Re-reads the rectangle so the cached X, Y, Width and Height reflect the outer window
            // size Windows actually applied.
            this.SetHwnd(this.m_hwnd, false);
        }

        /// <summary>
        /// Coordinates are in the parent's client area for a child window and in screen coordinates
        /// for a top-level one, as SetWindowPos expects; the size is left unchanged.
        /// </summary>
        public void SetPos(int pX, int pY)
        {
            // SWP_NOZORDER | SWP_NOSIZE
            int retVal = Mirilix.Core.Utilities.Interop.User32.SetWindowPos(this.m_hwnd, IntPtr.Zero, pX, pY, 0, 0, 5);
            this.SetHwnd(this.m_hwnd, false);
        }

        public void TopMost()
        {
            // On OS major version 6 or later the window is first taken out of the topmost band and
            // then put back, so the HWND_TOPMOST call always changes its state; earlier versions
            // get only that second call.
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                Mirilix.Core.Utilities.Interop.User32.SetWindowPos(this.m_hwnd, (IntPtr)HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
            }
            // SWP_NOSIZE | SWP_NOMOVE
            int retVal = Mirilix.Core.Utilities.Interop.User32.SetWindowPos(this.m_hwnd, (IntPtr)HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
            // Replaces the whole extended style value with WS_EX_DLGMODALFRAME rather than adding
            // the bit, so extended flags set earlier are dropped.
            Mirilix.Core.Utilities.Interop.User32.SetWindowLong(this.m_hwnd, GWL_EXSTYLE, WS_EX_DLGMODALFRAME);
            Mirilix.Core.Utilities.UI.Support.FormsUtil.ActivateWindow(this.m_hwnd);
        }

        public void ConfigWindow()
        {
            // Same style replacement and activation as the end of TopMost, without touching the
            // z-order.
            Mirilix.Core.Utilities.Interop.User32.SetWindowLong(this.m_hwnd, GWL_EXSTYLE, WS_EX_DLGMODALFRAME);
            Mirilix.Core.Utilities.UI.Support.FormsUtil.ActivateWindow(this.m_hwnd);
        }

        public void ReDraw()
        {

            // Only marks the window for repaint; painting happens when it next processes WM_PAINT,
            // and without RDW_ERASE the background is not erased first.
            Mirilix.Core.Utilities.Interop.User32.RedrawWindow(this.m_hwnd, IntPtr.Zero, IntPtr.Zero, RDW_INVALIDATE);
        }

        //////////
        /// Properties
        //////////

        public int X
        {
            // Cached values from the last GetSize, SetSize, SetPos or WM_SIZE; after WM_SIZE,
            // Width and Height hold the client-area size from the message while X and Y stay as
            // they were, whereas GetSize stores the outer window size.
            get { return this.m_X; }
        }
        public int Y
        {
            get { return this.m_Y; }
        }
        public int Width
        {
            get { return this.m_Width; }
        }
        public int Height
        {
            get { return this.m_Height; }
        }
        public IntPtr Hwnd
        {
            get { return this.m_hwnd; }
        }
        public virtual string Text
        {
            get
            {
                // 256-character buffer, so longer captions come back cut to 255 characters; a zero
                // return, meaning no text or a failed call, yields an empty string.
                StringBuilder caption = new StringBuilder(256);
                if (Mirilix.Core.Utilities.Interop.User32.GetWindowTextA(this.m_hwnd, caption, 256) > 0)
                {
                    return caption.ToString();
                }
                else return "";
            }
            set { Mirilix.Core.Utilities.Interop.User32.SetWindowTextA(this.m_hwnd, value); }
        }
        public virtual string TextW
        {
            get
            {
                // Same buffer limit and empty-string rule as Text, using the wide-character calls.
                StringBuilder caption = new StringBuilder(256);
                if (Mirilix.Core.Utilities.Interop.User32.GetWindowTextW(this.m_hwnd, caption, 256) > 0)
                {
                    return caption.ToString();
                }
                else return "";
            }
            set { Mirilix.Core.Utilities.Interop.User32.SetWindowTextW(this.m_hwnd, value); }
        }
        public virtual bool Focus
        {
            get
            {
                // Always reports false whatever the window's real focus state; only the setter
                // acts.
                return false;
            }
            set
            {
                // True moves keyboard focus with the SetFocus import declared above; false only
                // sends WM_KILLFOCUS to the window itself, naming no window as receiving focus.
                if (value)
                    SetFocus(this.m_hwnd);
                else
                    Mirilix.Core.Utilities.Interop.User32.SendMessage(this.m_hwnd, WM_KILLFOCUS, IntPtr.Zero, IntPtr.Zero);
            }
        }
        public IntPtr Font
        {
            // WM_GETFONT returns the font handle in use, or zero when the control draws with the
            // system font.
            get { return Mirilix.Core.Utilities.Interop.User32.SendMessage(this.m_hwnd, WM_GETFONT, IntPtr.Zero, IntPtr.Zero); }
            // lParam zero asks the control not to redraw at once; the caller keeps ownership of
            // the font handle.
            set { Mirilix.Core.Utilities.Interop.User32.SendMessage(this.m_hwnd, WM_SETFONT, value, IntPtr.Zero); }
        }
        public bool Enable
        {
            // Read live from Windows, unlike the cached geometry properties.
            get { return Mirilix.Core.Utilities.Interop.User32.IsWindowEnabled(this.m_hwnd); }
            set { Mirilix.Core.Utilities.Interop.User32.EnableWindow(this.m_hwnd, value); }
        }
        public bool Visable
        {
            get { return Mirilix.Core.Utilities.Interop.User32.IsWindowVisible(this.m_hwnd); }
            set
            {
                if (value)
                {
                    // SW_SHOW activates the window as well as showing it; SW_HIDE hides it and
                    // passes activation to another window.
                    Mirilix.Core.Utilities.Interop.User32.ShowWindow(this.m_hwnd, SW_SHOW);
                }
                else
                {
                    Mirilix.Core.Utilities.Interop.User32.ShowWindow(this.m_hwnd, SW_HIDE);
                }
            }
        }

        /////////
        // Virtual functions (override to alter functionality)
        /////////

        protected virtual bool OnCommand(uint pControlNotify)
        {
            // Called by MainHookProc with the notification code from the high word of wParam; the
            // return value is ignored there, and the base version does nothing.
            return true;
        }

        /////////
        // Message handlers
        /////////

        private int MainHookProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            // Handlers may end a message early by returning 1; otherwise the message reaches
            // m_oldProc.
            uint hiWord;
            int result;
            switch (msg)
            {
                case WM_DESTROY:
                    {
                        // Restores the saved procedure before forwarding WM_DESTROY, so no later
                        // message for this handle reaches MainHookProc.
                        Mirilix.Core.Utilities.Interop.User32.SetWindowLong(hwnd, GWL_WNDPROC, this.m_oldProc);

                        return Mirilix.Core.Utilities.Interop.User32.CallWindowProc(this.m_oldProc, hwnd, msg, wParam, lParam);
                    }
                case WM_COMMAND:
                    {
                        // Notification code is the high word, e.g. wParam 0x00030065 gives hiWord
                        // 3, with control ID 0x65 in the low word.
                        hiWord = ((uint)(int)wParam >> 16) & 0xffff;
                        // lParam carries the sending control's handle; an unregistered handle, or
                        // zero for menu and accelerator commands, yields null from the Hashtable
                        // and the main window's own OnCommand runs instead.
                        BBControl control = (BBControl)this.bbControls[lParam];
                        if (null != control)
                            control.OnCommand(hiWord);
                        else
                            this.OnCommand(hiWord);
                        break;
                    }
                case WM_SIZE:
                    {
                        // A true result swallows WM_SIZE: the old procedure never sees it, the
                        // cached size is not updated and OnSizeAfter is skipped.
                        if (null != this.OnSizeBefore)
                            if (this.OnSizeBefore(this))
                                return 1;
                        break;
                    }
                case WM_GETMINMAXINFO:
                    {
                        if (null != this.OnGetMinMaxInfo)
                        {
                            MINMAXINFO info = new MINMAXINFO();
                            // Copies the structure out of the memory Windows passed in lParam,
                            // overwriting the default value created above.
                            info = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                            bool bHandled = this.OnGetMinMaxInfo(this, ref info);
                            // Writes the edited copy back in place; false means nothing at lParam
                            // is freed first, since that memory belongs to Windows.
                            Marshal.StructureToPtr(info, lParam, false);
                            // When not handled, the default procedure still runs and sees the
                            // values written back.
                            if (bHandled)
                                return 1;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Reached by every message not ended above, including WM_SIZE after OnSizeBefore
            // declined it.
            result = Mirilix.Core.Utilities.Interop.User32.CallWindowProc(this.m_oldProc, hwnd, msg, wParam, lParam);


            if (msg == WM_SIZE)
            {
                // WM_SIZE packs the new client width in the low word and height in the high word,
                // e.g. lParam 0x012C0190 gives width 0x190 = 400 and height 0x12C = 300.
                this.m_Width = (ushort)(int)lParam;//LOWORD(lParam);
                this.m_Height = (int)((uint)(int)lParam >> 16);  //HIWORD(lParam);

                // Runs after the default procedure so handlers see the updated size; a true result
                // replaces that procedure's return value with 1.
                if (null != this.OnSizeAfter && this.OnSizeAfter(this))
                    return 1;
            }



            return result;
        }
    }
}
