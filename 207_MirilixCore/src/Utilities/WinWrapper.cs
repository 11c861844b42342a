using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// WinWrapper is a wrapper around an existing HWND.  Its primary
	/// purpose is so we can provide an IWin32Window for an existing HWND
	/// quickly and easily.
	/// </summary>
	public class WinWrapper : IWin32Window, GUI.IWindow
	{
		/// <summary>
		/// The handle is stored as given. It is neither owned nor checked, and the window may be
		/// destroyed while this wrapper lives.
		/// </summary>
		nint hwnd;

		public WinWrapper(nint handle)
		{
			hwnd = handle;
		}

		public nint Handle
		{
			get { return hwnd; }
		}
	}
}
