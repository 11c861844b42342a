using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.View.Input;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Framework.View
{
	using CorePageView = Mirilix.Core.Application.Rendering.PageView;
	using CorePagePosition = Mirilix.Core.Framework.DocumentView.PagePosition;
	using CoreZoomFitEnu = Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.ZoomFitEnu;
	using CorePageLayoutEnum = Mirilix.Types.Core.Enums.PageLayoutEnum;

	/// <summary>
	/// This context as the view context of the core framework: the page positions, page views and
	/// zoom types of that generation are converted to and from the ones this context keeps.
	/// </summary>
	public partial class DocumentContext : IDocumentContextCore
	{
		private Dictionary<string, IDocumentContextData> m_mapContextData = new Dictionary<string, IDocumentContextData>();

		private ArtBoxEditHelper m_pArtBoxHelper;

		GlobalSceneContext IDocumentContextCore.ActiveScene3D
		{
			get { return GlobalSceneContextFactory.GetWrapper(ActiveAnnotation3D?.Scene, PDFUtil.Report); }
		}

		IDocumentCanvasCore IDocumentContextCore.DocumentCanvas
		{
			get { return m_pDocumentCanvas; }
		}

		CoreZoomFitEnu IDocumentContextCore.ScaleType
		{
			get { return (CoreZoomFitEnu)m_enZoomType; }
		}

		CorePageLayoutEnum IDocumentContextCore.PageLayout
		{
			get { return (CorePageLayoutEnum)m_enPageLayout; }
			set { m_enPageLayout = (PageLayoutEnum)value; }
		}

		/// <summary>
		/// The art box editor of the active page, made on first use over the units manager's
		/// units and grid snapping.
		/// </summary>
		public ArtBoxEditHelper ArtBoxHelper
		{
			get {
				if (m_pArtBoxHelper == null) {
					m_pArtBoxHelper = new ArtBoxEditHelper(Redline.Core.UnitsManager, Redline.Core.UnitsManager);
				}
				return m_pArtBoxHelper;
			}
		}

		public bool SetPage(CorePageView pPageView)
		{
			BBRectangleF bounds = pPageView.BoundsInScreen;
			return SetPage(new PageView(pPageView.Page, new BBPointF(bounds.X, bounds.Y), bounds.Width, bounds.Height));
		}

		CorePagePosition IDocumentContextCore.GetPagePosition(int pPageIndex)
		{
			return new CorePagePosition(this, pPageIndex);
		}

		CorePagePosition IDocumentContextCore.GetPagePosition()
		{
			return new CorePagePosition(this);
		}

		/// <summary>
		/// Where the mouse stands on the canvas, in screen pixels of the canvas; null when it is
		/// outside the canvas.
		/// </summary>
		public BBPoint? GetCursorPosition()
		{
			if (m_pDocumentCanvas == null) {
				return null;
			}
			System.Drawing.Point point = m_pDocumentCanvas.PointToClient(Control.MousePosition);
			if (!m_pDocumentCanvas.ClientRectangle.Contains(point)) {
				return null;
			}
			return new BBPoint(point.X, point.Y);
		}

		/// <summary>
		/// The camera of the active 3D scene as text, or null when no 3D scene is active.
		/// </summary>
		public string Get3DPosition()
		{
			return ActiveAnnotation3D?.Scene?.RenderState.Get3DPosition();
		}

		public void SetScale(float pScale, CoreZoomFitEnu pZoomType, bool pRefresh)
		{
			SetScale(pScale, (ZoomFitEnu)pZoomType, pRefresh);
		}

		public void ZoomFit(CoreZoomFitEnu pZoomFit)
		{
			ZoomFit((ZoomFitEnu)pZoomFit);
		}

		public void ZoomFit(CoreZoomFitEnu pZoomFit, bool pKeepOffset)
		{
			m_pDocumentCanvas.ZoomFit((ZoomFitEnu)pZoomFit, this, pKeepOffset);
		}

		public BBPointF[] GetAnnotationDisplayPath(AnnotationMarkup ann, float pInflateSize)
		{
			if (ann.IsGroupedParent) {
				return ann.GetGroupBoundingPath(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX, pInflateSize);
			}
			return ann.GetBoundingPath(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX, pInflateSize);
		}

		/// <summary>
		/// The polygonal path of the markup itself, without its group.
		/// </summary>
		public BBPointF[] GetSingleAnnotationDisplayPath(AnnotationMarkup ann)
		{
			return ann.GetBoundingPath(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX);
		}

		public float GetScaledHeight(Page pPage)
		{
			return GetScaledTrueHeight(pPage);
		}

		public float GetScaledWidth(Page pPage)
		{
			return GetScaledTrueWidth(pPage);
		}

		public float GetWidth(Page pPage)
		{
			return GetTrueWidth(pPage);
		}

		public float GetHeight(Page pPage)
		{
			return GetTrueHeight(pPage);
		}

		IDocumentContextData IDocumentContextCore.GetData(string pKey)
		{
			IDocumentContextData pData;
			if (m_mapContextData.TryGetValue(pKey, out pData)) {
				return pData;
			}
			return null;
		}

		/// <summary>
		/// Passing null removes the key.
		/// </summary>
		void IDocumentContextCore.SetData(string pKey, IDocumentContextData pData)
		{
			if (pData == null) {
				m_mapContextData.Remove(pKey);
				return;
			}
			m_mapContextData[pKey] = pData;
		}

		/// <summary>
		/// The pages in view at the given display height, as the core framework's page views.
		/// </summary>
		List<CorePageView> IDocumentContextCore.GetFitPages(int pDisplayWidth, int pDisplayHeight)
		{
			return ToCorePageViews(GetFitPages(pDisplayHeight));
		}

		List<CorePageView> IDocumentContextCore.GetFitPages()
		{
			return ToCorePageViews(GetFitPages());
		}

		public void ZoomFitMarkup(Annotation pAnnotation, bool pRefresh)
		{
			m_pDocumentCanvas?.ZoomFitMarkup(pAnnotation, pRefresh);
		}

		public void ZoomToRectangle(BBRectangleF pScreenRectangle, bool pRefresh)
		{
			m_pDocumentCanvas?.ZoomToRectangle(pScreenRectangle, this, pRefresh);
		}

		public void ZoomToRectangle(BBRectangle pScreenRectangle)
		{
			ZoomToRectangle(new BBRectangleF(pScreenRectangle.X, pScreenRectangle.Y, pScreenRectangle.Width, pScreenRectangle.Height));
		}

		/// <summary>
		/// Moves this context to a position the core framework saved, as this context's own saved
		/// positions are applied.
		/// </summary>
		public void ApplyPagePosition(CorePagePosition pPagePosition, bool pFollowing)
		{
			new PagePosition(this, pPagePosition.ToString()).ApplyPosition(pFollowing);
		}

		private List<CorePageView> ToCorePageViews(List<PageView> pPageViews)
		{
			float scale = m_fScale * Redline.BaseScaleX;
			return pPageViews.Select(p => new CorePageView(p.Page, p.Offset, scale, m_iRotation, p.Page.Index == ActivePageIndex)).ToList();
		}

		/// <summary>
		/// The core framework's data of another context, each entry cloned for this one.
		/// </summary>
		private void CopyContextDataFrom(DocumentContext pSource)
		{
			foreach (var pair in pSource.m_mapContextData) {
				m_mapContextData[pair.Key] = pair.Value.Clone(this);
			}
		}
	}
}
