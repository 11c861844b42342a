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
		Vertical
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
