/*
 * Keeps the view state of one PDF tab: current page, scale and zoom-fit type, scroll offset,
 * rotation, page layout, the selected annotations and a single focused annotation. Page changes go
 * through the CurrentPageNumber setter, which closes and opens page triggers, raises tab
 * deactivate and activate events and clears selection and focus. GetFitPages lays out the visible
 * PageViews from offset and scale, and in column layouts can move the current page and offset as
 * the user scrolls. Selection methods keep grouped markups together, with the group parent first,
 * then report the list to Redline.SelectAnnotation. Setting a non-null selection clears focus, and
 * focusing an annotation clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Redline;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.Input.Edit;

namespace Mirilix.Redline.View.DocumentTab.PDFTab
{
	internal class PDFTabInfo
	{
		private Redline rRedline;
		private Document rDocument;
		private PDFDocumentTab rDocumentTab;
		/// <summary>
		/// Selection list. Index 0 is the primary annotation; a group parent always comes before
		/// its children.
		/// </summary>
		private List<Annotation> lsActiveAnnotations;
		private Annotation rFocusedAnnotation;
		/// <summary>
		/// -1 means no page chosen yet; the CurrentPageNumber getter turns it into 0 on first read.
		/// </summary>
		private int nPageNumber;
		/// <summary>
		/// Zoom factor, kept between 0.0625 and PreferenceKeg.MaximumZoom by SetScale; screen size
		/// is page points times this times Redline.BaseScaleX or BaseScaleY.
		/// </summary>
		private float nScale;
		private ZoomFitEnu eScaleType;
		/// <summary>
		/// Screen position of the current page's top-left corner in view pixels; a positive Y means
		/// there is space above the page.
		/// </summary>
		private PointF pOffset;
		/// <summary>
		/// Degrees, kept in 0..359 by SetRotation; at 90 or 270 GetWidth and GetHeight swap page
		/// width and height.
		/// </summary>
		private int nRotation;
		private PageLayoutEnum ePageLayout;

		internal delegate void PageNumberHandler(int pNumber);

		/// <summary>
		/// The layout comes from PreferenceKeg.DocumentPageLayout: values 0 to 3 pick a fixed
		/// layout, 5 picks one from the page widths, and any other value uses the document's own
		/// layout, or pDefaultPageLayout when that is None.
		/// </summary>
		public PDFTabInfo(Redline pRedline, PDFDocumentTab pPDFDocumentTab, Document pDocument, PageLayoutEnum pDefaultPageLayout)
		{
			this.rRedline = pRedline;
			this.rDocumentTab = pPDFDocumentTab;
			this.rDocument = pDocument;
			this.lsActiveAnnotations = new List<Annotation>();
			this.rFocusedAnnotation = null;
			this.nPageNumber = -1;
			this.nScale = 1;
			this.pOffset = new PointF(0, 0);
			this.nRotation = 0;
			this.eScaleType = ZoomFitEnu.Custom;
			switch (PreferenceKeg.DocumentPageLayout)
			{
				case 0:
					this.ePageLayout = PageLayoutEnum.SinglePage;
					break;
				case 1:
					this.ePageLayout = PageLayoutEnum.OneColumn;
					break;
				case 2:
					this.ePageLayout = PageLayoutEnum.TwoPageLeft;
					break;
				case 3:
					this.ePageLayout = PageLayoutEnum.TwoColumnLeft;
					break;
				case 5:
					bool largeDrawingFound = false;
					// The flag is assigned inside the condition, so it becomes true at the first
					// page at least 1008 wide and the loop stops there. For example, a page 1224
					// wide gives SinglePage, while a file of 612-wide pages gives OneColumn.
					foreach (Page page in this.rDocument.DocCatalog.Pages)
					{
						// This is 14 * 72. The drafting sheet size.
						if (largeDrawingFound = largeDrawingFound || page.Width >= 1008)
						{
							break;
						}
					}

					if (largeDrawingFound)
					{
						this.ePageLayout = PageLayoutEnum.SinglePage;
					}
					else
					{
						this.ePageLayout = PageLayoutEnum.OneColumn;
					}
					break;
				default:
					this.ePageLayout = pDocument.DocCatalog.PageLayout;
					if (this.ePageLayout == PageLayoutEnum.None)
					{
						this.ePageLayout = pDefaultPageLayout;
					}
					break;
			}
		}

		/// <summary>
		/// Copies the view state but starts with no selection and no focus. The page number is read
		/// through CurrentPageNumber, so the source is normalised first, with the same triggers and
		/// events as a page change.
		/// </summary>
		private PDFTabInfo(PDFTabInfo pDocumentTabInfo, PDFDocumentTab pDocumentTab)
		{
			this.lsActiveAnnotations = new List<Annotation>();
			this.rFocusedAnnotation = null;

			this.rRedline = pDocumentTabInfo.rRedline;
			this.rDocumentTab = pDocumentTab;
			this.rDocument = pDocumentTabInfo.rDocument;

			this.nPageNumber = pDocumentTabInfo.CurrentPageNumber;
			this.nScale = pDocumentTabInfo.nScale;
			this.eScaleType = pDocumentTabInfo.eScaleType;
			this.pOffset = pDocumentTabInfo.pOffset;
			this.nRotation = pDocumentTabInfo.nRotation;
			this.ePageLayout = pDocumentTabInfo.ePageLayout;
		}

		/// <summary>
		/// Builds a snapshot for any page index, using this tab's offset, scale and rotation.
		/// </summary>
		internal PagePosition GetPagePosition(int pPageNumber)
		{
			return new PagePosition(pPageNumber, this.pOffset, this.nScale, nRotation);
		}

		internal PagePosition GetPagePosition()
		{
			return new PagePosition(this.CurrentPageNumber, this.pOffset, this.nScale, nRotation);
		}

		/// <summary>
		/// A null position is ignored. The page index is applied last, so the page triggers and tab
		/// events raised by CurrentPageNumber see the new scale, offset and rotation. Zoom-fit type
		/// and layout are left alone.
		/// </summary>
		public void SetPagePosition(PagePosition pPagePosition)
		{
			if (pPagePosition != null)
			{
				this.nScale = pPagePosition.PageScale;
				this.pOffset = pPagePosition.PageOffset;
				this.nRotation = pPagePosition.PageRotation;
				this.CurrentPageNumber = pPagePosition.PageIndex;
			}
		}

		/// <summary>
		/// Unlike the PagePosition overload, this also copies the zoom-fit type and the page
		/// layout.
		/// </summary>
		internal void SetPagePosition(PDFTabInfo pDocumentTabInfo)
		{
			this.nScale = pDocumentTabInfo.nScale;
			this.eScaleType = pDocumentTabInfo.eScaleType;
			this.pOffset = pDocumentTabInfo.pOffset;
			this.nRotation = pDocumentTabInfo.nRotation;
			this.ePageLayout = pDocumentTabInfo.ePageLayout;

			this.CurrentPageNumber = pDocumentTabInfo.CurrentPageNumber;
		}

		public Annotation FocusedAnnotation
		{
			get { return this.rFocusedAnnotation; }
		}

		/// <summary>
		/// Goes through SetFocusedAnnotation with null so the old annotation still gets
		/// ProcessFocus(false).
		/// </summary>
		public void ClearFocusedAnnotation()
		{
			this.SetFocusedAnnotation(null, false);
		}

		/// <summary>
		/// An annotation with CanFocus false is ignored and the current focus stays. Passing the
		/// annotation that already has focus does nothing.
		/// </summary>
		public void SetFocusedAnnotation(Annotation pAnnotation, bool pMouse)
		{
			if (pAnnotation != null && !pAnnotation.CanFocus)
			{
				return;
			}

			if (pAnnotation != this.rFocusedAnnotation)
			{
				if (pAnnotation != null)
				{
					// The ActiveAnnotation setter clears focus only for non-null values, so
					// clearing the selection here does not call back into this method.
					this.ActiveAnnotation = null;
				}

				InputManager rInputManager = this.rRedline.InputManager;

				// The modifier keys are read once and passed to both the blur and the focus call.
				bool bShiftDown = rInputManager.SHIFTDown;
				bool bCTRLDown = rInputManager.CTRLDown;

				Annotation rOldFocusedAnnotation = this.rFocusedAnnotation;

				// The field changes before the ProcessFocus calls, so handlers that read
				// FocusedAnnotation already see the new annotation.
				this.rFocusedAnnotation = pAnnotation;

				if (rOldFocusedAnnotation != null)
				{
					rOldFocusedAnnotation.ProcessFocus(false, bShiftDown, bCTRLDown);
				}
				
				if (this.rFocusedAnnotation != null)
				{
					this.rFocusedAnnotation.ProcessFocus(true, bShiftDown, bCTRLDown);
				}

				// Widget/Form logic
				if (this.rFocusedAnnotation is AnnotationWidget)
				{
					// Later checks override earlier ones. A widget whose field cannot be filled
					// keeps PanZoom, and the interaction mode is then left as it is.
					InteractionModeEnu mode = InteractionModeEnu.PanZoom;

					// This is set for every focused widget, including ones that cannot be filled.
					rRedline.InputManager.CurrentInputAnnotation = rFocusedAnnotation;

					AcroFormFieldText rTextField = (this.rFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
					if (rTextField != null && rTextField.CanFill)
					{
						mode = InteractionModeEnu.EditTextFieldContent;
					}

					AcroFormFieldChoiceComboBox rComboBox = ((this.rFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceComboBox);
					if (rComboBox != null && rComboBox.CanFill)
					{
						mode = InteractionModeEnu.EditComboBoxContent;
					}

					AcroFormFieldChoiceListBox rListBox = ((this.rFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceListBox);
					if (rListBox != null && rListBox.CanFill)
					{
						mode = InteractionModeEnu.EditListBoxContent;
					}

					if (mode != InteractionModeEnu.PanZoom)
					{
						// When the wanted mode is already current, the existing input mode object
						// is reset and initialised again instead of being reassigned.
						if (this.rRedline.CurrentInteractionMode == mode)
						{
							this.rRedline.InputManager.CurrentInputMode.Reset();
							this.rRedline.InputManager.CurrentInputMode.Init();
						}
						else
						{
							this.rRedline.CurrentInteractionMode = mode;
						}
					}

					// Select all for AEditRichText Widget forms when not using the mouse
					AEditRichText rInputEditText = this.rRedline.InputManager.CurrentInputMode as AEditRichText;
					// Text is selected only for keyboard focus, as from ActiveAnnotationNext, and
					// only when the current input mode edits rich text.
					if (!pMouse && rInputEditText != null)
					{
						rInputEditText.RichTextWrapper.SelectAll();
					}
				}
			}
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<Annotation> ActiveAnnotations
		{
			get { return this.lsActiveAnnotations; }
		}

		public Annotation ActiveAnnotation
		{
			get
			{
				if (this.lsActiveAnnotations.Count > 0)
				{
					return this.lsActiveAnnotations[0];
				}
				else
				{
					return null;
				}
			}
			// A non-null value clears focus. A value that is already selected is moved to the
			// front. Any other value, or null, replaces the whole selection. A grouped child is
			// replaced by its parent and the parent's children.
			set
			{
				if (value != null)
				{
					this.ClearFocusedAnnotation();
				}
				
				int nActiveCount = this.lsActiveAnnotations.Count;
				if (nActiveCount > 0)
				{
					// For example, with [A, B, C] and value C, the list becomes [C, A, B], and
					// both C and A get Activate. Redline is told about the single annotation, not
					// the list. A grouped child returns early, so its parent stays first.
					if (value != null && this.lsActiveAnnotations.Contains(value))
					{
						AnnotationMarkup rValueMarkup = value as AnnotationMarkup;
						if (rValueMarkup != null)
						{
							// If the annotation is a child of a parent, return and do nothing so the parent annotation get's properties
							if (rValueMarkup.GroupParent != null)
							{
								return;
							}
						}
						this.lsActiveAnnotations.Remove(value);
						this.lsActiveAnnotations.Insert(0, value);
						this.lsActiveAnnotations[0].Activate();
						
						if (this.lsActiveAnnotations.Count > 1)
						{
							this.lsActiveAnnotations[1].Activate();
						}
						
						rRedline.SelectAnnotation(value);
						
						return;
					}
					
					// Grouped children are not deactivated here, in line with the code below,
					// which adds children without calling Activate.
					for (int nIndex = 0; nIndex < this.lsActiveAnnotations.Count; nIndex++)
					{
						Annotation rAnnotation = this.lsActiveAnnotations[nIndex];
						AnnotationMarkup rAnnotationMarkup = rAnnotation as AnnotationMarkup;
						if (rAnnotationMarkup == null || rAnnotationMarkup.IsGroupedChild == false)
						{
							rAnnotation.DeActivate();
						}
					}
					
					this.lsActiveAnnotations.Clear();
				}

				if (value != null)
				{
					List<AnnotationMarkup> lsGroupChildren = value.GroupChildren;
					// Only a group parent has GroupChildren. A markup with no children but with a
					// GroupParent is swapped for that parent.
					if (lsGroupChildren.Count == 0 && value is AnnotationMarkup)
					{
						// So selecting a child markup will select the parent and the rest of the grouped markup
						AnnotationMarkup rMarkupValue = value as AnnotationMarkup;
						Annotation rParentMarkup = rMarkupValue.GroupParent;
						if (rParentMarkup != null)
						{
							value = rParentMarkup;
							lsGroupChildren = value.GroupChildren;
						}
					}

					if (lsGroupChildren.Count > 0)
					{
						// When we select a parent of a grouped markup, add it to the front of the list so it
						// becomes the primary markup that is focused and update the property settings
						this.lsActiveAnnotations.Add(value);
						value.Activate();

						foreach (AnnotationMarkup rAnnotationMarkup in lsGroupChildren)
						{
							this.lsActiveAnnotations.Add(rAnnotationMarkup);
						}
					}
					else
					{
						this.lsActiveAnnotations.Add(value);
						value.Activate();
					}
				}

				// Clearing a selection that was already empty sends no notification.
				if (nActiveCount == 0 && this.lsActiveAnnotations.Count == 0)
				{
					return;
				}

				this.rRedline.SelectAnnotation(this.lsActiveAnnotations);
			}
		}

		/// <summary>
		/// Replaces the selection. Null or empty input clears it, the same as setting
		/// ActiveAnnotation to null. Annotations that are not AnnotationMarkup are dropped.
		/// </summary>
		public void SelectAnnotations(List<Annotation> pAnnotations)
		{
			if (pAnnotations == null || pAnnotations.Count == 0)
			{
				this.ActiveAnnotation = null;
				return;
			}

			this.ClearFocusedAnnotation();
			
			foreach (Annotation rAnnotation in this.lsActiveAnnotations)
			{
				AnnotationMarkup rMarkup = rAnnotation as AnnotationMarkup;
				if (rMarkup == null || rMarkup.IsGroupedChild == false)
				{
					rAnnotation.DeActivate();
				}
			}
			this.lsActiveAnnotations.Clear();
			
			List<Annotation> lsTempRootAnnotations = new List<Annotation>();
			// Each grouped item becomes its parent, and parents are added once only. For example,
			// [child B1 of P, plain S] gives roots [P, S] and then [P, P's children..., S]. A
			// plain markup listed twice is added twice, because the duplicate check covers parents
			// only.
			foreach (Annotation rAnnotation in pAnnotations)
			{
				AnnotationMarkup rMarkup = rAnnotation as AnnotationMarkup;
				if (rMarkup != null)
				{
					if (rAnnotation.IsGroupedParent)
					{
						if (!lsTempRootAnnotations.Contains(rAnnotation))
						{
							lsTempRootAnnotations.Add(rAnnotation);
						}
					}
					else if (rMarkup.IsGroupedChild)
					{
						if (!lsTempRootAnnotations.Contains(rMarkup.GroupParent))
						{
							lsTempRootAnnotations.Add(rMarkup.GroupParent);
						}
					}
					else
					{
						lsTempRootAnnotations.Add(rAnnotation);
					}
				}
			}
			
			List<Annotation> lsFinalAnnotations = new List<Annotation>();
			foreach (Annotation rParentAnnot in lsTempRootAnnotations)
			{
				lsFinalAnnotations.Add(rParentAnnot);
				if (rParentAnnot.IsGroupedParent)
				{
					foreach (Annotation rGroupChild in rParentAnnot.GroupChildren)
					{
						lsFinalAnnotations.Add(rGroupChild);
					}
				}
			}
			
			foreach (Annotation rAnnotation in lsFinalAnnotations)
			{
				lsActiveAnnotations.Add(rAnnotation);
				AnnotationMarkup rMarkup = rAnnotation as AnnotationMarkup;
				// Only non-children get Activate; grouped children are added without it.
				if (rMarkup == null || rMarkup.IsGroupedChild == false)
				{
					rAnnotation.Activate();
				}
			}

			this.rRedline.SelectAnnotation(this.lsActiveAnnotations);
		}

		/// <summary>
		/// Adds the annotation, with its whole group, to the selection when it is absent, and
		/// removes it when present. A grouped child stands for its parent. Unlike the
		/// ActiveAnnotation setter, group children are activated and deactivated one by one here.
		/// </summary>
		public void ProcessMultiSelectAnnotation(Annotation pAnnotation)
		{
			if (pAnnotation == null)
			{
				return;
			}

			this.ClearFocusedAnnotation();

			// Get groupchildren first so we know whether last markup in the group is selected
			List<AnnotationMarkup> lsGroupChildren = pAnnotation.GroupChildren;

			if (lsGroupChildren.Count == 0 && pAnnotation is AnnotationMarkup)
			{
				// So selecting a child markup will select the parent and the rest of the grouped markup
				AnnotationMarkup rMarkupValue = pAnnotation as AnnotationMarkup;
				Annotation rParentMarkup = rMarkupValue.GroupParent;
				if (rParentMarkup != null)
				{
					pAnnotation = rParentMarkup;
					lsGroupChildren = pAnnotation.GroupChildren;
				}
			}

			if (this.lsActiveAnnotations.Contains(pAnnotation))
			{
				// For example, [P, c1, c2, S] with c1 passed in: c1 resolves to P at index 0, so
				// P, c1 and c2 are removed and S, now first, is activated as the new primary.
				bool bRemoveValueParent = this.lsActiveAnnotations.IndexOf(pAnnotation) == 0;

				pAnnotation.DeActivate();
				this.lsActiveAnnotations.Remove(pAnnotation);

				if (lsGroupChildren.Count > 0)
				{
					foreach (Annotation rGroupChild in lsGroupChildren)
					{
						rGroupChild.DeActivate();
						this.lsActiveAnnotations.Remove(rGroupChild);
					}
				}

				if (bRemoveValueParent && this.lsActiveAnnotations.Count > 0)
				{
					this.lsActiveAnnotations[0].Activate();
				}
			}
			else
			{
				this.lsActiveAnnotations.Add(pAnnotation);
				pAnnotation.Activate();

				if (lsGroupChildren.Count > 0)
				{
					foreach (Annotation rGroupChild in lsGroupChildren)
					{
						this.lsActiveAnnotations.Add(rGroupChild);
						rGroupChild.Activate();
					}
				}
			}
			this.rRedline.SelectAnnotation(this.lsActiveAnnotations);
		}

		/// <summary>
		/// Searches only the current page and takes the first annotation whose NameID matches. A
		/// null name, no current page or no match clears the selection.
		/// </summary>
		public void SelectAnnotationByName(string pName)
		{
			if (pName == null)
			{
				this.ActiveAnnotation = null;
				return;
			}

			Page rPage = this.CurrentPage;
			if (rPage != null)
			{
				List<Annotation> lsAnnotations = rPage.Annotations;
				foreach (Annotation rAnnotation in lsAnnotations)
				{
					if (rAnnotation.NameID == pName)
					{
						this.ActiveAnnotation = rAnnotation;
						return;
					}
				}
			}

			this.ActiveAnnotation = null;
		}

		/// <summary>
		/// Keeps the same tab; the other overload attaches the copy to another tab. The selection
		/// and focus are never copied.
		/// </summary>
		public PDFTabInfo Clone()
		{
			return new PDFTabInfo(this, this.rDocumentTab);
		}

		public PDFTabInfo Clone(PDFDocumentTab pDocumentTab)
		{
			return new PDFTabInfo(this, pDocumentTab);
		}

		/// <summary>
		/// Compares document, tab, page number, rotation, and scale and offset by exact float
		/// equality. Zoom-fit type, layout and selection are not compared. Reading
		/// CurrentPageNumber can normalise the page of either object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is PDFTabInfo))
			{
				return false;
			}

			PDFTabInfo rInfo = (PDFTabInfo)obj;

			if (this.rDocument == rInfo.rDocument &&
					this.rDocumentTab == rInfo.rDocumentTab &&
					this.CurrentPageNumber == rInfo.CurrentPageNumber &&
					this.nScale == rInfo.nScale &&
					this.pOffset == rInfo.pOffset &&
					this.nRotation == rInfo.nRotation)
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal PDFDocumentTab DocumentTab
		{
			get { return this.rDocumentTab; }
		}

		public Document Document
		{
			get { return this.rDocument; }
		}

		public int CurrentPageNumber
		{
			// Normalises lazily through the setter, so triggers and events fire. For example, 7
			// becomes 3 when the document now has 4 pages. With no pages the maximum is -1, so -1
			// stays -1.
			get
			{
				Pages lpPages = this.rDocument.DocCatalog.Pages;
				int nPageMax = lpPages.Count - 1;
				if (this.nPageNumber == -1)
				{
					this.CurrentPageNumber = 0;
				}
				if (this.nPageNumber > nPageMax)
				{
					this.CurrentPageNumber = nPageMax;
				}
				return this.nPageNumber;
			}
			// Only the upper bound is clamped here; values below zero are handled by callers such
			// as SetPage and SetPageHelper. When the value does not change, nothing happens.
			set
			{
				Pages lpPages = this.rDocument.DocCatalog.Pages;
				int nPageMax = lpPages.Count - 1;
				if (value > nPageMax)
				{
					value = nPageMax;
				}

				// Read before the change, so deactivate and activate are raised only when this tab
				// is the active one.
				bool bCurrentTab = (object)this.rDocumentTab.ParentManager.ActiveTab == this.rDocumentTab;

				if (this.nPageNumber != value)
				{
					// The order is: close the old page's trigger, deactivate the tab, switch the
					// number, clear selection and focus, activate the tab, then open the new
					// page's trigger.
					if (this.nPageNumber != -1)
					{
						Page rPage = lpPages[this.nPageNumber];
						if (rPage != null)
						{
							rPage.TriggerPage.ProcessClose();
						}
					}
					if (bCurrentTab)
					{
						rRedline.RaiseDocumentTabOnDeactivate(rDocumentTab);
					}

					this.nPageNumber = value;
					
					ActiveAnnotation = null;
					ClearFocusedAnnotation();

					if (bCurrentTab)
					{
						rRedline.RaiseDocumentTabOnActivate(rDocumentTab);
					}

					if (this.nPageNumber != -1)
					{
						Page rPage = lpPages[this.nPageNumber];
						if (rPage != null)
						{
							rPage.TriggerPage.ProcessOpen();
						}
					}
				}
			}
		}

		public int PageCount
		{
			get { return this.rDocument.DocCatalog.Pages.Count; }
		}

		/// <summary>
		/// pPoint is in PDF space. The current page's crop box is tested first, with pPDFPoint left
		/// unchanged. In multi-page layouts the point is then tested against each PageView in
		/// screen space and mapped back into that page's PDF space. On failure pPage stays null.
		/// </summary>
		public bool TryFindPage(DocumentView pDocumentView, PointF pPoint, out Page pPage, out PointF pPDFPoint)
		{
			pPDFPoint = pPoint;
			// Computed once against the current page's transform and reused for every PageView.
			PointF pScreenPoint = pDocumentView.PDFToScreen(pPDFPoint);

			pPage = null;
			Page rCurrentPage = this.CurrentPage;
			if (rCurrentPage.CropBox.Contains(pPDFPoint))
			{
				pPage = rCurrentPage;
				return true;
			}

			if (this.ePageLayout != PageLayoutEnum.None && this.ePageLayout != PageLayoutEnum.SinglePage)
			{
				List<PageView> lsFitPages = this.GetFitPages();
				foreach (PageView rPageView in lsFitPages)
				{
					if (rPageView.DisplayRectangleF.Contains(pScreenPoint))
					{
						pPage = rPageView.Page;
						pPDFPoint = rPageView.GetPoint(this, pScreenPoint);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Changes the page without touching the offset and without a refresh.
		/// </summary>
		internal void SetPageNumberHelper(int pPageNumber)
		{
			this.CurrentPageNumber = pPageNumber;
		}

		/// <summary>
		/// Page step for previous and next: 2 in two-up layouts, 1 otherwise.
		/// </summary>
		internal int GetPageModFactor()
		{
			switch (this.ePageLayout)
			{
				case PageLayoutEnum.None:
				case PageLayoutEnum.SinglePage:
				case PageLayoutEnum.OneColumn:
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
		/// Steps through SetPageHelper, which refuses a move past the ends instead of clamping it.
		/// </summary>
		internal bool PrevPageHelper()
		{
			return this.SetPageHelper(this.CurrentPageNumber - this.GetPageModFactor());
		}

		internal bool NextPageHelper()
		{
			return this.SetPageHelper(this.CurrentPageNumber + this.GetPageModFactor());
		}

		/// <summary>
		/// Below zero, only a value within one step is accepted, and it becomes 0: with a step of
		/// 2, -1 gives page 0, while with a step of 1 every negative value is refused. Past the
		/// end, only pageCount + step - 2 is accepted and becomes the last page. For example, with
		/// 5 pages and a step of 2, index 5 gives page 4 and index 6 returns false.
		/// </summary>
		internal bool SetPageHelper(int pPageNumber)
		{
			if (pPageNumber < 0)
			{
				if (pPageNumber > -this.GetPageModFactor())
				{
					pPageNumber = 0;
				}
				else
				{
					return false;
				}
			}

			int nPageCount = this.rDocument.DocCatalog.Pages.Count;
			if (pPageNumber >= nPageCount)
			{
				if (pPageNumber != nPageCount + this.GetPageModFactor() - 2)
				{
					return false;
				}
				else
				{
					pPageNumber = nPageCount - 1;
				}
			}

			this.CurrentPageNumber = pPageNumber;
			return true;
		}

		/// <summary>
		/// Unlike PrevPageHelper, SetPage clamps an out-of-range index and returns true.
		/// </summary>
		public bool PrevPage()
		{
			return this.SetPage(this.CurrentPageNumber - this.GetPageModFactor(), true);
		}

		public bool NextPage()
		{
			return this.SetPage(this.CurrentPageNumber + this.GetPageModFactor(), true);
		}

		public void FirstPage()
		{
			this.SetPage(0, true);
		}

		public void LastPage()
		{
			this.SetPage(this.rDocument.DocCatalog.Pages.Count - 1, true);
		}

		/// <summary>
		/// Passes a (-1) scale, so the scale is kept, because the later scale code only applies
		/// positive values.
		/// </summary>
		public bool SetPage(int pPage, bool pRefresh)
		{
			return this.SetPage(pPage, PointF.Empty, false, -1, pRefresh);
		}

		/// <summary>
		/// Clamps the index into range. The fit pages are collected before the page changes, so the
		/// new page's view comes from the old layout. Returns true on every path.
		/// </summary>
		public bool SetPage(int pPage, PointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh)
		{
			if (pPage < 0)
			{
				pPage = 0;
			}
			else if (pPage >= this.rDocument.DocCatalog.Pages.Count)
			{
				pPage = this.rDocument.DocCatalog.Pages.Count - 1;
			}

			List<PageView> lsPageViews = this.GetFitPages();

			Page rOldPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];
			Page rNewPage = this.rDocument.DocCatalog.Pages[pPage];
			this.CurrentPageNumber = pPage;

			PageView rNewPageView = null;
			foreach (PageView rPageView in lsPageViews)
			{
				if (rPageView.Page == rNewPage)
				{
					rNewPageView = rPageView;
				}
			}

			switch (this.ePageLayout)
			{
				case PageLayoutEnum.None:
				case PageLayoutEnum.SinglePage:
				case PageLayoutEnum.OneColumn:
					break;
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoPageRight:
					// Odd-index pages take the left slot, and the offset follows the current page.
					// Leaving an odd page moves X to the right slot, and entering an odd page
					// moves it back. For example, a pair with page 1 at X 100 and 600-wide zoomed
					// pages: going to page 3 gives 100 + 610 - 610 = 100, and going to page 2
					// gives 710.
					if (rOldPage.Index % 2 == 1)
					{
						pOffset.X += this.WidthZoom(rOldPage) + 10f;
					}
					if (rNewPage.Index % 2 == 1)
					{
						pOffset.X -= this.WidthZoom(rNewPage) + 10f;
					}

					if (!pProcessPoint)
					{
						// With no point given, the top-left of the new crop box is shown; in PDF
						// space Y grows upward, so Y + Height is the top.
						pPDFPoint = new PointF(rNewPage.CropBox.X, rNewPage.CropBox.Y + rNewPage.CropBox.Height);
						pProcessPoint = true;
					}
					break;
				case PageLayoutEnum.TwoColumnLeft:
				case PageLayoutEnum.TwoColumnRight:
					if (rNewPageView != null)
					{
						PointF pNewPageOffset = rNewPageView.Offset;
						// The new page's Y is taken only when its bottom edge lies lower than 10
						// pixels from the view top.
						if (pNewPageOffset.Y + rNewPageView.Height > 10f)
						{
							this.pOffset.Y = rNewPageView.Offset.Y;
						}

						if (rOldPage.Index % 2 == 1)
						{
							pOffset.X += this.WidthZoom(rOldPage) + 10f;
						}
						if (rNewPage.Index % 2 == 1)
						{
							pOffset.X -= this.WidthZoom(rNewPage) + 10f;
						}

						if (pProcessPoint)
						{
							pPDFPoint = this.pOffset;
						}
					}
					else
					{
						if (rOldPage.Index % 2 == 1)
						{
							pOffset.X += this.WidthZoom(rOldPage) + 10f;
						}
						if (rNewPage.Index % 2 == 1)
						{
							pOffset.X -= this.WidthZoom(rNewPage) + 10f;
						}
					}
					break;
			}

			if (pRefresh)
			{
				// Page fit ignores the point. Width and Height fit first, with refresh suspended,
				// then scroll to the point. Actual and Custom either refresh all or scroll to the
				// point.
				switch (this.eScaleType)
				{
					case ZoomFitEnu.Page:
						this.rDocumentTab.ParentManager.DocumentView.ZoomFit(this.eScaleType);
						break;
					case ZoomFitEnu.Width:
					case ZoomFitEnu.Height:
						DocumentView rDocumentView = this.rDocumentTab.ParentManager.DocumentView;
						if (pProcessPoint)
						{
							rDocumentView.BeginRefresh();
							rDocumentView.ZoomFit(this.eScaleType);
							rDocumentView.ResetRefresh();
							this.PageShowPoint(pPDFPoint, pScale, true);
						}
						else
						{
							rDocumentView.ZoomFit(this.eScaleType);
						}
						break;
					case ZoomFitEnu.Actual:
					case ZoomFitEnu.Custom:
						if (!pProcessPoint)
						{
							this.rRedline.DocumentViewRefreshAll(this.rDocumentTab.ParentManager);
						}
						else
						{
							this.PageShowPoint(pPDFPoint, pScale, true);
						}
						break;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Returns false for an index out of range or for the page that is already current.
		/// Otherwise it sets the page, then adopts the view's offset, so the page on screen does
		/// not jump.
		/// </summary>
		public bool SetPage(PageView pPageView)
		{
			int nNewPage = pPageView.Page.Index;

			if (nNewPage < 0 || nNewPage >= this.rDocument.DocCatalog.Pages.Count)
			{
				return false;
			}

			if (nNewPage == this.CurrentPageNumber)
			{
				return false;
			}

			CurrentPageNumber = nNewPage;

			this.pOffset = pPageView.Offset;

			return true;
		}

		/// <summary>
		/// When the point is already inside the client area, only an optional refresh happens.
		/// Otherwise the offset is zeroed and the scale applied when positive. The second
		/// PDFToScreen result, taken at zero offset, is then negated and moved to the view centre.
		/// For example, in an 800x600 view, a point at (1500, 200) gives the offset (-1100, 100).
		/// </summary>
		public bool PageCenterPoint(PointF pPDFPoint, float pScale, bool pRefresh)
		{
			DocumentView rDocumentView = this.rRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
			PointF pScreenPoint = rDocumentView.PDFToScreen(pPDFPoint);
			Point pPoint = new Point((int)pScreenPoint.X, (int)pScreenPoint.Y);
			
			if (rDocumentView.ClientRectangle.Contains(pPoint))
			{
				if (pRefresh)
				{
					this.rRedline.DocumentViewRefreshAll(this.rDocumentTab.ParentManager);
				}
				return true;
			}

			this.SetDocOffset(new PointF(0, 0), false);

			if (pScale > 0)
			{
				this.SetScale(pScale, ZoomFitEnu.Custom, false);
			}

			PointF pScreenPDF = rDocumentView.PDFToScreen(pPDFPoint);
			PointF pNewOffset = new PointF(-pScreenPDF.X + rDocumentView.Width / 2, -pScreenPDF.Y + rDocumentView.Height / 2);

			this.SetDocOffset(pNewOffset, pRefresh);

			return true;
		}

		public bool PageShowPoint(PointF pPDFPoint, float pScale, bool pRefresh)
		{
			DocumentView rDocumentView = this.rRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
			RectangleF pBounds = rDocumentView.ClientRectangle;
			PointF pScreenPoint = rDocumentView.PDFToScreen(pPDFPoint);
			Point pPoint = new Point((int)pScreenPoint.X, (int)pScreenPoint.Y);

			// (-1, -1) stands for no point: the view is only refreshed.
			if (pPDFPoint.X == -1 && pPDFPoint.Y == -1)
			{
				if (pRefresh)
				{
					this.rRedline.DocumentViewRefreshAll(this.rDocumentTab.ParentManager);
				}
				return true;
			}

			// Kept so the zoom type and scale can be restored if the point cannot be shown at the
			// temporary custom scale.
			ZoomFitEnu eCachedType = this.eScaleType;
			float fCachedScale = this.nScale;

			// A positive scale also switches the type to Custom, so the Width and Height cases
			// below are reached only when no scale is passed.
			if (pScale > 0)
			{
				this.SetScale(pScale, ZoomFitEnu.Custom, false);
			}

			PointF pNewScreenPoint = rDocumentView.PDFToScreen(pPDFPoint);

			switch (this.eScaleType)
			{
				case ZoomFitEnu.Width:
					// The offset moves so the point lands 5 pixels from the top, while X is pinned
					// so the page's left edge sits at 5. The Height case does the same with the
					// axes swapped.
					pNewScreenPoint = new PointF(this.pOffset.X - pNewScreenPoint.X + 5, this.pOffset.Y - pNewScreenPoint.Y + 5);
					pNewScreenPoint.X = 5;
					break;
				case ZoomFitEnu.Height:
					pNewScreenPoint = new PointF(this.pOffset.X - pNewScreenPoint.X + 5, this.pOffset.Y - pNewScreenPoint.Y + 5);
					pNewScreenPoint.Y = 5;
					break;
				default:
					// small movements
					PointF pNewOffset = this.Offset;
					// The view moves only when the point is off screen horizontally, or vertically
					// above the top or more than 36 pixels below it. Each moved axis puts the
					// point 5 pixels in. For example, a point at screen Y 300 shifts the offset Y
					// by -295.
					if (pNewScreenPoint.X + 5 < pBounds.X || pNewScreenPoint.X > pBounds.X + pBounds.Width)
					{
						pNewOffset.X += -pNewScreenPoint.X + 5f;
					}

					if (pNewScreenPoint.Y + 5 < pBounds.Y || pNewScreenPoint.Y > pBounds.Y + 36)
					{
						pNewOffset.Y += -pNewScreenPoint.Y + 5f;
					}
					
					RectangleF pDisplayRectF = this.rDocumentTab.ParentManager.DocumentView.PDFToScreen(this.CurrentPage.CropBox);
					// The accepted area is the page grown by half its size on each side, so the
					// crop box is doubled in both directions. A point outside that is refused and
					// the original scale and zoom type are restored.
					pDisplayRectF.Inflate(pDisplayRectF.Width/2, pDisplayRectF.Height/2);

					// The test uses the point's position before the move. For example, a page at
					// (100, 50), 600x800 on screen, grows to (-200, -350), 1200x1600. A point at
					// (-250, 0) is refused.
					if (pDisplayRectF.Contains(pNewScreenPoint))
					{
						this.SetDocOffset(pNewOffset, pRefresh);
						return true;
					}
					else
					{
						// The cached scale and type are restored only if this call changed them,
						// and the restore refreshes the view.
						if (pScale > 0)
						{
							this.SetScale(fCachedScale, eCachedType, true);
						}
						
						return false;
					}
			}

			this.SetDocOffset(pNewScreenPoint, pRefresh);
			this.rDocumentTab.ParentManager.RefreshAll();

			return true;
		}

		/// <summary>
		/// Scrolls as little as possible so the point stays visible with a margin of 36 times the
		/// base scale. Nothing moves when the point is (-1, -1) or already on screen. For example,
		/// with a base scale of 1, a point at X -20 moves the offset by 56, and one at 900 in an
		/// 800-wide view moves it by -136.
		/// </summary>
		public void PageShowCursorPoint(PointF pPDFPoint, bool pInvalidate)
		{
			DocumentView rDocumentView = this.rRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
			RectangleF pBounds = rDocumentView.ClientRectangle;
			PointF pScreenPoint = rDocumentView.PDFToScreen(pPDFPoint);
			Point pPoint = new Point((int)pScreenPoint.X, (int)pScreenPoint.Y);

			if ((pPDFPoint.X == -1 && pPDFPoint.Y == -1) || pBounds.Contains(pPoint))
			{
				if (pInvalidate)
				{
					rDocumentView.Invalidate();
				}
				return;
			}

			float nOffsetX = this.pOffset.X;
			float nOffsetY = this.pOffset.Y;
			if (pPoint.X < 0)
			{
				nOffsetX += -pScreenPoint.X + 36 * Redline.BaseScaleX;
			}
			if (pPoint.Y < 0)
			{
				nOffsetY += -pScreenPoint.Y + 36 * Redline.BaseScaleY;
			}
			if (pScreenPoint.X > pBounds.Width)
			{
				nOffsetX -= pScreenPoint.X - pBounds.Width + 36 * Redline.BaseScaleX;
			}
			if (pScreenPoint.Y > pBounds.Height)
			{
				nOffsetY -= pScreenPoint.Y - pBounds.Height + 36 * Redline.BaseScaleY;
			}

			this.SetDocOffset(new PointF(nOffsetX, nOffsetY), false);
			if (pInvalidate)
			{
				rDocumentView.Invalidate(false);
			}
		}

		/// <summary>
		/// Null when the document has no catalog.
		/// </summary>
		public Page CurrentPage
		{
			get
			{
				if (this.rDocument.DocCatalog != null)
				{
					return this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];
				}
				return null;
			}
		}

		internal PageLayoutEnum PageLayout
		{
			get { return this.ePageLayout; }
			set { this.ePageLayout = value; }
		}

		public float Width
		{
			get
			{
				Page rPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];
				return this.GetWidth(rPage);
			}
		}

		public float Height
		{
			get
			{
				Page rPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];

				return this.GetHeight(rPage);
			}
		}

		/// <summary>
		/// A null page gives 0. For example, a 612x792 page at rotation 270 gives a width of 792,
		/// since 270 % 180 is 90.
		/// </summary>
		internal float GetWidth(Page pPage)
		{
			if (pPage != null)
			{
				if ((this.nRotation % 180) == 90)
				{
					return pPage.Height;
				}
				else
				{
					return pPage.Width;
				}
			}
			return 0;
		}

		internal float GetHeight(Page pPage)
		{
			if (pPage != null)
			{
				if ((this.nRotation % 180) == 90)
				{
					return pPage.Width;
				}
				else
				{
					return pPage.Height;
				}
			}
			return 0;
		}

		/// <summary>
		/// Screen width in pixels; for example, 612 points at scale 2 with a base scale of 1 give
		/// 1224.
		/// </summary>
		internal float WidthZoom(Page pPage)
		{
			return this.GetWidth(pPage) * this.Scale * Redline.BaseScaleX;
		}

		internal float WidthZoom()
		{
			return this.GetWidth(this.CurrentPage) * this.Scale * Redline.BaseScaleX;
		}

		internal float HeightZoom(Page pPage)
		{
			return this.GetHeight(pPage) * this.Scale * Redline.BaseScaleY;
		}

		internal float HeightZoom()
		{
			return this.GetHeight(this.CurrentPage) * this.Scale * Redline.BaseScaleY;
		}

		public float Scale
		{
			get { return this.nScale; }
		}

		public ZoomFitEnu ScaleType
		{
			get { return this.eScaleType; }
		}

		/// <summary>
		/// The scale is clamped, for example 0.01 becomes 0.0625. The zoom-fit type is stored even
		/// when the scale is unchanged, and the document is told only about a real change. The
		/// refresh goes to the active view manager's view.
		/// </summary>
		public void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh)
		{
			if (pScale < 0.0625f)
			{
				pScale = 0.0625f;
			}

			if (pScale > PreferenceKeg.MaximumZoom)
			{
				pScale = PreferenceKeg.MaximumZoom;
			}

			this.eScaleType = pZoomType;
			if (this.nScale != pScale)
			{
				this.nScale = pScale;
				this.rDocument.SetScale(this.nScale);
			}
			if (pRefresh)
			{
				this.rRedline.ActiveViewManager.DocumentView.Invalidate(true);
			}
		}

		public PointF Offset
		{
			get { return this.pOffset; }
		}

		/// <summary>
		/// The offset is stored as given, with no clamping.
		/// </summary>
		internal void SetDocOffset(PointF pPoint, bool pRefresh)
		{
			this.pOffset = pPoint;

			if (pRefresh)
			{
				this.rRedline.ActiveViewManager.DocumentView.Invalidate(true);
			}
		}

		public int Rotation
		{
			get { return this.nRotation; }
		}

		/// <summary>
		/// The comparison uses the raw value, then the value is normalised: -90 becomes 270 and 450
		/// becomes 90. Cached RGB page images are dropped only when the rotation changes.
		/// </summary>
		public void SetRotation(int pRotation, bool pRefresh)
		{
			if (this.nRotation != pRotation)
			{
				this.rDocument.DocCatalog.Pages.ClearCachedImages(PageCachedImageType.RGB);
				this.nRotation = pRotation;

				while (this.nRotation < 0)
				{
					this.nRotation += 360;
				}
				this.nRotation = this.nRotation % 360;

				if (pRefresh)
				{
					this.rRedline.DocumentViewRefreshAll(this.rDocumentTab.ParentManager);
				}
			}
		}

		public bool ActivePageTopVisible
		{
			// An offset of exactly 0 counts as not visible.
			get { return this.pOffset.Y > 0.0f; }
		}

		/// <summary>
		/// True when the current page's zoomed bottom edge is above the bottom of the view.
		/// </summary>
		public bool ActivePageBottomVisible
		{
			get 
			{
				float nDisplayHeight = GetDocHeight();
				float nPageBottom = this.pOffset.Y + this.HeightZoom(this.CurrentPage);

				return nPageBottom < nDisplayHeight;
			}
		}
		
		/// <summary>
		/// Reads the height of the active view manager's view, which is not necessarily this tab's.
		/// </summary>
		private int GetDocHeight()
		{
			DocumentView rDocumentView = this.rRedline.DockContainer.DocumentManager.ActiveViewManager.DocumentView;
			int nDisplayHeight = rDocumentView.Height;
			return nDisplayHeight;
		}

		public List<PageView> GetFitPages()
		{
			return GetFitPages(GetDocHeight());
		}

		/// <summary>
		/// Returns the pages to draw in screen order. SinglePage gives only the current page,
		/// two-page layouts give one row of two, and any other layout not listed, including None,
		/// gives an empty list. Column layouts can change the current page and the offset.
		/// </summary>
		public List<PageView> GetFitPages(int pDisplayHeight)
		{
			List<PageView> lsPageViews = new List<PageView>();
			switch (this.ePageLayout)
			{
				case PageLayoutEnum.SinglePage:
					if (this.rDocument.DocCatalog != null)
					{
						Page rCurrentPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];
						lsPageViews.Add(new PageView(rCurrentPage, this.pOffset, this.WidthZoom(rCurrentPage), this.HeightZoom(rCurrentPage)));
					}
					break;
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoPageRight:
					{
						float nWidth = this.WidthZoom(this.CurrentPage);
						lsPageViews = this.GetDocUpPageViews(pDisplayHeight, this.CurrentPageNumber, 1, this.pOffset, nWidth);
						break;
					}
				case PageLayoutEnum.TwoColumnLeft:
				case PageLayoutEnum.TwoColumnRight:
					{
						float nWidth = this.WidthZoom(this.CurrentPage);

						// GetDocDownPageViews returns a stack whose top row was pushed last, so
						// enumeration gives the rows above the current one from the top down, each
						// left page before its right page.
						lsPageViews.AddRange(this.GetDocDownPageViews(this.CurrentPageNumber, -1, this.pOffset, nWidth));
						lsPageViews.AddRange(this.GetDocUpPageViews(pDisplayHeight, this.CurrentPageNumber, -1, this.pOffset, nWidth));

						int nFocusedIndex = -1;
						Page rCurrentPage = this.CurrentPage;

						// Pages wholly below the view are marked 1 and pages wholly above are
						// marked -1. The walk then moves from the current page toward the visible
						// area, and the first unmarked page becomes current with its own offset.
						for (int nIndex = 0; nIndex < lsPageViews.Count; nIndex++)
						{
							PageView rPageView = lsPageViews[nIndex];
							RectangleF pPageRectangle = rPageView.DisplayRectangleF;
							if (rPageView.Page == rCurrentPage)
							{
								nFocusedIndex = nIndex;
							}
							if (pPageRectangle.Y > pDisplayHeight)
							{
								rPageView.Value = 1;
							}
							else if (pPageRectangle.Y + pPageRectangle.Height < 0)
							{
								rPageView.Value = -1;
							}
						}

						bool bOffset = false;
						while (nFocusedIndex > -1 && nFocusedIndex < lsPageViews.Count)
						{
							PageView rPageView = lsPageViews[nFocusedIndex];
							if (rPageView.Value > 0)
							{
								nFocusedIndex--;
							}
							else if (rPageView.Value < 0)
							{
								nFocusedIndex++;
							}
							else
							{
								if (rCurrentPage != rPageView.Page)
								{
									this.CurrentPageNumber = rPageView.Page.Index;
									this.pOffset = rPageView.Offset;
									bOffset = true;
								}
								break;
							}
						}

						// The layout was anchored on the old current page, so it is built again
						// from the new one.
						if (bOffset)
						{
							// Recalculate due to changing page
							lsPageViews.Clear();
							nWidth = this.WidthZoom(this.CurrentPage);

							lsPageViews.AddRange(this.GetDocDownPageViews(this.CurrentPageNumber, -1, this.pOffset, nWidth));
							lsPageViews.AddRange(this.GetDocUpPageViews(pDisplayHeight, this.CurrentPageNumber, -1, this.pOffset, nWidth));
						}

						break;
					}
				case PageLayoutEnum.OneColumn:
					{
						Page rPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];

						int nPageNumber = -1;
						float nVerticalPosition = 0f;
						float nHorizontalPosition = 0f;

						// Adjust page offset
						nVerticalPosition = this.HeightZoom(rPage) + this.pOffset.Y;
						nHorizontalPosition = this.pOffset.X + (this.WidthZoom(rPage) / 2);
						// The current page's bottom is above the view top, so the walk goes
						// forward, adding each height plus a 10-pixel gap. For example, a bottom
						// at -200 followed by an 800-high page gives that page a top at -190. If
						// the current page is already the last one, the loop does not run and Y
						// becomes 0.
						if (nVerticalPosition < 0)
						{
							nPageNumber = this.CurrentPageNumber;
							float nOld = 0f;
							while (nPageNumber < this.rDocument.DocCatalog.Pages.Count - 1 && nVerticalPosition < 0)
							{
								nPageNumber++;
								Page pNextPage = this.rDocument.DocCatalog.Pages[nPageNumber];
								nOld = nVerticalPosition + 10f;
								nVerticalPosition += this.HeightZoom(pNextPage) + 10f;
							}

							this.CurrentPageNumber = nPageNumber;

							rPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];
							// X is set so the new page shares the old page's centre line.
							this.pOffset = new PointF(nHorizontalPosition - (this.WidthZoom(rPage)/2), nOld);

						}
						else if (this.pOffset.Y > pDisplayHeight)
						{
							nVerticalPosition = this.pOffset.Y;
							nPageNumber = this.CurrentPageNumber;
							// Walks backward from the current top, subtracting each earlier page's
							// height plus 10, until a top is at or above the view bottom or page 0
							// is reached.
							while (nPageNumber > 0 && nVerticalPosition > pDisplayHeight)
							{
								nPageNumber--;
								Page pLastPage = this.rDocument.DocCatalog.Pages[nPageNumber];
								nVerticalPosition -= (this.HeightZoom(pLastPage) + 10f);
							}

							this.CurrentPageNumber = nPageNumber;

							rPage = this.rDocument.DocCatalog.Pages[this.CurrentPageNumber];
							this.pOffset = new PointF(nHorizontalPosition - (this.WidthZoom(rPage)/2f), nVerticalPosition);
						}

						lsPageViews.Add(new PageView(rPage, this.pOffset, this.WidthZoom(rPage), this.HeightZoom(rPage)));

						float nNextHorizontalOffset = (this.WidthZoom(rPage) / 2f) + this.pOffset.X;

						nPageNumber = -1;
						nVerticalPosition = 0f;
						nHorizontalPosition = 0f;
						// Pages above are added only when more than the 10-pixel gap shows above
						// the current page; they are inserted at the front so the list stays in
						// top-down order.
						if (this.pOffset.Y > 10)
						{
							nPageNumber = this.CurrentPageNumber - 1;
							nVerticalPosition = this.pOffset.Y - 10f;
							for (; nPageNumber >= 0 && nVerticalPosition > 0;)
							{
								Page pLastPage = this.rDocument.DocCatalog.Pages[nPageNumber];

								// Here nWidthZoom holds the zoomed height and nHeightZoom the
								// zoomed width; each page is centred on the current page's centre
								// line.
								float nWidthZoom = this.HeightZoom(pLastPage);
								float nHeightZoom = this.WidthZoom(pLastPage);

								nHorizontalPosition = nNextHorizontalOffset - (nHeightZoom / 2f);

								lsPageViews.Insert(0, new PageView(pLastPage, new PointF(nHorizontalPosition, nVerticalPosition - nWidthZoom), nHeightZoom, nWidthZoom));

								nVerticalPosition -= nWidthZoom + 10f;
								nPageNumber--;
							}

						}

						nPageNumber = this.CurrentPageNumber + 1;
						nVerticalPosition = this.pOffset.Y + this.HeightZoom(rPage) + 10f;
						// Pages below start 10 pixels under the current page and are added until
						// one starts past the bottom of the view.
						if (nVerticalPosition < (pDisplayHeight - 10))
						{
							for (; nPageNumber < this.rDocument.DocCatalog.Pages.Count && nVerticalPosition < pDisplayHeight; )
							{
								Page nextPage = this.rDocument.DocCatalog.Pages[nPageNumber];

								float nWidthZoom = this.HeightZoom(nextPage);
								float nHeightZoom = this.WidthZoom(nextPage);

								nHorizontalPosition = nNextHorizontalOffset - (nHeightZoom / 2f);

								lsPageViews.Add(new PageView(nextPage, nHorizontalPosition, nVerticalPosition, nHeightZoom, nWidthZoom));

								nVerticalPosition += this.HeightZoom(nextPage) + 10f;
								nPageNumber++;
							}
						}
						break;
					}
			}

			return lsPageViews;
		}

		/// <summary>
		/// Lays out rows of two from the current row downward. pOffset limits the row count: 1
		/// gives one row, and -1 never matches, so only the view height or the page count ends the
		/// loop. pMiddleOffsetLength is the current page's zoomed width, placed at pPoint.X.
		/// </summary>
		private List<PageView> GetDocUpPageViews(float pDisplayHeight, int pPageNumber, int pOffset, PointF pPoint, float pMiddleOffsetLength)
		{
			List<PageView> lsPageViews = new List<PageView>();

			// The row starts at an odd index: page 0 gives -1, so the left slot is empty; pages 1
			// and 2 give 1; pages 3 and 4 give 3.
			int nPageHolder = (pPageNumber + 1) / 2 * 2 - 1;

			float nPageHolderWidth = 0, nPageHolderHeight = 0, nPageHolderPoint = 0;
			float nImageObjectWidth = 0, nImageObjectHeight = 0, nImageObjectPoint = 0;

			float nVerticalPosition = pPoint.Y;
			for (int nIndex = 0; ; nIndex++)
			{
				if (nIndex == pOffset)
				{
					break;
				}
				nPageHolderHeight = 0;
				nImageObjectHeight = 0;
				if ((nPageHolder >= 0) && (nPageHolder < this.rDocument.DocCatalog.Pages.Count))
				{
					Page dcoPage = this.rDocument.DocCatalog.Pages[nPageHolder];

					nPageHolderWidth = this.WidthZoom(dcoPage);
					nPageHolderHeight = this.HeightZoom(dcoPage);
					// A left page with the current page's parity is the current page's slot and is
					// right-aligned to its right edge. Otherwise the page sits 10 pixels left of
					// pPoint. For example, for page 2 at X 500 with 600-wide pages, page 1 lands
					// at -110.
					if (nPageHolder % 2 == (pPageNumber % 2))
					{
						nPageHolderPoint = pPoint.X + pMiddleOffsetLength - nPageHolderWidth;
					}
					else
					{
						nPageHolderPoint = pPoint.X - nPageHolderWidth - 10f;
					}
					nImageObjectPoint = nVerticalPosition;
					lsPageViews.Add(new PageView(dcoPage, new PointF(nPageHolderPoint, nImageObjectPoint), nPageHolderWidth, nPageHolderHeight));
				}
				nPageHolder++;
				// When the right slot is past the last page, the row keeps only its left page and
				// the layout ends.
				if ((nPageHolder < 0) || (nPageHolder >= this.rDocument.DocCatalog.Pages.Count))
				{
					break;
				}
				Page dcoPage2 = this.rDocument.DocCatalog.Pages[nPageHolder];

				nImageObjectWidth = this.WidthZoom(dcoPage2);
				nImageObjectHeight = this.HeightZoom(dcoPage2);
				if (nPageHolder % 2 == (pPageNumber % 2))
				{
					nPageHolderPoint = pPoint.X;
				}
				else
				{
					nPageHolderPoint = pPoint.X + pMiddleOffsetLength + 10f;
				}
				nImageObjectPoint = nVerticalPosition;
				lsPageViews.Add(new PageView(dcoPage2, new PointF(nPageHolderPoint, nImageObjectPoint), nImageObjectWidth, nImageObjectHeight));

				// The next row starts below the taller page of this row plus 10. An empty left
				// slot counts as height 0.
				nVerticalPosition += System.Math.Max(nPageHolderHeight, nImageObjectHeight) + 10f;
				if (nVerticalPosition > pDisplayHeight)
				{
					break;
				}
				nPageHolder++;
			}

			return lsPageViews;
		}

		/// <summary>
		/// Lays out the rows above the current one, walking upward. Building stops once a row's top
		/// is at or above the view top, or the pages run out. For example, current page 4 gives the
		/// row (1, 2) and then the row (-1, 0), where page 0 sits alone on the right.
		/// </summary>
		private Stack<PageView> GetDocDownPageViews(int pPageNumber, int pOffset, PointF pPoint, float pMiddleOffsetLength)
		{
			Stack<PageView> lsPageViews = new Stack<PageView>();

			int nPageHolder = (pPageNumber + 1) / 2 * 2 - 3;

			float nPageHolderWidth = 0, nPageHolderHeight = 0, nPageHolderPoint = 0;
			float nImageObjectWidth = 0, nImageObjectHeight = 0, nImageObjectPoint = 0;

			float nVerticalPosition = pPoint.Y;
			for (int nIndex = 0; ; nIndex++)
			{
				if (nVerticalPosition <= 0)
				{
					break;
				}
				if (nIndex == pOffset)
				{
					break;
				}

				nPageHolderHeight = 0;
				nImageObjectHeight = 0;
				Page nextPage = null;
				Page imageObject = null;
				if ((nPageHolder >= 0) && (nPageHolder < this.rDocument.DocCatalog.Pages.Count))
				{
					imageObject = this.rDocument.DocCatalog.Pages[nPageHolder];

					nImageObjectWidth = this.WidthZoom(imageObject);
					nImageObjectHeight = this.HeightZoom(imageObject);
					if (nPageHolder % 2 == (pPageNumber % 2))
					{
						nImageObjectPoint = pPoint.X + pMiddleOffsetLength - nImageObjectWidth;
					}
					else
					{
						nImageObjectPoint = pPoint.X - nImageObjectWidth - 10f;
					}
				}
				nPageHolder++;
				if ((nPageHolder < 0) || (nPageHolder >= this.rDocument.DocCatalog.Pages.Count))
				{
					break;
				}
				nextPage = this.rDocument.DocCatalog.Pages[nPageHolder];

				nPageHolderWidth = this.WidthZoom(nextPage);
				nPageHolderHeight = this.HeightZoom(nextPage);
				
				if (nPageHolder % 2 == (pPageNumber % 2))
				{
					nPageHolderPoint = pPoint.X;
				}
				else
				{
					nPageHolderPoint = pPoint.X + pMiddleOffsetLength + 10f;
				}

				// The row is placed by subtracting the taller page plus 10 from the top of the row
				// below it.
				nVerticalPosition -= System.Math.Max(nPageHolderHeight, nImageObjectHeight) + 10f;
				if(nextPage != null)
					lsPageViews.Push(new PageView(nextPage, new PointF(nPageHolderPoint, nVerticalPosition), nPageHolderWidth, nPageHolderHeight));

				if (imageObject != null)
					lsPageViews.Push(new PageView(imageObject, new PointF(nImageObjectPoint, nVerticalPosition), nImageObjectWidth, nImageObjectHeight));
				
				// After the earlier increment, subtracting 3 moves the start back by one pair.
				nPageHolder -= 3;
			}

			return lsPageViews;
		}

		internal void ActiveAnnotationNext()
		{
			// This local holds the selected annotation, while this.rFocusedAnnotation is the focus
			// field. Three cases follow: move focus to the next focusable annotation, which may be
			// on another page; select the next annotation on this page; or, with neither focus nor
			// selection, try focus first and then the page's first annotation.
			Annotation rFocusedAnnotation = this.ActiveAnnotation;
			Annotation rNewFocusedAnnotation = null;
			if (this.rFocusedAnnotation != null)
			{
				rNewFocusedAnnotation = this.rDocument.DocCatalog.NextFocusedAnnotation(CurrentPage, this.rFocusedAnnotation);
				if (rNewFocusedAnnotation != null && rNewFocusedAnnotation.Page != this.CurrentPage)
				{
					this.SetPage(rNewFocusedAnnotation.Page.Index, false);
				}

				// A null result from the catalog clears focus. Passing false selects all text in
				// an editable widget.
				SetFocusedAnnotation(rNewFocusedAnnotation, false);
			}
			else if (rFocusedAnnotation != null)
			{
				rNewFocusedAnnotation = this.CurrentPage.NextAnnotation(this.ActiveAnnotation);
				this.ActiveAnnotation = rNewFocusedAnnotation;
			}
			else
			{
				rNewFocusedAnnotation = this.rDocument.DocCatalog.NextFocusedAnnotation(this.CurrentPage, null);
				if (rNewFocusedAnnotation != null)
				{
					if (rNewFocusedAnnotation.Page != this.CurrentPage)
					{
						SetPage(rNewFocusedAnnotation.Page.Index, false);
					}
					SetFocusedAnnotation(rNewFocusedAnnotation, false);
				}
				else
				{
					rNewFocusedAnnotation = this.CurrentPage.NextAnnotation(null);
					this.ActiveAnnotation = rNewFocusedAnnotation;
				}
			}

			if (rNewFocusedAnnotation != null)
			{
				DocumentView rDocumentView = rDocumentTab.ParentManager.DocumentView;
				RectangleF pBounds = rDocumentView.PDFToScreen(rDocumentTab.GetBounds(rNewFocusedAnnotation));
				// The view jumps only when the annotation's rounded screen bounds are not fully
				// inside the view bounds.
				if (!rDocumentView.Bounds.Contains(Rectangle.Round(pBounds)))
				{
					rDocumentView.JumpToMarkup(rNewFocusedAnnotation);
				}
			}
			
			rRedline.DocumentViewRefreshAll(rDocumentTab.ParentManager);
		}
		
		internal void ActiveAnnotationPrevious()
		{
			// Mirrors ActiveAnnotationNext in the reverse direction; this local likewise holds the
			// selected annotation, not the focused one.
			Annotation rFocusedAnnotation = this.ActiveAnnotation;
			Annotation rNewFocusedAnnotation = null;
			if (this.rFocusedAnnotation != null)
			{
				rNewFocusedAnnotation = this.rDocument.DocCatalog.PrevFocusedAnnotation(this.CurrentPage, this.rFocusedAnnotation);
				if (rNewFocusedAnnotation != null && rNewFocusedAnnotation.Page != this.CurrentPage)
				{
					this.SetPage(rNewFocusedAnnotation.Page.Index, false);
				}

				SetFocusedAnnotation(rNewFocusedAnnotation, false);
			}
			else if (rFocusedAnnotation != null)
			{
				rNewFocusedAnnotation = this.CurrentPage.PreviousAnnotation(this.ActiveAnnotation);
				this.ActiveAnnotation = rNewFocusedAnnotation;
			}
			else
			{
				rNewFocusedAnnotation = this.rDocument.DocCatalog.PrevFocusedAnnotation(this.CurrentPage, null);
				if (rNewFocusedAnnotation != null)
				{
					if (rNewFocusedAnnotation.Page != this.CurrentPage)
					{
						SetPage(rNewFocusedAnnotation.Page.Index, false);
					}
					SetFocusedAnnotation(rNewFocusedAnnotation, false);
				}
				else
				{
					rNewFocusedAnnotation = this.CurrentPage.PreviousAnnotation(null);
					this.ActiveAnnotation = rNewFocusedAnnotation;
				}
			}

			if (rNewFocusedAnnotation != null)
			{
				DocumentView rDocumentView = rDocumentTab.ParentManager.DocumentView;
				RectangleF pBounds = rDocumentView.PDFToScreen(rDocumentTab.GetBounds(rNewFocusedAnnotation));
				if (!rDocumentView.Bounds.Contains(Rectangle.Round(pBounds)))
				{
					rDocumentView.JumpToMarkup(rNewFocusedAnnotation);
				}
			}

			this.rRedline.DocumentViewRefreshAll(this.rDocumentTab.ParentManager);
		}
		
		/// <summary>
		/// Records the current view as a GoTo action, with screen (0, 0) mapped to PDF space as the
		/// top-left visible point. Actual and Custom give XYZ with the scale; Width gives FitH;
		/// Height gives FitV at the left X; Page gives Fit. Returns null when there is no current
		/// page.
		/// </summary>
		internal AAction GetDefaultOpenAction()
		{
			Page rPage = this.CurrentPage;
			if (rPage != null)
			{
				ActionGoTo rAction = AAction.CreateAction(rPage.Doc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
				PointF rPoint = this.rDocumentTab.ParentManager.DocumentView.ScreenToPDF(new PointF(0, 0));
				switch (this.eScaleType)
				{
					case ZoomFitEnu.Actual:
					case ZoomFitEnu.Custom:
						rAction.EditXYZ(rPage, rPoint, this.nScale);
						break;
					case ZoomFitEnu.Width:
						// On a page rotated 90 or 270, the screen's vertical axis runs along PDF
						// X, so FitH takes X instead of Y.
						switch (rPage.Rotate % 360)
						{
							case 90:
							case 270:
								rAction.EditFitH(rPage, rPoint.X);
								break;
							default:
								rAction.EditFitH(rPage, rPoint.Y);
								break;
						}
						break;
					case ZoomFitEnu.Height:
						rAction.EditFitV(rPage, rPoint.X);
						break;
					case ZoomFitEnu.Page:
						rAction.EditFit(rPage);
						break;
				}
				return rAction;
			}
			return null;
		}
		
		/// <summary>
		/// The next annotation is found before the deletion. When NextAnnotation returns the same
		/// annotation, nothing is selected afterwards.
		/// </summary>
		internal void ActiveMarkupDeleteNext()
		{
			Annotation rMarkup = this.ActiveAnnotation;
			if (rMarkup != null)
			{
				Annotation rMarkupNext = this.CurrentPage.NextAnnotation(rMarkup);
				if(rMarkupNext == rMarkup)
				{
					rMarkupNext = null;
				}
				this.CurrentPage.DeleteAnnotation(rMarkup);
				this.ActiveAnnotation = rMarkupNext;
			}
		}
		
		internal void ActiveMarkupsDelete()
		{
			if (this.lsActiveAnnotations.Count == 0)
			{
				return;
			}
			
			// The list is copied so the loop walks a fixed set while annotations are deleted.
			List<Annotation> lsActiveMarkups = new List<Annotation>(this.lsActiveAnnotations);
			Annotation rActiveMarkupNext = null;
			
			string sName;
			// A single deletion adds the annotation's display text to the undo entry name.
			if (this.lsActiveAnnotations.Count == 1)
			{
				sName = Mirilix.Redline.Properties.Resources._ec74358b95c344a4865af6b4745c9eb0 + " " + this.lsActiveAnnotations[0].DisplayText;
			}
			else
			{
				sName = Mirilix.Redline.Properties.Resources._5c12e845afc34fdb95e7b35c1d4a1f68;
			}
			
			try
			{
				this.rRedline.eHistoryManager.Begin(this.rDocument, sName, this.GetPagePosition());
				foreach (Annotation rDeleteAnnotation in lsActiveMarkups)
				{
					// The next selection is the first NextAnnotation, taken before its source is
					// deleted, that is not itself being deleted. For example, deleting [A, B] in
					// page order A, B, C gives B (skipped) for A and then C for B, so C ends up
					// selected.
					if (rActiveMarkupNext == null)
					{
						rActiveMarkupNext = this.CurrentPage.NextAnnotation(rDeleteAnnotation);
						if (lsActiveMarkups.Contains(rActiveMarkupNext))
						{
							rActiveMarkupNext = null;
						}
					}
					rDeleteAnnotation.Page.DeleteAnnotation(rDeleteAnnotation);
				}
			}
			finally
			{
				// End runs in finally, so the history entry is closed even when a deletion throws.
				this.rRedline.eHistoryManager.End(this.rDocument);
			}
			
			this.ActiveAnnotation = rActiveMarkupNext;
		}

		/// <summary>
		/// Applies the zoom fit only when the current page's view fails CheckVisable against the
		/// display rectangle. Nothing happens when the current page is not among the fit pages.
		/// </summary>
		internal void AutoSetScaleFit(ZoomFitEnu pFitEnu)
		{
			DocumentView rDocumentView = this.rRedline.DocumentTabGetActive().ParentManager.DocumentView;
			Rectangle pDisplayRect = rDocumentView.DisplayRectangle;
			Page rPage = this.CurrentPage;
			if (rPage != null)
			{
				List<PageView> lsPageViews = this.GetFitPages();
				foreach (PageView rPageView in lsPageViews)
				{
					if (rPageView.Page == rPage)
					{
						if (!rPageView.CheckVisable(pDisplayRect))
						{
							rDocumentView.ZoomFit(pFitEnu);
						}
						return;
					}
				}
			}
		}
	}
}
