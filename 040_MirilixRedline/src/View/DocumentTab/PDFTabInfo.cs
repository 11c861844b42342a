/*
 * Holds the view state of one PDF tab: the current page, zoom scale and fit mode, the drawing
 * offset of the current page, rotation, page layout and the list of selected annotations. The
 * selection methods keep annotation groups together by swapping a selected group child for its
 * parent and adding the parent's children, then push the resulting list to the annotation panel.
 * Page navigation clamps the index, moves the offset to suit the layout and can then re-apply the
 * fit mode or scroll a PDF point into view. GetFitPages works out which pages are drawn and where
 * for each layout, and can move the current page when the offset has scrolled past it. Setting the
 * page number on the tab that is active sends hide and show notifications around the change and
 * clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using DradeZa;

using DradeZa.Actions;
using DradeZa.Annotations;

using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.DocumentTab
{
	/// <summary>
	/// Class to record information about the tabs in redline application
	/// </summary>
	class PDFTabInfo
	{
		Document mDocument;
		PDFDocumentTab mDocumentTab;
		/// <summary>
		/// Selected annotations; index 0 is the primary one returned by ActiveAnnotation, and a
		/// group parent is placed before its children.
		/// </summary>
		List<Annotation> mActiveAnnotations;
		/// <summary>
		/// -1 means no page has been chosen yet; the CurrentPageNumber getter turns it into 0 on
		/// first read.
		/// </summary>
		int mCurrentPageNumber;
		float mScale;
		ZoomFitEnu mZoomType;
		/// <summary>
		/// Drawing position of the current page's top-left corner in view pixels; GetFitPages
		/// places every other visible page relative to it.
		/// </summary>
		PointF mOffset;
		/// <summary>
		/// Degrees; SetRotation keeps it in the range 0 to 359.
		/// </summary>
		int mRotation;
		PageLayoutEnum mPageLayout;

		Redline mRedline;

		/// <summary>
		/// Picks the page layout from the "Document"/"PageLayout" preference. The two column
		/// preferences map to the TwoPage layouts, and Default or any unknown value uses the file's
		/// catalog layout, then pDefaultPageLayout if the file declares none.
		/// </summary>
		public PDFTabInfo(Redline pRedline, PDFDocumentTab pPDFDocumentTab, Document pDocument, PageLayoutEnum pDefaultPageLayout)
		{
			mRedline = pRedline;
			mDocumentTab = pPDFDocumentTab;
			mDocument = pDocument;

			mActiveAnnotations = new List<Annotation>();
			mCurrentPageNumber = -1;
			mScale = 1.0f;
			mOffset = new PointF(0, 0);
			mRotation = 0;
			// Custom zoom means SetPage with refresh does not call ZoomFit until a fit mode is
			// chosen.
			mZoomType = ZoomFitEnu.Custom;

			int pageLayout = mRedline.PreferencesDictionary.GetInt("Document", "PageLayout", (int)PreferenceEnum.Document_PageLayout_Default);
			switch (pageLayout)
			{
				case (int)PreferenceEnum.Document_PageLayout_SinglePage:
					mPageLayout = PageLayoutEnum.SinglePage;
					break;
				case (int)PreferenceEnum.Document_PageLayout_OneColumn:
					mPageLayout = PageLayoutEnum.OneColumn;
					break;
				case (int)PreferenceEnum.Document_PageLayout_TwoColumnLeft:
					mPageLayout = PageLayoutEnum.TwoPageLeft;
					break;
				case (int)PreferenceEnum.Document_PageLayout_TwoColumnRight:
					mPageLayout = PageLayoutEnum.TwoPageRight;
					break;
				// Placing default on the same branch as Default sends unknown preference values to
				// the file layout as well.
				default:
				case (int)PreferenceEnum.Document_PageLayout_Default:
					//use the file layout if not specified
					mPageLayout = pDocument.DocCatalog.PageLayout;
					if (mPageLayout == PageLayoutEnum.NoLayout)
					{
						mPageLayout = pDefaultPageLayout;
					}
					break;
			}
		}

		/// <summary>
		/// constructor for clone
		/// </summary>
		PDFTabInfo(PDFTabInfo pDocumentTabInfo, PDFDocumentTab pDocumentTab)
		{
			mActiveAnnotations = new List<Annotation>();
			mRedline = pDocumentTabInfo.mRedline;
			mDocumentTab = pDocumentTab;
			mDocument = pDocumentTabInfo.mDocument;
			mCurrentPageNumber = pDocumentTabInfo.CurrentPageNumber;
			mScale = pDocumentTabInfo.mScale;
			mZoomType = pDocumentTabInfo.mZoomType;
			mOffset = pDocumentTabInfo.mOffset;
			mRotation = pDocumentTabInfo.mRotation;
			mPageLayout = pDocumentTabInfo.mPageLayout;
		}

		/// <summary>
		/// Copies view settings from another instance but keeps this instance's document, tab and
		/// selection. The page number is assigned last and through the setter, so the hide/show
		/// notifications and the selection clear run after scale, offset, rotation and layout are
		/// already in place.
		/// </summary>
		internal void SetInfo(PDFTabInfo pDocumentTabInfo)
		{
			mScale = pDocumentTabInfo.mScale;
			mZoomType = pDocumentTabInfo.mZoomType;
			mOffset = pDocumentTabInfo.mOffset;
			mRotation = pDocumentTabInfo.mRotation;
			mPageLayout = pDocumentTabInfo.mPageLayout;
			CurrentPageNumber = pDocumentTabInfo.CurrentPageNumber;
		}

		/// <summary>
		/// Returns the live list; changes made through it skip Activate/DeActivate and the panel
		/// update.
		/// </summary>
		public List<Annotation> ActiveAnnotations
		{
			get
			{
				return mActiveAnnotations;
			}
		}

		public Annotation ActiveAnnotation
		{
			get
			{
				if (mActiveAnnotations.Count > 0)
				{
					return mActiveAnnotations[0];
				}
				return null;
			}
			// Choosing an annotation that is already selected only reorders: a group child is
			// ignored, anything else moves to the front. Any other value replaces the selection,
			// and a child with no children of its own is swapped for its group parent. Example:
			// selecting child C of parent P whose children are [C, D] gives [P, C, D], with only P
			// activated.
			set
			{
				int preCount = mActiveAnnotations.Count;

				if (preCount > 0)
				{
					Annotation activeAnnotation = mActiveAnnotations[0];

					if(value != null && mActiveAnnotations.Contains(value)){
						//this could happen when we create a new title comment
						//which by default a caret, square and text are selected for that state because of the caret.
						//but we just need the caret to be selected.
						if (value is AnnotationMarkup && (value as AnnotationMarkup).GroupParent != null)
						{
							return;
						}


						// Moving the value to index 0 makes it the primary annotation without
						// changing the rest of the selection.
						mActiveAnnotations.Remove(value);
						mActiveAnnotations.Insert(0, value);
						mActiveAnnotations[0].Activate();
						if (mActiveAnnotations.Count > 1)
						{
							// After the move, index 1 holds the previous primary when the value
							// came from further down the list, so both get Activate again.
							mActiveAnnotations[1].Activate();
						}
						return;
					}

					// Grouped children are skipped because only their parent was activated when
					// the group was selected.
					foreach (Annotation a in mActiveAnnotations)
					{
						AnnotationMarkup am = a as AnnotationMarkup;
						if (am == null || !am.IsGroupedChild)
						{
							a.DeActivate();
						}
					}

					mActiveAnnotations.Clear();
				}

				if (value != null)
				{
					AnnotationMarkup[] annotations = value.GroupChildren;
					//this could happen if the annotation selected is a child of a group
					if (annotations.Length == 0 && value is AnnotationMarkup)
					{
						Annotation parent = (value as AnnotationMarkup).GroupParent;
						if (parent != null)
						{
							value = parent;
							annotations = value.GroupChildren;
						}
					}

					// Only the parent gets Activate; its children enter the list without their own
					// activation.
					if (annotations.Length > 0)
					{
						mActiveAnnotations.Add(value);
						value.Activate();
						mActiveAnnotations.AddRange(annotations);
					}
					else
					{
						mActiveAnnotations.Add(value);
						value.Activate();
					}


				}

				if (preCount == 0 && mActiveAnnotations.Count == 0)
				{
					//no need to send another annotation changed
					//the AnnotationsRemoved will have already done it.
					return;
				}

				// The panel is told on every change except the case where the selection was empty
				// before and after.
				mRedline.MForceUpdateAnnotationPanel(mActiveAnnotations);

			}
		}

		/// <summary>
		/// Replaces the whole selection with pAnnotations plus any parents and group children they
		/// imply; null or empty clears through the ActiveAnnotation setter. The given annotations
		/// stay first and in their order, and added parents and children go after them. Example:
		/// [C] with C a child of P whose children are [C, D] gives [C, P, D], so C stays primary.
		/// </summary>
		public void SelectAnnotations(List<Annotation> pAnnotations)
		{
			if (pAnnotations == null || pAnnotations.Count == 0)
			{
				ActiveAnnotation = null;
				return;
			}

			foreach (Annotation a in mActiveAnnotations)
			{
				AnnotationMarkup am = a as AnnotationMarkup;
				if (am == null || !am.IsGroupedChild)
				{
					a.DeActivate();
				}
			}

			mActiveAnnotations.Clear();

			// Only the added parents and children are checked with Contains; duplicates already in
			// pAnnotations are copied as they are.
			List<Annotation> outAnnotations = new List<Annotation>(pAnnotations);

			foreach (Annotation annotation in pAnnotations)
			{
				AnnotationMarkup[] annotations = annotation.GroupChildren;
				if (annotations.Length == 0 && annotation is AnnotationMarkup)
				{
					Annotation parent = (annotation as AnnotationMarkup).GroupParent;
					if (parent != null)
					{
						annotations = parent.GroupChildren;
						if (!outAnnotations.Contains(parent))
						{
							outAnnotations.Add(parent);
						}
					}
				}

				foreach (Annotation a in annotations)
				{
					if (!outAnnotations.Contains(a))
					{
						outAnnotations.Add(a);
					}
				}
			}

			foreach(Annotation annotation in outAnnotations)
			{
				mActiveAnnotations.Add(annotation);
				AnnotationMarkup am = annotation as AnnotationMarkup;
				// Grouped children stay inactive here, matching how the ActiveAnnotation setter
				// treats them.
				if (am == null || !am.IsGroupedChild)
				{
					annotation.Activate();
				}
			}			

			mRedline.MForceUpdateAnnotationPanel(mActiveAnnotations);
		}

		/// <summary>
		/// Toggles one annotation in a multi-selection, working on the whole group when a child is
		/// picked. Removing deactivates the parent and its children, and if the removed one was
		/// primary, the new first entry is activated. Adding appends the annotation and its
		/// children and activates every one. A null argument returns without a panel update.
		/// </summary>
		public void ProcessMultiSelectAnnotation(Annotation pAnnotation)
		{
			if (pAnnotation == null)
			{
				return;
			}

			AnnotationMarkup[] annotations = pAnnotation.GroupChildren;
			//this could happen if the annotation selected is a child of a group
			if (annotations.Length == 0 && pAnnotation is AnnotationMarkup)
			{
				Annotation parent = (pAnnotation as AnnotationMarkup).GroupParent;
				if (parent != null)
				{
					pAnnotation = parent;
					annotations = pAnnotation.GroupChildren;
				}
			}

			if (mActiveAnnotations.Contains(pAnnotation))
			{
				// Recorded before removal, because after Remove the index no longer shows whether
				// it was the primary one.
				bool active = mActiveAnnotations.IndexOf(pAnnotation) == 0;
				pAnnotation.DeActivate();
				mActiveAnnotations.Remove(pAnnotation);

				if (annotations.Length > 0)
				{

					foreach (Annotation a in annotations)
					{
						a.DeActivate();
						mActiveAnnotations.Remove(a);
					}
				}

				if (active && mActiveAnnotations.Count > 0)
				{
					mActiveAnnotations[0].Activate();
				}
			}
			else
			{
				mActiveAnnotations.Add(pAnnotation);
				pAnnotation.Activate();
				if (annotations.Length > 0)
				{
					foreach (Annotation a in annotations)
					{
						mActiveAnnotations.Add(a);
						a.Activate();
					}
				}
			}

			mRedline.MForceUpdateAnnotationPanel(mActiveAnnotations);
		}
		/// <summary>
		/// Searches only the current page, selecting the first annotation whose NameID matches;
		/// null or no match clears the selection.
		/// </summary>
		public void SelectAnnotationByName(string pName)
		{
			if (pName == null)
			{
				ActiveAnnotation = null;
				return;
			}

			Page p = CurrentPage;
			if (p != null)
			{
				Annotation[] annotations = p.Annotations;
				foreach (Annotation a in annotations)
				{
					if (a.NameID == pName)
					{
						ActiveAnnotation = a;
						return;
					}
				}
			}
			ActiveAnnotation = null;
		}

		/// <summary>
		/// Both Clone overloads copy the view state and leave the selection empty; the
		/// parameterless one keeps the same tab.
		/// </summary>
		public PDFTabInfo Clone()
		{
			return new PDFTabInfo(this, mDocumentTab);
		}

		public PDFTabInfo Clone(PDFDocumentTab pDocumentTab)
		{
			return new PDFTabInfo(this, pDocumentTab);
		}

		/// <summary>
		/// Compares document, tab, page number, scale, offset and rotation; zoom type, layout and
		/// selection are not part of equality. Reading CurrentPageNumber here can normalize either
		/// instance's page.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is PDFTabInfo))
				return false;
			PDFTabInfo info = (PDFTabInfo)obj;
			if (mDocument == info.mDocument &&
				mDocumentTab == info.mDocumentTab &&
				CurrentPageNumber == info.CurrentPageNumber &&
				mScale == info.mScale &&
				mOffset == info.mOffset &&
				mRotation == info.mRotation)
				return true;
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal PDFDocumentTab MGetPDFDocumentTab()
		{
			return mDocumentTab;
		}

		public Document Document
		{
			get
			{
				return mDocument;
			}
		}

		/// <summary>
		/// Normalizes while reading: -1 becomes 0 and a stored page past the end becomes the last
		/// page, both written through the setter. Example: with 5 pages a stored 7 reads as 4.
		/// </summary>
		public int CurrentPageNumber
		{
			get
			{
				int maxPageNum = mDocument.DocCatalog.Pages.Count - 1;
				if (mCurrentPageNumber == -1)
				{
					CurrentPageNumber = 0;
				}

				if (mCurrentPageNumber > maxPageNum)
				{
					CurrentPageNumber = maxPageNum;
				}

				return mCurrentPageNumber;
			}
			set
			{
				// Only the upper bound is clamped here; MGetPage and SetPage reject or clamp
				// negative numbers before they reach this setter.
				int maxPageNum = mDocument.DocCatalog.Pages.Count - 1;
				if (value > maxPageNum)
				{
					value = maxPageNum;
				}

				// Notifications are only sent when this tab is the active tab of its grid tab
				// page, and then they bracket the change as hide and then show.
				bool processing = mDocumentTab.GetGridTabPage().ActiveTab == mDocumentTab;

				if (mCurrentPageNumber != value)
				{
					if (processing)
					{
						mRedline.ActiveDocumentTabHiding(mDocumentTab);
					}

					mCurrentPageNumber = value;
					// Every real page change clears the selection, because the selection belongs
					// to the page being left.
					ActiveAnnotation = null;
					if (processing)
					{
						mRedline.MTabShown(mDocumentTab);
					}
				}
			}
		}

		internal void SetPageNumber(int value)
		{
			CurrentPageNumber = value;
		}

		/// <summary>
		/// Page step for navigation: 2 for the two-page and two-column layouts, otherwise 1.
		/// Example: in TwoPageLeft on page 3, NextPage goes to page 5.
		/// </summary>
		internal int MGetPageMult()
		{
			switch (mPageLayout)
			{
				case PageLayoutEnum.SinglePage:
					return 1;
				case PageLayoutEnum.TwoColumnLeft:
				case PageLayoutEnum.TwoColumnRight:
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoPageRight:
					return 2;
			}
			return 1;
		}

		/// <summary>
		/// Unlike PrevPage/NextPage, these return false and stay put when the target is out of
		/// range, and they leave offset and zoom unchanged. Example: a two-page layout on page 0
		/// gives a target of -2, so it returns false.
		/// </summary>
		internal bool MGetPrevious()
		{
			return MGetPage(CurrentPageNumber - MGetPageMult());
		}
		internal bool MGetNext()
		{
			return MGetPage(CurrentPageNumber + MGetPageMult());
		}

		internal bool MGetPage(int pPageNumber)
		{
			if (pPageNumber < 0)
			{
				return false;
			}
			if (pPageNumber >= mDocument.DocCatalog.Pages.Count)
			{
				return false;
			}

			CurrentPageNumber = pPageNumber;
			return true;
		}

		/// <summary>
		/// The target goes through SetPage, which clamps it, so this returns true even at the first
		/// page.
		/// </summary>
		public bool PrevPage()
		{
			return SetPage(CurrentPageNumber - MGetPageMult(), true);
		}

		public bool NextPage()
		{
			return SetPage(CurrentPageNumber + MGetPageMult(), true);
		}

		public void FirstPage()
		{
			SetPage(0, true);
		}

		public void LastPage()
		{
			SetPage(mDocument.DocCatalog.Pages.Count - 1, true);
		}

		/// <summary>
		/// A scale of -1 is never applied, since PageCenterPoint and PageShowPoint only call
		/// SetScale for positive values.
		/// </summary>
		public bool SetPage(int pPage, bool pRefresh)
		{
			return SetPage(pPage, PointF.Empty, false, -1, pRefresh);
		}

		/// <summary>
		/// Moves to pPage (clamped into range), adjusts mOffset for the layout and, when pRefresh
		/// is set, re-applies the fit mode or scrolls pPDFPoint into view. pProcessPoint says
		/// whether pPDFPoint should be used. Always returns true.
		/// </summary>
		public bool SetPage(int pPage, PointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh)
		{
			if (pPage < 0)
			{
				pPage = 0;
			}
			else if (pPage >= mDocument.DocCatalog.Pages.Count)
			{
				pPage = mDocument.DocCatalog.Pages.Count - 1;
			}

			// The visible page views are computed before the page changes, so they reflect the
			// layout around the page being left.
			List<PageView> pagesDA = GetFitPages();

			// CurrentPageNumber still holds the old page here; it is replaced a few lines below.
			Page preActivePage = mDocument.DocCatalog.Pages[CurrentPageNumber];
			Page activePage = mDocument.DocCatalog.Pages[pPage];

			CurrentPageNumber = pPage;

			//first lets find  our active page page view
			PageView activePageView = null;
			foreach (PageView pageView in pagesDA)
			{
				Page p = pageView.Page;
				if (pageView.Page == activePage)
				{
					activePageView = pageView;
				}
			}

			//lets figure out what our offset should be
			switch (mPageLayout)
			{
				// The offset jumps to where the target page is already drawn; if the target was
				// not among the visible views, the offset stays unchanged.
				case PageLayoutEnum.OneColumn:
					if (activePageView != null)
					{
						mOffset = activePageView.Offset;
						if (pProcessPoint)
							pPDFPoint = mOffset;
					}
					break;
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoPageRight:
					{
						// Spreads pair an odd index on the left with the next even index, and the
						// offset is the current page's left edge. Leaving a left page moves X to
						// the right slot, and entering a left page moves it back. Example: widths
						// 100 and page 1 at X=50, so page 2 is at 160; moving from 1 to 2 gives
						// 50+110=160, and moving from 2 to 3 gives 160-110=50.
						if (preActivePage.Index % 2 == 1)
						{
							mOffset.X += this.MGetScaledPageWidth(preActivePage) + 10;
						}

						if (activePage.Index % 2 == 1)
						{
							mOffset.X -= this.MGetScaledPageWidth(activePage) + 10;

						}

						if (!pProcessPoint)
						{
							// With no point given, the target is the crop box's top-left corner
							// (X, Y+Height in PDF coordinates, which grow upward), and it is
							// marked for processing so a refresh scrolls there.
							RectangleF cbox = activePage.CropBox;
							pPDFPoint = new PointF(cbox.X, activePage.CropBox.Y + activePage.CropBox.Height);
							pProcessPoint = true;
						}
					}
					break;
				case PageLayoutEnum.TwoColumnLeft:
				case PageLayoutEnum.TwoColumnRight:
					{
						if (activePageView != null)
						{
							PointF oldOffset = activePageView.Offset;
							// The drawn Y is taken only when the page's bottom edge is lower than
							// 10 pixels from the top, which means it has not scrolled off the top.
							if (oldOffset.Y + activePageView.Height > 10)
							{
								mOffset.Y = activePageView.Offset.Y;
							}

							if (preActivePage.Index % 2 == 1)
							{
								mOffset.X += this.MGetScaledPageWidth(preActivePage) + 10;
							}

							if (activePage.Index % 2 == 1)
							{
								mOffset.X -= this.MGetScaledPageWidth(activePage) + 10;

							}
							if (pProcessPoint)
								pPDFPoint = mOffset;
						}
						else
						{
							// When the target was not drawn, only the horizontal left/right slot
							// change is applied, and no point is derived.
							if (preActivePage.Index % 2 == 1)
							{
								mOffset.X += this.MGetScaledPageWidth(preActivePage) + 10;
							}

							if (activePage.Index % 2 == 1)
							{
								mOffset.X -= this.MGetScaledPageWidth(activePage) + 10;

							}
						}
					}
					break;
			}

			if (pRefresh)
			{
				//we set the page find its offset and scale and refresh our drawing
				switch (mZoomType)
				{
					case ZoomFitEnu.Page:
						mDocumentTab.GetDocumentTabView().DocumentView.ZoomFit(mZoomType);
						break;
					case ZoomFitEnu.Width:
					case ZoomFitEnu.Height:
						mDocumentTab.GetDocumentTabView().DocumentView.ZoomFit(mZoomType);
						if (pProcessPoint)
						{
							PageShowPoint(pPDFPoint, pScale,false);
						}
						break;
					case ZoomFitEnu.Actual:
					case ZoomFitEnu.Custom:
						if (!pProcessPoint)
						{
							mRedline.PageIndexSet(mDocumentTab.GetDocumentTabView());
						}
						else
						{
							PageShowPoint(pPDFPoint, pScale, pRefresh);
						}
						break;
				}

			}

			return true;
		}

		/// <summary>
		/// Adopts a page view's page and drawing offset without redrawing; returns false for an
		/// out-of-range page or one that is already current.
		/// </summary>
		public bool SetPage(PageView pPageView)
		{
			int newIndex = pPageView.Page.Index;
			if (newIndex < 0 || newIndex >= mDocument.DocCatalog.Pages.Count)
			{
				return false;
			}

			if (newIndex == CurrentPageNumber)
			{
				return false;
			}

			CurrentPageNumber = newIndex;
			mOffset = pPageView.Offset;
			return true;
		}

		//this centers the point on the page
		public bool PageCenterPoint(PointF pPDFPoint, float pScale, bool pRefresh)
		{
			DocumentView documentView = mRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
			PointF p = documentView.PDFToScreen(pPDFPoint);
			Point ptest = new Point((int)p.X, (int)p.Y);
			if (documentView.ClientRectangle.Contains(ptest))
			{
				if (pRefresh)
					mRedline.PageIndexSet(mDocumentTab.GetDocumentTabView());
				return true;
			}

			//reset the auto zoom so we don't jump around
			MSetPosition(new PointF(0, 0), false);
			if (pScale > 0)
				SetScale(pScale, ZoomFitEnu.Custom, false);



			PointF pdfOffset = documentView.PDFToScreen(pPDFPoint);
			pdfOffset = new PointF(-pdfOffset.X + (documentView.Width / 2), -pdfOffset.Y + (documentView.Height / 2));
			MSetPosition(pdfOffset, pRefresh);

			return true;
		}

		/// <summary>
		/// Like PageCenterPoint, but it puts the point 5 pixels from the top-left corner, and (-1,
		/// -1) means there is no point. Width fit pins X to 5 and Height fit pins Y to 5, so the
		/// fitted axis is not scrolled away. Example: the point maps to (300, 900), so the offset
		/// becomes (-295, -895).
		/// </summary>
		public bool PageShowPoint(PointF pPDFPoint, float pScale, bool pRefresh)
		{
            DocumentView documentView = mRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
            PointF p = documentView.PDFToScreen(pPDFPoint);
			Point ptest = new Point((int)p.X, (int)p.Y);
			if (((pPDFPoint.X == -1) && (pPDFPoint.Y == -1)) || (documentView.ClientRectangle.Contains(ptest)))
			{
				if (pRefresh)
					mRedline.PageIndexSet(mDocumentTab.GetDocumentTabView());
				return true;
			}

			//reset the auto zoom so we don't jump around
			MSetPosition(new PointF(0, 0), false);
			if (pScale > 0)
				SetScale(pScale, ZoomFitEnu.Custom, false);



			PointF pdfOffset = documentView.PDFToScreen(pPDFPoint);
			pdfOffset = new PointF(-pdfOffset.X + 5, -pdfOffset.Y + 5);

			if (this.mZoomType == ZoomFitEnu.Width)
			{
				pdfOffset.X = 5;
			}
			if (this.mZoomType == ZoomFitEnu.Height)
			{
				pdfOffset.Y = 5;
			}

			MSetPosition(pdfOffset, pRefresh);

			return true;
		}

		/// <summary>
		/// Scrolls the least amount that puts an off-screen point back into view, 36 base-scaled
		/// pixels inside each edge it crossed. Example: with BaseScaleX 1 and the point at screen X
		/// -20, X moves by 20+36=56; 15 pixels past the right edge moves it back by 15+36.
		/// </summary>
		public void PageShowCursorPoint(PointF pPDFPoint, bool pInvalidate)
		{
            DocumentView documentView = mRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
            RectangleF rect = documentView.ClientRectangle;
			PointF p = documentView.PDFToScreen(pPDFPoint);
			Point ptest = new Point((int)p.X, (int)p.Y);
			if (((pPDFPoint.X == -1) && (pPDFPoint.Y == -1)) || (rect.Contains(ptest)))
			{
				if (pInvalidate)
					documentView.Invalidate();
				return;
			}

			float x = mOffset.X;
			float y = mOffset.Y;

			if (ptest.X < 0)
			{
				x += -p.X + 36 * Redline.BaseScaleX;
			}

			if (ptest.Y < 0)
			{
				y += -p.Y + 36 * Redline.BaseScaleY;
			}

			if (p.X > rect.Width)
			{
				x -= (p.X - rect.Width) + 36 * Redline.BaseScaleX;
			}

			if (p.Y > rect.Height)
			{
				y -= (p.Y - rect.Height) + 36 * Redline.BaseScaleY;
			}

			PointF offset = new PointF(x, y);

			MSetPosition(offset, false);

			if (pInvalidate)
				documentView.MInvalidate(false);
		}

		/// <summary>
		/// Returns null only when the document has no catalog; otherwise the page index is
		/// normalized by the CurrentPageNumber getter.
		/// </summary>
		public Page CurrentPage
		{
			get
			{
				if (mDocument.DocCatalog != null)
				{
					return mDocument.DocCatalog.Pages[CurrentPageNumber];
				}
				return null;
			}
		}

		internal PageLayoutEnum MPageLayout
		{
			get{
				return mPageLayout;
			}
			set
			{
				mPageLayout = value;
			}
		}

		public float Width
		{
			get
			{
				Page p = mDocument.DocCatalog.Pages[CurrentPageNumber];
				return MGetViewPageWidth(p);
			}
		}

		public float Height
		{
			get
			{
				Page p = mDocument.DocCatalog.Pages[CurrentPageNumber];
				return MGetViewPageHeight(p);
			}
		}

		internal float MGetViewPageWidth(Page pPage)
		{
			if (pPage != null)
			{
				// The check is true for 90 and 270 degrees, where width and height swap.
				if (mRotation % 180 == 90)
				{
					//normaly this would be the cropbox height,
					//but should let us return the mediabox width for now
					return pPage.Height;
				}
				return pPage.Width;
			}
			return 0;
		}

		internal float MGetViewPageHeight(Page pPage)
		{
			if (pPage != null)
			{
				if (mRotation % 180 == 90)
				{
					//normaly this would be the cropbox width,
					//but should let us return the mediabox height for now
					return pPage.Width;
				}
				return pPage.Height;
			}
			return 0;
		}

		/// <summary>
		/// View width times zoom times BaseScaleX. Example: a 612-unit-wide page at scale 2 spans
		/// 1224 times BaseScaleX pixels.
		/// </summary>
		internal float MGetScaledPageWidth(Page pPage)
		{
			return MGetViewPageWidth(pPage) * mScale * Redline.BaseScaleX;
		}
		internal float MGetScaledPageWidth()
		{
			return MGetViewPageWidth(CurrentPage) * mScale * Redline.BaseScaleX;
		}

		internal float MGetScaledPageHeight(Page pPage)
		{
			return MGetViewPageHeight(pPage) * mScale * Redline.BaseScaleY;
		}
		internal float MGetScaledPageHeight()
		{
			return MGetViewPageHeight(CurrentPage) * mScale * Redline.BaseScaleY;
		}

		public float Scale
		{
			get
			{
				return mScale;
			}
		}

		public ZoomFitEnu ScaleType
		{
			get
			{
				return mZoomType;
			}
		}

		/// <summary>
		/// Clamps the scale to the range 0.0625 to 128 and always records the zoom type. The
		/// document is told the new scale only when it actually changes, and a refresh invalidates
		/// the active view.
		/// </summary>
		public void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh)
		{
			if (pScale < 0.0625f)
			{
				pScale = 0.0625f;
			}

			if (pScale > 128f)
			{
				pScale = 128f;
			}

			mZoomType = pZoomType;

			if (mScale != pScale)
			{
				mScale = pScale;
				mDocument.SetScale(mScale);
			}

			if (pRefresh)
			{
				mRedline.ActiveViewManager.DocumentView.MInvalidate(true);
			}
		}

		public PointF Offset
		{
			get
			{
				return mOffset;
			}
		}

		/// <summary>
		/// Stores the offset as given, with no bounds check, and redraws only on request.
		/// </summary>
		internal void MSetPosition(PointF pOffset, bool pRefresh)
		{
			mOffset = pOffset;
			if (pRefresh)
			{
				mRedline.ActiveViewManager.DocumentView.MInvalidate(true);
			}
		}

		public int Rotation
		{
			get
			{
				return mRotation;
			}
		}

		/// <summary>
		/// A real change clears all cached page images of the document before normalizing the angle
		/// into 0 to 359. Example: -90 becomes 270 and 450 becomes 90.
		/// </summary>
		public void SetRotation(int pRotation, bool pRefresh)
		{
			if (mRotation != pRotation)
			{
				mDocument.DocCatalog.Pages.ClearCachedImages(PageCachedImageType.AllImages);
				mRotation = pRotation;
				while (mRotation < 0)
				{
					mRotation += 360;
				}

				mRotation = mRotation % 360;
				if (pRefresh)
				{
					mRedline.PageIndexSet(mDocumentTab.GetDocumentTabView());
				}
			}
		}

		/// <summary>
		/// True while the top edge of the current page is drawn below the view's top.
		/// </summary>
		public bool ActivePageTopVisible
		{
			get
			{
				return (mOffset.Y > 0);
			}
		}
		/// <summary>
		/// True when the current page's bottom edge, offset Y plus scaled height, lies above the
		/// bottom of the active view.
		/// </summary>
		public bool ActivePageBottomVisible
		{
			get
			{
				float verticalDisplaySize = MGetVerticalDisplaySize();
				float ypos = mOffset.Y + MGetScaledPageHeight(CurrentPage);
				return (ypos < verticalDisplaySize);
			}
		}

		private int MGetVerticalDisplaySize()
		{
			DocumentView dv = mRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
			return dv.Height;
		}

		public List<PageView> GetFitPages()
		{
			return GetFitPages(MGetVerticalDisplaySize());
		}

		/// <summary>
		/// Builds the page views to draw for the current layout, with positions relative to
		/// mOffset. The two-column and one-column branches can change CurrentPageNumber and mOffset
		/// when the current page has scrolled out of view.
		/// </summary>
		public List<PageView> GetFitPages(int pDisplayHeight)
		{
			List<PageView> fitPages = new List<PageView>();
			switch (mPageLayout)
			{
				case PageLayoutEnum.SinglePage:
					{
						Page p = mDocument.DocCatalog.Pages[CurrentPageNumber];
						fitPages.Add(new PageView(p, mOffset, MGetScaledPageWidth(p), MGetScaledPageHeight(p)));
					}
					break;
				// A row limit of 1 makes MGetPage return only the spread that holds the current
				// page.
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoPageRight:
					float scaledActivePageWidth = MGetScaledPageWidth(CurrentPage);
					fitPages = MGetPage(pDisplayHeight, CurrentPageNumber, 1, mOffset, scaledActivePageWidth);
					break;
				case PageLayoutEnum.TwoColumnLeft:
				case PageLayoutEnum.TwoColumnRight:
					{
						float scaledActivePageWidth2 = MGetScaledPageWidth(CurrentPage);
						// The stack enumerates in reverse push order, so the rows above come
						// topmost first, with left before right, followed by the current row and
						// those below.
						fitPages.AddRange(MGetPageUp(CurrentPageNumber, -1, mOffset, scaledActivePageWidth2));
						fitPages.AddRange(MGetPage(pDisplayHeight, CurrentPageNumber, -1, mOffset, scaledActivePageWidth2));

						int activePageFoundAt = -1;

						//first lets make sure the current page is our "actual" current page meaning it must be the first page displayed
						Page activePage = CurrentPage;

						int i;
						for (i = 0; i < fitPages.Count; i++)
						{
							PageView pageView = fitPages[i];
							RectangleF pageRectangle = pageView.DisplayRectangleF;
							if (pageView.Page == activePage)
							{
								activePageFoundAt = i;
							}
							// Pages fully below the view are marked 1 and pages fully above are
							// marked -1; other views keep their Value.
							if (pageRectangle.Y > pDisplayHeight)
							{
								//we know this page is fully off screen
								pageView.Value = 1;
							}
							else if (pageRectangle.Y + pageRectangle.Height < 0)
							{
								//we know this page is fully off screen
								pageView.Value = -1;
							}
						}

						bool reposition = false;
						// Steps from the current page's view toward the on-screen views: upward
						// through the list when it lies below the view, downward when it lies
						// above. The first view not marked off-screen becomes the current page,
						// unless that view is the current page itself.
						while (activePageFoundAt > -1 && activePageFoundAt < fitPages.Count)
						{
							PageView pageView = fitPages[activePageFoundAt];
							if (pageView.Value > 0)
							{
								activePageFoundAt--;
							}
							else if (pageView.Value < 0)
							{
								activePageFoundAt++;
							}
							else
							{
								if (activePage == pageView.Page)
								{
									break;
								}

								CurrentPageNumber = pageView.Page.Index;
								mOffset = pageView.Offset;
								reposition = true;
								break;
							}
						}
						// The list is rebuilt around the new current page so that positions and
						// widths follow from its offset.
						if (reposition)
						{
							fitPages.Clear();
							scaledActivePageWidth2 = MGetScaledPageWidth(CurrentPage);
							fitPages.AddRange(MGetPageUp(CurrentPageNumber, -1, mOffset, scaledActivePageWidth2));
							fitPages.AddRange(MGetPage(pDisplayHeight, CurrentPageNumber, -1, mOffset, scaledActivePageWidth2));
						}
					}
					break;
				case PageLayoutEnum.OneColumn:
					{
						Page activePage = mDocument.DocCatalog.Pages[CurrentPageNumber];

						int tempPageNumber = -1;
						float ypos = 0;
						float xAlign = 0;
						float xOffsetCenter = 0;

						//let's figure out if we moved off the top of the current page.
						ypos = MGetScaledPageHeight(activePage) + mOffset.Y;

						xOffsetCenter = mOffset.X + (MGetScaledPageWidth(activePage) / 2);

						// The current page's bottom is above the view, so pages are walked forward
						// by height plus a 10 pixel gap until one reaches the screen. Example:
						// height 500 at Y -700 gives -200; the next 500-high page starts at -190
						// and ends at 310, so it becomes current at Y -190.
						if (ypos < 0)
						{
							//it's off the top of the page find next visible page and calculat position
							tempPageNumber = CurrentPageNumber;
							float tempYOffset = 0;
							while (tempPageNumber < mDocument.DocCatalog.Pages.Count - 1 && ypos < 0)
							{
								tempPageNumber++;
								Page p = mDocument.DocCatalog.Pages[tempPageNumber];
								tempYOffset = ypos + 10;
								ypos += MGetScaledPageHeight(p) + 10;
							}

							CurrentPageNumber = tempPageNumber;
							activePage = mDocument.DocCatalog.Pages[CurrentPageNumber];

							// The new page is re-centred on the old page's horizontal centre so
							// that pages of different widths stay aligned.
							mOffset = new PointF(xOffsetCenter - (MGetScaledPageWidth(activePage) / 2), tempYOffset);
						}

						//if the page is off the screen lets adjust to get it onto the screen
						else if (mOffset.Y > pDisplayHeight)
						{
							ypos = mOffset.Y;
							tempPageNumber = CurrentPageNumber;
							// Walks back while the page top stays below the view. Example: view
							// height 600, Y 900, and a 500-high previous page gives 900-510=390,
							// so that page becomes current at Y 390.
							while (tempPageNumber > 0 && ypos > pDisplayHeight)
							{
								tempPageNumber--;
								Page p = mDocument.DocCatalog.Pages[tempPageNumber];
								ypos -= MGetScaledPageHeight(p) + 10;
							}

							CurrentPageNumber = tempPageNumber;
							activePage = mDocument.DocCatalog.Pages[CurrentPageNumber];

							mOffset = new PointF(xOffsetCenter - (MGetScaledPageWidth(activePage) / 2), ypos);
						}

						fitPages.Add(new PageView(activePage, mOffset, MGetScaledPageWidth(activePage), MGetScaledPageHeight(activePage)));

						//the offset of the center of the page
						xAlign = (MGetScaledPageWidth(activePage) / 2) + mOffset.X;

						//find all the pages above that are visible
						tempPageNumber = -1;
						ypos = 0;
						xOffsetCenter = 0;

						// Pages above are only looked for when more than the 10 pixel gap is
						// visible above the current page; ypos is the bottom of each page above.
						if (mOffset.Y > 10)
						{
							tempPageNumber = CurrentPageNumber - 1;
							ypos = mOffset.Y - 10;

							for (; tempPageNumber >= 0 && ypos > 0; tempPageNumber--)
							{
								Page p = mDocument.DocCatalog.Pages[tempPageNumber];
								float pageheight = MGetScaledPageHeight(p);
								float pagewidth = MGetScaledPageWidth(p);

								xOffsetCenter = xAlign - pagewidth / 2;

								fitPages.Insert(0, new PageView(p, xOffsetCenter, ypos - pageheight, pagewidth, pageheight));

								ypos -= pageheight + 10;
							}
						}

						//find all the pages below that are visible
						tempPageNumber = CurrentPageNumber + 1;
						ypos = mOffset.Y + MGetScaledPageHeight(activePage) + 10;

						// Pages below start 10 pixels under the current page and are added until
						// the next top would fall below the view.
						if (ypos < pDisplayHeight - 10)
						{
							for (; tempPageNumber < mDocument.DocCatalog.Pages.Count && ypos < pDisplayHeight; tempPageNumber++)
							{
								Page p = mDocument.DocCatalog.Pages[tempPageNumber];
								float pageheight = MGetScaledPageHeight(p);
								float pagewidth = MGetScaledPageWidth(p);

								xOffsetCenter = xAlign - pagewidth / 2;

								fitPages.Add(new PageView(p, xOffsetCenter, ypos, pagewidth, pageheight));

								ypos += MGetScaledPageHeight(p) + 10;
							}
						}
					}
					break;
			}
			return fitPages;
		}

		/// <summary>
		/// Lays out spread rows downward from the row that holds pActivePage. Each row pairs an odd
		/// index on the left with the next even index, and index -1 leaves page 0 alone on the
		/// right. The active page's left edge is pOffset.X; left pages end 10 pixels before the
		/// gutter and right pages start after it. A positive pStartIndex limits the number of rows;
		/// -1 never matches, so rows continue until past pMaxHeight or the last page.
		/// </summary>
		private List<PageView> MGetPage(float pMaxHeight, int pActivePage, int pStartIndex, PointF pOffset, float pScaledPageWidth)
		{
			List<PageView> retValue = new List<PageView>();

			// First index of the current spread. Examples: active 0 gives -1, active 2 gives 1,
			// and active 3 gives 3.
			int pageNumber = ((pActivePage + 1) / 2) * 2 - 1;

			float xPos = 0;
			float yPos = 0;
			float pageWidth = 0;
			float pageHeight = 0;
			float pageWidth2 = 0;
			float pageHeight2 = 0;
			float xPos2 = 0;
			float yPos2 = 0;


			float ypos = pOffset.Y;

			int loopCounter = 0;
			while (true)
			{
				if (loopCounter == pStartIndex)
				{
					break;
				}

				loopCounter += 1;

				pageHeight = 0;
				pageHeight2 = 0;

				if (pageNumber >= 0 && pageNumber < mDocument.DocCatalog.Pages.Count)
				{
					Page p = mDocument.DocCatalog.Pages[pageNumber];
					pageWidth = MGetScaledPageWidth(p);
					pageHeight = MGetScaledPageHeight(p);

					if (pageNumber % 2 == pActivePage % 2)
					{
						// A page with the active page's parity sits in the active column,
						// right-aligned with the active page, so columns stay lined up when widths
						// differ.
						xPos = pOffset.X + pScaledPageWidth - pageWidth;
					}
					else
					{
						xPos = pOffset.X - pageWidth - 10;
					}
					yPos = ypos;
					retValue.Add(new PageView(p, new PointF(xPos, yPos), pageWidth, pageHeight));
				}
				pageNumber++;
				if (pageNumber < 0 || pageNumber >= mDocument.DocCatalog.Pages.Count)
				{
					break;
				}

				Page p2 = mDocument.DocCatalog.Pages[pageNumber];
				pageWidth2 = MGetScaledPageWidth(p2);
				pageHeight2 = MGetScaledPageHeight(p2);
				if (pageNumber % 2 == pActivePage % 2)
				{
					xPos2 = pOffset.X;
				}
				else
				{
					xPos2 = pOffset.X + pScaledPageWidth + 10;
				}
				yPos2 = ypos;
				retValue.Add(new PageView(p2, new PointF(xPos2, yPos2), pageWidth2, pageHeight2));

				// Each row is as tall as its taller page, plus a 10 pixel gap.
				ypos += Math.Max(pageHeight, pageHeight2) + 10;

				if (ypos > pMaxHeight)
				{
					break;
				}

				pageNumber++;
			}

			return retValue;
		}

		/// <summary>
		/// Lays out spread rows upward, starting with the spread before the current one, until a
		/// row's top reaches 0 or less, the row limit is hit or the pages run out. Each row's pages
		/// share that row's top Y. Example: active 4 gives a start of 1, the spread (1, 2) above
		/// spread (3, 4).
		/// </summary>
		private Stack<PageView> MGetPageUp(int pActivePage, int pEndIndex, PointF pOffset, float pScaledPageWidth)
		{
			Stack<PageView> retValue = new Stack<PageView>();

			int pageNumber = ((pActivePage + 1) / 2) * 2 - 3;

			float xPos = 0;
			float pageWidth = 0;
			float pageHeight = 0;
			float pageWidth2 = 0;
			float pageHeight2 = 0;
			float xPos2 = 0;
			float yPos2 = pOffset.Y;

			int loopCounter = 0;
			while (yPos2 > 0)
			{
				if (loopCounter == pEndIndex)
				{
					break;
				}
				loopCounter += 1;

				pageHeight = 0;
				pageHeight2 = 0;

				Page p = null;
				Page p2 = null;

				if (pageNumber >= 0 && pageNumber < mDocument.DocCatalog.Pages.Count)
				{
					p = mDocument.DocCatalog.Pages[pageNumber];
					pageWidth = MGetScaledPageWidth(p);
					pageHeight = MGetScaledPageHeight(p);

					if (pageNumber % 2 == pActivePage % 2)
					{
						xPos = pOffset.X + pScaledPageWidth - pageWidth;
					}
					else
					{
						xPos = pOffset.X - pageWidth - 10;
					}
				}

				pageNumber++;
				if (pageNumber < 0 || pageNumber >= mDocument.DocCatalog.Pages.Count)
				{
					break;
				}

				p2 = mDocument.DocCatalog.Pages[pageNumber];
				pageWidth2 = MGetScaledPageWidth(p2);
				pageHeight2 = MGetScaledPageHeight(p2);
				if (pageNumber % 2 == pActivePage % 2)
				{
					xPos2 = pOffset.X;
				}
				else
				{
					xPos2 = pOffset.X + pScaledPageWidth + 10;
				}

				// The row top moves up by the taller page of the row plus the 10 pixel gap, before
				// the row is stored.
				yPos2 -= (Math.Max(pageHeight, pageHeight2) + 10);

				if (p2 != null)
				{
					// The right page is pushed before the left one so that enumeration returns
					// left, then right, for each row.
					retValue.Push(new PageView(p2, new PointF(xPos2, yPos2), pageWidth2, pageHeight2));
				}

				if (p != null)
				{
					retValue.Push(new PageView(p, new PointF(xPos, yPos2), pageWidth, pageHeight));
				}

				// After the ++ above, subtracting 3 lands on the first index of the previous
				// spread, a net step of 2.
				pageNumber -= 3;
			}

			return retValue;
		}

		#region tools
		//these should be handled by the tabs not the main redline class
		internal void SelectNextAnnotation()
		{
			ActiveAnnotation = CurrentPage.NextAnnotation(ActiveAnnotation);
			mRedline.PageIndexSet(mDocumentTab.GetDocumentTabView());
		}

		internal void SelectPrevAnnotation()
		{
			ActiveAnnotation = CurrentPage.PreviousAnnotation(ActiveAnnotation);
			mRedline.PageIndexSet(mDocumentTab.GetDocumentTabView());
		}

		/// <summary>
		/// Builds a GoTo action that captures the current view, using the PDF point at the view's
		/// top-left corner. Actual and Custom give an XYZ destination with the scale, Width gives
		/// FitH at the top, Height gives FitV at the left and Page gives Fit. It returns null when
		/// there is no current page.
		/// </summary>
		internal AAction GetViewAction()
		{
			Page activePage = CurrentPage;
			if (activePage != null)
			{
				ActionGoTo goTo = AAction.CreateAction(activePage.Doc, AAction.ActionTypeEnu.GoTo) as DradeZa.Actions.ActionGoTo;
                DocumentView documentView = mDocumentTab.GetDocumentTabView().DocumentView;
                PointF offset = documentView.ScreenToPDF(new PointF(0, 0));
				switch (mZoomType)
				{
					case ZoomFitEnu.Actual:
					case ZoomFitEnu.Custom:
						goTo.EditXYZ(activePage, offset, mScale);
						break;
					case ZoomFitEnu.Width:
						goTo.EditFitH(activePage, offset.Y);
						break;
					case ZoomFitEnu.Height:
						goTo.EditFitV(activePage, offset.X);
						break;
					case ZoomFitEnu.Page:
						goTo.EditFit(activePage);
						break;
				}
				return goTo;
			}
			return null;
		}

		//deletes the active annotation
		internal void DeleteSelectedAnnotation()
		{
			// The successor is found before deletion; when NextAnnotation returns the same
			// annotation, nothing is selected afterward.
			Annotation ac = ActiveAnnotation;
			if (ac != null)
			{
				Annotation a = CurrentPage.NextAnnotation(ac);
				if (a == ac)
				{
					a = null;
				}
				CurrentPage.DeleteAnnotation(ac);
				ActiveAnnotation = a;
			}
		}

		/// <summary>
		/// Deletes every selected annotation, each from its own page, in one undo step labelled
		/// with the single annotation's display text or the generic multiple label. A successor is
		/// sought on the current page and discarded if it is also being deleted; the search then
		/// repeats on the next deleted annotation. The selection ends on the successor or on
		/// nothing.
		/// </summary>
		internal void DeleteSelectedAnnotations()
		{
			if (mActiveAnnotations.Count == 0)
			{
				return;
			}

			// The deletions loop over a copy, so changes to the selection list during deletion
			// cannot disturb the loop.
			List<Annotation> toDelete = new List<Annotation>(mActiveAnnotations);
			Annotation a = null;
			string label;
			if (mActiveAnnotations.Count == 1)
			{
				label = Resources.DELETE_ANNOTATION + " " + mActiveAnnotations[0].DisplayText;
			}
			else
			{
				label = Resources.DELETE_ANNOTATION_MULTIPLE_ANNOTATIONS;
			}

			try
			{
				mRedline.DocumentUndoManager.Begin(mDocument, label);
				foreach (Annotation annotation in toDelete)
				{
					if (a == null)
					{
						a = CurrentPage.NextAnnotation(annotation);
						if (toDelete.Contains(a))
						{
							a = null;
						}
					}
					annotation.Page.DeleteAnnotation(annotation);
				}
			}

			finally
			{
				mRedline.DocumentUndoManager.End(mDocument);
			}
			ActiveAnnotation = a;
		}

		/// <summary>
		/// Fits only when the current page's view is not visible in the screen area; if it is
		/// visible, or it is not among the fit pages, nothing happens.
		/// </summary>
		internal void ZoomFit(ZoomFitEnu pType)
		{
			MDocumentTab pageTab = mDocumentTab.GetDocumentTabView();
			DocumentView documentView = pageTab.DocumentView;

			Rectangle r = documentView.ScreenArea;

			Page p = CurrentPage;
			if (p != null)
			{
				List<PageView> pages = this.GetFitPages();

				foreach (PageView pv in pages)
				{
					if (pv.Page == p)
					{
						if (!pv.CheckVisable(r))
						{
							documentView.ZoomFit(pType);
							return;
						}
					}
				}
			}
		}
		#endregion

		internal delegate void PageNumberHandler(int pNumber);
	}
}
