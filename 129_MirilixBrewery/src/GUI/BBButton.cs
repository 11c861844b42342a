/*
 * Wraps Win32 "BUTTON" child windows as push buttons, group boxes, radio buttons and check boxes,
 * and turns their BN_ notification codes into BBEvent callbacks. Each constructor creates the
 * window with CreateWindowEx, adding BS_NOTIFY to whatever style it was given. It then calls init,
 * which registers the handle through SetHwnd and applies the stock default GUI font. Checked and
 * Focus send BM_ messages straight to the handle. OnCommand receives notification codes and calls
 * whichever event field is set. Derived classes pick their style through the protected
 * constructor, and BBGroupBox registers its handle a second time with the flag set to true.
 */
using Mirilix.Core.Utilities.Interop;
using System;
using System.Runtime.InteropServices;

#pragma warning disable IDE1006 // Naming Styles

namespace Mirilix.Brewery.GUI
{
    class BBButton : BBControl
    {
        /*
         * BBButton class
         * Simple wrapper for a button.
         * Only basic properties and events are provided.
         *
         */

        // Button Styles
        protected const uint BS_PUSHBUTTON = 0x00000000u;
        protected const uint BS_DEFPUSHBUTTON = 0x00000001u;
        protected const uint BS_CHECKBOX = 0x00000002u;
        protected const uint BS_AUTOCHECKBOX = 0x00000003u;
        protected const uint BS_RADIOBUTTON = 0x00000004u;
        protected const uint BS_3STATE = 0x00000005u;
        protected const uint BS_AUTO3STATE = 0x00000006u;
        protected const uint BS_GROUPBOX = 0x00000007u;
        protected const uint BS_USERBUTTON = 0x00000008u;
        protected const uint BS_AUTORADIOBUTTON = 0x00000009u;
        protected const uint BS_OWNERDRAW = 0x0000000Bu;
        protected const uint BS_LEFTTEXT = 0x00000020u;
        protected const uint BS_TEXT = 0x00000000u;
        protected const uint BS_ICON = 0x00000040u;
        protected const uint BS_BITMAP = 0x00000080u;
        protected const uint BS_LEFT = 0x00000100u;
        protected const uint BS_RIGHT = 0x00000200u;
        protected const uint BS_CENTER = 0x00000300u;
        protected const uint BS_TOP = 0x00000400u;
        protected const uint BS_BOTTOM = 0x00000800u;
        protected const uint BS_VCENTER = 0x00000C00u;
        protected const uint BS_PUSHLIKE = 0x00001000u;
        protected const uint BS_MULTILINE = 0x00002000u;
        protected const uint BS_NOTIFY = 0x00004000u;
        protected const uint BS_FLAT = 0x00008000u;
        /// <summary>
        /// Has the same bit value (0x20) as BS_LEFTTEXT, so either name puts the text on the left
        /// of a check box or radio button.
        /// </summary>
        protected const uint BS_RIGHTBUTTON = BS_LEFTTEXT;

        // Extended window style used by group boxes and radio buttons
        protected const uint WS_EX_TRANSPARENT = 0x00000020u;

        // Window style starting a control group
        protected const uint WS_GROUP = 0x00020000u;

        // Button Notification events
        private const uint BN_CLICKED = 0x0;
        private const uint BN_PAINT = 0x1;
        private const uint BN_PUSHED = 0x02;
        private const uint BN_UNPUSHED = 0x3;
        private const uint BN_DISABLE = 0x4;
        private const uint BN_DBLCLK = 0x5;
        private const uint BN_SETFOCUS = 0x6;
        private const uint BN_KILLFOCUS = 0x7;

        // Messages
        private const uint BM_GETCHECK = 0x00F0u;
        private const uint BM_SETCHECK = 0x00F1u;
        private const uint BM_GETSTATE = 0x00F2u;
        private const uint BM_SETSTATE = 0x00F3u;
        private const uint BM_SETSTYLE = 0x00F4u;
        private const uint BM_CLICK = 0x00F5u;
        private const uint BM_GETIMAGE = 0x00F6u;
        private const uint BM_SETIMAGE = 0x00F7u;

        // Button States
        private const int BST_UNCHECKED = 0x0000;
        private const int BST_CHECKED = 0x0001;
        private const int BST_INDETERMINATE = 0x0002;
        private const int BST_PUSHED = 0x0004;
        private const int BST_FOCUS = 0x0008;

        /// <summary>
        /// Public delegate fields that stay null until a caller assigns them. OnCommand invokes
        /// each one with this button as the argument.
        /// </summary>
        public BBEvent OnClick;
        public BBEvent OnPaint;
        public BBEvent OnDisable;
        public BBEvent OnDblClk;
        public BBEvent OnPushed;
        public BBEvent OnUnPushed;
        public BBEvent OnSetFocus;
        public BBEvent OnKillFocus;

        // internal use, other controls derive
        protected BBButton(IntPtr pParentHwnd, int x, int y, int width, int height, string pValue, uint ExtStyle, uint pBStyleValue)
        {
            // Builds the window style from the fixed child flags, the caller's button style and
            // BS_NOTIFY. For example, BBCheckBox passes BS_AUTOCHECKBOX (0x3), which gives button
            // bits 0x4003. BS_NOTIFY is what makes Win32 send BN_DBLCLK, BN_SETFOCUS and
            // BN_KILLFOCUS, so leaving it out would silence those events.
            m_hwnd = Mirilix.Core.Utilities.Interop.User32.CreateWindowEx(ExtStyle, "BUTTON", pValue,
                                                                  WindowStyles.WS_VISIBLE |
                                                                  WindowStyles.WS_CHILD |
                                                                  WindowStyles.WS_TABSTOP |
                                                                  pBStyleValue | BS_NOTIFY,
                                                                  x, y,
                                                                  width, height,
                                                                  pParentHwnd, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // Must run after m_hwnd is assigned, because init hands m_hwnd to SetHwnd.
            init();
        }

        // Create a standard button
        public BBButton(IntPtr pParentHwnd, int x, int y, int width, int height, string pValue)
        {
            // A standard button gets no extended style and is created as BS_DEFPUSHBUTTON (0x1),
            // so it draws as the dialog's default push button.
            m_hwnd = Mirilix.Core.Utilities.Interop.User32.CreateWindowEx(0u, "BUTTON", pValue,
                                                                  WindowStyles.WS_VISIBLE |
                                                                  WindowStyles.WS_CHILD |
                                                                  WindowStyles.WS_TABSTOP |
                                                                  BS_DEFPUSHBUTTON | BS_NOTIFY,
                                                                  x, y,
                                                                  width, height,
                                                                  pParentHwnd, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            init();
        }

        protected void init()
        {
            this.SetHwnd(m_hwnd, false); // Not calling init as that would add sub classing
            Font = GDI32.GetStockObject((int)StockGDIObject.DEFAULT_GUI_FONT); // Set the standardfont
        }

        // Properties
        public bool Checked
        {
            // BM_GETCHECK returns BST_CHECKED (1) or BST_INDETERMINATE (2) as well as 0, and the
            // "> 0" test reports an indeterminate box as checked.
            get { return ((int)User32.SendMessage(m_hwnd, BM_GETCHECK, IntPtr.Zero, IntPtr.Zero) > 0); }
            // Only sends checked or unchecked; the setter cannot produce the indeterminate state.
            set { User32.SendMessage(m_hwnd, BM_SETCHECK, (value) ? new IntPtr(BST_CHECKED) : new IntPtr(BST_UNCHECKED), IntPtr.Zero); }
        }

        /// <summary>
        /// Private import of GetFocus. The Focus setter uses it to test whether this button
        /// currently holds keyboard focus.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetFocus")]
        private static extern IntPtr NativeGetFocus();

        public override bool Focus
        {
            // BM_GETSTATE returns a bitmask, and only the BST_FOCUS bit (0x8) is tested. For
            // example, a state of 0x000C (pushed and focused) gives 0x000C & 0x8 = 8, which reads
            // as true.
            get { return (((int)User32.SendMessage(m_hwnd, BM_GETSTATE, IntPtr.Zero, IntPtr.Zero) & (BST_FOCUS)) > 0); }
            set
            {
                // Passing true focuses the button. Passing false moves focus to the parent window,
                // but only if this button holds focus; otherwise focus is left wherever it is.
                if (value == true) // Set focus
                    SetFocus(m_hwnd);
                else if (NativeGetFocus() == m_hwnd)
                    SetFocus(User32.GetParent(m_hwnd));
            }
        }

        protected override bool OnCommand(uint pControlNotify)
        {
            // Only the eight BN_ codes declared above are matched. Any other code falls through
            // without raising an event.
            switch (pControlNotify)
            {
                case BN_CLICKED:
                    if (OnClick != null) OnClick(this);
                    break;

                case BN_PAINT:
                    if (OnPaint != null) OnPaint(this);
                    break;

                case BN_PUSHED:
                    if (OnPushed != null) OnPushed(this);
                    break;

                case BN_UNPUSHED:
                    if (OnUnPushed != null) OnUnPushed(this);
                    break;

                case BN_DISABLE:
                    if (OnDisable != null) OnDisable(this);
                    break;

                case BN_DBLCLK:
                    if (OnDblClk != null) OnDblClk(this);
                    break;

                case BN_SETFOCUS:
                    if (OnSetFocus != null) OnSetFocus(this);
                    break;

                case BN_KILLFOCUS:
                    if (OnKillFocus != null) OnKillFocus(this);
                    break;
            }

            // The method returns true for every code, recognized or not, and never hands the code
            // on to the base class.
            return true; // Don't process
        }
    }

    /// <summary>
    /// Group box created with WS_GROUP, which starts a control group for the controls that follow,
    /// and with a transparent extended style.
    /// </summary>
    class BBGroupBox : BBButton
    {
        public BBGroupBox(IntPtr pParentHwnd, int x, int y, int width, int height, string pValue)
            : base(pParentHwnd, x, y, width, height, pValue, WS_EX_TRANSPARENT, WS_GROUP | BS_GROUPBOX)
        {
            // Runs after the base constructor's init has already called SetHwnd with false. This
            // second call, with true, replaces that registration.
            SetHwnd(m_hwnd, true);
        }
    }

    /// <summary>
    /// Auto radio button: Win32 moves the check among auto radio buttons of the same group, and the
    /// group is bounded by controls carrying WS_GROUP, such as BBGroupBox.
    /// </summary>
    class BBRadioButton : BBButton
    {
        public BBRadioButton(IntPtr pParentHwnd, int x, int y, int width, int height, string pValue)
            : base(pParentHwnd, x, y, width, height, pValue, WS_EX_TRANSPARENT, BS_AUTORADIOBUTTON)
        {
        }
    }

    /// <summary>
    /// Auto check box that toggles its own check on each click. The current state is read through
    /// Checked.
    /// </summary>
    class BBCheckBox : BBButton
    {
        public BBCheckBox(IntPtr pParentHwnd, int x, int y, int width, int height, string pValue)
            : base(pParentHwnd, x, y, width, height, pValue, 0, BS_AUTOCHECKBOX)
        {
        }
    }

}
