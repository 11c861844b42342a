/*
 * Lists three placements for an image relative to text, used by BBSvgImageButton.ImagePosition.
 */
namespace Mirilix.Windows.UI.WPF.Controls
{
	public enum ImagePositionEnu
	{
		BeforeText,
		BeforeTextLessGap,
		AfterText
	}
}
