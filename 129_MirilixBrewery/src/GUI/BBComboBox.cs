/*
 * Wraps a ComboBoxEx32 drop-down list and dispatches its CBN_ notification codes to BBEvent
 * fields. Items are inserted with CBEM_INSERTITEM. The class keeps its own item count, which sets
 * the append position, and a last known selection. Both are reset by Clear and are not re-read
 * from the control, so they stay correct only while items are added through this class. Index asks
 * the control for its current selection and falls back to the cached value when none is reported.
 * The Text getter prefers the window text and otherwise reads the selected item's string; the
 * setter selects a matching item or sets the window text.
 */
using System;
using System.Text;


using Mirilix.Core.Utilities.Interop;


#pragma warning disable IDE1006 // Naming Styles

namespace Mirilix.Brewery.GUI
{
    class BBComboBox : BBControl
    {
        // Combo
        // Styles
        private const uint CBS_SIMPLE = 0x0001;
        /// <summary>
        /// This style is the one the standard constructor uses: a list with no editable field.
        /// </summary>
        private const uint CBS_DROPDOWN = 0x0002;
        private const uint CBS_DROPDOWNLIST = 0x0003;
        private const uint CBS_OWNERDRAWFIXED = 0x0010;
        private const uint CBS_OWNERDRAWVARIABLE = 0x0020;
        private const uint CBS_AUTOHSCROLL = 0x0040;
        private const uint CBS_OEMCONVERT = 0x0080;
        private const uint CBS_SORT = 0x0100;
        private const uint CBS_HASSTRINGS = 0x0200;
        private const uint CBS_NOINTEGRALHEIGHT = 0x0400;
        private const uint CBS_DISABLENOSCROLL = 0x0800;
        private const uint CBS_UPPERCASE = 0x2000;
        private const uint CBS_LOWERCASE = 0x4000;

        // Messages
        private const int CB_GETEDITSEL = 0x0140;
        private const int CB_LIMITTEXT = 0x0141;
        private const int CB_SETEDITSEL = 0x0142;
        private const int CB_ADDSTRING = 0x0143;
        private const int CB_DELETESTRING = 0x0144;
        private const int CB_DIR = 0x0145;
        private const int CB_GETCOUNT = 0x0146;
        private const int CB_GETCURSEL = 0x0147;
        private const int CB_GETLBTEXT = 0x0148;
        private const int CB_GETLBTEXTLEN = 0x0149;
        private const int CB_INSERTSTRING = 0x014A;
        private const int CB_RESETCONTENT = 0x014B;
        private const int CB_FINDSTRING = 0x014C;
        private const int CB_SELECTSTRING = 0x014D;
        private const int CB_SETCURSEL = 0x014E;
        private const int CB_SHOWDROPDOWN = 0x014F;
        private const int CB_GETITEMDATA = 0x0150;
        private const int CB_SETITEMDATA = 0x0151;
        private const int CB_GETDROPPEDCONTROLRECT = 0x0152;
        private const int CB_SETITEMHEIGHT = 0x0153;
        private const int CB_GETITEMHEIGHT = 0x0154;
        private const int CB_SETEXTENDEDUI = 0x0155;
        private const int CB_GETEXTENDEDUI = 0x0156;
        private const int CB_GETDROPPEDSTATE = 0x0157;
        private const int CB_FINDSTRINGEXACT = 0x0158;
        private const int CB_SETLOCALE = 0x0159;
        private const int CB_GETLOCALE = 0x015A;
        private const int CB_GETTOPINDEX = 0x015b;
        private const int CB_SETTOPINDEX = 0x015c;
        private const int CB_GETHORIZONTALEXTENT = 0x015d;
        private const int CB_SETHORIZONTALEXTENT = 0x015e;
        private const int CB_GETDROPPEDWIDTH = 0x015f;
        private const int CB_SETDROPPEDWIDTH = 0x0160;
        private const int CB_INITSTORAGE = 0x0161;
        private const int CB_MSGMAX = 0x0162;

        // ComboBox Ex Messages
        private const uint CBEM_INSERTITEMA = 0x0400 + 1;
        private const uint CBEM_SETIMAGELIST = 0x0400 + 2;
        private const uint CBEM_GETIMAGELIST = 0x0400 + 3;
        private const uint CBEM_GETITEMA = 0x0400 + 4;
        private const uint CBEM_SETITEMA = 0x0400 + 5;
        /// <summary>
        /// Has the same value as CB_DELETESTRING (0x144); the int constant converts to uint at
        /// compile time.
        /// </summary>
        private const uint CBEM_DELETEITEM = CB_DELETESTRING;
        private const uint CBEM_GETCOMBOCONTROL = 0x0400 + 6;
        private const uint CBEM_GETEDITCONTROL = 0x0400 + 7;

        private const uint CBEM_SETEXSTYLE = (0x0400 + 8);  // use SETEXTENDEDSTYLE instead
        private const uint CBEM_SETEXTENDEDSTYLE = (0x0400 + 14);  // lparam == new style, wParam (optional) == mask
        /// <summary>
        /// C# constants may refer to constants declared later, so this takes
        /// CBEM_GETEXTENDEDSTYLE's value, 0x0400 + 9.
        /// </summary>
        private const uint CBEM_GETEXSTYLE = (CBEM_GETEXTENDEDSTYLE);
        private const uint CBEM_GETEXTENDEDSTYLE = (0x0400 + 9);

        private const uint CBEM_SETUNICODEFORMAT = 0x2000 + 5;
        private const uint CBEM_GETUNICODEFORMAT = 0x2000 + 5;

        private const uint CBEM_HASEDITCHANGED = 0x0400 + 10;

        private const uint CBEM_INSERTITEM = 0x0400 + 11;
        private const uint CBEM_SETITEM = 0x0400 + 12;
        private const uint CBEM_GETITEM = 0x0400 + 13;

        // Notifications
        private const int CBN_ERRSPACE = (-1);
        private const int CBN_SELCHANGE = 1;
        private const int CBN_DBLCLK = 2;
        private const int CBN_SETFOCUS = 3;
        private const int CBN_KILLFOCUS = 4;
        private const int CBN_EDITCHANGE = 5;
        private const int CBN_EDITUPDATE = 6;
        private const int CBN_DROPDOWN = 7;
        private const int CBN_CLOSEUP = 8;
        private const int CBN_SELENDOK = 9;
        private const int CBN_SELENDCANCEL = 10;

        // Values for the COMBOBOXEXITEM mask

        private const uint CBEIF_TEXT = 0x00000001;
        /// <summary>
        /// Mask bits for COMBOBOXEXITEM. AddItem combines text, image, selected image and indent so
        /// that each of those fields in the struct is applied.
        /// </summary>
        private const uint CBEIF_IMAGE = 0x00000002;
        private const uint CBEIF_SELECTEDIMAGE = 0x00000004;
        private const uint CBEIF_OVERLAY = 0x00000008;
        private const uint CBEIF_INDENT = 0x00000010;
        private const uint CBEIF_LPARAM = 0x00000020;
        private const uint CBEIF_DI_SETITEM = 0x10000000;


        /// <summary>
        /// Event fields that stay null until assigned. OnCommand calls each one with this combo box
        /// as the argument.
        /// </summary>
        public BBEvent OnSelectChange;
        public BBEvent OnDblClk;
        public BBEvent OnSetFocus;
        public BBEvent OnKillFocus;
        public BBEvent OnEditChange;
        public BBEvent OnEditUpdate;
        public BBEvent OnDropDown;
        public BBEvent OnCloseUp;
        public BBEvent OnSelectOK;
        public BBEvent OnSelectCancel;

        /// <summary>
        /// Number of items inserted through AddItem since construction or the last successful
        /// Clear. AddItem(string) uses it as the insert position.
        /// </summary>
        private int m_ItemCount;
        /// <summary>
        /// Last selection index seen from or set on the control; -1 means none has been seen.
        /// </summary>
        private int m_SelItem;

        /// <summary>
        /// Attaches through the base constructor using a control ID. The count starts at 0 even if
        /// the control already holds items, so the first AddItem(string) inserts at index 0, ahead
        /// of them.
        /// </summary>
        public BBComboBox(
            IntPtr pParentHwnd, uint pControlID)
            : base(pParentHwnd, pControlID)
        {
            OnSelectChange = null;
            OnDblClk = null;
            OnSetFocus = null;
            OnKillFocus = null;
            OnEditChange = null;
            OnEditUpdate = null;
            OnDropDown = null;
            OnCloseUp = null;
            OnSelectOK = null;
            OnSelectCancel = null;
            m_SelItem = -1;
            m_ItemCount = 0;
        }

        //----------------------//
        // Standard Constructor //
        //----------------------//
        public BBComboBox(
            IntPtr pParentHwnd,
            int x, int y, int width, int height)
        {
            // All event fields are cleared first; the caches are reset after the window exists.
            OnSelectChange = null;
            OnDblClk = null;
            OnSetFocus = null;
            OnKillFocus = null;
            OnEditChange = null;
            OnEditUpdate = null;
            OnDropDown = null;
            OnCloseUp = null;
            OnSelectOK = null;
            OnSelectCancel = null;
            //
            // Create the combo box window
            m_hwnd =
				Mirilix.Core.Utilities.Interop.User32.CreateWindowEx(0u,
                "ComboBoxEx32", null,
                WindowStyles.WS_VISIBLE | WindowStyles.WS_CHILD | CBS_DROPDOWNLIST | WindowStyles.WS_VSCROLL | WindowStyles.WS_TABSTOP,
                x, y,
                width, height,
                pParentHwnd, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            m_SelItem = -1;
            m_ItemCount = 0;
            // Registers the new handle with the base class once m_hwnd is set, with the same false
            // flag the button wrapper uses.
            SetHwnd(m_hwnd, false);
        }

        // Functions that do stuff
        // Clear Removes all the menu items
        public bool Clear()
        {
            // Send a Clear Message
            if ((int)User32.SendMessage(m_hwnd, CB_RESETCONTENT, IntPtr.Zero, IntPtr.Zero) == (-1))
                return false;

            // The caches are reset only when the reset message does not report -1, so a failed
            // reset leaves the count and selection as they were.
            m_SelItem = -1;
            m_ItemCount = 0;
            return true;
        }

        public bool AddItem(string pValue)
        {
            // Appends by inserting at the current count. For example, after three successful adds
            // the next item goes to index 3.
            return AddItem(m_ItemCount, pValue);
        }

        public bool AddItem(int pIndex, string pValue)
        {
            // cchTextMax is taken from pValue.Length, so a null pValue throws before any message
            // is sent. Image, selected image and indent are all set to 0.
            var item = new User32.COMBOBOXEXITEM
            {
                mask = CBEIF_TEXT | CBEIF_IMAGE | CBEIF_SELECTEDIMAGE | CBEIF_INDENT,
                iItem = new IntPtr(pIndex),
                pszText = pValue,
                cchTextMax = pValue.Length,
                iImage = 0,
                iSelectedImage = 0,
                iIndent = 0
            };

            // Insert the item
            if ((int)User32.SendMessage(m_hwnd, CBEM_INSERTITEM, IntPtr.Zero, ref item) == -1)
                return false;

            // The first item added is selected automatically through the Index setter, so the
            // closed list is not left blank. The test runs before the count is incremented.
            if (m_ItemCount == 0)
                Index = 0;

            // The count grows only when the insert did not return -1, which keeps the next append
            // position in step with the control.
            m_ItemCount += 1;
            return true;
        }

        // Properties
        public int Index
        {
            get
            {
                // CB_GETCURSEL returns -1 when nothing is selected, and the cache is then left
                // alone. For example, after selecting item 2 and losing the selection, the getter
                // still returns 2.
                int r = (int)User32.SendMessage(m_hwnd, CB_GETCURSEL, IntPtr.Zero, IntPtr.Zero);
                if (r != -1) m_SelItem = r;


                return m_SelItem;
            }
            set
            {
                // CB_SETCURSEL returns the new index or -1. Setting 10 on a three-item list
                // returns -1 and leaves the cache as it was. Setting -1, which clears the
                // selection in Win32, also returns -1, so the cache keeps the old index.
                int r = (int)User32.SendMessage(m_hwnd, CB_SETCURSEL, new IntPtr(value), IntPtr.Zero);
                if (r > -1) m_SelItem = r;
            }
        }

        // Return the selected text
        public override string Text
        {
            get
            {
                string _s = base.Text;

                // Non-empty window text from the base class wins; only null or empty text falls
                // through to reading the selected item.
                if (_s != null && _s.Length > 0)
                {
                    return _s;
                }

                else
                {
                    // The buffer is sized from CB_GETLBTEXTLEN before the item is read.
                    int idx = Index;
                    // CB_GETLBTEXTLEN gives the length without the terminator, or -1 for an
                    // invalid index. For a length of 5, the capacity is 6. When nothing is
                    // selected, idx is -1, the capacity is 1, CB_GETLBTEXT returns -1 and the
                    // getter ends with "".
                    int len = (int)User32.SendMessage(m_hwnd, CB_GETLBTEXTLEN, new IntPtr(idx), IntPtr.Zero);
                    StringBuilder pValue = new StringBuilder(Math.Max(len, 0) + 1);
                    int r = (int)User32.SendMessage(m_hwnd, CB_GETLBTEXT, new IntPtr(idx), pValue);
                    if (r > -1) return pValue.ToString();
                }

                return ""; // Could not get the messag
            }
            set
            {
                // wParam -1 makes CB_FINDSTRINGEXACT search the whole list from the start, and the
                // match ignores case. A match becomes the selection; otherwise the value is
                // written as the window text through the base class.
                int r = (int)User32.SendMessage(m_hwnd, CB_FINDSTRINGEXACT, new IntPtr(-1), value);
                if (r > -1)
                {
                    Index = r;
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        protected override bool OnCommand(uint pControlNotify)
        {
            // Each recognized code raises its event and returns true. Unrecognized codes go to the
            // base class, and its return value becomes the result.
            switch (pControlNotify)
            {
                case CBN_SELCHANGE:
                    if (OnSelectChange != null) OnSelectChange(this);
                    break;

                case CBN_DBLCLK:
                    if (OnDblClk != null) OnDblClk(this);
                    break;

                case CBN_SETFOCUS:
                    if (OnSetFocus != null) OnSetFocus(this);
                    break;

                case CBN_KILLFOCUS:
                    if (OnKillFocus != null) OnKillFocus(this);
                    break;

                case CBN_EDITCHANGE:
                    if (OnEditChange != null) OnEditChange(this);
                    break;

                case CBN_EDITUPDATE:
                    if (OnEditUpdate != null) OnEditUpdate(this);
                    break;

                case CBN_DROPDOWN:
                    if (OnDropDown != null) OnDropDown(this);
                    break;

                case CBN_CLOSEUP:
                    if (OnCloseUp != null) OnCloseUp(this);
                    break;

                case CBN_SELENDOK:
                    if (OnSelectOK != null) OnSelectOK(this);
                    break;

                case CBN_SELENDCANCEL:
                    if (OnSelectCancel != null) OnSelectCancel(this);
                    break;

                default:
                    return base.OnCommand(pControlNotify);
            }

            return true; // Don't process
        }

    }
}
