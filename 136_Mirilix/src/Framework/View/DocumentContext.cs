/*
 * Holds the view state of one document shown in a DocumentCanvas: the active page index, scale,
 * zoom-fit mode, scroll offset, rotation and page layout. It also holds the annotation selection
 * (active list, focused annotation, group-selected list, 3D scene) and a keyed store of cloneable
 * user data. Page changes go through the ActivePageIndex setter, which runs page close and open
 * triggers and clears the selection; SetPage, GoToPage and the Next/Prev/First/Last methods wrap
 * it and shift the offset for two-up layouts. GetFitPages builds the PageView list for the current
 * layout and can itself move the active page and offset. The nested PagePosition snapshots this
 * state, round-trips it through a pipe-separated string, applies it back and builds GoTo actions
 * from it.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Windows.PDF.Dependencies;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Edit;
using Mirilix.Windows.PDF;
using DradeZa.Forms;
using System.Globalization;
using System.Text;
using WinHitTester = DradeZa.Dependencies.WinHitTester;

namespace Mirilix.Framework.View
{
	public partial class DocumentContext
	{

		#region Private members

		/// <summary>
		/// Canvas that draws this context; it can be replaced through SetDocumentCanvas, and Clone
		/// gives the copy a different canvas while the document stays shared.
		/// </summary>
		private DocumentCanvas m_pDocumentCanvas = null;

		private Document m_pDocument = null;

		private object m_objTag = null;

		/// <summary>
		/// Selected annotations. Entry 0 is what ActiveAnnotation returns, and a group parent is
		/// stored ahead of its children, which are listed but not activated by the single-select
		/// path.
		/// </summary>
		private List<Annotation> m_lstActiveAnnotations = null;

		/// <summary>
		/// Keyboard or mouse focus. Setting a non-null focus clears ActiveAnnotation, and setting a
		/// non-null ActiveAnnotation clears the focus, so the two are not both set by these
		/// setters.
		/// </summary>
		private Annotation m_pFocusedAnnotation = null;

		/// <summary>
		/// Annotations picked inside a group; it is emptied whenever ActiveAnnotation is set to
		/// null.
		/// </summary>
		private List<Annotation> m_lstSelectedInGroupAnnotations = null;

		private Scene3D m_pScene3D = null;

		/// <summary>
		/// Shared by reference with every context made by Clone, unlike the user data, which is
		/// deep-copied.
		/// </summary>
		private Dictionary<Annotation3D, CommandCenter3D> m_mapCommandCenters3D = null;

		/// <summary>
		/// Per-context data keyed by name; values are cloned when copied to another context, so
		/// contexts do not share instances.
		/// </summary>
		private Dictionary<string, ICloneable> m_mapUserData;

		/// <summary>
		/// -1 means no page chosen yet; the first read of ActivePageIndex turns it into 0 through
		/// the setter.
		/// </summary>
		private int m_iPageIndex = -1;

		/// <summary>
		/// Zoom factor; SetScale clamps it to between 0.0625 and the MaximumZoom preference, and
		/// pixel sizes multiply it by Redline.BaseScaleX or BaseScaleY.
		/// </summary>
		private float m_fScale = 1.0f;

		private ZoomFitEnu m_enZoomType = ZoomFitEnu.Custom;

		/// <summary>
		/// Canvas position, in pixels, at which the active page is placed; GetFitPages lays out the
		/// other visible pages relative to it.
		/// </summary>
		private BBPointF m_pointOffset = BBPointF.Empty;

		/// <summary>
		/// View rotation in degrees, kept in the range 0 to 359 by SetRotation and added to each
		/// page's own Rotate.
		/// </summary>
		private int m_iRotation = 0;

		private PageLayoutEnum m_enPageLayout = PageLayoutEnum.OneColumn;

		private bool m_boolOpened = false;

		/// <summary>
		/// Pages whose open trigger is currently running, so that an open trigger which changes the
		/// page back to itself does not run again.
		/// </summary>
		private Stack<Page> m_stackPages;

		#endregion Private members

		/// <summary>
		/// Rotation a printout must use: the page's own rotation plus the view rotation.
		/// </summary>
		public int ActivePageRotation
		{
			// The rotation that will be the resultant rotation that will be
			// given to the software that prints Redline
			get
			{
				var activePageRotation = ActivePage.Rotate;
				// Example: a page with Rotate 270 viewed at 180 gives 450, and the modulo below
				// turns that into 90.
				var totalRotation = activePageRotation + Rotation;
				var finalRotation = totalRotation % 360;
				return finalRotation;
			}
		}

		/// <summary>
		/// Builds a fresh context for a document with nothing selected, page index -1, scale 1, no
		/// offset, no rotation and a Custom zoom type; only the page layout depends on preferences
		/// and on the document.
		/// </summary>
		public DocumentContext(DocumentCanvas pDocumentCanvas, Document pDocument, PageLayoutEnum pDefaultPageLayout)
		{
			m_pDocumentCanvas = pDocumentCanvas;
			m_pDocument = pDocument;
			m_objTag = null;

			m_lstActiveAnnotations = new List<Annotation>();
			m_pFocusedAnnotation = null;
			m_pScene3D = null;
			m_mapCommandCenters3D = new Dictionary<Annotation3D, CommandCenter3D>();
			
			m_lstSelectedInGroupAnnotations = new List<Annotation>();
			m_mapUserData = new Dictionary<string, ICloneable>();

			m_iPageIndex = -1;
			m_fScale = 1.0f;
			m_pointOffset = BBPointF.Empty;
			m_iRotation = 0;
			m_enZoomType = ZoomFitEnu.Custom;

			// Preference values 0 to 3 pick a fixed layout and 5 picks by page size; any other
			// value, 4 included, falls to the default branch, which takes the document catalog's
			// layout and uses pDefaultPageLayout when that layout is None.
			switch ((int)APreferences.Keg.DocumentPageLayout)
			{
				case 0: {
					m_enPageLayout = PageLayoutEnum.SinglePage;
					break;
				}
				case 1: {
					m_enPageLayout = PageLayoutEnum.OneColumn;
					break;
				}
				case 2: {
					m_enPageLayout = PageLayoutEnum.TwoPageLeft;
					break;
				}
				case 3: {
					m_enPageLayout = PageLayoutEnum.TwoColumnLeft;
					break;
				}
				default: {
					m_enPageLayout = pDocument.DocCatalog.PageLayout;
					if (m_enPageLayout == PageLayoutEnum.None) {
						m_enPageLayout = pDefaultPageLayout;
					}
					break;
				}
				case 5: {
					bool hasLargePages = false;
					// Stops at the first page 1008 or more wide. Example: widths 612 and 1224 end
					// the loop on the second page and give SinglePage; if every page is narrower
					// the result is OneColumn.
					foreach (Page page in m_pDocument.DocCatalog.Pages) {
						hasLargePages = hasLargePages || page.Width >= 1008f;
						if (hasLargePages) {
							break;
						}
					}
					if (hasLargePages) {
						m_enPageLayout = PageLayoutEnum.SinglePage;
					}
					else {
						m_enPageLayout = PageLayoutEnum.OneColumn;
					}
					break;
				}
			}
			m_boolOpened = false;
			m_stackPages = new Stack<Page>();
		}

		/// <summary>
		/// Copy used by Clone: the new context gets empty selection lists and no 3D scene, the same
		/// command-center dictionary instance, cloned user data and the source's page, scale, zoom,
		/// offset, rotation, layout and opened flag.
		/// </summary>
		private DocumentContext(DocumentContext pDocumentContext, DocumentCanvas pDocumentCanvas)
		{
			m_lstActiveAnnotations = new List<Annotation>();
			m_pFocusedAnnotation = null;
			m_pScene3D = null;
			// Assigning the dictionary rather than copying it means 3D command centers added
			// through either context are seen by both.
			m_mapCommandCenters3D = pDocumentContext.m_mapCommandCenters3D;
			
			m_lstSelectedInGroupAnnotations = new List<Annotation>();

			m_pDocumentCanvas = pDocumentCanvas;
			m_pDocument = pDocumentContext.m_pDocument;
			m_objTag = null;
			m_mapUserData = new Dictionary<string, ICloneable>();
			// Each value is cloned through ICloneable, so changing data in the copy leaves the
			// source untouched.
			foreach(var pKey in pDocumentContext.m_mapUserData.Keys) {
				m_mapUserData[pKey] = (ICloneable)pDocumentContext.m_mapUserData[pKey].Clone();
			}
			CopyContextDataFrom(pDocumentContext);
			
			// Reads the source's ActivePageIndex property rather than its field, so a source still
			// at -1 is moved to page 0, with page events, before the value is copied.
			m_iPageIndex = pDocumentContext.ActivePageIndex;
			m_fScale = pDocumentContext.m_fScale;
			m_enZoomType = pDocumentContext.m_enZoomType;
			m_pointOffset = pDocumentContext.m_pointOffset;
			m_iRotation = pDocumentContext.m_iRotation;
			m_enPageLayout = pDocumentContext.m_enPageLayout;
			m_boolOpened = pDocumentContext.m_boolOpened;
			// A new stack, because the source's open-trigger guard belongs to the source's own
			// page changes.
			m_stackPages = new Stack<Page>();
		}

		/// <summary>
		/// Resets this context for reloaded document data: selection, focus, 3D scene, user data,
		/// context data, page index, scale, offset and rotation go back to their start values, and
		/// the layout is chosen again by the same preference rules as the constructor.
		/// </summary>
		public void SwitchDocumentData(PageLayoutEnum pDefaultPageLayout)
		{
			m_lstActiveAnnotations = new List<Annotation>();
			m_pFocusedAnnotation = null;
			m_pScene3D = null;

			m_lstSelectedInGroupAnnotations = new List<Annotation>();
			m_mapUserData = new Dictionary<string, ICloneable>();
			// Context data is replaced by an empty dictionary here, while CopyDataFrom and the
			// copy constructor copy it from another context.
			m_mapContextData = new Dictionary<string, Mirilix.Core.Framework.DocumentView.IDocumentContextData>();

			m_iPageIndex = -1;
			m_fScale = 1.0f;
			m_pointOffset = BBPointF.Empty;
			m_iRotation = 0;

			// Same choice as in the constructor: 0 to 3 fixed, 5 by page width, any other value
			// from the catalog with pDefaultPageLayout when the catalog has None.
			switch ((int)APreferences.Keg.DocumentPageLayout) {
				case 0: {
					m_enPageLayout = PageLayoutEnum.SinglePage;
					break;
				}
				case 1: {
					m_enPageLayout = PageLayoutEnum.OneColumn;
					break;
				}
				case 2: {
					m_enPageLayout = PageLayoutEnum.TwoPageLeft;
					break;
				}
				case 3: {
					m_enPageLayout = PageLayoutEnum.TwoColumnLeft;
					break;
				}
				default: {
					m_enPageLayout = m_pDocument.DocCatalog.PageLayout;
					if (m_enPageLayout == PageLayoutEnum.None) {
						m_enPageLayout = pDefaultPageLayout;
					}
					break;
				}
				case 5: {
					bool hasLargePages = false;
					foreach (Page page in m_pDocument.DocCatalog.Pages) {
						hasLargePages = hasLargePages || page.Width >= 1008f;
						if (hasLargePages) {
							break;
						}
					}
					if (hasLargePages) {
						m_enPageLayout = PageLayoutEnum.SinglePage;
					}
					else {
						m_enPageLayout = PageLayoutEnum.OneColumn;
					}
					break;
				}
			}
			// m_enZoomType is not reset above, so the refit uses the zoom mode the context already
			// had, applied to the scale just reset to 1.
			m_pDocumentCanvas.ZoomFit(m_enZoomType);
			Redline.Core.OnPageContextChanged(this, false);
		}

		public object Tag
		{
			get { return m_objTag; }
			set { m_objTag = value; }
		}

		/// <summary>
		/// An action held for this context to carry out later (a link into this document followed
		/// with Ctrl held), or null.
		/// </summary>
		public AAction PendingAction { get; set; }

		public DocumentView DocumentView
		{
			get { return m_pDocumentCanvas.DocumentView; }
		}

		public DocumentCanvas DocumentCanvas
		{
			get { return m_pDocumentCanvas; }
		}

		/// <summary>
		/// Brings a markup into view on the canvas that shows this context.
		/// </summary>
		public void JumpToMarkup(Annotation pAnnotation)
		{
			m_pDocumentCanvas?.JumpToMarkup(pAnnotation);
		}

		/// <summary>
		/// Brings a rectangle of a page into view on the canvas that shows this context.
		/// </summary>
		public void JumpToRectangle(Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh)
		{
			m_pDocumentCanvas?.JumpToRectangle(pPage, pRectangle, pCenter, pRefresh);
		}

		/// <summary>
		/// Zooms this context's view onto a rectangle given in screen coordinates.
		/// </summary>
		public void ZoomToRectangle(BBRectangleF pScreenRectangle)
		{
			m_pDocumentCanvas?.ZoomToRectangle(pScreenRectangle, this);
		}

		public bool Opened
		{
			get { return m_boolOpened; }
			set { m_boolOpened = value; }
		}

		public void SetDocumentCanvas(DocumentCanvas pDocumentCanvas)
		{
			m_pDocumentCanvas = pDocumentCanvas;
		}

		/// <summary>
		/// Returns null for a key that was never set or was cleared by SetData with null.
		/// </summary>
		public ICloneable GetData(string pKey)
		{
			if (m_mapUserData.ContainsKey(pKey)) {
				return m_mapUserData[pKey];
			}
			return null;
		}

		/// <summary>
		/// A null value removes the key instead of storing null, so GetData cannot tell a cleared
		/// key from one never set.
		/// </summary>
		public void SetData(string pKey, ICloneable pData)
		{
			if (pData == null) {
				m_mapUserData.Remove(pKey);
				return;
			}
			m_mapUserData[pKey] = pData;
		}

		/// <summary>
		/// Merges the source's data into this context: keys present in the source are overwritten
		/// with clones, and keys only this context has are kept.
		/// </summary>
		public void CopyDataFrom(DocumentContext pSource)
		{
			foreach (var pKey in pSource.m_mapUserData.Keys) {
				m_mapUserData[pKey] = (ICloneable)pSource.m_mapUserData[pKey].Clone();
			}
			CopyContextDataFrom(pSource);
		}

		/// <summary>
		/// Returns 0 both when no thumbnail selection exists and when GetSelectedPages filters out
		/// a selection made only of the current page.
		/// </summary>
		public int GetSelectedPagesCount()
		{
			var pages = GetSelectedPages();
			if ((pages != null) && (pages.Count > 0)) {
				return pages.Count;
			}
			return 0;
		}

		// Given an PDF annotation, provide it's bounding region rectangle.
		// Whereas GetAnnotationRect is a simple wrapper for calling GetRect()
		// on the annotation itself (and then providing the BasePage data), this
		// function will traverse the annotation object mapping and construct
		// the best fit region for a grouped collection of annotations, given
		// any single annotation that belongs to a group hierarchy.

		public BBRectangleF GetAnnotationRectWithGroup(Annotation ann)
		{
			// A grouped child with a parent is resolved by recursing upward until an annotation
			// that is not such a child is reached, so any member of a nested group gives the
			// rectangle of the topmost parent.
			if (ann is AnnotationMarkup && ((AnnotationMarkup)ann).IsGroupedChild && ((AnnotationMarkup)ann).GroupParent != null ) { 
					return GetAnnotationRectWithGroup(((AnnotationMarkup)ann).GroupParent);
			}
			// A group parent reports the rectangle covering its whole group at the current
			// rotation and zoom.
			if (ann.IsGroupedParent) { 
					return ann.GetGroupRect(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX); 
			}
			// Not part of a group: the annotation's own rectangle from GetAnnotationRect.
			return GetAnnotationRect(ann);
		}

		// The same region at a given scale on an unrotated page, for callers that have no view.
		public static BBRectangleF GetAnnotationRectWithGroup(Annotation ann, float pScale)
		{
			// Same upward walk as the instance overload, but with rotation 0 and the given scale
			// instead of this context's state.
			if (ann is AnnotationMarkup && ((AnnotationMarkup)ann).IsGroupedChild && ((AnnotationMarkup)ann).GroupParent != null ) { 
					return GetAnnotationRectWithGroup(((AnnotationMarkup)ann).GroupParent, pScale);
			}
			if (ann.IsGroupedParent) { 
					return ann.GetGroupRect(0, pScale * Redline.BaseScaleX, Redline.BaseScaleX); 
			}
			return ann.GetRect(0, pScale * Redline.BaseScaleX, Redline.BaseScaleX);
		}

		public BBRectangleF GetAnnotationRect(Annotation ann)
		{
			return ann.GetRect(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX);
		}

		// Similar to GetAnnotationRectWithGroup, GetAnnotationDisplayPath
		// returns a polygonal path that defines an annotation.
		public BBPointF[] GetAnnotationDisplayPath(AnnotationMarkup ann)
		{
			// A group parent gives the outline of the whole group; anything else gives its own
			// outline, both at the current rotation and zoom.
			if (ann.IsGroupedParent) {
				return ann.GetGroupBoundingPath(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX);
			}
			return ann.GetBoundingPath(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX);
		}

		/// <summary>
		/// Converts the annotation's hit area at the current rotation and zoom into a GDI+ Region
		/// the caller can test points against.
		/// </summary>
		public Region GetAnnotationSelectableRegion(Annotation ann) {
			WinHitTester hitTester;
			hitTester = ann.GetHitTester(m_iRotation, m_fScale * Redline.BaseScaleX, Redline.BaseScaleX) as WinHitTester;
			// The hit tester keeps its area as a cluster of regions: their scans make up one region.
			Region region = new Region();
			// Starts from an empty region, because a new Region covers an infinite area and each
			// union would then add nothing.
			region.MakeEmpty();
			foreach (RectangleF scan in hitTester.RegionCluster.GetRegionScans(new System.Drawing.Drawing2D.Matrix()))
				region.Union(scan);
			return region;
		}

		public PagePosition GetPagePosition(int pPageIndex)
		{
			return new PagePosition(this, pPageIndex);
		}

		public PagePosition GetPagePosition()
		{
			return new PagePosition(this);
		}

		/// <summary>
		/// Scale, offset and rotation are always copied from the other context; zoom type, layout
		/// and page are copied only when pSyncDocument is true.
		/// </summary>
		public void SynchronizeWith(DocumentContext pDocumentTabInfo, bool pSyncDocument)
		{
			m_fScale = pDocumentTabInfo.m_fScale;
			m_pointOffset = pDocumentTabInfo.m_pointOffset;
			m_iRotation = pDocumentTabInfo.m_iRotation;
			if (pSyncDocument) {
				m_enZoomType = pDocumentTabInfo.m_enZoomType;
				m_enPageLayout = pDocumentTabInfo.m_enPageLayout;
				// Goes through the property setter, so the page close and open triggers run and
				// this context's selection and focus are cleared when the page differs.
				ActivePageIndex = pDocumentTabInfo.ActivePageIndex;
			}
			Redline.Core.OnPageContextChanged(this, false);
		}

		#region FocusedAnnotation

		public Annotation FocusedAnnotation
		{
			get { return m_pFocusedAnnotation; }
		}

		public void ClearFocusedAnnotation()
		{
			SetFocusedAnnotation(null, false);
		}

		/// <summary>
		/// Moves focus to pAnnotation, or clears it when null. An annotation whose CanFocus is
		/// false is ignored, and passing the annotation already focused does nothing.
		/// </summary>
		public void SetFocusedAnnotation(Annotation pAnnotation, bool pMouse)
		{
			if ((pAnnotation != null) && (!pAnnotation.CanFocus)) {
				return;
			}
			if (pAnnotation != m_pFocusedAnnotation) {
				// Focusing something drops the active selection; clearing focus leaves the
				// selection alone.
				if (pAnnotation != null) {
					ActiveAnnotation = null;
				}

				// Modifier keys are read once so the losing and the gaining annotation see the
				// same state.
				InputManager inputManager = Redline.Core.InputManager;
				bool shiftIsDown = inputManager.SHIFTDown;
				bool ctrlIsDown = inputManager.CTRLDown;
				bool altIsDown = inputManager.ALTDown;

				// The field is updated before either ProcessFocus call, so the old annotation is
				// told it lost focus while FocusedAnnotation already reports the new one.
				Annotation pOldAnnotation = m_pFocusedAnnotation;
				m_pFocusedAnnotation = pAnnotation;

				if (pOldAnnotation != null) {
					pOldAnnotation.ProcessFocus(false, shiftIsDown, ctrlIsDown, altIsDown);
				}
				if (m_pFocusedAnnotation != null) {
					m_pFocusedAnnotation.ProcessFocus(true, shiftIsDown, ctrlIsDown, altIsDown);
				}

				// Form widgets also become the input annotation, and a fillable text, combo or
				// list field selects the matching edit interaction.
				if (m_pFocusedAnnotation is AnnotationWidget)
				{
					string strInteractionKey = "PanZoom";
					Redline.Core.InputManager.CurrentInputAnnotation = m_pFocusedAnnotation;

					var pInputTextField = (m_pFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
					var pInputCombobox = (m_pFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceComboBox;
					var pInputListbox = (m_pFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceListBox;

					// The first matching fillable type wins; a field that is none of these, or
					// cannot be filled, leaves the key at PanZoom and the current interaction
					// unchanged.
					if (pInputTextField != null && pInputTextField.CanFill)
						strInteractionKey = "EditTextFieldContent";
					else if (pInputCombobox != null && pInputCombobox.CanFill)
						strInteractionKey = "EditComboBoxContent";
					else if (pInputListbox != null && pInputListbox.CanFill)
						strInteractionKey = "EditListBoxContent";

					if (strInteractionKey != "PanZoom")
					{
						// When the edit interaction is already current, SetCurrentInteraction is
						// not called, so it is reset and initialised here to pick up the new
						// field.
						if (Redline.Core.InputManager.CurrentInteraction.Key == strInteractionKey)
						{
							Redline.Core.InputManager.CurrentInteraction.Reset();
							Redline.Core.InputManager.CurrentInteraction.Init(); 
							// If you use control key and mouse down on non widget area, reset the current
							// interaction to pan and zoom, but the right interaction will not be reset,
							// so we have to manually reset init here. 
						}
						else
							Redline.Core.InputManager.SetCurrentInteraction(strInteractionKey);
					}

					// Null unless the interaction now current is a rich-text editor.
					AEditRichText pAEdit = Redline.Core.InputManager.CurrentInteraction as AEditRichText;

					// focus with tab, select text
					if (!pMouse && pAEdit != null)
						pAEdit.Editor.SelectAll();
				}

				// Raised only when the focus actually changed, including a change to null.
				Redline.Core.OnFocusAnnotationChanged(m_pFocusedAnnotation);
			}
		}

		#endregion FocusedAnnotation

		#region SelectedInGroupAnnotations

		public List<Annotation> SelectedInGroupAnnotations
		{
			get { return m_lstSelectedInGroupAnnotations; }
		}

		public int SelectedInGroupAnnotationsCount
		{
			get { return m_lstSelectedInGroupAnnotations.Count; }
		}

		public bool IsAnnotationSelectedInGroup(Annotation pAnnotation)
		{
			if (m_lstSelectedInGroupAnnotations.Contains(pAnnotation)) { 
				return true;
			}
			return false;
		}

		public void AddSelectedInGroupAnnotation(Annotation pAnnotation)
		{
			if (!m_lstSelectedInGroupAnnotations.Contains(pAnnotation)) {
				m_lstSelectedInGroupAnnotations.Add(pAnnotation);
			}
		}

		public void RemoveSelectedInGroupAnnotation(Annotation pAnnotation)
		{
			if (m_lstSelectedInGroupAnnotations.Contains(pAnnotation)) {
				m_lstSelectedInGroupAnnotations.Remove(pAnnotation);
			}
		}

		public void ClearSelectedInGroupAnnotations()
		{
			m_lstSelectedInGroupAnnotations.Clear();
		}
		#endregion SelectedInGroupAnnotations


		#region ActiveAnnotations Methods 

		/// <summary>
		/// 
		/// A collection of logically grouped annotations that exist on different pages (for example) but
		/// that are still subject to changes of any state (selection scale, rotation position etc)
		/// (used for MultiSelectTextEdit)
		/// </summary>
		public List<Annotation> ActiveAnnotations
		{
			get { return m_lstActiveAnnotations; }
		}

		/// <summary>
		/// 
		/// The Annotation that are representing the output of a specialized function, this property is used in Redline
		/// to apply rotation, scaling and moving command events.
		/// 
		/// e.g change annotation selection in Redline.DockTabsList_SelectedIndexChanged
		/// </summary>
		public Annotation ActiveAnnotation
		{
			 // Representation of an Annotation property that is a composite of existing subjects, it 
			// activates a collection of 1 or many annotations to an external interaction.
			get {
				// The first entry of the selection list, or null when nothing is selected.
				List<Annotation> lstActiveAnnotations = ActiveAnnotations;
				if (lstActiveAnnotations.Count > 0) {
					return lstActiveAnnotations[0];
				}
				return null;
			}
			// Setting replaces the selection with value and its group, or clears it when null.
			// Selecting a member already in the list only moves it to the front, and the
			// thumbnails and listeners are told when the selection changed.
			set {

				// clear currently focused annotation while this annotation is selected
				if (value != null) {
					ClearFocusedAnnotation();
				} else {
					ClearSelectedInGroupAnnotations();
				}
				
				// Deactivate existing selected annotation
				int selectedCount = m_lstActiveAnnotations.Count;
				if (selectedCount > 0) {
					// Re-selecting something already selected keeps the list's contents and
					// reorders them instead of rebuilding.
					if ((value != null) && (m_lstActiveAnnotations.Contains(value))) {
					
						// Doublecheck - If the value is a grouped child, we need to store the parent as the selected annotation instead
						// we'll keep the structure of the collection as is
						if (value is AnnotationMarkup && ((value as AnnotationMarkup).GroupParent != null)) { 
							// A grouped child is swapped for its parent, so it is the parent that
							// moves to the front.
							value = (value as AnnotationMarkup).GroupParent;
						}

						m_lstActiveAnnotations.Remove(value);
						m_lstActiveAnnotations.Insert(0, value);
						// Both the new first entry and the one now second are activated, which
						// reactivates the entry that used to lead.
						m_lstActiveAnnotations[0].Activate();
						if (m_lstActiveAnnotations.Count > 1) {
							m_lstActiveAnnotations[1].Activate();
						}
						Redline.Core.OnSelectionAnnotationsChanged(m_lstActiveAnnotations);
						return;
					} else {
						// Grouped children are neither deactivated here nor re-added below unless
						// they belong to the new value's group.
						for (int iIndex = 0; iIndex < m_lstActiveAnnotations.Count; iIndex++) {
							Annotation annotation = m_lstActiveAnnotations[iIndex];

							// Do not deactivate grouped children at this stage, we want them to remain as part of the event processing
							var annot = annotation as AnnotationMarkup;
							if (annot == null || !annot.IsGroupedChild) {
								annotation.DeActivate();
							}
						}
						m_lstActiveAnnotations.Clear();
					}
				}

				// Set the new selected annotation, if it isn't null
				if (value != null) {
					// For a markup, related annotations are its group children; a markup with no
					// children but a group parent is replaced by that parent and its children are
					// used instead.
					List<AnnotationMarkup> lstRelatedAnnotations = null;
					if (value is AnnotationMarkup) {
						AnnotationMarkup objParentAnnotation = value as AnnotationMarkup;
						// Get any child annotations, but also check that this annotation is not a child itself
						lstRelatedAnnotations = objParentAnnotation.GetGroupChildren().ToList();
						if (lstRelatedAnnotations.Count == 0) {
							AnnotationMarkup pParentMarkup = objParentAnnotation.GroupParent as AnnotationMarkup;
							if (pParentMarkup != null) {
								value = pParentMarkup;
								lstRelatedAnnotations = pParentMarkup.GetGroupChildren().ToList();
							}
						}
					}

					// Example: for parent P with children C1 and C2, selecting C1 on an empty list
					// stores P, C1, C2 in that order and activates only P.
					if (lstRelatedAnnotations != null && lstRelatedAnnotations.Count > 0) {
						m_lstActiveAnnotations.Add(value);
						value.Activate();
						foreach (AnnotationMarkup group_annotation in lstRelatedAnnotations) {
							m_lstActiveAnnotations.Add(group_annotation);
						}
					} else {
						m_lstActiveAnnotations.Add(value);
						value.Activate();
					}
				}
				// Nothing was selected before or after, so no thumbnail or selection change is
				// raised.
				if ((selectedCount == 0) && (m_lstActiveAnnotations.Count == 0)) {
					return;
				}
				// Thumbnail page selection is cleared whenever the annotation selection changes
				// through this setter.
				DockTabThumbnails pDockTabThumbnails = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
				pDockTabThumbnails.SelectPages(null);
				Redline.Core.OnSelectionAnnotationsChanged(m_lstActiveAnnotations);
			}
		}

		/// <summary>
		/// 
		/// The active annotation representing a 3D annotation and a interactive 3D scene context,
		/// changing this property means we directly modify the annotated scene in any documents state
		/// or page representation.
		/// 
		/// e.g change annotation selection in Redline.DockTabsList_SelectedIndexChanged
		/// </summary>
		public Scene3D ActiveScene3D
		{
			get { return m_pScene3D; }
			// The selection-3D event is raised only when a different scene is assigned, including
			// a change to or from null.
			set {
				if (m_pScene3D != value) {
					m_pScene3D = value;
					Redline.Core.OnSelection3DChanged();
				}
			}
		}

		/// <summary>
		/// 
		/// Property representation of a 3D annotation
		/// </summary>
		public Annotation3D ActiveAnnotation3D
		{
			get
			{
				if (m_pScene3D != null)
				{
					return m_pScene3D.Annotation3D;
				}
				return null;
			}
		}

		/// <summary>
		/// Select the given set of annotations. They may span multiple pages.
		/// Must have at least one annotation.
		/// 
		/// e.g change annotation selection in DockTabThumbnailMain.cs
		/// </summary>
		/// <param name="pAnnotations">Annotations to select</param>
		public void SelectAnnotations(List<Annotation> pAnnotations)
		{
			// An empty or null list clears the selection through the ActiveAnnotation setter
			// instead of reaching the code below.
			if (pAnnotations == null || pAnnotations.Count == 0) {
				ActiveAnnotation = null;
				return;
			}

			ClearFocusedAnnotation();
			#region Deactivate existing selected annotations

			// Previously selected annotations that are also in pAnnotations are left active; the
			// list itself is still emptied and rebuilt.
			foreach (Annotation annotation in m_lstActiveAnnotations)
			{
				// Do not deactivate grouped children at this stage, we want them to remain as part of the event processing
				var annot = annotation as AnnotationMarkup;
				if (annot == null || !annot.IsGroupedChild) {
					if (!pAnnotations.Contains(annotation))
						annotation.DeActivate();
				}
			}
			m_lstActiveAnnotations.Clear();

			#endregion

			// Normalises the request so that any grouped child stands for its parent and each
			// parent appears once; plain markups and non-markups are kept as given, duplicates
			// included.
			List<Annotation> lstAnnotation = new List<Annotation>();
			foreach (Annotation item in pAnnotations) {
				AnnotationMarkup pMarkup = item as AnnotationMarkup;
				if (pMarkup != null)
				{
					if (item.IsGroupedParent)
					{
						if (!lstAnnotation.Contains(item))
							lstAnnotation.Add(item);
					}
					else if (pMarkup.IsGroupedChild)
					{
						if (!lstAnnotation.Contains(pMarkup.GroupParent))
							lstAnnotation.Add(pMarkup.GroupParent);
					}
					else
					{
						lstAnnotation.Add(item);
					}
				}
				else
				{
					lstAnnotation.Add(item);
				}
			}

			#region Select the new set of annotations

			// Expands each group parent into the parent followed by its children, giving the same
			// parent-then-children order the single-select setter uses.
			List<Annotation> lstCacheAnnotation = new List<Annotation>();
			foreach (Annotation item in lstAnnotation)
			{
				lstCacheAnnotation.Add(item);
				if(item.IsGroupedParent)
				{
					AnnotationMarkup pGroupParentMarkup = item as AnnotationMarkup;
					foreach (Annotation child in pGroupParentMarkup.GetGroupChildren())
					{
						lstCacheAnnotation.Add(child);
					}
					
				}
			}

			// Children go into the list but only the others are activated, as in the single-select
			// setter.
			foreach (Annotation annotation in lstCacheAnnotation) {
				m_lstActiveAnnotations.Add(annotation);

				// Do not activate grouped children at this stage
				var annot = annotation as AnnotationMarkup;
				if (annot == null || !annot.IsGroupedChild) {
					annotation.Activate();
				}
			}
			Redline.Core.OnSelectionAnnotationsChanged(m_lstActiveAnnotations);

			// Select the thumbnails
			#region Compute set of pages

			HashSet<int> pageNumbers=new HashSet<int>();
			// Collects the distinct page indexes of the selection. Example: annotations on pages
			// 4, 1 and 4 give the sorted list 1, 4 for the thumbnails.
			foreach (Annotation annotation in m_lstActiveAnnotations) {
				int pageInd = annotation.Page.Index;
				if (!pageNumbers.Contains(pageInd))
					pageNumbers.Add(pageInd);
			}
			// sort the list
			List<int> pages = new List<int>(pageNumbers);
			pages.Sort();

			#endregion
			// tell thumbnail to select these pages
			{
				// Unlike the ActiveAnnotation setter, which clears the thumbnail selection, this
				// selects the pages that hold the chosen annotations.
				DockTabThumbnails pDockTabThumbnails = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
				pDockTabThumbnails.SelectPages(pages);
			}

			#endregion
		}

		/// <summary>
		/// Process an Annotation that is a representation of a user interfacing event
		/// that utilizing a set of grouped Annotations and their respective states.
		/// 
		/// If the annotation does not currently exist within ActiveAnnotations we will append it,
		/// otherwise remove it from this collection.
		/// </summary>
		/// <param name="pAnnotation">Annotations to remove/append to the activity selection</param>
		public void ProcessMultiSelectAnnotation(Annotation pAnnotation)
		{
			// Toggles pAnnotation and its group in the selection: a member is removed with its
			// children, a non-member is appended with them. A null argument is ignored.
			if (pAnnotation == null) {
				return;
			}
			ClearFocusedAnnotation();
			List<AnnotationMarkup> lstRelatedAnnotations = null;
			// A grouped child stands for its parent here too; for a non-markup the related list
			// stays null and only the annotation itself is toggled.
			AnnotationMarkup pParentMarkup = pAnnotation as AnnotationMarkup;
			if (pParentMarkup != null) {
				lstRelatedAnnotations = pParentMarkup.GetGroupChildren().ToList();
				if (lstRelatedAnnotations.Count == 0) {
					AnnotationMarkup pGroupParentMarkup = pParentMarkup.GroupParent as AnnotationMarkup;
					if (pGroupParentMarkup != null) {
						pAnnotation = pGroupParentMarkup;
						lstRelatedAnnotations = pGroupParentMarkup.GetGroupChildren().ToList();
					}
				}
			}
			if (m_lstActiveAnnotations.Contains(pAnnotation)) {
				// Recorded before removal so that, if the leading entry goes, the entry that moves
				// into first place can be activated.
				bool boolIsFirstAnnotation = (m_lstActiveAnnotations.IndexOf(pAnnotation) == 0);

				/* Deactivate the main annotation and associated grouped children */

				pAnnotation.DeActivate();
				m_lstActiveAnnotations.Remove(pAnnotation);

				// Children are deactivated and removed along with the parent even if they were not
				// in the list.
				if ((lstRelatedAnnotations != null) && lstRelatedAnnotations.Count > 0) {
					foreach (Annotation group_annotation in lstRelatedAnnotations) {
						group_annotation.DeActivate();
						m_lstActiveAnnotations.Remove(group_annotation);
					}
				}
				// Keeps entry 0, the one ActiveAnnotation reports, active after the old leader is
				// removed.
				if (boolIsFirstAnnotation && (m_lstActiveAnnotations.Count > 0)) {
					m_lstActiveAnnotations[0].Activate();
				}
			} else {
				// Unlike the single-select setter, appended children are activated here as well as
				// the parent.
				m_lstActiveAnnotations.Add(pAnnotation);
				pAnnotation.Activate();

				// In the case of a grouped commented toggle, select AND loads first the marker item, then
				// all child comments, do this by appending to the ActiveAnnotations list
				if ((lstRelatedAnnotations != null) && lstRelatedAnnotations.Count > 0) {
					foreach (Annotation group_annotation in lstRelatedAnnotations) {
						m_lstActiveAnnotations.Add(group_annotation);
						group_annotation.Activate();
					}
				}
			}

			Redline.Core.OnSelectionAnnotationsChanged(m_lstActiveAnnotations);
		}

		/// <summary>
		/// Looks only on the active page and takes the first annotation whose NameID equals pName;
		/// no match, no active page or a null name all clear the selection.
		/// </summary>
		public void SelectAnnotationByName(string pName)
		{
			if (pName == null) {
				ActiveAnnotation = null;
				return;
			}
			Page pPage = ActivePage;
			if (pPage != null) {
				foreach (Annotation pAnnotation in pPage.Annotations) {
					if (pAnnotation.NameID == pName) {
						ActiveAnnotation = pAnnotation;
						return;
					}
				}
			}
			ActiveAnnotation = null;
		}

		/// <summary>
		/// Selects every markup on the active page whose Title equals pUserName, using the page's
		/// AnnotationsWithRemote list. When there is no active page the selection is left as it
		/// was.
		/// </summary>
		public void SelectAnnotationsByAuthor(string pUserName, bool pExcludeStatusMarkups = false)
		{
			if (pUserName == null) {
				ActiveAnnotation = null;
				return;
			}
			Page pPage = ActivePage;
			if (pPage != null) {
				List<Annotation> lstAnnotations = new List<Annotation>();
				foreach (Annotation pAnnotation in pPage.Annotations.AnnotationsWithRemote) {
					if (pAnnotation is AnnotationMarkup) {
						if ((pAnnotation as AnnotationMarkup).Title == pUserName) {
							lstAnnotations.Add(pAnnotation);
						}
					}
				}
				// With pExcludeStatusMarkups set, text annotations that carry a StateModel are
				// dropped from the result.
				if (pExcludeStatusMarkups) {
					lstAnnotations.RemoveAll(delegate(Annotation annotation){
						AnnotationText anno = annotation as AnnotationText;
						if (anno != null && anno.StateModel != null) {
							//Text Whose Reply Type is Reply or Group
							return true;
						}
						return false;
					});
				}
				// An empty result reaches SelectAnnotations, which then clears the selection.
				SelectAnnotations(lstAnnotations);
			}
		}

		/// <summary>
		/// True only for exactly two annotations of which at least one is a free-text annotation
		/// whose IsValidCloud9 returns true; DeleteAnnotations then names the first item in the
		/// undo description as if one markup were deleted.
		/// </summary>
		internal static bool OnlyTwoMarkups( List<Annotation> markups ) 
		{
			if ( markups.Count != 2 ) {
				return false;
			}
			return ( markups.Any( IsCloudy ) );
		}

		private static bool IsCloudy( Annotation a ) {
			return (a is AnnotationFreeText) && ((AnnotationFreeText)a).IsValidCloud9();
		}

		#endregion ActiveAnnotations Methods

		/// <summary>
		/// A copy of this context bound to another canvas, made by the private copy constructor.
		/// </summary>
		public DocumentContext Clone(DocumentCanvas pDocumentCanvas)
		{
			return new DocumentContext(this, pDocumentCanvas);
		}

		/// <summary>
		/// True when both documents lack a catalog, or when both have one and the active page
		/// indexes match; a null document on either side gives false.
		/// </summary>
		private bool EqualsCoarse(DocumentContext pDocumentContext)
		{
			if ((m_pDocument != null) && (m_pDocument.DocCatalog == null) && (pDocumentContext.m_pDocument != null) && (pDocumentContext.m_pDocument.DocCatalog == null)) {
				return true;
			}
			// Reading ActivePageIndex on either context can move a context still at -1 to page 0,
			// with page events, as a side effect of this comparison.
			if ((m_pDocument != null) && (m_pDocument.DocCatalog != null) && (pDocumentContext.m_pDocument != null) && (pDocumentContext.m_pDocument.DocCatalog != null) && (ActivePageIndex == pDocumentContext.ActivePageIndex)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Two contexts are equal when they share the same document, canvas and tag instances, pass
		/// EqualsCoarse and have the same scale, offset and rotation; zoom type and layout are not
		/// compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is DocumentContext)) {
				return false;
			}
			DocumentContext pDocumentContext = (DocumentContext)obj;
			if ((m_pDocument == pDocumentContext.m_pDocument) && (m_pDocumentCanvas == pDocumentContext.m_pDocumentCanvas) && (m_objTag == pDocumentContext.m_objTag) && EqualsCoarse(pDocumentContext) && (m_fScale == pDocumentContext.m_fScale) && (m_pointOffset == pDocumentContext.m_pointOffset) && (m_iRotation == pDocumentContext.m_iRotation)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// The base object hash, so two contexts that Equals calls equal can still hash
		/// differently.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Document backing this context.
		/// </summary>
		public Document Document
		{
			get { return m_pDocument; }
		}

		private DocumentContextModel m_oDocumentContextModel;

		/// <summary>
		/// The model side of this context, for the view models; made on first use.
		/// </summary>
		public Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.IDocumentContextModel DocumentContextModel
		{
			// Created on first read and then reused for this context's lifetime.
			get {
				if (m_oDocumentContextModel == null) {
					m_oDocumentContextModel = new DocumentContextModel(this, Redline.Core.RevuContextModel.Documents);
				}
				return m_oDocumentContextModel;
			}
		}

		/// <summary>
		/// Determine if the given page is active
		/// </summary>
		public bool IsPageActive(Page pPage)
		{
			// Make sure the page belongs to the proper document
			if (pPage.Document != m_pDocument)
				return false;

			// Must also be on our active page index
			return (pPage.Index == m_iPageIndex);
		}

		/// <summary>
		/// Currently active page of the opened document.
		/// </summary>
		public int ActivePageIndex
		{
			// Reading the index can change it: -1 becomes 0 and an index past the last page is
			// pulled back to the last page, both through the setter, so page triggers and
			// notifications run during a read.
			get {
				int maxIndex = m_pDocument.DocCatalog.Pages.Count - 1;
				if (m_iPageIndex == -1) {
					ActivePageIndex = 0;
				}

				if (m_iPageIndex > maxIndex) {
					ActivePageIndex = maxIndex;
				}
				return m_iPageIndex;
			}
			// Clamps above the last page, then in order: closes the old page, raises page-changing
			// for the active context, stores the index, clears selection and focus, raises
			// page-changed, opens the new page and raises page-context-changed. Setting the
			// current index does nothing.
			set {
				Pages pages = m_pDocument.DocCatalog.Pages;
				int maxIndex = pages.Count - 1;
				// Example: with 10 pages, setting 15 stores 9.
				if (value > maxIndex) {
					value = maxIndex;
				}

				// Read before anything changes, so the changing and changed notifications are
				// either both raised or both skipped.
				bool boolIsActiveDocumentContext = (Redline.Core.ActiveDocumentContext == this);

				if (m_iPageIndex != value) {

					// Trigger old page close event before notifying of page change
					if (m_iPageIndex != -1) {
						// The old page's close trigger runs before m_iPageIndex moves, while the
						// context still reports the old page.
						Page pOldPage = pages[m_iPageIndex];
						if (pOldPage != null) {
							pOldPage.TriggerPage.ProcessClose();
						}
					}

					if (boolIsActiveDocumentContext) {
						Redline.Core.OnPageActiveChanging(this);
					}

					// Stored before the selection is cleared, so annotations are deactivated while
					// the new page is already active.
					m_iPageIndex = value;

					ActiveAnnotation = null;
					ClearFocusedAnnotation();

					if (boolIsActiveDocumentContext) {
						Redline.Core.OnPageActiveChanged(this);
					}

					// Trigger new page open event after notifying of page change 
					if (m_iPageIndex != -1) {
						// The open trigger runs after page-changed has been raised, so handlers
						// already see the new page.
						Page pNewPage = pages[m_iPageIndex];
						if (pNewPage != null) {
							// Prevent Endless Loop
							if ((m_stackPages.Count == 0) || (m_stackPages.Peek() != pNewPage)) {
								// Pushing and popping in try/finally keeps the guard stack
								// balanced even when the open trigger throws.
								try {
									m_stackPages.Push(pNewPage);
									pNewPage.TriggerPage.ProcessOpen();
								}
								finally {
									m_stackPages.Pop();
								}
							}
						}
					}
					// Raised only when the index actually changed.
					Redline.Core.OnPageContextChanged(this, true);
				}
			}
		}

		/// <summary>
		/// Number of pages in the opened document.
		/// </summary>
		public int PageCount
		{
			get { return m_pDocument.DocCatalog.Pages.Count; }
		}

		/// <summary>
		/// Search for a page that contains the given screen point.
		/// </summary>
		/// <param name="pPoint">Screen point used to locate the required page. The call must have access to the DocumentView.</param>
		/// <param name="pPage">Page that contains the given screen point.</param>
		/// <param name="pPDFPoint">PDF point that corresponds to the screen point.</param>
		/// <returns>True if a page is found that contains the given point.</returns>
		public bool TryFindPage(BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint)
		{
			// pPoint is used as a PDF point for the active page test and is converted to screen
			// coordinates for the other visible pages, whose hit gives a PDF point recomputed on
			// that page.
			pPDFPoint = pPoint;
			BBPointF pointScreen = m_pDocumentCanvas.PDFToScreen(pPDFPoint);
			pPage = null;

			// Check active page first
			Page pActivePage = ActivePage;
			// The active page's crop box is tried first, so it wins wherever it overlaps another
			// page.
			BBRectangleF mediabox = pActivePage.CropBox;
			// if the first page is also the largepage
			if (mediabox.Contains(pPDFPoint)) {
				pPage = pActivePage;
				return true;
			}

			//if active page is not large page
			if (m_enPageLayout != PageLayoutEnum.None
				&& m_enPageLayout != PageLayoutEnum.SinglePage) {

				// Search fit pages
				var lstFitPages = GetFitPages();
				// Only layouts that show more than one page search the other visible pages; None
				// and SinglePage report false here.
				foreach (PageView pPageView in lstFitPages) {
					if (pPageView.DisplayRectangleF.Contains(pointScreen)) {
						pPage = pPageView.Page;
						pPDFPoint = pPageView.ConvertToPDF(this, pointScreen);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same as assigning ActivePageIndex, with all of its events.
		/// </summary>
		internal void SetPageIndex(int iPageIndex)
		{
			ActivePageIndex = iPageIndex;
		}

		/// <summary>
		/// Get the current selected pages
		/// </summary>
		public List<int> GetSelectedPages()
		{
			// Filters out a selection made only of the current page.
			return GetSelectedPages(true);
		}

		/// <summary>
		/// Get the currently selected pages
		/// </summary>
		/// <param name="pFilterSingle">If true, sets that only contain the current page are filtered to no sets (from context menu action.)</param>
		public List<int> GetSelectedPages(bool pFilterSingle)
		{
			// Reads the thumbnail tab only when it is already loaded, so this call never makes the
			// tab load.
			DockTabThumbnails pDockTabThumbnails = null;
			if (Redline.Core.DockTabs.IsLoaded("Thumbnails")) {
				pDockTabThumbnails = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
			}
			if (pDockTabThumbnails != null) {
				Page pCurrentPage = null;
				List<int> lstSelectedPages = pDockTabThumbnails.GetSelectedPages();
				if (lstSelectedPages != null) {
					// An empty selection is reported as null, the same as no selection.
					if (lstSelectedPages.Count == 0) {
						return null;
					}
					// With pFilterSingle, a lone selected page that is the active page counts as
					// no selection, so page actions fall back to their usual active-page
					// behaviour.
					if (pFilterSingle && (lstSelectedPages.Count == 1)) {
						pCurrentPage = ActivePage;
						if ((pCurrentPage != null) && (lstSelectedPages[0] == pCurrentPage.Index)) {
							return null;
						}
					}
				}
				// Can still be null when the thumbnail tab itself returns null.
				return lstSelectedPages;
			}
			return null;
		}

		/// <summary>
		/// Get the current selected page
		/// </summary>
		public int GetSelectedPage()
		{
			// The first selected page; with no selection it falls back to the active page of
			// Redline.Core rather than of this context.
			List<int> pageSelection = GetSelectedPages();
			int pageIndex = Redline.Core.ActivePage.Index;
			if (pageSelection != null && pageSelection.Count > 0) {
				pageIndex = pageSelection[0];
			}

			return pageIndex;
		}


		/// <summary>
		/// Gets the number of pages by which next/prev page actions should jump by.
		/// </summary>
		/// <returns></returns>
		internal int GetPageOffsetCount()
		{
			// Two-up layouts step by 2 pages and every other layout by 1.
			switch (m_enPageLayout)
			{
				case PageLayoutEnum.TwoColumnLeft:
				case PageLayoutEnum.TwoColumnRight:
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoPageRight:
					return 2;
			}
			return 1;
		}

		/// <summary>
		/// Jumps to previous page, jump size is defined by <see cref="GetPageOffsetCount"/>.
		/// </summary>
		/// <returns></returns>
		internal bool GoToPrevPage()
		{
			// Goes through GoToPage, which returns false when the step would leave the document.
			return GoToPage(ActivePageIndex - GetPageOffsetCount());
		}

		/// <summary>
		/// Jumps to next page, jump size is defined by <see cref="GetPageOffsetCount"/>.
		/// </summary>
		/// <returns></returns>
		internal bool GoToNextPage()
		{
			return GoToPage(ActivePageIndex + GetPageOffsetCount());
		}

		internal bool GoToPage(int pageIndex)
		{
			// A step that overshoots the start by less than one full step lands on page 0.
			// Example: two-up on page 1, previous asks for -1 and goes to 0; a request for -2
			// returns false.
			if (pageIndex < 0)
			{
				if (pageIndex > -GetPageOffsetCount())
				{
					pageIndex = 0;
				}
				else {
					return false;
				}
			}
			// Counted after the negative check, so a document with no pages reaches this only with
			// an index of 0 or more.
			var pageCount = m_pDocument.DocCatalog.Pages.Count;

			if (pageIndex >= pageCount)
			{
				// Past the end is accepted only for pageCount + step - 2, which with step 1 is
				// below pageCount and so never matches. Example: 5 pages two-up on page 3, next
				// asks for 5 and shows page 4; from page 4 it asks for 6 and returns false.
				if (pageIndex == pageCount + GetPageOffsetCount() - 2)
				{
					//If you are looking at 2 pages and both are at the very bottom
					//show the second page at the bottom instead of last page on the top
					pageIndex = pageCount - 1;
				}
				else
				{
					return false;
				}
			}
			// Assigns through the property, so the page triggers and notifications run.
			ActivePageIndex = pageIndex;
			return true;
		}

		/// <summary>
		/// Show previous page
		/// </summary>
		public bool PrevPage()
		{
			// Page Sets Code
			DockTabPageSet pDockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
			// When the document is in the page-set tab, paging follows the set's order instead of
			// page indexes.
			if ((pDockTabPageSet != null) && pDockTabPageSet.IsInPageSet(m_pDocument)) {
				PageSetBEXFile pageSetBexFile = pDockTabPageSet.PageSetBEXFile;
				PageSetItem pageSetItem = null;
				// Starts from the set item for the active page and steps back until an item is
				// neither a category nor hidden, or the set runs out.
				PageSetItem pPreviousPageSetItem = pageSetBexFile.GetPageSetItem(ActivePage, true);
				do {
					pageSetItem = pageSetBexFile.PreviousPageSetItem(pPreviousPageSetItem, true);
					pPreviousPageSetItem = pageSetItem;
				} while (pageSetItem != null && (pageSetItem.IsCategoryItem() || !pageSetItem.m_bIsVisible));
				// Running out of items returns false and leaves the page as it is.
				if (pageSetItem != null) {
					pageSetBexFile.ActivatePageSetItem(pageSetItem);
					return true;
				}
				return false;
			}
			// SetPage clamps out-of-range indexes, so outside a page set this returns true even on
			// the first page.
			return SetPage(ActivePageIndex - GetPageOffsetCount(), true);
		}

		/// <summary>
		/// Show next page
		/// </summary>
		public bool NextPage()
		{
			// Mirror of PrevPage, stepping forward through visible, non-category items of the page
			// set.
			DockTabPageSet pDockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
			if ((pDockTabPageSet != null) && pDockTabPageSet.IsInPageSet(m_pDocument)) {
				PageSetBEXFile pageSetBexFile = pDockTabPageSet.PageSetBEXFile;
				PageSetItem pageSetItem = null;
				PageSetItem pNextPageSetItem = pageSetBexFile.GetPageSetItem(ActivePage, true);
				do {
					pageSetItem = pageSetBexFile.NextPageSetItem(pNextPageSetItem, true);
					pNextPageSetItem = pageSetItem;
				} while (pageSetItem != null && (pageSetItem.IsCategoryItem() || !pageSetItem.m_bIsVisible));
				if (pageSetItem != null) {
					pageSetBexFile.ActivatePageSetItem(pageSetItem);
					return true;
				}
				return false;
			}
			// Clamped by SetPage, so going past the last page stays on the last page and returns
			// true.
			return SetPage(ActivePageIndex + GetPageOffsetCount(), true);
		}

		/// <summary>
		/// Show first page
		/// </summary>
		public void FirstPage()
		{
			DockTabPageSet pDockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
			if ((pDockTabPageSet != null) && pDockTabPageSet.IsInPageSet(m_pDocument)) {
				PageSetBEXFile pageSetBexFile = pDockTabPageSet.PageSetBEXFile;
				PageSetItem pageSetItem = pageSetBexFile.FirstPageSetItem(true);
				// Only one leading category item is skipped; a second category or a hidden item
				// right after it would still be activated.
				if ((pageSetItem != null) && pageSetItem.IsCategoryItem()) {
					pageSetItem = pageSetBexFile.NextPageSetItem(pageSetItem, true);
				}
				if (pageSetItem != null) {
					pageSetBexFile.ActivatePageSetItem(pageSetItem);
				}
				return;
			}
			// Page 0 with a refresh.
			SetPage(0, true);
		}

		/// <summary>
		/// Show last page
		/// </summary>
		public void LastPage()
		{
			DockTabPageSet pDockTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
			if ((pDockTabPageSet != null) && pDockTabPageSet.IsInPageSet(m_pDocument)) {
				PageSetBEXFile pageSetBexFile = pDockTabPageSet.PageSetBEXFile;
				// The last item is activated as returned, with no check for category or
				// visibility.
				PageSetItem pageSetItem = pageSetBexFile.LastPageSetItem();
				if (pageSetItem != null) {
					pageSetBexFile.ActivatePageSetItem(pageSetItem);
				}
				return;
			}
			// The last page index; SetPage clamps it to 0 for an empty document.
			SetPage(m_pDocument.DocCatalog.Pages.Count - 1, true);
		}

		/// <summary>
		/// Show a given page
		/// </summary>
		/// <param name="pPage">Page to set</param>
		public bool SetPage(int pPage, bool pRefresh)
		{
			// No target point is processed and scale -1 means the scale is left unchanged.
			return SetPage(pPage, BBPointF.Empty, false, -1, pRefresh);
		}

		/// <summary>
		/// Show a given page
		/// </summary>
		/// <param name="pPage">Page to set</param>
		public bool SetPage(int pPage, BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh)
		{ 
			// Clamps pPage into the document, moves the active page, shifts the offset to keep
			// two-up layouts aligned, then refreshes according to the zoom type when pRefresh is
			// set. The page-context notification in finally is raised even if a step throws.
			try {
				if (pPage < 0) {
					pPage = 0;
				} else if (pPage >= m_pDocument.DocCatalog.Pages.Count) {
					pPage = m_pDocument.DocCatalog.Pages.Count - 1;
				}
				// Taken before the page changes, so the views reflect the layout around the page
				// being left; the one showing the target page is used below.
				var lstFitPages = GetFitPages();
				// Read before the index changes, so this is the page being left.
				Page pPrevPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];
				Page pActivePage = m_pDocument.DocCatalog.Pages[pPage];
				ActivePageIndex = pPage;
				PageView pPageView = null;
				foreach (PageView view in lstFitPages) {
					if (view.Page == pActivePage) {
						pPageView = view;
					}
				}

				// In two-up layouts each page of a pair has its own offset. Leaving an odd-indexed
				// page adds its scaled width plus the 10-pixel gap to X, and moving onto one
				// subtracts it. Example: from page 3, 600 pixels wide, to page 4, X grows by 610.
				switch (m_enPageLayout)
				{
					case PageLayoutEnum.TwoPageLeft:
					case PageLayoutEnum.TwoPageRight:
						if (pPrevPage.Index % 2 == 1) {
							m_pointOffset.X += GetScaledTrueWidth(pPrevPage) + 10.0f;
						}
						if (pActivePage.Index % 2 == 1) {
							m_pointOffset.X -= GetScaledTrueWidth(pActivePage) + 10.0f;
						}
						// Without a target point, two-page mode targets the top-left corner of the
						// new page's crop box, so the refresh below shows the top of the page.
						if (!pProcessPoint) {
							pPDFPoint = new BBPointF(pActivePage.CropBox.X, pActivePage.CropBox.Y + pActivePage.CropBox.Height);
							pProcessPoint = true;
						}
						break;
					case PageLayoutEnum.TwoColumnLeft:
					case PageLayoutEnum.TwoColumnRight:
						// Only two-column mode uses the view found earlier: when the target page
						// extends more than 10 pixels below the canvas top, its Y becomes the
						// offset.
						if (pPageView != null) {
							if (pPageView.Offset.Y + pPageView.Height > 10.0f) {
								m_pointOffset.Y = pPageView.Offset.Y;
							}
							if (pPrevPage.Index % 2 == 1) {
								m_pointOffset.X += GetScaledTrueWidth(pPrevPage) + 10.0f;
							}
							if (pActivePage.Index % 2 == 1) {
								m_pointOffset.X -= GetScaledTrueWidth(pActivePage) + 10.0f;
							}
							// When a point is requested in two-column mode, it is replaced by the
							// new offset.
							if (pProcessPoint) {
								pPDFPoint = m_pointOffset;
							}
						} else {
							if (pPrevPage.Index % 2 == 1) {
								m_pointOffset.X += GetScaledTrueWidth(pPrevPage) + 10.0f;
							}
							if (pActivePage.Index % 2 == 1) {
								m_pointOffset.X -= GetScaledTrueWidth(pActivePage) + 10.0f;
							}
						}
						break;
					case PageLayoutEnum.None:
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.OneColumn:
						break;
				}
				// Page fit refits outright. Width and Height refit and then scroll to the point
				// when one is processed, with refreshing held off around the fit. Actual and
				// Custom refresh or scroll to the point.
				if (pRefresh) {
					switch (m_enZoomType) {
						case ZoomFitEnu.Page: {
							m_pDocumentCanvas.ZoomFit(m_enZoomType);
							break;
						}
						case ZoomFitEnu.Width:
						case ZoomFitEnu.Height:
							if (pProcessPoint) {
								// BeginRefresh and ResetRefresh bracket the fit so that
								// PageShowPoint, with pRefresh set, does the final refresh.
								m_pDocumentCanvas.BeginRefresh();
								m_pDocumentCanvas.ZoomFit(m_enZoomType);
								m_pDocumentCanvas.ResetRefresh();
								PageShowPoint(pPDFPoint, pScale, true);
							} else {
								m_pDocumentCanvas.ZoomFit(m_enZoomType);
							}
							break;
						case ZoomFitEnu.Actual:
						case ZoomFitEnu.Custom:
							// If not processing a point when refreshing zoom just do regular refresh
							// Otherwise if we're jumping to a point, jump to that point
							if (!pProcessPoint) {
								Redline.Core.DoViewRefresh(DocumentView);
							} else {
								PageShowPoint(pPDFPoint, pScale, true);
							}
							break;
					} 
				}
				return true;
			} finally {
				Redline.Core.OnPageContextChanged(this, false);
			}
		}

		/// <summary>
		/// Activates the page of a given view and adopts that view's offset. False for a page
		/// outside the document or one already active, in which case nothing changes.
		/// </summary>
		public bool SetPage(PageView pPageView)
		{
			int pageIndex = pPageView.Page.Index;
			if ((pageIndex < 0) || (pageIndex >= m_pDocument.DocCatalog.Pages.Count)) {
				return false;
			}
			if (pageIndex == ActivePageIndex) {
				return false;
			}
			// Set before the index changes, so the ActivePageIndex events see the offset that goes
			// with the new page.
			m_pointOffset = pPageView.Offset;
			ActivePageIndex = pageIndex;
			return true;
		}
		/// <summary>
		/// Performs the necessary actions to ensure that the CENTER of the given PDF Point 
		/// is visible on the display.
		/// </summary>
		/// <param name="pPDFPoint"></param>
		/// <param name="pScale"></param>
		/// <param name="pRefresh">Refresh</param>
		/// <returns>True if the point is currently displayed on the visible region of the displayed area</returns>
		public bool PageCenterPoint(BBPointF pPDFPoint, float pScale, bool pRefresh)
		{
			// If the point is visible, we're done
			BBPointF pointScreen = m_pDocumentCanvas.PDFToScreen(pPDFPoint);
			// The check uses the point rounded toward zero to whole pixels against the client
			// rectangle.
			Point point = new Point((int)pointScreen.X, (int)pointScreen.Y);
			if (m_pDocumentCanvas.ClientRectangle.Contains(point)) {
				if (pRefresh) {
					Redline.Core.DoViewRefresh(DocumentView);
				}
				return true;
			}

			// Otherwise reset the offset to origin and perform calculations to perspective the PDF point
			SetOffset(BBPointF.Empty, false);
			// A positive pScale also switches the zoom type to Custom, while zero or less keeps
			// the scale. Example: a canvas of 800 by 600 on which the point maps to (1000, 200) at
			// zero offset gives the offset (-1000 + 400, -200 + 300) = (-600, 100).
			if (pScale > 0) {
				SetScale(pScale, ZoomFitEnu.Custom, false);
			}
			// Recalculate where the PDF point is in the screen coordinates given the new parameters
			BBPointF pointCursorToCenter = m_pDocumentCanvas.PDFToScreen(pPDFPoint);
			// Calculate the screen point that centers the PDF point
			pointCursorToCenter = new BBPointF((-pointCursorToCenter.X) + (m_pDocumentCanvas.Width / 2), (-pointCursorToCenter.Y) + (m_pDocumentCanvas.Height / 2));
			// Correct our offsets 
			SetOffset(pointCursorToCenter, pRefresh);
			// Returns true whether or not the view had to move.
			return true;
		}

		/// <summary>
		/// 
		/// Set the zoom for the document.
		/// 
		/// This function also mostl likely can be called when using the "go to" function from the Main thumbnail docktab, when
		/// loading a grouped annotation.
		/// </summary>
		public bool PageShowPoint(BBPointF pPDFPoint, float pScale, bool pRefresh)
		{
			// Scrolls, and rescales when pScale is positive, so that pPDFPoint is shown near the
			// top-left of the canvas. In Custom and Actual zoom it returns false and restores the
			// earlier scale and offset when the point lies too far from the active page.
			RectangleF rectangleF = m_pDocumentCanvas.ClientRectangle;
			// Screen point is the weighted display point from the view, within the window?
			BBPointF pointScreen = m_pDocumentCanvas.PDFToScreen(pPDFPoint);
			Point point = new Point((int)pointScreen.X, (int)pointScreen.Y);

			// (-1, -1) is taken as no point: only the refresh is done.
			if (pPDFPoint.X == -1 && pPDFPoint.Y == -1) {
				if (pRefresh) {
					Redline.Core.DoViewRefresh(DocumentView);
				}
				return true;
			}

			// Zoom type, scale and offset are saved so the default branch can restore them if it
			// gives up.
			ZoomFitEnu enumZoomFitEnu = m_enZoomType;
			float fEarlierScale = m_fScale;
			BBPointF pointEarlierOffset = m_pointOffset;
			// Otherwise, recalculate with our new scale measurement AFTER
			if (pScale > 0) {
				// A positive scale switches to Custom zoom here, so the switch below takes the
				// default branch.
				SetScale(pScale, ZoomFitEnu.Custom, false);
			}

			// Initial offset points starts at 5, 5
			m_pointOffset = new BBPointF(5, 5);

			// Mapped after the offset is set to (5, 5), so this is where the point lands relative
			// to that offset.
			BBPointF pointOffsetScreen = m_pDocumentCanvas.PDFToScreen(pPDFPoint);
		
			// We basically have 2 options:
			// 1) offset the documentCanvas (using point.MoveTo probably)
			// 2) Reset the documentCanvas' zoom level
			switch (m_enZoomType) {
				case ZoomFitEnu.Width: {

					// In Width zoom, except in two-page layouts, the offset is set so the point's
					// row sits 5 pixels below the top while X is pinned at 5; in two-page layouts
					// the mapped point itself is used as the offset.
					if (m_enPageLayout != PageLayoutEnum.TwoPageLeft && m_enPageLayout != PageLayoutEnum.TwoPageRight) {
						// Offset the weight point of the screen, taking into account the non-vertical offset space
						pointOffsetScreen = new BBPointF(-pointOffsetScreen.X + 5, -pointOffsetScreen.Y + 5);
						pointOffsetScreen.X = 5;
					}
					break;
				}
				case ZoomFitEnu.Height: {
					// In Height zoom the point's column is moved to 5 pixels from the left and Y
					// is pinned at 5.
					pointOffsetScreen = new BBPointF(-pointOffsetScreen.X + 5, -pointOffsetScreen.Y + 5);
					pointOffsetScreen.Y = 5;
					break;
				}
				default: {
					// Holds the (5, 5) just assigned; each axis is shifted only when the point
					// falls outside it, horizontally the canvas width and vertically the band from
					// the top edge to 36 pixels below it.
					BBPointF pointOffset = Offset;
					if ((pointOffsetScreen.X + 5 < rectangleF.X) || (pointOffsetScreen.X > rectangleF.X + rectangleF.Width)) {
						pointOffset.X = pointOffset.X + ((-pointOffsetScreen.X) + 5);
					}
					if ((pointOffsetScreen.Y + 5 < rectangleF.Y) || (pointOffsetScreen.Y > rectangleF.Y + 36)) {
						pointOffset.Y = pointOffset.Y + ((-pointOffsetScreen.Y) + 5);
					}
				
					// The active page's crop box on screen, grown by half its width and height on
					// each side, so it covers twice its size in each direction around the same
					// centre.
					BBRectangleF rect = m_pDocumentCanvas.PDFToScreen(ActivePage.CropBox);
					rect.Inflate(rect.Width / 2, rect.Height / 2);

					if (rect.Contains(pointOffsetScreen)) {
						//This offsets us based on current location 
						//If you're on page 2 and more than 2 pages away it would be the same as offset
						SetOffset(pointOffset, pRefresh);
						return true;
					}
					// Too far from the active page: the earlier offset comes back, and the earlier
					// scale and zoom type are restored with a refresh if the scale was changed.
					m_pointOffset = pointEarlierOffset;
					if (pScale > 0) {
						SetScale(fEarlierScale, enumZoomFitEnu, true);
					}
					return false;
				}
			}

			//If it's jumping between the 2 pages
			SetOffset(pointOffsetScreen, pRefresh);
			// Outlines and text-edit zones are updated for the new view on the Width and Height
			// paths.
			DocumentView.ShowAnnotationOutlines_OnSelectionChanged();
			DocumentView.ShowTextEditZones_OnSelectionChanged();
			return true;
		}

		/// <summary>
		/// Scrolls the least needed to bring pPDFPoint inside the canvas, keeping 36 base-scaled
		/// pixels of margin; a point already visible, or (-1, -1), only invalidates when asked.
		/// </summary>
		public void PageShowCursorPoint(BBPointF pPDFPoint, bool pInvalidate)
		{
			RectangleF rectangleF = m_pDocumentCanvas.ClientRectangle;
			BBPointF pointScreen = m_pDocumentCanvas.PDFToScreen(pPDFPoint);
			Point point = new Point((int)pointScreen.X, (int)pointScreen.Y);
			if ((pPDFPoint.X == -1) && (pPDFPoint.Y == -1) || rectangleF.Contains(point)) {
				if (pInvalidate) {
					m_pDocumentCanvas.Invalidate();
				}
				return;
			}

			// This will provide the shift to use in each axis, we want the shift to be
			// 36 to Redline's display size.
			float xOffsetScalar = m_pointOffset.X;
			// Shifts start from the current offset, so only the axis that is off-screen moves.
			float yOffsetScalar = m_pointOffset.Y;
			// Left or top overflow is tested on the rounded point. Example: a point at screen X
			// -20 with BaseScaleX 1 moves the X offset by 20 + 36 = 56.
			if (point.X < 0) {
				xOffsetScalar += (-pointScreen.X) + (36 * Redline.BaseScaleX);
			}
			if (point.Y < 0) {
				yOffsetScalar += (-pointScreen.Y) + (36 * Redline.BaseScaleY);
			}
			// Right or bottom overflow uses the exact screen coordinate against the client width
			// and height.
			if (pointScreen.X > rectangleF.Width) {
				xOffsetScalar -= pointScreen.X - rectangleF.Width + (36 * Redline.BaseScaleX);
			}
			if (pointScreen.Y > rectangleF.Height) {
				yOffsetScalar -= pointScreen.Y - rectangleF.Height + (36 * Redline.BaseScaleY);
			}

			// Applied without a refresh; the light refresh below runs only when pInvalidate is
			// set.
			BBPointF pointOffset = new BBPointF(xOffsetScalar, yOffsetScalar);
			SetOffset(pointOffset, false);
			if (pInvalidate) {
				m_pDocumentCanvas.LightRefresh(false);
			}
		}

		/// <summary>
		/// Currently active page of the opened document.
		/// </summary>
		public Page ActivePage
		{
			get {
				if ((m_pDocument.DocCatalog != null) && (m_pDocument.DocCatalog.Pages != null)) {
					// Reads ActivePageIndex, so the -1 start value and an index past the end are
					// corrected before the lookup.
					return m_pDocument.DocCatalog.Pages[ActivePageIndex];
				}
				return null;
			}
		}

		/// <summary>
		/// Gets or sets the page layout. 
		/// </summary>
		/// <returns>The page layout.</returns>
		public PageLayoutEnum PageLayout
		{
			// Setting the layout stores it without refitting, refreshing or notifying.
			get { return m_enPageLayout; }
			set { m_enPageLayout = value; }
		}

		#region ScaleValues

		/// <summary>
		/// Width of the currently displayed page.
		/// </summary>
		public float Width
		{
			// Unscaled width as seen on screen, swapped with the height under a 90 or 270 degree
			// view rotation.
			get {
				Page pPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];
				return GetTrueWidth(pPage);
			}
		}

		/// <summary>
		/// Height of the currently displayed page.
		/// </summary>
		public float Height
		{
			get {
				Page pPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];
				return GetTrueHeight(pPage);
			}
		}

		/// <summary>
		/// A quarter-turn view rotation swaps the page's axes: a 612 by 792 page at 90 degrees is
		/// 792 wide; a null page gives 0.
		/// </summary>
		internal float GetTrueWidth(Page pPage)
		{
			if (pPage != null) {
				if ((m_iRotation % 180) == 90) {
					return pPage.Height;
				}
				return pPage.Width;
			}
			return 0;
		}

		internal float GetTrueHeight(Page pPage)
		{
			if (pPage != null) {
				if ((m_iRotation % 180) == 90) {
					return pPage.Width;
				}
				return pPage.Height;
			}
			return 0;
		}

		/// <summary>
		/// Pixel width at the current zoom. Example: 612 wide, scale 1.5, BaseScaleX 1 gives 918.
		/// </summary>
		internal float GetScaledTrueWidth(Page pPage)
		{
			return GetTrueWidth(pPage) * m_fScale * Redline.BaseScaleX;
		}

		/// <summary>
		/// Width of the currently displayed page scaled by the width scaling factor
		/// (to handle 200DPI PDFs in 96 DPI coordinate space).
		/// </summary>
		public float GetScaledWidth()
		{
			// Same as GetScaledTrueWidth for the active page.
			return GetTrueWidth(ActivePage) * m_fScale * Redline.BaseScaleX;
		}

		/// <summary>
		/// Uses BaseScaleY, so the two base scales may differ.
		/// </summary>
		internal float GetScaledTrueHeight(Page pPage)
		{
			return GetTrueHeight(pPage) * m_fScale * Redline.BaseScaleY;
		}

		/// <summary>
		/// Height of the currently displayed page scaled by the height scaling factor
		/// (to handle 200DPI PDFs in 96 DPI coordinate space).
		/// </summary>
		public float GetScaledHeight()
		{
			return GetTrueHeight(ActivePage) * m_fScale * Redline.BaseScaleY;
		}

		public float Scale
		{
			get { return m_fScale; }
		}

		public ZoomFitEnu ScaleType
		{
			get { return m_enZoomType; }
		}

		/// <summary>
		/// Stores the zoom type only; scale, offset and display are not touched.
		/// </summary>
		internal void SetScaleType(ZoomFitEnu scaleType)
		{
			m_enZoomType = scaleType;
		}

		/// <summary>
		/// Fits this document in its canvas as the canvas's zoom fit does.
		/// </summary>
		public void ZoomFit(ZoomFitEnu pZoomFit)
		{
			// Zooms this context through its canvas without keeping the current offset.
			m_pDocumentCanvas.ZoomFit(pZoomFit, this, false);
		}

		/// <summary>
		/// Fits this document in its canvas, keeping the scroll offset when pKeepOffset is set.
		/// </summary>
		public void ZoomFit(ZoomFitEnu pZoomFit, bool pKeepOffset)
		{
			m_pDocumentCanvas.ZoomFit(pZoomFit, this, pKeepOffset);
		}

		/// <summary>
		/// Scales this document by pFactor about a point of its canvas, as the canvas's zoom does.
		/// </summary>
		public void ZoomToPoint(BBPointF pPoint, float pFactor)
		{
			m_pDocumentCanvas.ZoomToPoint(pPoint, pFactor);
		}

		/// <summary>
		/// Clamps pScale, stores the zoom type, passes a changed scale on to the document and
		/// raises page-context-changed every time, even when nothing changed.
		/// </summary>
		public void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh)
		{
			// Example: 0.01 becomes 0.0625, and a value above the MaximumZoom preference becomes
			// that maximum.
			if (pScale < 0.0625f) {
				pScale = 0.0625f;
			}
			if (pScale > APreferences.Keg.MaximumZoom) {
				pScale = APreferences.Keg.MaximumZoom;
			}
			m_enZoomType = pZoomType;
			// The document's scale is updated only when the clamped value differs from the current
			// one.
			if (m_fScale != pScale) {
				m_fScale = pScale;
				m_pDocument.SetScale(m_fScale);
			}
			if (pRefresh) {
				m_pDocumentCanvas.LightRefresh(true);
			}
			Redline.Core.OnPageContextChanged(this, false);
		}

		#endregion ScaleValues

		#region Offset

		public BBPointF Offset
		{
			get { return m_pointOffset; }
		}

		/// <summary>
		/// Replaces the offset as given, with no clamping, and raises page-context-changed even
		/// when pRefresh is false.
		/// </summary>
		internal void SetOffset(BBPointF pOffset, bool pRefresh)
		{
			m_pointOffset = pOffset;
			if (pRefresh) {
				m_pDocumentCanvas.LightRefresh(true);
			}
			Redline.Core.OnPageContextChanged(this, false);
		}

		#endregion Offset

		#region Rotation

		public int Rotation
		{
			get { return m_iRotation; }
		}

		/// <summary>
		/// Normalises pRotation into 0 to 359 and clears the cached page images before the view
		/// redraws rotated. Example: -90 is stored as 270 and 450 as 90.
		/// </summary>
		public void SetRotation(int pRotation, bool pRefresh)
		{
			if (m_iRotation != pRotation) {
				// Cached page images are cleared before the rotation changes, so none drawn at the
				// old rotation are reused.
				m_pDocument.DocCatalog.Pages.ClearCachedImages(PageCachedImageType.PageImage);
				m_iRotation = pRotation;
				// Adding 360 until non-negative makes the modulo below land in 0 to 359, since C#
				// % keeps the sign of a negative operand.
				while (m_iRotation < 0) {
					m_iRotation += 360;
				}
				m_iRotation = m_iRotation % 360;
				if (pRefresh) {
					Redline.Core.DoViewRefresh(DocumentView);
				}
				Redline.Core.OnPageContextChanged(this, false);
			}
		}

		/// <summary>
		/// Sets the view rotation as SetRotation(int, bool) does, and refreshes the view.
		/// </summary>
		public void SetRotation(int pRotation)
		{
			SetRotation(pRotation, true);
		}

		#endregion

		/// <summary>
		/// True when the active page starts below the canvas top, so its top edge is on screen.
		/// </summary>
		public bool ActivePageTopVisible
		{
			get { return m_pointOffset.Y > 0; }
		}

		/// <summary>
		/// True when the active page's bottom edge lies above the canvas bottom.
		/// </summary>
		public bool ActivePageBottomVisible
		{
			get {
				int iFitHeight = GetFitHeight();
				float fBottomPosition = m_pointOffset.Y + GetScaledTrueHeight(ActivePage);
				return (fBottomPosition < iFitHeight);
			}
		}

		/// <summary>
		/// Return the fit height of the document view.
		/// </summary>
		private int GetFitHeight()
		{
			// The canvas height in pixels, the display height used when laying out pages.
			return m_pDocumentCanvas.Height;
		}

		/// <summary>
		/// Calculates the array of pages visible to the user given the current settings. Due to layout types
		/// that show two pages side by side, some offsetting is required, and this method may modify the offset
		/// and the active page of the context to keep the pages aligned.
		/// 
		/// Note that the bulk of page drawing actually happens in DocumentCanvas.
		/// </summary>
		public List<PageView> GetFitPages()
		{
			// Lays out pages for the canvas's own height.
			return GetFitPages(GetFitHeight());
		}

		/// <summary>
		/// Returns the views to draw for pDisplayHeight pixels. In two-column and one-column
		/// layouts this can change the active page and offset to a page that is actually on screen,
		/// which runs the ActivePageIndex events.
		/// </summary>
		public List<PageView> GetFitPages(int pDisplayHeight)
		{
			List<PageView> lstPageViews = new List<PageView>();
			// A context with no document or catalog yields an empty list.
			if ((m_pDocument == null) || (m_pDocument.DocCatalog == null)) {
				return lstPageViews;
			}
			switch (m_enPageLayout) {
			case PageLayoutEnum.SinglePage:
				// Only being called for Large page layout
				if (m_pDocument.DocCatalog != null) {
					// Single-page layout shows only the active page, placed at the offset.
					Page pPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];
					lstPageViews.Add(new PageView(pPage, m_pointOffset, GetScaledTrueWidth(pPage), GetScaledTrueHeight(pPage)));
				}
				break;
			case PageLayoutEnum.TwoPageLeft:
			case PageLayoutEnum.TwoPageRight:
				{
					// Width of the active page, passed on so its partner page can be placed beside
					// it.
					float scaleFactor = GetScaledTrueWidth(ActivePage);
					// Step 1 makes exactly one row: the active page and its partner.
					lstPageViews = GetPagesYDirection(pDisplayHeight, ActivePageIndex, 1, m_pointOffset, scaleFactor);
					break;
				}
			case PageLayoutEnum.TwoColumnLeft:
			case PageLayoutEnum.TwoColumnRight:
				{
					float floatScaleFactor = GetScaledTrueWidth(ActivePage);
					// Rows above the active row, then the active row and those below it; the order
					// of the list runs from the top of the screen down.
					lstPageViews.AddRange(GetPagesYDirection(ActivePageIndex, -1, m_pointOffset, floatScaleFactor));
					lstPageViews.AddRange(GetPagesYDirection(pDisplayHeight, ActivePageIndex, -1, m_pointOffset, floatScaleFactor));
					int iActivePageViewIndex = -1;
					Page pActivePage = ActivePage;
					// Each view is marked 1 when it starts below the display, -1 when it ends
					// above the top and left at its start value otherwise, with the active page's
					// position in the list noted.
					for (int iIndex = 0; iIndex < lstPageViews.Count; iIndex++) {
						PageView PageView = lstPageViews[iIndex];
						BBRectangleF bbDisplayRectangleF = PageView.DisplayRectangleF;
						if (PageView.Page == pActivePage) {
							iActivePageViewIndex = iIndex;
						}
						if (bbDisplayRectangleF.Y > pDisplayHeight) {
							PageView.Value = 1;
						} else if (bbDisplayRectangleF.Y + bbDisplayRectangleF.Height < 0) {
							PageView.Value = -1;
						}
					}
					bool boolAddedPages = false;
					// Walks from the active page toward the screen: up the list past views below
					// the display, down past views above it, and stops at the first view on
					// screen.
					while ((iActivePageViewIndex > -1) && (iActivePageViewIndex < lstPageViews.Count)) {
						PageView pageView = lstPageViews[iActivePageViewIndex];
						if (pageView.Value > 0) {
							iActivePageViewIndex--;
						} else if (pageView.Value < 0) {
							iActivePageViewIndex++;
						} else {
							// An on-screen page other than the active one becomes active, with its
							// offset, and the layout is rebuilt from it.
							if (pActivePage != pageView.Page) {
								ActivePageIndex = pageView.Page.Index;
								m_pointOffset = pageView.Offset;
								boolAddedPages = true;
							}
							break;
						}
					}
					// Rebuilt with the new active page's width, because the pair positions depend
					// on it.
					if (boolAddedPages) {
						lstPageViews.Clear();
						floatScaleFactor = GetScaledTrueWidth(ActivePage);
						lstPageViews.AddRange(GetPagesYDirection(ActivePageIndex, -1, m_pointOffset, floatScaleFactor));
						lstPageViews.AddRange(GetPagesYDirection(pDisplayHeight, ActivePageIndex, -1, m_pointOffset, floatScaleFactor));
					}
					break;
				}
			case PageLayoutEnum.OneColumn:
				{
					Page pPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];
					int iPageIndex = -1;
					float fOffset = 0;
					float fScaledXOffset = 0;
					// Bottom edge and horizontal centre of the active page, from the current
					// offset.
					fOffset = GetScaledTrueHeight(pPage) + m_pointOffset.Y;
					fScaledXOffset = m_pointOffset.X + GetScaledTrueWidth(pPage) / 2;

					// The active page has scrolled entirely above the top, so later pages are
					// walked until one reaches the screen. Example: offset Y -900 and pages 800
					// high give a bottom of -100; the next page starts at -90 and becomes active.
					if (fOffset < 0) {
						iPageIndex = ActivePageIndex;
						float fCurrOffsetY = 0;
						// Stops at the last page even if it is still above the screen.
						while ((iPageIndex < m_pDocument.DocCatalog.Pages.Count - 1) && (fOffset < 0)) {
							iPageIndex++;
							Page page = m_pDocument.DocCatalog.Pages[iPageIndex];
							fCurrOffsetY = fOffset + 10;
							fOffset = fOffset + GetScaledTrueHeight(page) + 10;
						}
						// The page that reaches the screen becomes active, with its top at the Y
						// found, and the new offset keeps the column's horizontal centre.
						ActivePageIndex = iPageIndex;
						pPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];

						m_pointOffset = new BBPointF(fScaledXOffset - GetScaledTrueWidth(pPage) / 2, fCurrOffsetY);
					} else {
						// The active page starts below the display, so earlier pages are walked
						// back, each with its height plus the 10-pixel gap, until one starts
						// within the display or page 0 is reached.
						if (m_pointOffset.Y > pDisplayHeight) {
							float fOffsetY = m_pointOffset.Y;
							iPageIndex = ActivePageIndex;
							while ((iPageIndex > 0) && (fOffsetY > pDisplayHeight)) {
								iPageIndex--;
								Page page = m_pDocument.DocCatalog.Pages[iPageIndex];
								fOffsetY = fOffsetY - (GetScaledTrueHeight(page) + 10);
							}

							ActivePageIndex = iPageIndex;
							pPage = m_pDocument.DocCatalog.Pages[ActivePageIndex];

							m_pointOffset = new BBPointF(fScaledXOffset - GetScaledTrueWidth(pPage) / 2, fOffsetY);
						}
					}
					// The active page is placed first, and the pages before and after it are added
					// around it.
					lstPageViews.Add(new PageView(pPage, m_pointOffset, GetScaledTrueWidth(pPage), GetScaledTrueHeight(pPage)));
					float fCenterX = GetScaledTrueWidth(pPage) / 2 + m_pointOffset.X;
					iPageIndex = -1;

					fOffset = 0;
					fScaledXOffset = 0;
					// Pages above are drawn only when more than the 10-pixel gap is free above the
					// active page.
					if (m_pointOffset.Y > 10) {
						iPageIndex = ActivePageIndex - 1;
						fOffset = m_pointOffset.Y - 10;
						// Each earlier page is centred on the same X and placed so its bottom is
						// 10 pixels above the next; inserting at index 0 keeps the list in
						// top-to-bottom order.
						while ((iPageIndex >= 0) && (fOffset > 0)) {
							Page page = m_pDocument.DocCatalog.Pages[iPageIndex];
							float fPageHeight = GetScaledTrueHeight(page);
							float fPageWidth = GetScaledTrueWidth(page);
							fScaledXOffset = fCenterX - fPageWidth / 2;
							lstPageViews.Insert(0, new PageView(page, fScaledXOffset, fOffset - fPageHeight, fPageWidth, fPageHeight));

							fOffset = fOffset - (fPageHeight + 10);
							iPageIndex--;
						}
					}
					// The next page starts 10 pixels below the active page's bottom edge.
					iPageIndex = ActivePageIndex + 1;
					fOffset = m_pointOffset.Y + GetScaledTrueHeight(pPage) + 10;

					// Later pages are added only if that start is more than 10 pixels above the
					// display bottom, and then until one starts at or below it.
					if (fOffset < pDisplayHeight - 10) {
						while ((iPageIndex < m_pDocument.DocCatalog.Pages.Count) && (fOffset < pDisplayHeight)) {
							Page pageHolder = m_pDocument.DocCatalog.Pages[iPageIndex];
							float fPageHeight = GetScaledTrueHeight(pageHolder);
							float fPageWidth = GetScaledTrueWidth(pageHolder);
							fScaledXOffset = fCenterX - fPageWidth / 2;
							lstPageViews.Add(new PageView(pageHolder, fScaledXOffset, fOffset, fPageWidth, fPageHeight));
							fOffset = fOffset + GetScaledTrueHeight(pageHolder) + 10;
							iPageIndex++;
						}
					}
					break;
				}
			}
			return lstPageViews;
		}

		/// <summary>
		/// Lays out rows of two pages downward from the active row, starting at pPointOffset.Y and
		/// ending when a row's next start passes pDisplayHeight, when iStep rows are done or when
		/// the pages run out. iStep -1 is never reached and so leaves the row count open.
		/// </summary>
		private List<PageView> GetPagesYDirection(float pDisplayHeight, int iStartIndex, int iStep, BBPointF pPointOffset, float fScaleFactor)
		{
			List<PageView> lstPageView = new List<PageView>();
			int iPageIndex;
			// Left layouts start each row on an even index, the others on an odd index. Example:
			// active page 4 starts its row at 4 under a Left layout and at 3 otherwise; active
			// page 0 under a Right layout starts at -1, so the first row has only a right-hand
			// page.
			if (m_enPageLayout == PageLayoutEnum.TwoColumnLeft || m_enPageLayout == PageLayoutEnum.TwoPageLeft) {
				iPageIndex = iStartIndex / 2 * 2;
			} else {
				iPageIndex = (iStartIndex + 1) / 2 * 2 - 1;
			}

			float fCurrOffsetX = 0;
			float fCurrOffsetY = 0;
			float fScaledOffsetX = 0;
			float x = 0;
			float y = 0;
			float fScalePageWidth = 0;
			float fScalePageHeight = 0;
			// Rows run down from the active page's own Y.
			float fOffset = pPointOffset.Y;
			int iIndex = 0;
			while (true) {
				// With iStep 1 the loop makes one row; iStep -1 never matches because iIndex only
				// counts up from 1.
				if (iIndex == iStep) {
					break;
				}
				iIndex++;
				y = 0;
				fScalePageHeight = 0;

				// Process left page first
				if ((iPageIndex >= 0) && (iPageIndex < m_pDocument.DocCatalog.Pages.Count)) {
					// The page's scaled size is kept in x and y for placement and for the row
					// height.
					Page pPage = m_pDocument.DocCatalog.Pages[iPageIndex];
					x = GetScaledTrueWidth(pPage);
					y = GetScaledTrueHeight(pPage);
					// A left page with the active page's index parity ends at offset.X plus the
					// active width; one with the other parity ends 10 pixels left of offset.X.
					if (iPageIndex % 2 == iStartIndex % 2) {
						fCurrOffsetX = pPointOffset.X + fScaleFactor - x;
					} else {
						// So the left page's right edge sits 10 pixels left of the active page,
						// which starts at offset.X.
						fCurrOffsetX = pPointOffset.X - x - 10;
					}
					fCurrOffsetY = fOffset;
					lstPageView.Add(new PageView(pPage, new BBPointF(fCurrOffsetX, fCurrOffsetY), x, y));
				}

				// Moves to the right-hand page of the same row.
				iPageIndex++;

				// if we don't have a valid page index don't bother to attempt to add another page to the array
				if ((iPageIndex < 0) || (iPageIndex >= m_pDocument.DocCatalog.Pages.Count)) {
					break;
				}

				// Must be processing a legitimate page to the right now, otherwise we'd terminate
				Page pPageRight = m_pDocument.DocCatalog.Pages[iPageIndex];
				// Right-hand pages with the active parity start at offset.X; those with the other
				// parity start 10 pixels past the active page's right edge.
				fScalePageWidth = GetScaledTrueWidth(pPageRight);
				fScalePageHeight = GetScaledTrueHeight(pPageRight);
				if (iPageIndex % 2 == iStartIndex % 2) {
					fScaledOffsetX = pPointOffset.X;
				} else {
					fScaledOffsetX = pPointOffset.X + fScaleFactor + 10;
				}
				fCurrOffsetY = fOffset;
				lstPageView.Add(new PageView(pPageRight, new BBPointF(fScaledOffsetX, fCurrOffsetY), fScalePageWidth, fScalePageHeight));

				// Increment offset page height to accomodate subsequent loop through again,
				// this should bring the offset down by the greater margin, and thereby induce drawing
				// the next page at the bottom of the widest page
				fOffset += (Math.Max(y, fScalePageHeight) + 10);

				// if the offset exceeds the window and hence the radius of the window,
				// then terminate the loop as there is no more room to draw additional
				// new pages
				if (fOffset > pDisplayHeight) {
					// Once the next row would start below the display, no more rows are laid out.
					break;
				}

				// Otherwise keep drawing
				iPageIndex++;
			}
			return lstPageView;
		}

		/// <summary>
		/// Lays out the rows above the active row, from two indexes before its first page, moving
		/// up while space remains above offset.Y. The stack yields the topmost row first, so
		/// AddRange builds a top-to-bottom list.
		/// </summary>
		private Stack<PageView> GetPagesYDirection(int iStartIndex, int iStep, BBPointF pointOffset, float fScaleFactor)
		{
			Stack<PageView> lstPageView = new Stack<PageView>();
			int iPageIndex;
			// Two indexes before the active row's first page. Example: active page 5 under a Left
			// layout gives 2; under a Right layout it gives 3.
			if ((m_enPageLayout == PageLayoutEnum.TwoColumnLeft) || (m_enPageLayout == PageLayoutEnum.TwoPageLeft)) {
				iPageIndex = iStartIndex / 2 * 2 - 2;
			} else {
				iPageIndex = (iStartIndex + 1) / 2 * 2 - 3;
			}
			float fCurrOffsetX = 0;
			float fScaledOffsetX = 0;

			float x = 0;
			float y = 0;
			float fScalePageWidth = 0;
			float fScalePageHeight = 0;

			float fOffset = pointOffset.Y;
			int iIndex = 0;
			// Stops once the next row would start at or above the canvas top.
			while (fOffset > 0) {
				if (iIndex == iStep) {
					break;
				}
				iIndex++;
				y = 0;
				fScalePageHeight = 0;
				Page page = null;
				Page page2 = null;
				// An index below 0 leaves page null, so a top row with only a right-hand page
				// still gets that page.
				if ((iPageIndex >= 0) && (iPageIndex < m_pDocument.DocCatalog.Pages.Count)) {
					page = m_pDocument.DocCatalog.Pages[iPageIndex];
					x = GetScaledTrueWidth(page);
					y = GetScaledTrueHeight(page);
					// Same placement as in the downward layout: pages with the active page's index
					// parity line up with it, pages of the other parity sit 10 pixels beside it.
					if (iPageIndex % 2 == iStartIndex % 2) {
						fCurrOffsetX = pointOffset.X + fScaleFactor - x;
					} else {
						fCurrOffsetX = pointOffset.X - x - 10;
					}
				}
				iPageIndex++;

				// A row whose right-hand index falls outside the document ends the walk without
				// being added.
				if ((iPageIndex < 0) || (iPageIndex >= m_pDocument.DocCatalog.Pages.Count)) {
					break;
				}
				page2 = m_pDocument.DocCatalog.Pages[iPageIndex];
				fScalePageWidth = GetScaledTrueWidth(page2);
				fScalePageHeight = GetScaledTrueHeight(page2);
				if (iPageIndex % 2 == iStartIndex % 2) {
					fScaledOffsetX = pointOffset.X;
				} else {
					fScaledOffsetX = pointOffset.X + fScaleFactor + 10;
				}
				// Rows move up by the taller page of the pair plus the 10-pixel gap, and both
				// pages share that top.
				fOffset -= (Math.Max(y, fScalePageHeight) + 10);
				{
					// Right page first, then left, so the left page comes out first when the stack
					// is enumerated.
					if (page2 != null) {
						lstPageView.Push(new PageView(page2, new BBPointF(fScaledOffsetX, fOffset), fScalePageWidth, fScalePageHeight));
					}
					if (page != null) {
						lstPageView.Push(new PageView(page, new BBPointF(fCurrOffsetX, fOffset), x, y));
					}
				}
				// From this row's right-hand page back to the left-hand page of the row above.
				iPageIndex -= 3;
			}
			return lstPageView;
		}

		/// <summary>
		/// Moves to the next annotation. With focus set it follows the document's focus order and
		/// changes page when needed; with a selection it takes the next annotation on the active
		/// page; with neither it starts at the first focusable annotation, or else at the first on
		/// the page.
		/// </summary>
		internal void SelectNextAnnotation()
		{
			Annotation pActiveAnnotation = ActiveAnnotation;
			Annotation pNewAnnotation = null;

			if (m_pFocusedAnnotation != null) {
				// The search can cross pages, so the page is changed, without a refresh, before
				// the focus moves.
				pNewAnnotation = m_pDocument.Annotations.NextFocused(ActivePage, m_pFocusedAnnotation);
				if ((pNewAnnotation != null) && (pNewAnnotation.Page != ActivePage)) {
					SetPage(pNewAnnotation.Page.Index, false);
				}
				SetFocusedAnnotation(pNewAnnotation, false);
			} else if (pActiveAnnotation != null) {
				// Within the active page only; the order comes from the page's annotation list.
				pNewAnnotation = ActivePage.Annotations.Next(ActiveAnnotation);
				ActiveAnnotation = pNewAnnotation;
			} else {
				Annotation pFirstFocusedAnnotation = m_pDocument.Annotations.NextFocused(ActivePage, null);
				if (pFirstFocusedAnnotation != null) {
					if (pFirstFocusedAnnotation.Page != ActivePage) {
						SetPage(pFirstFocusedAnnotation.Page.Index, false);
					}
					pNewAnnotation = pFirstFocusedAnnotation;
					SetFocusedAnnotation(pNewAnnotation, false);
				} else {
					// Nothing focusable was found, so selection starts at the page's first
					// annotation.
					pNewAnnotation = ActivePage.Annotations.Next(null);
					ActiveAnnotation = pNewAnnotation;
				}
			}
			if (pNewAnnotation != null) {
				// The new annotation's rectangle on screen, rounded and compared with the canvas
				// bounds.
				RectangleF clientAnnoRectangle = m_pDocumentCanvas.PDFToScreen(GetAnnotationRect(pNewAnnotation)).ToGDI();
				// The view jumps only when the annotation is not entirely within the canvas.
				if (!m_pDocumentCanvas.Bounds.Contains(Rectangle.Round(clientAnnoRectangle))) {
					m_pDocumentCanvas.JumpToMarkup(pNewAnnotation);
				}
			}
			// Refreshes even when no annotation was found.
			Redline.Core.DoViewRefresh(DocumentView);
		}

		/// <summary>
		/// Mirror of SelectNextAnnotation that steps backward with PrevFocused and Previous.
		/// </summary>
		internal void SelectPreviousAnnotation()
		{
			Annotation pActiveAnnotation = ActiveAnnotation;
			Annotation pNewAnnotation = null;

			if (m_pFocusedAnnotation != null) {
				pNewAnnotation = m_pDocument.Annotations.PrevFocused(ActivePage, m_pFocusedAnnotation);
				if ((pNewAnnotation != null) && (pNewAnnotation.Page != ActivePage)) {
					SetPage(pNewAnnotation.Page.Index, false);
				}
				SetFocusedAnnotation(pNewAnnotation, false);
			} else if (pActiveAnnotation != null) {
				pNewAnnotation = ActivePage.Annotations.Previous(ActiveAnnotation);
				ActiveAnnotation = pNewAnnotation;
			} else {
				Annotation pFirstFocusedAnnotation = m_pDocument.Annotations.PrevFocused(ActivePage, null);
				if (pFirstFocusedAnnotation != null) {
					if (pFirstFocusedAnnotation.Page != ActivePage) {
						SetPage(pFirstFocusedAnnotation.Page.Index, false);
					}
					pNewAnnotation = pFirstFocusedAnnotation;
					SetFocusedAnnotation(pNewAnnotation, false);
				} else {
					pNewAnnotation = ActivePage.Annotations.Previous(null);
					ActiveAnnotation = pNewAnnotation;
				}
			}
			if (pNewAnnotation != null) {
				RectangleF clientAnnoRectangle = m_pDocumentCanvas.PDFToScreen(GetAnnotationRect(pNewAnnotation)).ToGDI();
				if (!m_pDocumentCanvas.Bounds.Contains(Rectangle.Round(clientAnnoRectangle))) {
					m_pDocumentCanvas.JumpToMarkup(pNewAnnotation);
				}
			}
			Redline.Core.DoViewRefresh(DocumentView);
		}

		public ActionGoTo GenerateActionForCurrentView()
		{
			Page pPage = ActivePage;
			if (pPage != null) {
				// Creates a GoTo action for the active page and sets its destination from the
				// current view; null when there is no active page.
				ActionGoTo pActionGoTo = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
				UpdateActionForCurrentView(pPage, pActionGoTo);
				return pActionGoTo;
			}
			return null;
		}

		public void UpdateActionForCurrentView(Page pPage, ActionGoTo pActionGoTo)
		{
			// The PDF point under the canvas origin, the top-left corner of the view.
			BBPointF pPoint = m_pDocumentCanvas.ScreenToPDF(BBPointF.Empty);

			// Actual and Custom keep the point and scale, Width and Height keep one coordinate,
			// Page fit keeps only the page.
			switch (m_enZoomType) {
				case ZoomFitEnu.Actual:
				case ZoomFitEnu.Custom: {
					pActionGoTo.EditXYZ(pPage, pPoint, m_fScale);
					break;
				}
				case ZoomFitEnu.Width: {
					// A page rotated 90 or 270 swaps its axes, so the horizontal fit takes the
					// point's X instead of its Y.
					switch (pPage.Rotate % 360) 
					{
						// we want the X value when the page height and width is flipped
						case 90:
						case 270:
							pActionGoTo.EditFitH(pPage, pPoint.X);
							break;
						default:
							pActionGoTo.EditFitH(pPage, pPoint.Y);
							break;
					}
					break;
				}
				case ZoomFitEnu.Height: {
					pActionGoTo.EditFitV(pPage, pPoint.X);
					break;
				}
				case ZoomFitEnu.Page: {
					pActionGoTo.EditFit(pPage);
					break;
				}
			}
		}

		/// <summary>
		/// Deletes the leading selected annotation and selects the one after it on the active page,
		/// or nothing when that is the same annotation.
		/// </summary>
		internal void DeleteActiveAnnotations()
		{
			Annotation pActiveAnnotation = ActiveAnnotation;
			if (pActiveAnnotation != null) {
				Annotation pNewActiveAnnotation = ActivePage.Annotations.Next(pActiveAnnotation);
				// Next returning the same annotation means it is the only one, so nothing is
				// selected afterwards.
				if (pNewActiveAnnotation == pActiveAnnotation) {
					pNewActiveAnnotation = null;
				}
				// Deleted from the active page's list even if the annotation lives on another
				// page.
				ActivePage.Annotations.Delete(pActiveAnnotation);
				ActiveAnnotation = pNewActiveAnnotation;
			}
		}

		// Delete the active annotations on the page.
		public void DeleteAnnotations()
		{
			// Nothing selected means nothing to delete and no batch entry.
			if (m_lstActiveAnnotations.Count == 0) {
				return;
			}
			// Copied because the deletions below can change the selection list while it is being
			// walked.
			List<Annotation> lstAnnotations = new List<Annotation>(m_lstActiveAnnotations);
			Annotation pActiveAnnotation =null;
			string strDescription;
			// One item, or a pair accepted by OnlyTwoMarkups, is named after the first annotation;
			// larger selections use the general plural text.
			if (m_lstActiveAnnotations.Count == 1 || OnlyTwoMarkups( m_lstActiveAnnotations ) ) {
				strDescription = Resources.StrDelete + " " + m_lstActiveAnnotations[0].DisplayText;
			} else {
				strDescription = Resources.StrDeleteMarkups;
			}

			try {
				bool boolNoAnnotation = false;
				// All deletions go into one batch entry, closed in finally even if a deletion
				// throws.
				Redline.Core.BatchAnnotationManager.Begin(m_pDocument, strDescription, this.GetPagePosition());
				foreach (Annotation pAnnotation in lstAnnotations) {
					//delete annotation  and get next annotation
					if (pActiveAnnotation == null)
					{
						// The new selection is the first annotation after a deleted one that is
						// not itself being deleted, found once for the first deleted annotation
						// whose successor survives.
						pActiveAnnotation = ActivePage.Annotations.Next(pAnnotation);
						if (lstAnnotations.Contains(pActiveAnnotation))
						{
							pActiveAnnotation = null;
						}
					}
					// Any non-markup in the selection means nothing is selected after the
					// deletion.
					if (!(pAnnotation is AnnotationMarkup)) {
						boolNoAnnotation = true;
					}
					// The 3D scene is dropped if its annotation is among those deleted.
					if ((m_pScene3D != null) && (m_pScene3D.Annotation3D == pAnnotation)) {
						m_pScene3D = null;
					}
					// Each annotation is removed from its own page, so a selection spread over
					// several pages is fully deleted.
					pAnnotation.Page.Annotations.Delete(pAnnotation);
				}
				if (boolNoAnnotation) {
					pActiveAnnotation = null;
				}
			} finally {
				Redline.Core.BatchAnnotationManager.End(m_pDocument);
			}
			// Set after the batch has closed, so the new selection follows the completed deletion.
			ActiveAnnotation = pActiveAnnotation;
		}

		/// <summary>
		/// Refits with zoomType when the active page's view is not visible in the canvas, and
		/// otherwise only refreshes the document.
		/// </summary>
		internal void AutoPageFit(ZoomFitEnu zoomType) {
			BBRectangle pRectangle = m_pDocumentCanvas.GetClientBBRectangle();
			Page pActivePage = ActivePage;
			if (pActivePage != null) {
				var lstFitPages = GetFitPages();
				foreach (PageView pPageView in lstFitPages) {
					if (pPageView.Page == pActivePage && !pPageView.CheckVisable(pRectangle)) {
						m_pDocumentCanvas.ZoomFit(zoomType);
						return;
					}
				}
			}
			Redline.Core.RefreshDocument(false);
		}
		#region Nested types

		/// <summary>
		/// Snapshot of a context's page, offset, scale, rotation, zoom type, layout, canvas size
		/// and base scale, used to restore a view, to compare with a context and to build GoTo
		/// actions.
		/// </summary>
		public class PagePosition
		{
			private DocumentContext m_pDocumentContext;
			private int m_iPageIndex;
			private BBPointF m_pointOffset;
			private float m_fScale;
			private int m_iRotation;
			private ZoomFitEnu m_enumZoomFitEnu;
			private PageLayoutEnum m_enPageLayout;
			/// <summary>
			/// Canvas size when the snapshot was taken; -1 marks it unknown, and ApplyPosition then
			/// uses the saved scale as is in Custom zoom.
			/// </summary>
			private float m_fCanvasWidth;
			private float m_fCanvasHeight;
			/// <summary>
			/// The BaseScaleX in force when the snapshot was taken.
			/// </summary>
			private float m_fBaseScaleX;
			/// <summary>
			/// Snapshot of the context's active page, which reads ActivePageIndex and so can move a
			/// context still at -1 to page 0.
			/// </summary>
			public PagePosition(DocumentContext pDocumentContext)
				: this(pDocumentContext, pDocumentContext.ActivePageIndex)
			{
			}

			/// <summary>
			/// Parses the form ToString writes: index, x, y, scale, rotation, zoom type and layout,
			/// optionally followed by canvas width and height and then the base scale. It starts
			/// from the context's current state and overwrites the fields that parse.
			/// </summary>
			public PagePosition(DocumentContext pDocumentContext, string pFromString)
				: this(pDocumentContext, -1)
			{
				// Canvas size starts unknown and is filled only by a 9 or 10 field string.
				m_fCanvasWidth = -1;
				m_fCanvasHeight = -1;
				m_fBaseScaleX = Redline.BaseScaleX;

				bool boolIndexValid = false;

				// Any field count other than 7, 9 or 10 leaves the context's values and then takes
				// the context's active page.
				string[] strings = pFromString.Split('|');
				if (strings.Length == 7 || strings.Length == 9 || strings.Length == 10) {
					// A failed parse marks the index as not valid, and the active page is then
					// used below.
					boolIndexValid = Int32.TryParse(strings[0], out m_iPageIndex);

					float fX = 0;
					float fY = 0;
					// The offset changes only when both coordinates parse.
					if (Single.TryParse(strings[1], NumberStyles.Float, PDFUtil.NFI, out fX) 
						&& Single.TryParse(strings[2], NumberStyles.Float, PDFUtil.NFI, out fY)) {
						m_pointOffset = new BBPointF(fX, fY);
					}
					// TryParse writes 0 to its out field when it fails, so an unreadable scale or
					// rotation field becomes 0 rather than keeping the context's value.
					Single.TryParse(strings[3], NumberStyles.Float, PDFUtil.NFI, out m_fScale);
					Int32.TryParse(strings[4], out m_iRotation);
					int iScaleType;
					// The zoom number is cast without checking it is defined, while an undefined
					// layout number below becomes SinglePage.
					if (Int32.TryParse(strings[5], out iScaleType)) {
						m_enumZoomFitEnu = (ZoomFitEnu)iScaleType;
					}
					if (Int32.TryParse(strings[6], out iScaleType)) {
						if (Enum.IsDefined(typeof(PageLayoutEnum), iScaleType)) {
							m_enPageLayout = (PageLayoutEnum)iScaleType;
						} else {
							m_enPageLayout = PageLayoutEnum.SinglePage;
						}
					}
					if (strings.Length == 9 || strings.Length == 10) {
						if (Single.TryParse(strings[7], NumberStyles.Float, PDFUtil.NFI, out fX) 
							&& Single.TryParse(strings[8], NumberStyles.Float, PDFUtil.NFI, out fY)) {
							m_fCanvasWidth = fX;
							m_fCanvasHeight = fY;
						}
					}
					// A string saved under another base scale has its scale converted to the
					// current one. Example: saved base 2, current 1, scale 0.5 becomes 1.0.
					if (strings.Length == 10 && Single.TryParse(strings[9], NumberStyles.Float, PDFUtil.NFI, out fX)) {
						m_fBaseScaleX = fX;
						if (!BBMath.Equals(m_fBaseScaleX, Redline.BaseScaleX)) {
							m_fScale *= m_fBaseScaleX / Redline.BaseScaleX;
						}
					}
				}
				// With no valid index in the string, the context's active page is used.
				if (!boolIndexValid && (pDocumentContext != null)) {
					m_iPageIndex = pDocumentContext.ActivePageIndex;
				}
			}

			/// <summary>
			/// Copies the context's state for the given page, or uses fixed defaults when the
			/// context is null: scale 1, Actual zoom, SinglePage layout and a 1024 by 768 canvas.
			/// </summary>
			public PagePosition(DocumentContext pDocumentContext, int pPageIndex)
			{
				m_pDocumentContext = pDocumentContext;
				m_iPageIndex = pPageIndex;
				// The fields are read directly, so this does not normalise the context's page
				// index.
				if (m_pDocumentContext != null) {
					m_pointOffset = m_pDocumentContext.m_pointOffset;
					m_fScale = m_pDocumentContext.m_fScale;
					m_iRotation = m_pDocumentContext.m_iRotation;
					m_enumZoomFitEnu = m_pDocumentContext.m_enZoomType;
					m_enPageLayout = m_pDocumentContext.m_enPageLayout;
					// Without a canvas the canvas size stays at 0.
					if (m_pDocumentContext.DocumentCanvas != null) {
						m_fCanvasWidth = m_pDocumentContext.DocumentCanvas.Width;
						m_fCanvasHeight = m_pDocumentContext.DocumentCanvas.Height;
					}
					m_fBaseScaleX = Redline.BaseScaleX;
				} else {
					m_pointOffset = BBPointF.Empty;
					m_fScale = 1;
					m_iRotation = 0;
					m_enumZoomFitEnu = ZoomFitEnu.Actual;
					m_enPageLayout = PageLayoutEnum.SinglePage;
					m_fCanvasWidth = 1024;
					m_fCanvasHeight = 768;
					m_fBaseScaleX = Redline.BaseScaleX;
				}
			}

			public int PageIndex
			{
				get { return m_iPageIndex; }
			}

			public DocumentContext DocumentContext
			{
				get { return m_pDocumentContext; }
			}

			/// <summary>
			/// True when only offset or scale differ from the context, so a light refresh is
			/// enough; a change of page, rotation, zoom type or layout needs a full redraw.
			/// </summary>
			public bool CanLightRefresh
			{
				get {
					if (m_pDocumentContext.m_iPageIndex != m_iPageIndex) {
						return false;
					}
					if (m_pDocumentContext.m_iRotation != m_iRotation) {
						return false;
					}
					if (m_pDocumentContext.m_enZoomType != m_enumZoomFitEnu) {
						return false;
					}
					if (m_pDocumentContext.m_enPageLayout != m_enPageLayout) {
						return false;
					}
					return true;
				}
			}

			/// <summary>
			/// Builds a destination action for pDestinationPage from this snapshot: a GoToE into
			/// pEmbeddedDocument when one is given, otherwise a plain GoTo. The fit form follows
			/// the saved zoom type, and a null page returns null.
			/// </summary>
			public AAction CreateAction(Document pSourceDoc, Document pEmbeddedDocument, Page pDestinationPage)
			{
				if (pDestinationPage != null) {
					// The negated offset is the canvas top-left in view coordinates, and
					// GetPDFPoint turns it into a page point.
					BBPointF pOffset = new BBPointF(-m_pointOffset.X, -m_pointOffset.Y);

					BBPointF pPoint = GetPDFPoint(pOffset, pDestinationPage, BBPoint.Empty, m_fScale, Redline.BaseScaleX, Redline.BaseScaleY, m_iRotation);

					switch (m_enumZoomFitEnu) {
						case ZoomFitEnu.Custom: {

							// The canvas's bottom-right corner, from the saved canvas size, so the
							// two corners bound the visible area.
							BBPointF pOffset2 = new BBPointF(pOffset.X + m_fCanvasWidth, pOffset.Y + m_fCanvasHeight);
							BBPointF pPoint2 = GetPDFPoint(pOffset2, pDestinationPage, BBPoint.Empty, m_fScale, Redline.BaseScaleX, Redline.BaseScaleY, m_iRotation);

							// Min and absolute difference give a proper rectangle whichever corner
							// rotation maps lower or further left.
							float fLeft = Math.Min(pPoint.X, pPoint2.X);
							float fBottom = Math.Min(pPoint.Y, pPoint2.Y);
							float fWidth = Math.Abs(pPoint.X - pPoint2.X);
							float fHeight = Math.Abs(pPoint.Y - pPoint2.Y);
							BBRectangleF rectFit = new BBRectangleF(fLeft, fBottom, fWidth, fHeight);

							if (pEmbeddedDocument != null) {
								ActionGoToE pActionGoToE = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
								pActionGoToE.EditFitR(pSourceDoc, pEmbeddedDocument, pDestinationPage, rectFit, false);
								return pActionGoToE;
							} else {
								ActionGoTo pActionGoTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
								pActionGoTo.EditFitR(pDestinationPage, rectFit);
								return pActionGoTo;
							}
						}
						// Actual zoom becomes an XYZ destination at the top-left point with zoom
						// 1.
						case ZoomFitEnu.Actual: {
							if (pEmbeddedDocument != null) {
								ActionGoToE pActionGoToE = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
								pActionGoToE.EditXYZ(pSourceDoc, pEmbeddedDocument, pDestinationPage, pPoint, 1, false);
								return pActionGoToE;
							} else {
								ActionGoTo pActionGoTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
								pActionGoTo.EditXYZ(pDestinationPage, pPoint, 1);
								return pActionGoTo;
							}
						}
						// As in UpdateActionForCurrentView, pages rotated 90 or 270 take X as the
						// horizontal fit coordinate.
						case ZoomFitEnu.Width: {
							if (pEmbeddedDocument != null) {
								ActionGoToE pActionGoToE = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
								switch (pDestinationPage.Rotate % 360) {
									case 90:
									case 270:
										pActionGoToE.EditFitH(pSourceDoc, pEmbeddedDocument, pDestinationPage, pPoint.X, false);
										break;
									default:
										pActionGoToE.EditFitH(pSourceDoc, pEmbeddedDocument, pDestinationPage, pPoint.Y, false);
										break;
								}
								return pActionGoToE;
							} else {
								ActionGoTo pActionGoTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
								switch (pDestinationPage.Rotate % 360) {
									case 90:
									case 270:
										pActionGoTo.EditFitH(pDestinationPage, pPoint.X);
										break;
									default:
										pActionGoTo.EditFitH(pDestinationPage, pPoint.Y);
										break;
								}
								return pActionGoTo;
							}
						}
						// Page fit and any other zoom value become a whole-page fit.
						case ZoomFitEnu.Page:
						default: {
							if (pEmbeddedDocument != null) {
								ActionGoToE pActionGoToE = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;
								pActionGoToE.EditFit(pSourceDoc, pEmbeddedDocument, pDestinationPage, false);
								return pActionGoToE;
							} else {
								ActionGoTo pActionGoTo = AAction.CreateAction(pSourceDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
								pActionGoTo.EditFit(pDestinationPage);
								return pActionGoTo;
							}
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Applies this snapshot with events raised.
			/// </summary>
			public void ApplyPosition(bool pFollowing)
			{
				ApplyPosition(pFollowing, true);
			}

			/// <summary>
			/// Writes the snapshot into its context, then derives the scale and offset the zoom
			/// type needs for the current canvas, and finally redraws. With pFireEvents false the
			/// page and context notifications are skipped, but RefreshDisplay still runs.
			/// </summary>
			public void ApplyPosition(bool pFollowing, bool pFireEvents)
			{
				// Compared before the page is overwritten, so the changing and changed
				// notifications match.
				bool boolPageChanged = (m_pDocumentContext.m_iPageIndex != m_iPageIndex);
				if (boolPageChanged) {
					if (pFireEvents) {
						Redline.Core.OnPageActiveChanging(m_pDocumentContext);
					}
				}

				// The fields are written directly, not through ActivePageIndex, so no page close
				// or open triggers run and the selection is kept.
				m_pDocumentContext.m_iPageIndex = m_iPageIndex;
				m_pDocumentContext.m_pointOffset = m_pointOffset;
				m_pDocumentContext.m_iRotation = m_iRotation;
				m_pDocumentContext.m_enZoomType = m_enumZoomFitEnu;
				m_pDocumentContext.m_enPageLayout = m_enPageLayout;
				DocumentCanvas pDocumentCanvas = m_pDocumentContext.DocumentCanvas;

				// Starting offset of 5 by 5 pixels, changed only by the Width and Page branches
				// below.
				float x = 5;
				float y = 5;
				float pageWidth = 0;
				float pageHeight = 0;
				// Pixel margins taken off the canvas before fitting; two-up layouts use 20
				// horizontally and a column gap of 10.
				float horizontalGap = 10;
				float verticalGap = 10;
				float columnGap = 0;
				float pageGap = 0;

				switch (m_pDocumentContext.PageLayout) {
					case PageLayoutEnum.None:
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.OneColumn:
						// Single-column layouts fit the active page, using its rotation-aware
						// width and height times the base scales.
						pageWidth = (m_pDocumentContext.Width * Redline.BaseScaleX);
						pageHeight = (m_pDocumentContext.Height * Redline.BaseScaleY);
						break;
					case PageLayoutEnum.TwoColumnLeft:
					case PageLayoutEnum.TwoColumnRight:
					case PageLayoutEnum.TwoPageLeft:
					case PageLayoutEnum.TwoPageRight: {
						// Iterate through the visible pages, and determine the largest page size

						float fMaxWidth = 0.0001f;
						// Two-up layouts fit the largest visible page size, with at least 0.0001
						// in each direction.
						float fMaxHeight = 0.0001f;
						// GetFitPages can itself change the active page and offset just written.
						var lstFitPages = m_pDocumentContext.GetFitPages();
						foreach (PageView pPageView in lstFitPages) {
							Page pPage = pPageView.Page;
							if (pPage.Width > fMaxWidth) {
								fMaxWidth = pPage.Width;
							}
							if (pPage.Height > fMaxHeight) {
								fMaxHeight = pPage.Height;
							}
						}

						// From our own internal variable, translate the rotation angle to end up
						// with a specific width and height for the scalable "bounding box".
						int iPageRotation = m_pDocumentContext.Rotation;
						// At 0 or 180 the spread is two of the largest widths across; at 90 or 270
						// the axes swap. Any other rotation leaves the size at 0 and the check
						// below returns.
						switch (iPageRotation) {
							case 0:
							case 180:
								pageWidth = (fMaxWidth * Redline.BaseScaleX) * 2.0f;
								pageHeight = (fMaxHeight * Redline.BaseScaleY);
								break;
							case 90:
							case 270:
								pageHeight = (fMaxWidth * Redline.BaseScaleX);
								pageWidth = (fMaxHeight * Redline.BaseScaleY) * 2.0f;
								break;
						}
						horizontalGap = 20;
						columnGap = 10;
						break;
					}
				}
				// Sanity check...
				if ((pageWidth == 0) || (pageHeight == 0)) {
					// Returns before any notification or refresh, after the page, offset,
					// rotation, zoom and layout have already been written.
					return;
				}

				pageGap = 1.0f;
				// Scale at which the page or spread fills the canvas less the margins in each
				// direction.
				float fScaleX = (pDocumentCanvas.Width - horizontalGap) / pageWidth;
				float fScaleY = (pDocumentCanvas.Height - verticalGap) / pageHeight;
				switch (m_enumZoomFitEnu) 
				{
					case ZoomFitEnu.Width: {
						// Scale the offset to have the same value as it did with m_fScale
						float fReversePercent = fScaleX;
						// Width fit takes the horizontal scale and, when it differs from the saved
						// one, rescales the saved Y offset by their ratio and puts X at 5.
						// Example: saved scale 1 and Y -500, new fit 1.25, gives Y -625.
						m_pDocumentContext.m_fScale = fScaleX;
						if (!BBMath.Equals(m_fScale, fReversePercent)) {
							x = 5;
							float offsetRatio = m_pointOffset.Y * fReversePercent / m_fScale;
							y = offsetRatio;
							m_pDocumentContext.m_pointOffset = new BBPointF(x, y);
						}
						break;
					}
					// Height fit takes the vertical scale and keeps the offset just written.
					case ZoomFitEnu.Height: {
						m_pDocumentContext.m_fScale = fScaleY;
						break;
					}
					case ZoomFitEnu.Page: {
						// Page fit takes the smaller scale so the whole page or spread fits, and
						// centres it on the canvas.
						pageGap = Math.Min(fScaleX, fScaleY);
						float f3 = pageGap * pageWidth + columnGap;
						x = (pDocumentCanvas.Width - f3) / 2.0f;
						float f4 = pageGap * pageHeight;
						y = (pDocumentCanvas.Height - f4) / 2.0f;
						// In two-up layouts X is moved off the spread's centre; an even index adds
						// half the spread width plus 10, an odd index uses the centre plus half
						// the spread minus the active page's scaled width.
						switch (m_pDocumentContext.PageLayout) {
							case PageLayoutEnum.TwoColumnLeft:
							case PageLayoutEnum.TwoColumnRight:
							case PageLayoutEnum.TwoPageLeft:
							case PageLayoutEnum.TwoPageRight: {
								Page pPage = m_pDocumentContext.ActivePage;
								if ((m_iPageIndex % 2) == 0) {
									f3 = pageGap * pageWidth;
									x += (f3 / 2.0f) + 10.0f;
								} else {
									switch (m_iRotation) {
										case 0:
										case 180:
											float f6 = pageGap * pageWidth / 2.0f;
											float f7 = pageGap * pPage.Width * Redline.BaseScaleX;
											f3 = pageGap * pageWidth + columnGap;
											x = (pDocumentCanvas.Width - f3) / 2.0f;
											x += f6 - f7;
											break;
										case 90:
										case 270:
											float f8 = pageGap * pageWidth / 2.0f;
											float f9 = pageGap * pPage.Height * Redline.BaseScaleX;
											f3 = pageGap * pageWidth + columnGap;
											x = (pDocumentCanvas.Width - f3) / 2.0f;
											x += f8 - f9;
											break;
									}
								}
								break;
							}
						}
						m_pDocumentContext.m_pointOffset = new BBPointF(x, y);
						m_pDocumentContext.m_fScale = pageGap;
						break;
					}
					// Actual zoom is scale 1 with the offset as written.
					case ZoomFitEnu.Actual: {
						m_pDocumentContext.m_fScale = 1;
						break;
					}
					case ZoomFitEnu.Custom: {
						// An unknown saved canvas size uses the saved scale unchanged.
						if (m_fCanvasWidth <= 0) {
							m_pDocumentContext.m_fScale = m_fScale;
						} else {
							// Scale and offset are divided by the larger ratio of old to new
							// canvas size. Example: saved 1600 by 900, now 800 by 900, gives
							// ratios 2 and 1, so both are halved.
							float fRatioWidth = m_fCanvasWidth / pDocumentCanvas.Width;
							float fRatioHeight = m_fCanvasHeight / pDocumentCanvas.Height;
							if (fRatioWidth > fRatioHeight) {
								m_pDocumentContext.m_fScale = m_fScale / fRatioWidth;
								m_pDocumentContext.m_pointOffset = new BBPointF(m_pDocumentContext.m_pointOffset.X / fRatioWidth, m_pDocumentContext.m_pointOffset.Y / fRatioWidth);
							} else {
								m_pDocumentContext.m_fScale = m_fScale / fRatioHeight;
								m_pDocumentContext.m_pointOffset = new BBPointF(m_pDocumentContext.m_pointOffset.X / fRatioHeight, m_pDocumentContext.m_pointOffset.Y / fRatioHeight);
							}
						}
						// Falls back to page fit if the active page is not visible, and otherwise
						// refreshes the document.
						m_pDocumentContext.AutoPageFit(ZoomFitEnu.Page);
						break;
					}
				}
				if (boolPageChanged) {
					if (pFireEvents) {
						Redline.Core.OnPageActiveChanged(m_pDocumentContext);
					}
				}
				if (pFireEvents) {
					Redline.Core.OnPageContextChanged(m_pDocumentContext, pFollowing);
				}
				Redline.Core.RefreshDisplay();
			}

			/// <summary>
			/// Compares this snapshot with a DocumentContext, not with another PagePosition; any
			/// other argument gives false.
			/// </summary>
			public override bool Equals(object obj)
			{
				DocumentContext pDocumentContext = obj as DocumentContext;
				if (pDocumentContext != null) {
					// Document, page index, zoom type, layout and rotation must all match before
					// the offset is looked at.
					if ((m_pDocumentContext.Document != pDocumentContext.Document) || (m_iPageIndex != pDocumentContext.m_iPageIndex) || (m_enumZoomFitEnu != pDocumentContext.m_enZoomType) || (m_enPageLayout != pDocumentContext.m_enPageLayout) || (m_iRotation != pDocumentContext.m_iRotation)) {
						return false;
					}
					switch (m_enumZoomFitEnu) {
						// In page fit the rest is derived from the canvas, so those matches are
						// enough.
						case ZoomFitEnu.Page: {
							return true;
						}
						case ZoomFitEnu.Width: {
							// When the scales differ, the saved Y scaled by the ratio of the
							// current scale to the saved one is compared with the current Y, both
							// taken from the context this snapshot was made from.
							if (!BBMath.Equals(m_fScale, m_pDocumentContext.Scale)) {
								return BBMath.Equals(m_pDocumentContext.Offset.Y, (m_pointOffset.Y * m_pDocumentContext.Scale) / m_fScale);
							}
							return m_pointOffset == pDocumentContext.m_pointOffset;
						}
						case ZoomFitEnu.Height: {
							return m_pointOffset == pDocumentContext.m_pointOffset;
						}
						case ZoomFitEnu.Actual: {
							// Actual zoom also needs both scales to equal 1.
							return (m_pointOffset == pDocumentContext.m_pointOffset) && (m_fScale == pDocumentContext.m_fScale) && (m_fScale == 1);
						}
						case ZoomFitEnu.Custom: {
							// With the same canvas size the offsets must match exactly; otherwise
							// the saved offset is rescaled as in ApplyPosition and compared within
							// 1 pixel.
							if ((m_pDocumentContext.DocumentCanvas.Width == m_fCanvasWidth) && (m_pDocumentContext.DocumentCanvas.Height == m_fCanvasHeight)) {
								return m_pointOffset == pDocumentContext.m_pointOffset;
							}
							BBPointF pointOffset = BBPointF.Empty;
							float fRatioWidth = m_fCanvasWidth / m_pDocumentContext.DocumentCanvas.Width;
							float fRatioHeight = m_fCanvasHeight / m_pDocumentContext.DocumentCanvas.Height;
							if (fRatioWidth > fRatioHeight) {
								pointOffset = new BBPointF(m_pointOffset.X / fRatioWidth, m_pointOffset.Y / fRatioWidth);
							} else {
								pointOffset = new BBPointF(m_pointOffset.X / fRatioHeight, m_pointOffset.Y / fRatioHeight);
							}
							return PDFUtil.ComparePoint(pointOffset, pDocumentContext.m_pointOffset, 1f);
						}
					}
				}
				return false;
			}
			
			/// <summary>
			/// Based on the serialised text, so equal field values give equal hashes.
			/// </summary>
			public override int GetHashCode()
			{
				return ToString().GetHashCode();
			}
			
			/// <summary>
			/// Writes the 10-field pipe-separated form that the string constructor reads back,
			/// using PDFUtil.NFI for the numbers.
			/// </summary>
			public override string ToString()
			{
				StringBuilder objStringBuilder = new StringBuilder();
				objStringBuilder.Append(m_iPageIndex); //iPageIndex
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_pointOffset.X.ToString(PDFUtil.NFI)); //x
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_pointOffset.Y.ToString(PDFUtil.NFI)); //y
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_fScale.ToString(PDFUtil.NFI));//fScale
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_iRotation);//iRotation
				objStringBuilder.Append('|');
				objStringBuilder.Append((int)m_enumZoomFitEnu);
				objStringBuilder.Append('|');
				objStringBuilder.Append((int)m_enPageLayout);
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_fCanvasWidth.ToString(PDFUtil.NFI));
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_fCanvasHeight.ToString(PDFUtil.NFI));
				objStringBuilder.Append('|');
				objStringBuilder.Append(m_fBaseScaleX.ToString(PDFUtil.NFI));
				return objStringBuilder.ToString();
			}
			/// <summary>
			/// Reads the page index before the first '|', or -1 when there is no separator after at
			/// least one character or the text is not a number.
			/// </summary>
			public static int GetPageIndex(string pPagePosition) {
				int iIndex = pPagePosition.IndexOf('|');
				if (iIndex > 0) {
					string strIndex = pPagePosition.Substring(0, iIndex);
					int iPageIndex;
					if (int.TryParse(strIndex, out iPageIndex)) {
						return iPageIndex;
					}
				}
				return -1;
			}

			/// <summary>
			/// Converts a canvas offset into a PDF point on pPage. Canvas units are divided by the
			/// scale times the base scale of each axis, and the axes are flipped or swapped by
			/// rotation before Page.ConvertToPDF.
			/// </summary>
			private static BBPointF GetPDFPoint(BBPointF pOffset, Page pPage, BBPointF pViewOffset, float fRatio, float fRatioWidth, float fRatioHeight, int iRotation) {
				BBPointF pPoint;
				switch (iRotation % 360) {
					// A quarter turn swaps the axes, so screen X gives page Y and screen Y gives
					// page X.
					case 90: {
						float yOffset = (pOffset.X - pViewOffset.X) / (fRatio * fRatioWidth);
						float xOffset = (pOffset.Y - pViewOffset.Y) / (fRatio * fRatioHeight);
						pPoint = pPage.ConvertToPDF(xOffset, yOffset);
						break;
					}
					case 180: {
						// A half turn flips X from the page width; Y is used unflipped.
						float xOffset = pPage.Width - ((pOffset.X - pViewOffset.X) / (fRatio * fRatioWidth));
						float yOffset = (pOffset.Y - pViewOffset.Y) / (fRatio * fRatioHeight);
						pPoint = pPage.ConvertToPDF(xOffset, yOffset);
						break;
					}
					case 270: {
						// Three quarters turn swaps the axes and flips each from the page size.
						float yOffset = pPage.Height - ((pOffset.X - pViewOffset.X) / (fRatio * fRatioWidth));
						float xOffset = pPage.Width - ((pOffset.Y - pViewOffset.Y) / (fRatio * fRatioHeight));
						pPoint = pPage.ConvertToPDF(xOffset, yOffset);
						break;
					}
					// Unrotated: PDF Y grows upward while screen Y grows downward, so Y is taken
					// from the page height. Example: offset (100, 50), scale 2, base 1 and page
					// height 792 give (50, 767) before ConvertToPDF.
					default: {
						float xOffset = (pOffset.X - pViewOffset.X) / (fRatio * fRatioWidth);
						float yOffset = pPage.Height - ((pOffset.Y - pViewOffset.Y) / (fRatio * fRatioHeight));
						pPoint = pPage.ConvertToPDF(xOffset, yOffset);
						break;
					}
				}
				return pPoint;
			}
		}
		#endregion Nested types

		internal delegate void PageNumberHandler(int pNumber);

		/// <summary>
		/// The pages that hold the active annotations, each once, in the order of the selection.
		/// </summary>
		public List<Page> PagesWithActiveAnnotations
		{
			// A new list each time, so changing it does not change the selection.
			get
			{
				List<Page> pages = new List<Page>();
				foreach (Annotation annotation in m_lstActiveAnnotations)
				{
					// Annotations without a page are skipped, and each page appears once, in the
					// order of its first selected annotation.
					if (annotation.Page != null && !pages.Contains(annotation.Page))
					{
						pages.Add(annotation.Page);
					}
				}
				return pages;
			}
		}
	}
}
