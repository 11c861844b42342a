using System.Drawing;

namespace Mirilix.Framework.Dock
{
	#region Tab Orientation Enu

	/// <summary>
	/// A tab header's orientation
	/// </summary>
	public enum TabOrientation
	{
		/// <summary>
		/// Horizontal = 0 is the default orientation.
		/// </summary>
		Horizontal,
		Vertical,
		/// <summary>
		/// Tabs along the top of a dock, or along the bottom of a dock docked at the bottom.
		/// </summary>
		Top,
		Bottom,
		/// <summary>
		/// Tabs standing upright on the left or the right edge of a side panel (the viewer's headers).
		/// </summary>
		Left,
		Right
	}
	#endregion //Tab Orientation Enu

	//
	// IDockTabHeader Interface
	//
	#region IDockTabHeader

	/// <summary>
	/// Represents the view in which the IDockTab is displayed so that the IDockTab can alter the view
	/// </summary>
	public interface IDockTabHeader
	{
		/// <summary>
		/// Both properties are settable, so a dock tab can change its header's look after the
		/// header is built.
		/// </summary>
		Image Image
		{
			get;
			set;
		}
		
		TabOrientation Orientation
		{
			get;
			set;
		}
	}
	#endregion //IDockTabHeader
}
