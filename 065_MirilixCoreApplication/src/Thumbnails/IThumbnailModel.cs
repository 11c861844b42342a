/*
 * Contract for one page thumbnail. It holds its Page, index, size, location, page box and label,
 * along with loading, active and selected flags.
 */
using System.Drawing;
using DradeZa;

namespace Mirilix.Core.Application.Thumbnails
{
	public interface IThumbnailModel
	{
		DradeZa.Page Page { get; }
        int PageIndex { get; }
		float Width { get; }
		float Height { get; }
		PointF Location { get; set; }
        bool IsLoading { get; set; }
        bool IsActivePage { get; set; }
        bool IsSelected { get; set; }
        RectangleF PageBox { get; }
        string PageLabel { get; }

		void SetPage (DradeZa.Page pPage, int pBoxSize);
        void SetBoxSize (int pBoxSize);
		void SetPageRect ();
		/// <summary>
		/// Takes an integer scale and an optional renderer that defaults to null, and returns a
		/// bool.
		/// </summary>
		bool BuildCachedImage (int scale, DradeZa.Dependencies.IPageRenderer pRenderer = null);
		void RotatePageBy (float pRotationInRadians);
        void SetPageLabel(string pLabel);
	}
}
