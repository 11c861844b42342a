/*
 * Button background modes, where None is 0 and the others follow in order.
 */
using System.Windows.Media.Effects;

namespace Mirilix.Windows.Utilities.UI.Support
{
	public enum ButtonBackgroundMode
	{
		None = 0,
		Selected,
		Active,
		AlternateSelected,
		AlternateActive
	}
}
