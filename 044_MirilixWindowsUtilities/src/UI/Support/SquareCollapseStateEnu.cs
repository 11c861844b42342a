using System.Windows.Media.Effects;

namespace Mirilix.Windows.Utilities.UI.Support
{
	/// <summary>
	/// Summary description for SquareCollapseStateEnu.
	/// </summary>
	public enum SquareCollapseStateEnu
	{
		/// <summary>
		/// Opened is zero, so a default-initialized value is opened.
		/// </summary>
		Opened = 0,
		Closed
	}
}
