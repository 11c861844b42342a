namespace Mirilix.Windows.UI.WinForms.Controls.Utilities {
	/// <summary>
	/// Window message numbers (winuser.h) that the subclassed search box reads.
	/// </summary>
	public enum WindowMessages {
		WM_PAINT = 0x000F
	}
}
