/*
 * Button background variants, explicitly numbered 0 to 4, with None as the default zero.
 */
namespace Mirilix.Utilities.GUI.Support
{
	public enum ButtonBackgroundMode
	{
		None = 0,
		Selected = 1,
		Active = 2,
		AlternateSelected = 3,
		AlternateActive = 4
	}
}
