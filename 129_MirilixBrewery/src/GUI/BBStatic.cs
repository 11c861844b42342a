/*
 * Creates a native STATIC child window with the given text, position and size, hands its handle to
 * the BBControl base and gives it the stock default GUI font. OnCommand turns four notification
 * codes into optional callbacks and passes any other code to the base implementation.
 */
using System;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Brewery.GUI
{
	internal class BBStatic: BBControl
	{
		/// <summary>
		/// x and y are in the parent window's client coordinates, as for any child window; if
		/// CreateWindowEx fails, it returns a zero handle, which is stored and passed on unchanged.
		/// </summary>
		public BBStatic( IntPtr pParentHwnd, Int32 x, Int32 y, Int32 width, Int32 height, String pValue )
			:base()
		{
			//
			// set the value
			//
			// Note: extended windows style is zero in this constructor 
			m_hwnd = User32.CreateWindowEx(0,"STATIC",pValue,0x50000000u /* WS_VISIBLE | WS_CHILD */,
				x,y,width,height,pParentHwnd,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero);

			SetHwnd(m_hwnd, false);

			// set the font (DEFAULT_GUI_FONT)
			Font = GDI32.GetStockObject(17);
		}

		/*
		 * Static control style constants
		 */
		private const UInt32 SS_LEFT			= 0x00000000;
		/// <summary>
		/// In these styles the low five bits (SS_TYPEMASK 0x1F) select one control type, while the
		/// values from SS_NOPREFIX up are independent flags; SS_WORDELLIPSIS 0xC000 is
		/// SS_ENDELLIPSIS 0x4000 plus SS_PATHELLIPSIS 0x8000, so all three fall under
		/// SS_ELLIPSISMASK.
		/// </summary>
		private const UInt32 SS_CENTER		= 0x00000001;
		private const UInt32 SS_RIGHT		= 0x00000002;
		private const UInt32 SS_ICON			= 0x00000003;
		private const UInt32 SS_BLACKRECT	= 0x00000004;
		private const UInt32 SS_GRAYRECT		= 0x00000005;
		private const UInt32 SS_WHITERECT	= 0x00000006;
		private const UInt32 SS_BLACKFRAME	= 0x00000007;
		private const UInt32 SS_GRAYFRAME	= 0x00000008;
		private const UInt32 SS_WHITEFRAME	= 0x00000009;
		private const UInt32 SS_USERITEM		= 0x0000000A;
		private const UInt32 SS_SIMPLE		= 0x0000000B;
		private const UInt32 SS_LEFTNOWORDWRAP	= 0x0000000C;
		private const UInt32 SS_OWNERDRAW      = 0x0000000D;
		private const UInt32 SS_BITMAP         = 0x0000000E;
		private const UInt32 SS_ENHMETAFILE    = 0x0000000F;
		private const UInt32 SS_ETCHEDHORZ     = 0x00000010;
		private const UInt32 SS_ETCHEDVERT     = 0x00000011;
		private const UInt32 SS_ETCHEDFRAME    = 0x00000012;
		private const UInt32 SS_TYPEMASK		= 0x0000001F;

		private const UInt32 SS_NOPREFIX		= 0x00000080; /* Don't do "&" character translation */
		private const UInt32 SS_NOTIFY         = 0x00000100;
		private const UInt32 SS_CENTERIMAGE    = 0x00000200;
		private const UInt32 SS_RIGHTJUST      = 0x00000400;
		private const UInt32 SS_REALSIZEIMAGE  = 0x00000800;
		private const UInt32 SS_SUNKEN         = 0x00001000;
		private const UInt32 SS_ENDELLIPSIS    = 0x00004000;
		private const UInt32 SS_PATHELLIPSIS   = 0x00008000;
		private const UInt32 SS_WORDELLIPSIS   = 0x0000C000;
		private const UInt32 SS_ELLIPSISMASK   = 0x0000C000;

		/*
		 * Static control notification codes
		 */
		private const UInt32 STN_CLICKED        = 0;
		private const UInt32 STN_DBLCLK         = 1;
		private const UInt32 STN_ENABLE			= 2;
		private const UInt32 STN_DISABLE		= 3;

		/// <summary>
		/// Public delegate fields that stay null until assigned; each is called with this control,
		/// and a plain assignment replaces any earlier handler.
		/// </summary>
		public BBControl.BBEvent OnClick = null;
		public BBControl.BBEvent OnDblClk = null;
		public BBControl.BBEvent OnEnable = null;
		public BBControl.BBEvent OnDisable = null;

		// Event handler routine called when the Control is notified of a Window message.
		// Return true if the message is handled by the control, or false to use the 
		// default message processing.
		protected override Boolean OnCommand( UInt32 pControlNotify )
		{
			// The four codes handled here return true; any other code returns whatever the base
			// gives.
			switch( pControlNotify )
			{
                case STN_CLICKED:
                    if (OnClick != null) OnClick(this);
                    break;
                case STN_DBLCLK:
					if ( OnDblClk != null ) OnDblClk(this);
					break;
				case STN_ENABLE:
					if ( OnEnable != null ) OnEnable(this);
					break;
				case STN_DISABLE:
					if ( OnDisable != null ) OnDisable(this);
					break;
				default:
					return base.OnCommand(pControlNotify);
			}
			return true;
		}
	}
}
