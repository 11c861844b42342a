#region Using Directives
using System.Collections.Generic;

using DradeZa.Util;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Framework.View.Input;
using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Types.Core.Enums;
using DradeZa.Actions;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.Support.Annotations;
#endregion

//	This is the refactored version of the UIDocumentManager. 
//	It is no longer associated with a Control and no longer handles events.
//	No PDF objects should be cached in this interface, and access to any logic for creating archival data should be available at any time.
namespace Mirilix.Core.Framework.DocumentView
{
	using PDF = DradeZa;

	/// <summary>
	/// A view context with no control or event handling; PagePosition reads its page, scale,
	/// offset, rotation, zoom type and layout.
	/// </summary>
	public interface IDocumentContextCore
	{
		GlobalSceneContext ActiveScene3D { get; }
		
		/// <summary>
		/// This may be an embedded document, which CreateAction handles with a separate action
		/// type.
		/// </summary>
		PDF.Document Document { get; } //May be an EMBEDDED document - you should be aware of either setting			

		/// <summary>
		/// PagePosition reads this for the window size and treats null as unknown when saving.
		/// </summary>
		IDocumentCanvasCore DocumentCanvas { get; }

		float Scale { get; }

		BBPointF ScreenOffset { get; }

		int Rotation { get; }

		PDF.Page ActivePage { get; }

		ZoomFitEnu ScaleType { get; }

		PageLayoutEnum PageLayout { get; set; }

		int ActivePageIndex { get; }

		PDF.Annotations.Annotation ActiveAnnotation { get; set; }

		List<PDF.Annotations.Annotation> ActiveAnnotations { get; }

		float ActivePageWidth { get; }

		float ActivePageHeight { get; }

			//	Much of the functionality of the ArtBoxHelper would probably alter the document in some way (like re-render it) and would not be allowable in a command that implements IDocumentContextCore.
			//	Tool candidate? Do we even want this as part of the DocumentContext object?
		ArtBoxEditHelper ArtBoxHelper { get; }

		bool SetPage(int pPage, bool pRefresh);

		bool SetPage(int pPage, BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh);

		bool SetPage(PageView pPageView);

		/// <summary>
		/// Returns a saved view of the given page, which can be turned back into a token or link.
		/// </summary>
		PagePosition GetPagePosition(int pPageIndex);

		PagePosition GetPagePosition();

		BBPoint? GetCursorPosition();
		string Get3DPosition();

		void SetPixelOffset(BBPointF pOffset, bool pRefresh);

		void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh);

		void ZoomFit(ZoomFitEnu pZoomFit, bool pKeepOffset);

		void SelectAnnotations(List<PDF.Annotations.Annotation> pAnnotations);

		BBRectangleF GetAnnotationRectWithGroup(PDF.Annotations.Annotation ann);

		BBRectangleF GetAnnotationRect(PDF.Annotations.Annotation ann);

		BBPointF[] GetAnnotationDisplayPath(PDF.Annotations.AnnotationMarkup ann, float pInflateSize = 0);

		bool PageCenterPoint(BBPointF pPDFPoint, float pScale, bool pRefresh);

		void SetFocusedAnnotation(PDF.Annotations.Annotation pAnnotation, bool pMouse);

		void ClearFocusedAnnotation();

		float GetScaledHeight();

		float GetScaledWidth();

		float GetScaledHeight(PDF.Page pPage);

		float GetScaledWidth(PDF.Page pPage);

		float GetWidth(PDF.Page pPage);

		float GetHeight(PDF.Page pPage);

		bool TryFindPage(BBPointF pPoint, out PDF.Page pPage, out BBPointF pPDFPoint);

		/// <summary>
		/// Per-context data stored by key, cloned into a new context through
		/// IDocumentContextData.Clone.
		/// </summary>
		IDocumentContextData GetData(string pKey);

		void SetData(string pKey, IDocumentContextData pData);

		bool PrevPage();

		bool NextPage();

		ActionGoTo GenerateActionForCurrentView();

		void FirstPage();

		void LastPage();

		void ProcessMultiSelectAnnotation(PDF.Annotations.Annotation pAnnotation);

		List<PageView> GetFitPages(int pDisplayWidth, int pDisplayHeight);

		List<PageView> GetFitPages();

		void MoveRelative(float pX, float pY);

		void JumpToRectangle(PDF.Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh);

		void JumpToMarkup(PDF.Annotations.Annotation pAnnotation);

		void ZoomFitMarkup(PDF.Annotations.Annotation pAnnotation, bool pRefresh);

		void ZoomFit(ZoomFitEnu pZoomFit);

		void ZoomToRectangle(BBRectangleF pRectangle, bool pRefresh);

		void ZoomToRectangle(BBRectangle pRectangle);

		void ZoomToRectangle(BBRectangleF pRectangle);

		void ZoomToCenterScreen(float pFactor);

		void ZoomToPoint(BBPointF pPoint, float pFactor);
	}

	public interface IDocumentContextData
	{
		IDocumentContextData Clone(IDocumentContextCore newDocumentContext);
	}

	public interface IGridSnapper
	{
		BBPointF GetGridSnapPointPDF(IDocumentCanvasCore pDocumentCanvas, BBPointF pPt);
	}
}
