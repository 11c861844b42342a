/*
 * Lists color sources, numbered from None as 0 in declaration order.
 */
namespace Mirilix.Revu.Model.Core.Enums
{
	public enum ColorSourceEnum
	{
		None,
		Line,
		Fill,
		Text,
		Opacity,
		FontColor,
		Disabled,
		DocumentColors,
		Flyout,
		Font,
		MarkupLineColor,
		Palette,
		Default
	}
}
