/*
 * Names the two kinds of label a page thumbnail can show.
 */
namespace Mirilix.Core.Application.Thumbnails
{
	public enum ThumbnailLabel
	{
		PageLabel = 0,
		PageScale = 1
	}
}
