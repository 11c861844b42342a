using Mirilix.Core.Graphics;

namespace Mirilix.Framework.View
{
	public partial class DocumentContext
	{

		#region Screen position

		/// <summary>
		/// Where the active page starts on the canvas, in screen pixels.
		/// </summary>
		public BBPointF ScreenOffset
		{
			get { return m_pointOffset; }
		}

		public void SetPixelOffset(BBPointF pOffset, bool pRefresh = false)
		{
			SetOffset(pOffset, pRefresh);
		}

		/// <summary>
		/// Moves the view by the given screen pixels, as the canvas pans.
		/// </summary>
		public void MoveRelative(float pX, float pY)
		{
			m_pDocumentCanvas.MoveRelative(pX, pY);
		}

		/// <summary>
		/// Zooms to the given scale about the middle of the canvas.
		/// </summary>
		public void ZoomToCenterScreen(float pScale)
		{
			m_pDocumentCanvas.ZoomToCenterScreen(pScale);
		}

		public void SetActivePageIndex(int pPageIndex)
		{
			SetPageIndex(pPageIndex);
		}

		/// <summary>
		/// The active page's width as shown: the page's height when the view is turned by 90 or 270.
		/// </summary>
		public float ActivePageWidth
		{
			get { return GetTrueWidth(ActivePage); }
		}

		public float ActivePageHeight
		{
			get { return GetTrueHeight(ActivePage); }
		}

		#endregion Screen position

		#region Annotation navigation

		public void NextAnnotation()
		{
			SelectNextAnnotation();
		}

		public void PreviousAnnotation()
		{
			SelectPreviousAnnotation();
		}

		#endregion Annotation navigation
	}
}
