/*
 * Thumbnail view contract exposing its size, page-label visibility and active page index.
 */
namespace Mirilix.Core.Application.Thumbnails
{
	public interface IThumbnailView
	{
        int Width {get;}
        int Height {get;}
        bool ShowPageLabels{ get; set; }
		int ActivePageIndex{ get; set; }
	}
}
