/*
 * Runs the dockable Forms pane. It shows a tree list of the active PDF's form widgets, grouped by
 * page and by radio group, and offers toolbar buttons for adding fields, a tab-order dropdown,
 * rename and delete commands, and drag reordering. BuildTree is the hub: document events, context
 * switches, sorts, deletions and group renames rebuild the nodes from the document, and each node
 * keeps its collapsed state by matching its text. Selection flows both ways: tree choices reach
 * the document context through tlView_OnSelectedNodesChanged, and annotation switches come back
 * through Core_OnAnnotationsSwitch, with two flags stopping the echo. Edits to the document go
 * through a named batch or transaction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Framework.Support.Annotations;
using DradeZa.Forms;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.User;
using Mirilix.Core.Localization.Properties;
using DradeZa.Util;
using Mirilix.Windows.Dialogs.AcroForms;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using DradeZa.Security;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Core.Application;
using Mirilix.Windows.Utilities.Brand;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.Acroforms.Tabs
{
	using PDF = DradeZa;
	using Redline = Mirilix.Framework.Redline;
	using DockTab = Mirilix.Framework.Dock.DockTab;
	using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
	using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;
	using AnnotationManager = Mirilix.Framework.Support.Annotations.AnnotationManager;
	using DrawingUtil = Mirilix.Utilities.GUI.Support.DrawingUtil;
	using TriangleDirectionEnu = Mirilix.Utilities.GUI.Support.TriangleDirectionEnu;
	using DialogQuestion = Mirilix.Framework.Dialogs.DialogQuestion;
	using DialogMessage = Mirilix.Framework.Dialogs.DialogMessage;
	using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

	/// <summary>
	/// Creates the Acroform dockable window pane.
	/// </summary>
	public class DockTabAcroforms : DockTab
	{
		#region Internal Structs

		/// <summary>
		/// AcroformFields
		/// </summary>
		internal class AcroformFields : ICloneable
		{
			/// <summary>
			/// Per-document store of tree roots and scroll offset. BuildTree looks it up in the
			/// document context's data under ACROFORMFIELDS and, when it is found, adds its TLNodes
			/// back to the tree instead of rebuilding from the PDF.
			/// </summary>
			List<TreeNode> m_oTreeNodes;
			List<TLNode> m_oTLNodes;

			/// <summary>
			/// Vertical scroll offset of the tree list. BuildTree writes it back into
			/// tlView.VScrollOffset when it reuses stored nodes.
			/// </summary>
			int m_iScrollOffset;

			public List<TreeNode> TreeNodes
			{
				get { return m_oTreeNodes; }
			} /* TreeNodes */

			public List<TLNode> TLNodes
			{
				get { return m_oTLNodes; }
			} /* TreeNodes */

			public int ScrollOffset
			{
				get { return m_iScrollOffset; }
				set { m_iScrollOffset = value; }
			}

			public AcroformFields()
			{
				m_oTreeNodes = new List<TreeNode>();
				m_oTLNodes = new List<TLNode>();

				m_iScrollOffset = 0;
			} /* AcroformFields */

			/// <summary>
			/// Copy constructor used only by Clone. Each node in both lists is replaced by the
			/// result of its own Clone(), and the scroll offset is copied as a plain int.
			/// </summary>
			private AcroformFields(AcroformFields pCloneSource)
			{
				m_oTreeNodes = new List<TreeNode>();
				foreach(TreeNode oTreeNode in pCloneSource.m_oTreeNodes)
				{
					m_oTreeNodes.Add((TreeNode)oTreeNode.Clone());
				}

				m_oTLNodes = new List<TLNode>();
				foreach (TLNode oTLNode in pCloneSource.m_oTLNodes)
				{
                    m_oTLNodes.Add((TLNode)oTLNode.Clone());
				}

				m_iScrollOffset = pCloneSource.m_iScrollOffset;
			} /* AcroformFields */

			/// <summary>
			/// Overloads pick the list by argument type. BuildTree uses only the TLNode overload,
			/// once for each root node it creates.
			/// </summary>
			public void Add(TreeNode pTreeNode)
			{
				this.m_oTreeNodes.Add(pTreeNode);
			} /* Add */

			public void Add(TLNode pTLNode)
			{
				this.m_oTLNodes.Add(pTLNode);
			} /* Add */

			#region ICloneable Members

			/// <summary>
			/// Returns a new AcroformFields built through the private copy constructor, so callers
			/// get the cloned node lists rather than the original ones.
			/// </summary>
			public Object Clone()
			{
				return new AcroformFields(this);
			} /* Clone */

			#endregion

		} /* AcroformFields */

		#endregion Internal Structs

		#region static

		/// <summary>
		/// Fonts shared by every tab instance. The nested sub-item classes read FONT_REGULAR in
		/// their Initialize methods.
		/// </summary>
		internal static Font FONT_REGULAR;
		internal static Font FONT_BOLD;
		internal static Font FONT_ITALIC;
		internal static Font FONT_BOLDITALIC;

		#endregion static

		#region fields

		/// <summary>Context of this tab. The key in the pages's dictionary is FEATUREKEY value.</summary>
		public const string ACROFORMFIELDS = "AcroformFields";

		/// <summary>
		/// Tab-order codes stored on pages and in the tab-order menu item Tags. The letters follow
		/// the PDF page tab-order values: S structure, R row, C column. The empty string means no
		/// order is set, and SortWidgets treats any unknown code the same way.
		/// </summary>
		protected const string TABORDER_STRUCTURE = "S";
		protected const string TABORDER_ROW = "R";
		protected const string TABORDER_COLUMN = "C";
		protected const string TABORDER_UNSPECIFIED = "";

		/// <summary>
		/// m_bDragging is true from the start of a drag in tlView_MouseMove until the finally block
		/// of tlView_DragDrop. m_bMouseDown is set only by a single-click press and cleared on
		/// release or drop. m_oMouseDownPoint is the press position in tree coordinates, used both
		/// for the drag threshold and for the hit test.
		/// </summary>
		bool m_bDragging;
		bool m_bMouseDown;
		Point m_oMouseDownPoint;

		/// <summary>
		/// Node currently under the pointer that is accepted as a drop target. Its first sub item
		/// draws the drag marker, and the hover timer expands it when it is collapsed. It is reset
		/// to null when a drag starts and when it ends.
		/// </summary>
		TLNode m_oDropTargetNode;

		Timer m_oHoverTimer;
		Timer m_oAutoScrollTimer;

		/// <summary>
		/// Pixels added to the scroll position on each auto-scroll tick. A negative value scrolls
		/// up. tlView_DragOver recomputes it from how deep the pointer sits inside the SCROLL_DMZ
		/// band.
		/// </summary>
		int m_iAutoScollBy;

		/// <summary>
		/// Number of pixels left/right of visible portion of tree at which auto-scrolling begins.
		/// </summary>
		private const int SCROLL_DMZ = 25;

		ProgressSpinner m_oSpinner;
		Timer m_oTimerLoading;

		/// <summary>
		/// Hidden text box placed over a node for in-place rename. Its Tag holds the node being
		/// renamed, and a null Tag tells EndTextEdit there is nothing to apply.
		/// </summary>
		TextBox m_oTextBoxPhantom;

		CustomDragDrop m_oCustomDragDrop;

		/// <summary>
		/// Built in BuildContextMenu. The rename item is compared by reference when the context
		/// menu decides which entries to enable.
		/// </summary>
		ToolStripMenuItem m_oCMDelete;
		ToolStripMenuItem m_oCMRename;

		/// <summary>
		/// Tab-order dropdown created in BuildToolStrip. The calculation-order item is captured
		/// from position 8 by UpdateTabOrderDropDownItems and stays null until that has run, which
		/// is why DropDownOpening checks it first.
		/// </summary>
		NorraReltripDropDownButton m_oDropDownTabOrder;
		ToolStripMenuItem m_oMenuItemCalculationOrder;

		private NorraReltrip toolStrip;
		private TLView tlView;

		/// <summary>
		/// True while Core_OnAnnotationsSwitch sets the tree selection itself, so
		/// tlView_OnSelectedNodesChanged ignores those changes instead of sending them back to the
		/// document.
		/// </summary>
		private bool m_bSettingSelectedNodeManually;
		/// <summary>
		/// Set when selecting a group node is turned into selecting its child widgets. The next
		/// Core_OnAnnotationsSwitch then leaves the tree selection alone, and it always clears the
		/// flag.
		/// </summary>
		private bool parentSwitch;

		// Shows the tab's error messages (a rename the form refuses)
		private IShowMessage m_oMessageManager;

		private System.ComponentModel.IContainer components;

		#endregion fields

		#region initialization

		public override DockSideEnu DefaultDockSide
		{
			get { return DockSideEnu.Left; }
		}

		/// <summary>
		/// Create a list view whose error messages go to the program's message manager.
		/// </summary>
		public DockTabAcroforms(IShowMessage pMessageManager) : this()
		{
			// Runs the parameterless constructor first and then stores the message sink. When no
			// sink is given, rename errors go to Redline.Core.DoErrorMessage instead.
			m_oMessageManager = pMessageManager;
		}

		/// <summary>
		/// Create a list view.
		/// </summary>
		public DockTabAcroforms() : base()
		{
			// Must run first because it creates toolStrip and tlView, which every following
			// statement uses.
			InitializeComponent();

			m_bDragging = false;
			m_bMouseDown = false;
			m_oMouseDownPoint = Point.Empty;
			m_oDropTargetNode = null;

			// add column
			TLColumn oColumn = new TLColumn("Fields", 200, true, false);
			// One header-less column of width 200. The active column index 0 is where each node's
			// single sub item lives.
			tlView.ShowHeader = false;
			tlView.AddColumn(oColumn);
			tlView.ActiveColumnIndex = 0;

			tlView.Dock = DockStyle.Fill;

			// Document and annotation events are wired only when the core exists. Every handler
			// re-reads the active document context instead of keeping a document reference of its
			// own.
			if (Redline.Core != null)
			{
				Redline.Core.OnDocumentContextSwitch += m_oRedline_OnDocumentContextSwitch;
				Redline.Core.OnBeforeDocumentContextClose += m_oRedline_OnDocumentContextClose;
				Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
				Redline.Core.Documents.OnDocRebuild += Documents_OnDocRebuild;
				Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
				Redline.Core.OnAnnotationsSwitch += Core_OnAnnotationsSwitch;
				Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
				Redline.Core.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
				Redline.Core.Documents.OnAnnotationUpdateOrder += Documents_OnAnnotationUpdateOrder;
				Redline.Core.OnAnnotationsLoaded += Core_OnAnnotationsLoaded;

				// Fires before a batch of annotation changes closes. The handler re-sorts widgets
				// by the page tab order after a batch touches the active document.
				Redline.Core.BatchAnnotationManager.OnBeforeEndBatch += BatchAnnotationManagerOnBeforeEndBatch;
			}

			// prefer not to have a strip so that the toolstrip looks the same as data properties clobber
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;

			tlView.OnSubItemMouseDown += tlView_OnSubItemMouseDown;

			tlView.DoubleClick += tlView_DoubleClick;

			// Selection in the tree is forwarded to the document through this handler, which in
			// turn triggers the annotation-switch event handled further down.
			tlView.OnSelectedNodesChanged += tlView_OnSelectedNodesChanged;
			
			tlView.OnKeyDownExtra += tlView_OnKeyDownExtra;
			tlView.OnBeforeMouseWheel += tlView_OnBeforeMouseWheel;
			tlView.OnKeyUpExtra += tlView_OnKeyUpExtra;

			// Drag events are bound before the mouse handlers. The mouse handlers only start a
			// drag, and these handlers run it.
			BindDragEvents();

			tlView.MouseDown += tlView_MouseDown;
			tlView.MouseMove += tlView_MouseMove;
			tlView.MouseUp += tlView_MouseUp;

			tlView.Paint += tlView_Paint;

			// One add-field button per form field type, taken from the feature manager by feature
			// key and shown in this order.
			toolStrip.Items.AddRange(new ToolStripItem[] {
				Redline.Core.FeatureManager["Form.TextField"].BuildToolbarButton(),
				Redline.Core.FeatureManager["Form.RadioButton"].BuildToolbarButton(),
				Redline.Core.FeatureManager["Form.CheckBox"].BuildToolbarButton(),
                Redline.Core.FeatureManager["Form.ListBox"].BuildToolbarButton(),
                Redline.Core.FeatureManager["Form.ComboBox"].BuildToolbarButton(),
                Redline.Core.FeatureManager["Form.Button"].BuildToolbarButton(),
                Redline.Core.FeatureManager["Form.DigitalSignature"].BuildToolbarButton(),
			});

			// add hover timer
			m_oHoverTimer = new Timer();
			// A collapsed drop target that is hovered for 2000 ms during a drag is expanded by the
			// tick handler. The timer stays off until tlView_DragOver enables it.
			m_oHoverTimer.Interval = 2000;
			m_oHoverTimer.Tick += m_oHoverTimer_Tick;
			m_oHoverTimer.Enabled = false;

			m_oAutoScrollTimer = new Timer();
			// Auto-scroll step every 50 ms while the pointer sits near the top or bottom edge
			// during a drag. It stops itself when the scroll limit is reached.
			m_oAutoScrollTimer.Interval = 50;
			m_oAutoScrollTimer.Tick += m_oAutoScrollTimer_Tick;
			m_oAutoScrollTimer.Enabled = false;
			m_iAutoScollBy = 0;

			// start animation to cover building the tree, loading annotations
			m_oSpinner = new ProgressSpinner();
			m_oTimerLoading = new Timer();
			// Spinner frame rate while annotations are still loading. It is started by
			// SpinnerStart and stopped by SpinnerStop, and the paint handler draws the spinner
			// only while it runs.
			m_oTimerLoading.Interval = 80;
			m_oTimerLoading.Tick += m_oTimerLoading_Tick;

			// Rename editor. Enter, Escape and losing focus all end the edit through the two
			// handlers wired here.
			m_oTextBoxPhantom = new TextBox();
			m_oTextBoxPhantom.Visible = false;
			m_oTextBoxPhantom.KeyDown += textBoxPhantom_KeyDown;
			m_oTextBoxPhantom.Leave += textBoxPhantom_Leave;
			this.Controls.Add(m_oTextBoxPhantom);
			// Child index 0 puts the text box at the front of the z-order, so it draws over the
			// tree node it covers.
			this.Controls.SetChildIndex(m_oTextBoxPhantom, 0);
		} /* DocTabAcroforms */

		/// <summary>
		/// The dropdown field must exist before RebuildDropDownTabOrder runs, because that method
		/// fills it. All items start disabled until UpdateTabOrderDropDownItems sees a document.
		/// </summary>
		public override Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			// Properties (dropdown)
			m_oDropDownTabOrder = new NorraReltripDropDownButton(Resources.StrFeatureForms) { UseBoldFont = true };
			m_oDropDownTabOrder.DropDownOpening += m_oDropDownTabOrder_DropDownOpening;

			m_oDropDownTabOrder.AutoToolTip = false;

			Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip oToolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip() { GripStyle = ToolStripGripStyle.Hidden };
			oToolStrip.Items.Add(m_oDropDownTabOrder);

			RebuildDropDownTabOrder();

			return oToolStrip;
		}

		/// <summary>
		/// Builds the tree and the menu state for the document that is already active when the tab
		/// is created. With no active context the tree stays empty until a context switch event
		/// arrives.
		/// </summary>
		public override void Initialize(string pKey, string pText)
		{
			base.Initialize(pKey, pText);

			DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
			if (oDocumentContext != null)
			{
				BuildTree(oDocumentContext);
				RefreshDisplay();
				UpdateTabOrderDropDownItems(oDocumentContext);
			}
		} /* Initialize */
		#endregion initialization

		#region drag drop

		/// <summary>
		/// Bind drag and drop events.  Use a custom drag
		/// and drop for Win8 Tablets.
		/// </summary>
		private void BindDragEvents()
		{
			// On Win8 tablets a CustomDragDrop wrapper raises the same four handlers, and the
			// standard tree events are bound in every case. FireDoDragDrop chooses which path
			// starts a drag.
			if (DocumentCanvas.IsWin8Tablet)
			{
				m_oCustomDragDrop = new CustomDragDrop(tlView);
				m_oCustomDragDrop.DragLeave += new System.EventHandler(tlView_DragLeave);
				m_oCustomDragDrop.DragDrop += new System.Windows.Forms.DragEventHandler(tlView_DragDrop);
				m_oCustomDragDrop.DragEnter += new System.Windows.Forms.DragEventHandler(tlView_DragEnter);
				m_oCustomDragDrop.DragOver += new System.Windows.Forms.DragEventHandler(tlView_DragOver);
			}

			tlView.DragLeave += new System.EventHandler(tlView_DragLeave);
			tlView.DragDrop += new System.Windows.Forms.DragEventHandler(tlView_DragDrop);
			tlView.DragEnter += new System.Windows.Forms.DragEventHandler(tlView_DragEnter);
			tlView.DragOver += new System.Windows.Forms.DragEventHandler(tlView_DragOver);
        } /* BindDragEvents */

		/// <summary>
		/// Recomputes the calculation-order item every time the dropdown opens. It is enabled only
		/// when the active document has at least one calculation field and its security flags allow
		/// both edit and remote save. It is always unchecked here.
		/// </summary>
		private void m_oDropDownTabOrder_DropDownOpening(object pSender, EventArgs e)
		{
			if (m_oMenuItemCalculationOrder == null)
			{
				return;
			}

			m_oMenuItemCalculationOrder.Checked = false;

			// check the drop down to see if there's any calcs
			m_oMenuItemCalculationOrder.Enabled = Redline.Core.ActiveDocumentContext != null
												&& Redline.Core.ActiveDocumentContext.Document != null
												&& Redline.Core.ActiveDocumentContext.Document.DocCatalog != null
												&& Redline.Core.ActiveDocumentContext.Document.DocCatalog.AcroForm != null
												&& Redline.Core.ActiveDocumentContext.Document.DocCatalog.AcroForm.CalculationFields != null
												&& Redline.Core.ActiveDocumentContext.Document.DocCatalog.AcroForm.CalculationFields.ToList().Count > 0
												&& Redline.Core.ActiveDocument != null
												&& Redline.Core.ActiveDocument.DocSecurityFlags.CanEdit
												&& Redline.Core.ActiveDocument.DocSecurityFlags.CanSaveRemote;
		}

		#endregion drag drop

		#region timers

		/// <summary>
		/// Handle auto scrolling in drag drop.
		/// </summary>
		private void m_oAutoScrollTimer_Tick(object sender, EventArgs e)
		{
			// VScrollOffset holds the negated scroll value. For example, an offset of -100 with a
			// step of -24 gives 76. A result below Minimum, or above Maximum minus LargeChange, is
			// clamped to that limit and stops the timer, so scrolling halts at the ends.
			int oneY = -tlView.VScrollOffset;
			oneY += m_iAutoScollBy;

			ScrollBar vScroll = tlView.VScrollBar;

			if (oneY < vScroll.Minimum)
			{
				oneY = vScroll.Minimum;
				m_oAutoScrollTimer.Enabled = false;
			}
			else if (oneY > vScroll.Maximum - vScroll.LargeChange)
			{
				oneY = vScroll.Maximum - vScroll.LargeChange;
				m_oAutoScrollTimer.Enabled = false;
			}

			// The clamped value is applied only when the scroll bar is visible. Without it there
			// is nothing to scroll, though the timer may keep ticking until a limit is hit or the
			// drag ends.
			if (vScroll.Visible)
			{
				vScroll.Value = oneY;
				tlView.VScrollOffset = -oneY;
			}
		}

		/// <summary>
		/// Handle hover timers for tree.
		/// </summary>
		private void m_oHoverTimer_Tick(object sender, EventArgs e)
		{
			// One-shot: the timer turns itself off, then expands the hovered target if it is still
			// collapsed. The next DragOver over a collapsed node can start it again.
			m_oHoverTimer.Enabled = false;
			if (m_oDropTargetNode != null && m_oDropTargetNode.Collapsed)
			{
				m_oDropTargetNode.Collapsed = false;
			}
		}

		#endregion timers

		#region Public Properties

		/// <summary>
		/// Read by tlView_MouseMove for both the drag threshold and the hit test of the drag start.
		/// </summary>
		public Point MouseDownPoint
		{
			get { return m_oMouseDownPoint; }
		}

		/// <summary>
		/// Refills the tab-order dropdown. Keys are menu texts and values are the Tag codes. Other
		/// methods find items by position: 0 Row, 1 Column, 3 Unspecified, 5 Show all pages, 6 Snap
		/// to fields, 8 Reorder calculation fields, with separators at 2, 4 and 7.
		/// </summary>
		public void RebuildDropDownTabOrder()
		{

			m_oDropDownTabOrder.DropDownItems.Clear();

			Dictionary<string, string> newFormFieldOrderDict = new Dictionary<string, string>();
			newFormFieldOrderDict.Add(Resources.StrOrderTabsByRow, TABORDER_ROW);
			newFormFieldOrderDict.Add(Resources.StrOrderTabsByColumn, TABORDER_COLUMN);
			// Separator keys carry a number because dictionary keys must be unique. Any key
			// starting with --- becomes a separator, and its value is never read.
			newFormFieldOrderDict.Add("---1", "---");
			newFormFieldOrderDict.Add(Resources.StrOrderTabsUnspecified, TABORDER_UNSPECIFIED);
			newFormFieldOrderDict.Add("---2", "---");
			newFormFieldOrderDict.Add(Resources.StrShowAllPages, TABORDER_UNSPECIFIED);
			newFormFieldOrderDict.Add(Resources.StrSnapToFields, TABORDER_UNSPECIFIED);
			newFormFieldOrderDict.Add("---3", "---");
			newFormFieldOrderDict.Add(Resources.StrReorderCalculationFields, TABORDER_UNSPECIFIED);

			string oKey = string.Empty;
			foreach (var item in newFormFieldOrderDict.Keys)
			{
				if (item.StartsWith("---"))
				{
					m_oDropDownTabOrder.DropDownItems.Add(new NorraReltripSeparator());
					continue;
				}

				// Present the choice to the user
				NorraReltripMenuItem newMenuItem = new NorraReltripMenuItem(item, null, TabOrderClick);
				newMenuItem.Tag = newFormFieldOrderDict[item];
				newMenuItem.Checked = false;
				// Every item starts disabled. Which items are enabled and checked is decided later
				// from the document by UpdateTabOrderDropDownItems and, for the calculation item,
				// by DropDownOpening.
				newMenuItem.Enabled = false; // It gets enabled when a document is active and has security to edit
				m_oDropDownTabOrder.DropDownItems.Add(newMenuItem);
			}

		}

        /// <summary>
        /// Actions to occur when user selects a calculation order from the menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabOrderClick(object sender, EventArgs e)
        {
            // Nothing happens unless the active context has a document. Show all pages and Snap to
            // fields are toggled by comparing the item text with the resource strings. Every other
            // item passes its Tag code to SortWidgets.
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            // Don't do anything if the document is read only
            PDF.Document oDocument = null;
            DocumentContext oDocContext = Redline.Core.ActiveDocumentContext;
            if (oDocContext != null)
            {
                oDocument = oDocContext.Document;
            }
            if (oDocument == null)
            {
                return;
            }

            // Now figure out what tab order to do
            if (item.Text == Resources.StrShowAllPages)
            {
                // toggle show all pages
                APreferences.Keg.FormsShowAllPages = !APreferences.Keg.FormsShowAllPages;
                // The check mark mirrors the stored preference. The tree is rebuilt because
                // PageHasWidgets reads the preference when it decides whether pages without
                // widgets get a node.
                item.Checked = APreferences.Keg.FormsShowAllPages;
                this.BuildTree(oDocContext);
            }
            else if (item.Text == Resources.StrSnapToFields)
            {
                // toggle Snap to Fields
                APreferences.Keg.SnapToForm = !APreferences.Keg.SnapToForm;
                item.Checked = APreferences.Keg.SnapToForm;
            }
            else if (item.Text == Resources.StrReorderCalculationFields)
            {
                ReorderCalculationFields(oDocContext);
            }
            else
            {
                // Row, Column and Unspecified items hold R, C or an empty string in Tag, and
                // SortWidgets maps that code to the page tab order.
                SortWidgets((string)item.Tag, oDocument);
            }

            // the tree arrangement changed. select the last active annotation
            List<Annotation> oSelections = new List<Annotation>();
            oSelections.Add(oDocContext.ActiveAnnotation);
            Core_OnAnnotationsSwitch(oSelections);
        }

        private void ReorderCalculationFields(DocumentContext docContext)
        {
            // The dialog edits its own view of the calculation fields. Only a true result writes
            // the new order back, inside a transaction that refreshes on end. TransactionEnd runs
            // in finally even when the reorder throws.
            DialogFormCalculationOrder oFormCalcOrder = new DialogFormCalculationOrder(docContext.Document.DocCatalog.AcroForm.CalculationFields); ;
            if (oFormCalcOrder.ShowDialog(Redline.Core.ParentWindow.Handle) == true)
            {
                try
                {
                    docContext.Document.TransactionStart(Resources.StrReorderCalculationFields, DocTransRebuildEnum.Refresh);
                    docContext.Document.DocCatalog.AcroForm.ReorderCalculationFields(oFormCalcOrder.CalculationFields);
                }
                finally
                {
                    docContext.Document.TransactionEnd();
                }
            }
            // Runs whether or not the dialog was accepted. When the Properties tab has a widget
            // panel and the active annotation is a widget with a form field, the panel re-checks
            // that field for calculation-order conflicts.
            DockTabProperties oDockTabProperties = Redline.Core.DockTabs["Properties"] as DockTabProperties;
            AnnotationWidgetPropertyPanel oAnnotationWidgetPropertyPanel = oDockTabProperties.GetWidgetPropertyPanel();
            if (oAnnotationWidgetPropertyPanel != null)
            {
                AnnotationWidget oAnnotationWidget = docContext.ActiveAnnotation as AnnotationWidget;
                if ((oAnnotationWidget != null) && (oAnnotationWidget.FormField != null))
                {
                    oAnnotationWidgetPropertyPanel.CheckCalculationOrderConflict(oAnnotationWidget.FormField);
                }
            }
        }

        /// <summary>
        /// Indicate if the tab order type is Unspecified.
        /// </summary>
        /// <returns></returns>
        protected bool IsTabOrderUnspecified()
        {
            // Position 3 is the Unspecified item, so drag reordering is only allowed while the
            // active page has no explicit tab order. The result depends on the item order set in
            // RebuildDropDownTabOrder.
            ToolStripMenuItem item = (ToolStripMenuItem)m_oDropDownTabOrder.DropDownItems[3];
            if (item != null)
            {
                if (item.Checked)
                {
                    return true;
                }
            }

            return false;
        } /* IsTabOrderUnspecified */
        #endregion

        #region actions

        /// <summary>
        /// Sort the fields by different order types.
        /// </summary>
        /// <param name="sortOrder">Sort type (R or C or "S")</param>
        /// <param name="activeDocument"></param>
        protected void SortWidgets(string sortOrder, PDF.Document activeDocument)
        {
            // The context comes from the active canvas, while the sort is applied to the document
            // passed in. The undo label falls back to the undefined-order text for the empty or an
            // unknown code. For example, R gives the sort label followed by the row text.
            DocumentCanvas oCanvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oCanvas.DocumentContext;

            String strTransTabOrderOperationUndo = Resources.StrTransactionOrderUndefined;
            switch (sortOrder)
            {
                case TABORDER_STRUCTURE:
                    strTransTabOrderOperationUndo = Resources.StrStructure;
                    break;
                case TABORDER_ROW:
                    strTransTabOrderOperationUndo = Resources.StrTransactionOrderRow;
                    break;
                case TABORDER_COLUMN:
                    strTransTabOrderOperationUndo = Resources.StrTransactionOrderColumn;
                    break;
            }

            // The whole sort runs as one named batch positioned at the current page. End runs in
            // finally so the batch closes even if SetTabOrder throws.
            Redline.Core.BatchAnnotationManager.Begin(activeDocument, Resources.StrTransactionSortFormFields + " : " + strTransTabOrderOperationUndo, oDocumentContext.GetPagePosition());
            try
            {
                // The tab order is set only when the document has a catalog. Any code other than
                // S, R or C, including the empty string, clears the order.
                if ((activeDocument.DocCatalog != null))
                {
                    switch (sortOrder)
                    {
                        case TABORDER_STRUCTURE:
                            activeDocument.Pages.SetTabOrder(TABORDER_STRUCTURE);
                            break;
                        case TABORDER_ROW:
                            activeDocument.Pages.SetTabOrder(TABORDER_ROW);
                            break;
                        case TABORDER_COLUMN:
                            activeDocument.Pages.SetTabOrder(TABORDER_COLUMN);
                            break;
                        case TABORDER_UNSPECIFIED:
                        default:
                            activeDocument.Pages.SetTabOrder(TABORDER_UNSPECIFIED);
                            break;
                    }
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(activeDocument);
            }

            // The tree and the check marks are refreshed from the active context after the batch
            // closes, so the new page order shows at once.
            BuildTree(Redline.Core.ActiveDocumentContext);
            UpdateTabOrderDropDownItems(Redline.Core.ActiveDocumentContext);
        }
		#endregion actions

		#region contextmenu for fields

		/// <summary>
		/// Right-click on a widget or radio group row shows the context menu. Items are enabled
		/// only under an add or edit field interaction, when no selected widget is locked or holds
		/// an applied signature, and when the security flags allow it.
		/// </summary>
		private void tlView_OnSubItemMouseDown(ATLSubItem pSender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if ((pSender is TLSubItemAnnotationWidget) ||
					(pSender is TLSubItemAcroFormGroupField))
				{
					// context
					bool bEnable = true;
					AInteraction oInteraction = Redline.Core.InputManager.CurrentInteraction;
					if (!(oInteraction is AddField) && !(oInteraction is EditField))
					{
						bEnable = false;
					}

					int iNodes = 0;
					if (tlView.SelectedNodes != null)
					{
						iNodes = tlView.SelectedNodes.Count;
					}

					// bCanSign stays true only when at least one node is selected and every
					// selected widget is an unsigned signature field. Only then do signature
					// permissions replace the ordinary edit permission.
					bool bCanSign = iNodes > 0;

					for (int i = 0; i < iNodes; i++)
					{
						AnnotationWidget oWidget = tlView.SelectedNodes[i].Tag as AnnotationWidget;
						if (oWidget != null)
						{
							if (oWidget.Locked)
							{
								bEnable = false;
							}

							AcroFormFieldSignature signField = oWidget.FormField as AcroFormFieldSignature;
							if (signField != null)
							{
								if (signField.Signature != null)
								{
									bEnable = false;
								}
							}
							else
							{
								bCanSign = false;
							}
						}
					}

					if (bEnable)
					{
						// For example, two unsigned signature fields need CanAddSignatureFields
						// and CanSaveRemote, while a text field in the selection needs CanEdit and
						// CanSaveRemote.
						DocSecurityFlags oFlags = Redline.Core.ActiveDocument.DocSecurityFlags;
						if(bCanSign)
						{
							if (!oFlags.CanAddSignatureFields || !oFlags.CanSaveRemote)
							{
								bEnable = false;
							}
						}
						else if (!oFlags.CanEdit || !oFlags.CanSaveRemote)
						{
							bEnable = false;
						}
					}

					if (bEnable)
					{
						// Each item takes the enabled state, but with more than one node selected
						// Rename is turned off unless the first node's Tag is a check box field.
						int iFieldContextItems = m_oContextMenu.Items.Count;
						for (int i = 0; i < iFieldContextItems; i++)
						{
							m_oContextMenu.Items[i].Enabled = bEnable;
							// Rename should only work with a single field selected
							if ((m_oContextMenu.Items[i] == m_oCMRename) && (iNodes != 1) && (iNodes > 1))
							{
								if (!(tlView.SelectedNodes[0].Tag is AcroFormFieldButtonCheckBox))
								{
									m_oContextMenu.Items[i].Enabled = false;
								}
							}
						}
					}
					else
					{
						// Disabled state: every item is turned off, yet the menu is still shown.
						int iFieldContextItems = m_oContextMenu.Items.Count;
						for (int i = 0; i < iFieldContextItems; i++)
						{
							m_oContextMenu.Items[i].Enabled = bEnable;
						}
					}
				    // The Y position is moved down by the tool strip height before the menu is
				    // shown relative to this tab.
				    m_oContextMenu.Show(this, e.X, e.Y + toolStrip.Height);
				}
			}
		}

		/// <summary>
		/// Deletes the given widgets through DeleteFormFields. A null list does nothing.
		/// </summary>
		public void DeleteFields(List<AnnotationWidget> anw)
		{
			if(anw != null)
			{
				DeleteFormFields(anw);
				return;
			}
		}

		public void DeleteField()
		{
      // The null argument makes DeleteField act on the current tree selection instead of a
      // specific widget.
      DeleteField(null);
		}

		/// <summary>
		/// Delete more than one form field at a time.
		/// This method is used widgets the selected are not the same.
		/// If the selected widgets are all the same TLSubItemType, then
		/// the DeleteField method with the TLSubItemType Parameter, id
		/// called.
		/// </summary>
		protected void DeleteMultipleFields()
		{
			// All selected nodes are deleted inside one batch, each with reset false so the tree
			// is rebuilt only once at the end. Nodes whose Tag is not a widget are treated as
			// field groups, and a null Tag is skipped by DeleteFormFieldGroup.
			PDF.Document oDocument = Redline.Core.ActiveDocument;
			DocumentCanvas oCanvas = Redline.Core.ActiveDocumentCanvas;
			DocumentContext oDocumentContext = oCanvas.DocumentContext;

			Redline.Core.BatchAnnotationManager.Begin(oDocument, Resources.StrDeleteFormFields, oDocumentContext.GetPagePosition());                
			try
			{
				foreach (TLNode oNode in tlView.SelectedNodes)
				{
					AnnotationWidget oWidget = oNode.Tag as AnnotationWidget;
					if (oWidget != null)
					{
                        DeleteFormField(oWidget, false);
					}
					else
					{
                        PDF.Forms.AcroFormField oFormField = oNode.Tag as AcroFormField;
                        DeleteFormFieldGroup(oFormField, false);
					}
				}
			}
			finally
			{
				Redline.Core.BatchAnnotationManager.End(oDocument);
			}
			// reset the annotation view and remove the empty root node and any orphaned table nodes
			oDocumentContext.ActiveAnnotation = null;
			BuildTree(oDocumentContext);
			Redline.Core.DoViewRefresh(oDocumentContext.Document, RefreshFlags.None);
		}// DeleteMultipleFields()

		/// <summary>
		/// Delete a form field.
		/// </summary>
		/// <param name="anw"></param>
		public void DeleteField(AnnotationWidget anw)
		{
			// A given widget is deleted and the tree reset. Without one, more than one selected
			// node goes to DeleteMultipleFields. A single selected node is deleted as a widget, or
			// as a field group when its Tag is a form field.
			if (anw != null)
			{
				DeleteFormField(anw, true);
				return;
			}
			// Delete multiple fields;
			if(tlView.SelectedNodes.Count > 1)
			{
				DeleteMultipleFields();
				return;
			}

			TLNode oNode = tlView.SelectedNode;
			if (oNode != null)
			{
				AnnotationWidget oWidget = oNode.Tag as AnnotationWidget;
				if (oWidget != null)
				{
					DeleteFormField(oWidget, true);
				}
				else
				{
					AcroFormField oFormField = oNode.Tag as AcroFormField;
					DeleteFormFieldGroup(oFormField, true);
				}
			}
		} /* DeleteField */

		/// <summary>
		/// Opens the inline editor for the selected node when it is a widget with a form field or a
		/// form field group. Applied signatures block it. Unsigned signature fields need
		/// CanAddSignatureFields and CanSaveRemote, and everything else needs CanEdit and
		/// CanSaveRemote.
		/// </summary>
		public void RenameField()
		{
			// invoked from ribbon, property painel or context menu on dockform pane
			TLNode oNode = tlView.SelectedNode;
			if (oNode == null)
			{
				return;
			}

			AnnotationWidget oWidget = oNode.Tag as AnnotationWidget;
			if (oWidget == null || oWidget.FormField == null)
			{
				if (!(oNode.Tag is PDF.Forms.AcroFormField))
				{
					return;
				}
			}
			DocSecurityFlags oFlags = null;
			if (oWidget != null)
			{
				oFlags = oWidget.Document.DocSecurityFlags;
			}
			else
			{
				oFlags = ((AcroFormField)oNode.Tag).Document.DocSecurityFlags;
			}

			if(oWidget != null)
			{
				AcroFormFieldSignature signField = oWidget.FormField as AcroFormFieldSignature;
				if (signField != null)
				{
					if (signField.Signature != null)
					{
						return;
					}
					if (!oFlags.CanAddSignatureFields || !oFlags.CanSaveRemote)
					{
						return;
					}

				}
				else if (!oFlags.CanEdit || !oFlags.CanSaveRemote)
				{
					return;
				}
			}
			else
			{
				if (!oFlags.CanEdit || !oFlags.CanSaveRemote)
				{
					return;
				}
			}

			EditTextBox(oNode);
		} /* API0_Rename */

		/// <summary>
		/// The editor takes the node's rectangle, moved down by the heights of both tool strips
		/// because node coordinates are relative to the tree. It starts with the node text fully
		/// selected so typing replaces it.
		/// </summary>
		private void EditTextBox(TLNode node)
		{
			m_oTextBoxPhantom.Tag = node;
			m_oTextBoxPhantom.Location = new Point(node.Rectangle.X, node.Rectangle.Y + toolStrip.Height + m_oToolStrip.Height);
			m_oTextBoxPhantom.Width = node.Rectangle.Width;
			m_oTextBoxPhantom.Height = node.Rectangle.Height;
			m_oTextBoxPhantom.Text = node.ToString();

			m_oTextBoxPhantom.Visible = true;
			m_oTextBoxPhantom.Focus();
			m_oTextBoxPhantom.SelectionStart = 0;
			m_oTextBoxPhantom.SelectionLength = m_oTextBoxPhantom.Text.Length;
		} /* EditTextBox */

		/// <summary>
		/// Editor state is cleared before anything else, so a second Leave or Escape finds no node.
		/// Blank text and unchanged text are ignored.
		/// </summary>
		private void EndTextEdit()
		{
			TLNode oNode = m_oTextBoxPhantom.Tag as TLNode;
			String strNewText = m_oTextBoxPhantom.Text;
			m_oTextBoxPhantom.Tag = null;
			m_oTextBoxPhantom.Text = "";
			m_oTextBoxPhantom.Visible = false;

			if (string.IsNullOrWhiteSpace(strNewText))
			{
				return;
			}

			if (oNode != null)
			{
				if (strNewText == oNode.ToString())
				{
					return;
				}

				DockTabProperties oDockTabProperties = Redline.Core.DockTabs["Properties"] as DockTabProperties;
				AnnotationWidget oWidget = oNode.Tag as AnnotationWidget;

				if ((oWidget != null) && (oWidget.FormField != null))
				{
					AnnotationWidgetPropertyPanel oPropPanel = oDockTabProperties.GetWidgetPropertyPanel();
					// For a radio button widget the typed text becomes its choice (export) value
					// through the property panel, not the field name.
					if ((oWidget.FormField is AcroFormFieldButtonCheckBox) && (((AcroFormFieldButtonCheckBox)oWidget.FormField).Radio))
					{
						oPropPanel.SetChoiceValue(strNewText);
						return;
					}
					// If another calculation script mentions the field, the user is asked first.
					// Cancel stops the rename. Yes also rewrites the scripts. Any other answer
					// leaves the scripts alone while the field below is still renamed.
					if (UsedInCalculation(oWidget.FormField))
					{
						DialogQuestion oMessage = new DialogQuestion();
						oMessage.Image = DialogMessage.DialogBoxImageEnu.Message;
						oMessage.SetupQuestion(BrandManager.ProductNameShort, Resources.StrWarnRenamingCalculationField,
															DialogQuestion.DialogQuestionEnum.YesNo);
						switch (oMessage.ShowDialog())
						{
							case DialogResult.Cancel:
								return; // No rename
							case DialogResult.Yes:
								oPropPanel.RenameFieldInScripts(oWidget.FormField, strNewText);
								break;
							default: // No change to the name of the field
								break;
						}
					}
					// The rename goes through the Properties tab's widget panel, which holds the
					// name text box and applies it.
					oPropPanel.SetTextBoxNameValue(strNewText);
					return;
				}
				// A radio group node is renamed by moving the field to a group with the new name,
				// inside a named batch. When MoveFieldToGroup refuses, the error goes to the tab's
				// message sink or to the core. After the batch the tree is rebuilt.
				AcroFormField oFormField = oNode.Tag as AcroFormField;
				if ((oFormField != null) && (oFormField is AcroFormFieldButtonCheckBox))
				{
					// New name for Radio button
					int iWidgetIndex = 0;
					AcroForm oForm = Redline.Core.ActiveDocument.DocCatalog.AcroForm;
					PDF.Document oDocument = Redline.Core.ActiveDocument;
					DocumentCanvas oCanvas = Redline.Core.ActiveDocumentCanvas;
					DocumentContext oDocumentContext = oCanvas.DocumentContext;

					Redline.Core.BatchAnnotationManager.Begin(oDocument, Resources.strRename, oDocumentContext.GetPagePosition());
					bool bRenameOk = false;
					try
					{
						bRenameOk = ((AcroFormFieldButtonCheckBox)oFormField).MoveFieldToGroup(oForm, strNewText, out iWidgetIndex);
						if (!bRenameOk)
						{
							if (m_oMessageManager != null)
								m_oMessageManager.DoErrorMessage(Resources.ErrStrCannotRenameField);
							else
								Redline.Core.DoErrorMessage(Resources.ErrStrCannotRenameField);
						}
						else
						{
							// Update checkbox properties or widget properties.
							AnnotationWidgetPropertyPanel oPropPanel = oDockTabProperties.GetWidgetPropertyPanel();
							oPropPanel.SetTextBoxNameValue(strNewText);
						}
					}
					finally
					{
						Redline.Core.BatchAnnotationManager.End(oDocument);
					}

					BuildTree(Redline.Core.ActiveDocumentContext);
				}
			}
		} /* EndTextEdit */

		/// <summary>
		/// Event handled when user moves from text area of Form Field.
		/// </summary>
		/// <param name="sender">The object that send the message.</param>
		/// <param name="e">Arguments passed.</param>
		private void textBoxPhantom_Leave(object sender, EventArgs e)
		{
			EndTextEdit();
		}

		/// <summary>
		/// Event called to compute name's change on form field.
		/// </summary>
		/// <param name="sender">The object that send the message.</param>
		/// <param name="e">Arguments passed.</param>
		private void textBoxPhantom_KeyDown(object sender, KeyEventArgs e)
		{
			// Only Enter and Escape are handled here. Both suppress the key and hide the box, and
			// the Leave handler then runs EndTextEdit.
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
			{
				e.SuppressKeyPress = true;
				if (e.KeyCode == Keys.Escape)
				{
					// Escape drops the edit, so the Leave handler finds no node to rename.
					m_oTextBoxPhantom.Tag = null;
				}
				m_oTextBoxPhantom.Visible = false;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Check if the field is a calculation field or used in one other calculated field's script.
		/// </summary>
		/// <param name="pField">Form Field to test.</param>
		/// <returns><c>true</c> if the field is any sort of calculated field or one calculated field uses this field 
		///	otherwise <c>false</c>. </returns>
		private bool UsedInCalculation(AcroFormField pField)
		{
			// For each calculated field, get the script and check if the field we are renaming is being used
			if (pField.Document.DocCatalog.AcroForm.CalculationFields == null)
			{
				return false;
			}

			// Returns true only when some other calculation field's script contains this field's
			// full name as plain text. The field's own calculation is skipped, and an empty
			// calculation list returns false.
			foreach (AcroFormField oCalcField in pField.Document.DocCatalog.AcroForm.CalculationFields)
			{
				if (oCalcField != pField)
				{
					if (GetCalculationScript(oCalcField).Contains(pField.NameFull))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Find the calculation's script for the passed form field.
		/// </summary>
		/// <param name="pField">Form Field to get the script</param>
		/// <returns>Calculas script of form field</returns>
		private string GetCalculationScript(AcroFormField pField)
		{
			// Picks the script by calculation category: a custom action's code, the
			// simplified-notation script, or the field list from a simple operation, whose
			// operator string is discarded. Any other category returns an empty string, which
			// never contains a name.
			string oScript = "";
			// Get the script
			AcroFormField.CalculationCategory oCat = pField.GetCalculationCategory();
			switch (oCat)
			{
				case AcroFormField.CalculationCategory.Custom:
					oScript = pField.ActionFieldCalculate.Code.Script;
					break;
				case AcroFormField.CalculationCategory.Simplified:
					oScript = pField.GetCalculationSimplifiedScript();
					break;
				case AcroFormField.CalculationCategory.Operation:
					{
						string strOp;
						pField.GetSimpleCalculationParams(out strOp, out oScript);
						break;
					}
			}
			return oScript;
		}

		/// <summary>
		/// Event handled for mouse wheel event.
		/// </summary>
		/// <param name="sender">The object that send the message.</param>
		/// <param name="e">Arguments passed.</param>
		/// <returns></returns>
		bool tlView_OnBeforeMouseWheel(object sender, MouseEventArgs e)
		{
			// Instead of just trying to adjust the event args location,
			// check to see if we're in the area of the widgets/fields list.
			Point oScreenPoint = tlView.PointToScreen(e.Location);
			// Returns true when the pointer lies inside this tab's client area. Otherwise the
			// wheel event is forwarded to the input manager so the document scrolls, and false is
			// returned.
			Point oSelfPoint = this.PointToClient(oScreenPoint);
			if (this.ClientRectangle.Contains(oSelfPoint))
			{
				return true;
			}

			// We are not the active window, but a page is... scroll the page, so send the Mouse event to the document canvas.
			Redline.Core.InputManager.MouseWheel(tlView, e);
			return false;
		} /* tlView_OnBeforeMouseWheel */

		/// <summary>
		/// Turns wheel events from another control into tree client coordinates before passing them
		/// to the tree, so the wheel position is read relative to the tree.
		/// </summary>
		public override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			Control oControl = sender as Control;
			if (oControl != null)
			{
				Point oOther = oControl.PointToScreen(e.Location);
				Point oHere = tlView.PointToClient(oOther);
				e = new MouseEventArgs(e.Button, e.Clicks, oHere.X, oHere.Y, e.Delta);
			}
			tlView.DoMouseWheel(tlView, e);
		} /* OnMouseWheel */

		#endregion contextmenu for fields

		#region Menus

		/// <summary>
		/// Builds the two-item context menu. Both items call the same public methods used by the
		/// keyboard shortcuts and the double click.
		/// </summary>
		public override ContextMenuStrip BuildContextMenu()
		{
			m_oCMDelete = new NorraReltripMenuItem(Resources.StrDelete);
			m_oCMDelete.Click += delegate
			{
				DeleteField();
			};

			m_oCMRename = new NorraReltripMenuItem(Resources.strRename);
			m_oCMRename.Click += delegate
			{
				RenameField();
			};

			m_oContextMenu = new BBContextMenuStrip();
			m_oContextMenu.Items.AddRange(new ToolStripItem[] 
			{
				m_oCMDelete,
				m_oCMRename
			});

			return m_oContextMenu;
		} /* BuildContextMenu */

		#endregion Menus

		#region events

		/// <summary>
		/// Saving or rebuilding a document always rebuilds the tree from the active context, even
		/// when the event is for a different document.
		/// </summary>
		private void Documents_OnDocSaved(PDF.Document pDocument)
		{
			BuildTree(Redline.Core.ActiveDocumentContext);
		} /* Documents_OnDocSaved */

		private void Documents_OnDocRebuild(PDF.Document pDocument)
		{
			BuildTree(Redline.Core.ActiveDocumentContext);
		} /* Documents_OnDocRebuild */

		/// <summary>
		/// The tree is rebuilt only during an add or edit field interaction, outside any batch, for
		/// a document that is not a local temporary one, and when the annotation asks for update
		/// handling. The rebuild and the reselection are marshalled to the UI thread when needed.
		/// </summary>
		private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
		{
			if (!(Redline.Core.InputManager.CurrentInteraction is AddField) &&
				!(Redline.Core.InputManager.CurrentInteraction is EditField))
			{
				// a form field isn't being created or edited
				return;
			}

			if (Redline.Core.BatchAnnotationManager.AnyQueing)
			{
				// When a batch ends, it will force a refresh. Avoids double rebuild.
				return;
			}

			if (TempCheck(pAnnotation.Document))
			{
				return;
			}

			if(!pAnnotation.ExecuteAnnotationUpdate)
			{
				return;
			}

			if (InvokeRequired)
			{
				BeginInvoke(new HandlerTree(BuildTree), new object[] { Redline.Core.ActiveDocumentContext });
			}
			else
			{
				BuildTree(Redline.Core.ActiveDocumentContext);
			}

			ProcessAnnotationUpdate(pAnnotation);
		} /* Documents_OnAnnotationUpdate */

		/// <summary>
		/// Posts itself to the UI thread with BeginInvoke when called from another thread and
		/// returns. On the UI thread it updates the node directly.
		/// </summary>
		public void ProcessAnnotationUpdate(Annotation pAnnotation)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new HandlerAnnotation(ProcessAnnotationUpdateEvent), new object[] { pAnnotation });
				return;
			}

			ProcessAnnotationUpdateEvent(pAnnotation);
		}


		/// <summary>
		/// True only for a temporary document that is not a remote temporary one. For example, a
		/// document that is both IsTempRemote and IsTemp returns false, so its updates still reach
		/// the tree.
		/// </summary>
		bool TempCheck(PDF.Document pDocument)
		{
			// the test is if pdf document is remote and open temporarily, it's probably got to go back
			if (pDocument.IsTempRemote)
			{
				return false;
			}
			if (pDocument.IsTemp)
			{
				return true;
			}
			return false;
		} /* TempCheck */

		private void ProcessAnnotationUpdateEvent(Annotation pAnnotation)
		{
			bool bRebuildRequired;
            UpdateNode(pAnnotation, out bRebuildRequired);
		} /* ProcessAnnotationUpdateEvent */

		/// <summary>
		/// The tree is rebuilt only when the found node's text no longer equals the field's full
		/// name, so a rename shows up. In every case the annotation is then reselected.
		/// pRebuildRequired is always left false.
		/// </summary>
		private void UpdateNode(Annotation pAnnotation, out bool pRebuildRequired)
		{
			pRebuildRequired = false;

			AnnotationWidget fAnnotationWidget = pAnnotation as AnnotationWidget;
			if (fAnnotationWidget == null || fAnnotationWidget.FormField == null)
			{
				return;
			}

			// Non-widgets, widgets without a form field and annotations with no node in the tree
			// are skipped before this lookup.
			TLNode oNode = FindNode(pAnnotation);

			if (oNode == null)
			{
				return;
			}

			string strFieldName = oNode.ToString();

			if (strFieldName != fAnnotationWidget.FormField.NameFull)
			{
				BuildTree(Redline.Core.ActiveDocumentContext);
			}

			List<Annotation> oSelections = new List<Annotation>();
			oSelections.Add(pAnnotation);

			Core_OnAnnotationsSwitch(oSelections);
		} /* UpdateNode */

		/// <summary>
		/// Depth-first search over all roots that returns the first node whose Tag is the same
		/// object as the annotation, or null.
		/// </summary>
		private TLNode FindNode(Annotation pAnnotation)
		{
			foreach (TLNode oNode in tlView.Nodes)
			{
				TLNode oMatchNode = this.TryFindNode(pAnnotation, oNode);
				if (oMatchNode != null)
				{
					return oMatchNode;
				}
			}

			return null;
		}

		private TLNode TryFindNode(Annotation pAnnotation, TLNode pNode)
		{
			if (pNode.Tag == pAnnotation)
			{
				return pNode;
			}

			// documents, pages, leafs//
			foreach (TLNode oNode in pNode.Children)
			{
				TLNode oMatchNode = this.TryFindNode(pAnnotation, oNode);
				if (oMatchNode != null)
				{
					return oMatchNode;
				}
			}

			return null;
		} /* FindNode */

		/// <summary>
		/// Handle BatchAnnotationManager end batch.
		/// </summary>
		/// <param name="pAnnots"></param>
		/// <param name="pText"></param>
		/// <param name="pSilent"></param>
		/// <param name="pCancelled"></param>
		/// <param name="pRemoteLoading"></param>
		private void BatchAnnotationManagerOnBeforeEndBatch(List<BatchAnnotationManager.AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
		{
			//validate if the added items were widgets first
			//perform tab sort again after a widget add actually triggers an annotations rebuild
			var eVal =
						from item in pAnnots
						let doc = item.Annotation?.Document
						select doc;

			// The LINQ query is lazy and is evaluated twice. The sort runs only when at least one
			// batch item has a non-temporary document and the active document is among them. It
			// uses the active page's tab order.
			DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
			if (eVal.Distinct().Any(doc => doc != null && !doc.IsTemp) && oDocumentContext != null)
			{
				PDF.Document oDocument = oDocumentContext.Document;
				if (oDocument != null && eVal.Distinct().Contains(oDocument))
				{
					string oTabOrder = oDocumentContext.ActivePage.TabOrder;
					SortWidgets(oTabOrder, oDocument);
				}
			}
		} /* BatchAnnotationManagerOnBeforeEndBatch */

		private void Documents_OnAnnotationAdd(Annotation pAnnotation)
		{
			if (pAnnotation == null)
			{
				return;
			}

			// Additions made inside a batch for this document are skipped, because the batch-end
			// handler re-sorts once for all of them.
			if (Redline.Core.BatchAnnotationManager.GetQueing(pAnnotation.Document))
			{
				return;
			}

			// This gets called multiple times,
			// UNLESS it was fired off from within a BatchAnnotationManager
			AnnotationWidget fAnnotationWidget = pAnnotation as AnnotationWidget;
			if (fAnnotationWidget == null)
			{
				// only care if a widget is being added
				return;
			}

			if (pAnnotation.Document.IsTemp)
			{
				return;
			}

			// Re-sorts the active document by the active page's tab order, so a new widget takes
			// its place in that order and the tree is rebuilt.
			if (Redline.Core.ActiveDocumentContext != null)
			{
				PDF.Document oDocument = Redline.Core.ActiveDocumentContext.Document;
				string oTabOrder = Redline.Core.ActiveDocumentContext.ActivePage.TabOrder;
				SortWidgets(oTabOrder, oDocument);
			}
		} /* Documents_OnAnnotationAdd */

		/// <summary>
		/// Rebuilds only for the document of the active context. Events for other open documents
		/// are ignored.
		/// </summary>
		private void Core_OnAnnotationsRebuild(PDF.Document pDocument, String text)
		{
			DocumentContext oActiveContext = Redline.Core.ActiveDocumentContext;
			if (oActiveContext == null)
			{
				return;
			}
			if (pDocument != oActiveContext.Document)
			{
				return;
			}

			BuildTree(oActiveContext);
		} /* Core_OnAnnotationsRebuild */

		private void Core_OnAnnotationsLoaded(PDF.Document pDocument)
		{
			DocumentContext oActiveContext = Redline.Core.ActiveDocumentContext;
			if (oActiveContext == null)
			{
				return;
			}
			if (pDocument != oActiveContext.Document)
			{
				return;
			}

			// Rebuilds once the document reports itself loaded, which replaces the root-only tree
			// left while the spinner was showing.
			if (PDF.Document.IsLoaded(pDocument))
			{
				BuildTree(oActiveContext);
			}
		} /* Core_OnAnnotationsLoaded */

		/// <summary>
		/// A null or empty list clears the tree selection. Otherwise every node tagged with one of
		/// the annotations is collected, and the tree selection is changed only when parentSwitch
		/// is false. Both flags are reset in finally.
		/// </summary>
		private void Core_OnAnnotationsSwitch(List<Annotation> pAnnotation)
		{
			if (pAnnotation == null || pAnnotation.Count == 0)
			{
				tlView.UpdateSelectedNodes(null, true);
				tlView.Invalidate();
				return;
			}

			List<TLNode> oSelectedNodes = new List<TLNode>();

			foreach (TLNode oNode in tlView.Nodes)
			{
				SelectNodes(oNode, pAnnotation, oSelectedNodes);
			}

			if (oSelectedNodes.Count == 0)
			{
				return;
			}

			try
			{
				m_bSettingSelectedNodeManually = true;
				
				if (!parentSwitch)
				{
					// The first match becomes the primary selection and is scrolled into view.
					// With several matches the whole set is selected and the view repainted.
					tlView.SelectedNode = oSelectedNodes[0];

					tlView.ForceNodeVisible(tlView.SelectedNode, true);
					tlView.UpdateSelectedNodes(oSelectedNodes, true);

					if (oSelectedNodes.Count == 1)
					{
						tlView.ForceNodeVisible(oSelectedNodes[0], true);
					}
					else
					{
						tlView.Invalidate();
					}
				}
			}
			finally
			{
				m_bSettingSelectedNodeManually = false;
				parentSwitch = false;
			}
		} /* Core_OnAnnotationsSwitch */

        /// <summary>
        /// Depth-first walk that adds each node whose Tag is one of the annotations, at most once
        /// per node, and always descends into the children.
        /// </summary>
        protected void SelectNodes(TLNode node, List<Annotation> pAnnotation, List<TLNode> selectedNodes)
        {
            if (pAnnotation != null)
            {
                for (int i = 0; i < pAnnotation.Count; i++)
                {
                    if (node.Tag == pAnnotation[i])
                    {
                        selectedNodes.Add(node);
                        break;
                    }
                }
            }

            foreach (TLNode checkNode in node.Children)
            {
                SelectNodes(checkNode, pAnnotation, selectedNodes);
            }
        } /* SelectNodes */
		#endregion events

		#region treelist

		/// <summary>
		/// Rules for the Delete key. Non-widget nodes cancel the signature case. A locked widget or
		/// an applied signature refuses the delete. When every node is an unsigned signature
		/// widget, signature and remote-save rights are needed; otherwise edit and remote-save
		/// rights.
		/// </summary>
		private bool CanDeleteSelectedNodes()
		{
			AInteraction oInteraction = Redline.Core.InputManager.CurrentInteraction;
			if (!(oInteraction is AddField) && !(oInteraction is EditField))
			{
				return false;
			}
			PDF.Document oDocument = Redline.Core.ActiveDocument;
			if (oDocument == null || tlView.SelectedNodes == null)
			{
				return false;
			}
			bool bCanSign = tlView.SelectedNodes.Count > 0;
			foreach (TLNode oNode in tlView.SelectedNodes)
			{
				AnnotationWidget oWidget = oNode.Tag as AnnotationWidget;
				if (oWidget == null)
				{
					bCanSign = false;
					continue;
				}
				if (oWidget.Locked)
				{
					return false;
				}
				AcroFormFieldSignature signField = oWidget.FormField as AcroFormFieldSignature;
				if (signField == null)
				{
					bCanSign = false;
				}
				else if (signField.Signature != null)
				{
					return false;
				}
			}
			DocSecurityFlags oFlags = oDocument.DocSecurityFlags;
			if (bCanSign)
			{
				return oFlags.CanAddSignatureFields && oFlags.CanSaveRemote;
			}
			return oFlags.CanEdit && oFlags.CanSaveRemote;
		} /* CanDeleteSelectedNodes */

		/// <summary>
		/// Key releases in the tree are passed to the input manager so the active interaction sees
		/// them.
		/// </summary>
		private void tlView_OnKeyUpExtra(object sender, KeyEventArgs e)
		{
			Redline.Core.InputManager.KeyUp(e);
		} /* tlView_OnKeyUpExtra */

		/// <summary>
		/// The Delete and F2 checks are independent, and base.OnKeyDown runs for every key. A
		/// single locked widget is skipped here, and a single group node is deleted through
		/// DeleteFormFieldGroup.
		/// </summary>
		private void tlView_OnKeyDownExtra(object sender, KeyEventArgs e)
		{
			// delete key
			if (e.KeyValue == 46 && CanDeleteSelectedNodes())
			{
				// Delete multiple fields;
				if (tlView.SelectedNodes.Count > 1) //If multiple fields selected
				{
					DeleteMultipleFields();
				}
				else
				{
					TLNode oNode = tlView.SelectedNode; //If only 1 node selected, traditional methods
					if (oNode != null)
					{
						AnnotationWidget oWidget = oNode.Tag as AnnotationWidget;
						if (oWidget != null)
						{
							if (!oWidget.Locked)
							{
								DeleteFormField(oWidget, true);
							}
						}
						else
						{
							AcroFormField oFormField = oNode.Tag as AcroFormField;
							DeleteFormFieldGroup(oFormField, true);
						}
					}
				}
			}

			// f2 and Rename
			if (e.KeyValue == 113)
			{
				RenameField();
			}

			base.OnKeyDown(sender, e);
		} /* tlView_OnKeyDownExtra */
		#endregion treelist

        #region Delete Widgets

        /// <summary>
        /// Deletes one widget from its own page's annotation collection and logs its type. A null
        /// widget does nothing.
        /// </summary>
        protected void DeleteWidget(AnnotationWidget aw)
        {
            if (aw == null)
            {
                return;
            }

            PDF.Page oPage = aw.Page;
            PDF.Util.PDFUtil.Report.Debug("User deleting " + aw.GetType() + " form field");
            oPage.Annotations.Delete(aw);
        }

        /// <summary>
        /// Deletes the field's own widget, then each kid's widget from the last index down to the
        /// first. No batch or interaction check is made here. With reset true the tree is rebuilt,
        /// the view refreshed and the active annotation cleared.
        /// </summary>
        protected void DeleteFormFieldGroup(AcroFormField field, bool reset = true)
        {
            if (field == null)
            {
                return;
            }

            this.DeleteWidget(field.Widget);
            
            // this check is necessary because a child may not have the check box markup
            if (field.Kids != null)
            {
                int iCount = field.Kids.Count;
                for (int i = iCount - 1; i >= 0; i--)
                {
                    DeleteWidget(field.Kids[i].Widget);
                }
            }

            if (!reset)
            {
                return;
            }

            DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
            BuildTree(oDocumentContext);
            Redline.Core.DoViewRefresh(oDocumentContext.Document, RefreshFlags.None);

            oDocumentContext.ActiveAnnotation = null;
        }

        /// <summary>
        /// An applied signature, an interaction other than add or edit field, and a null widget all
        /// make this return without changes. The delete runs in its own named batch. With reset
        /// false the caller rebuilds the tree.
        /// </summary>
        protected void DeleteFormField(AnnotationWidget aw, bool reset = true)
        {
            if ((aw != null) && (aw.FormField != null))
            {
                AcroFormFieldSignature signField = aw.FormField as AcroFormFieldSignature;
                if (signField != null)
                {
                    if (signField.Signature != null)
                    {
                        return;
                    }
                }
            }

            AInteraction oInteraction = Redline.Core.InputManager.CurrentInteraction;
            if (!(oInteraction is AddField) && !(oInteraction is EditField))
            {
                return;
            }
            if (aw == null)
            {
                return;
            }

            PDF.Document oDocument = Redline.Core.ActiveDocument;
            DocumentCanvas oCanvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oCanvas.DocumentContext;            
            Redline.Core.BatchAnnotationManager.Begin(oDocument, Resources.StrDeleteFormField, oDocumentContext.GetPagePosition());
            try
            {
                PDF.Page oPage = aw.Page;

                // rebuild the options of a radio group that keeps other members after this deletion
                AcroFormFieldButtonCheckBox oRadioButton = null;
                // A radio group with more than one kid keeps other members after this delete, so
                // its options are rebuilt once the widget is gone.
                if (aw.FormField != null && aw.FormField.Parent is AcroFormFieldButtonCheckBox && aw.FormField.Parent.Kids != null
                    && aw.FormField.Parent.Kids.Count > 1)
                {
                    oRadioButton = aw.FormField.Parent as AcroFormFieldButtonCheckBox;
                }

                PDF.Util.PDFUtil.Report.Debug("User deleting " + aw.GetType() + " form field");
                oPage.Annotations.Delete(aw);

                if (oRadioButton != null)
                {
                    oRadioButton.RebuildOptions();
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(oDocument);
            }

            if (!reset)
            {
                return;
            }

            // reset the annotation view and remove the empty root node and any orphaned table nodes
            oDocumentContext.ActiveAnnotation = null;
            BuildTree(oDocumentContext);
            Redline.Core.DoViewRefresh(oDocumentContext.Document, RefreshFlags.None);
        }

        /// <summary>
        /// Deletes each widget in turn without a batch. The first applied signature, wrong
        /// interaction or null entry returns at once, leaving earlier deletions done and skipping
        /// the rebuild at the end.
        /// </summary>
        protected internal void DeleteFormFields(List<AnnotationWidget> aws)
        {
            foreach (AnnotationWidget aw in aws)
            {
                if ((aw != null) && (aw.FormField != null))
                {
                    AcroFormFieldSignature signField = aw.FormField as AcroFormFieldSignature;
                    if (signField != null)
                    {
                        if (signField.Signature != null)
                        {
                            return;
                        }
                    }
                }

                AInteraction oInteraction = Redline.Core.InputManager.CurrentInteraction;
                if (!(oInteraction is AddField) && !(oInteraction is EditField))
                {
                    return;
                }
                if (aw == null)
                {
                    return;
                }

                PDF.Page oPage = aw.Page;

                // rebuild the options of a radio group that keeps other members after this deletion
                AcroFormFieldButtonCheckBox oRadioButton = null;
                if (aw.FormField != null && aw.FormField.Parent is AcroFormFieldButtonCheckBox && aw.FormField.Parent.Kids != null
                    && aw.FormField.Parent.Kids.Count > 1)
                {
                    oRadioButton = aw.FormField.Parent as AcroFormFieldButtonCheckBox;
                }

                PDF.Util.PDFUtil.Report.Debug("User deleting " + aw.GetType() + " form field");
                oPage.Annotations.Delete(aw);

                if (oRadioButton != null)
                {
                    oRadioButton.RebuildOptions();
                }
            }

            DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
            oDocumentContext.ActiveAnnotation = null;
            BuildTree(oDocumentContext);
            Redline.Core.DoViewRefresh(oDocumentContext.Document, RefreshFlags.None);
        }
        #endregion Delete Widgets

        #region drag drop
		/// <summary>
		/// Handle drag drop tree event.
		/// </summary>
		/// <param name="pTargetPos"></param>
		/// <param name="pAnnotation"></param>
		private void Documents_OnAnnotationUpdateOrder(int pTargetPos, Annotation pAnnotation)
		{
			// After widgets are reordered the tree is rebuilt and the moved widget reselected.
			// Non-widget annotations are ignored.
			AnnotationWidget fAnnotationWidget = pAnnotation as AnnotationWidget;
			if (fAnnotationWidget == null)
			{
				return;
			}

			BuildTree(Redline.Core.ActiveDocumentContext);

			List<Annotation> oSelections = new List<Annotation>();
			oSelections.Add(pAnnotation);

			Core_OnAnnotationsSwitch(oSelections);
		} /* Documents_OnAnnotationUpdateOrder */

		/// <summary>
		/// Double click starts an inline rename, with the same checks as F2 and the context menu.
		/// </summary>
		private void tlView_DoubleClick(object sender, EventArgs e)
		{
			RenameField();
		}
		#endregion

		#region public methods

		/// <summary>
		/// Ignored while Core_OnAnnotationsSwitch is setting the selection. A node tagged with an
		/// annotation adds that annotation once. A childed node that is not a page, such as a radio
		/// group, adds all its child annotations and nodes and sets parentSwitch.
		/// </summary>
		private void tlView_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
		{
			if (m_bSettingSelectedNodeManually)
			{
                return;
			}

		    var oDocumentContext = Redline.Core.ActiveDocumentContext;
		    if (oDocumentContext == null)
		    {
		        return;
		    }

			List<TLNode> oNodes = new List<TLNode>();
			List<Annotation> oSelectedAnnotations = new List<Annotation>();

			foreach (TLNode oNode in pNodes)
			{
				if (oNode != null)
				{
					Annotation oAnnotation = oNode.Tag as Annotation;
					if (oAnnotation != null)
					{
						if (oSelectedAnnotations.IndexOf(oAnnotation) == -1)
						{
							oSelectedAnnotations.Add(oAnnotation);
						}
						parentSwitch = false;
					}
					else
					{
						if ((oNode.Children != null) && (oNode.Children.Count > 0) && !(oNode.Tag is PDF.Page))
						{
							for (int i = 0; i < oNode.Children.Count; i++)
							{
								oAnnotation = oNode.Children[i].Tag as Annotation;
								if (oAnnotation != null)
								{
									parentSwitch = true;
									oSelectedAnnotations.Add(oAnnotation);
								}

								oNodes.Add(oNode.Children[i]);
							}
						}
					}
				}
			}

			tlView.SelectedNodes.AddRange(oNodes);

			AInteraction oInteraction = Redline.Core.InputManager.CurrentInteraction;
			
			// Selecting in the tree switches to the add-field interaction, so the edit commands
			// and delete rules that need it apply.
			if (oInteraction.Key != "AddAcroformField")
			{
				Redline.Core.InputManager.SetCurrentInteraction("AddAcroformField");
			}

			if (oSelectedAnnotations.Count >= 1)
			{
                // The view jumps to the first selected annotation before the whole selection is
                // handed to the document context.
                oDocumentContext.JumpToMarkup(oSelectedAnnotations[0]);
			}


			TLNode oSelectedNode = tlView.SelectedNode;
			oDocumentContext.SelectAnnotations(oSelectedAnnotations);
			// SelectAnnotations may clear the tree selection through its callbacks. The node saved
			// before the call is put back afterwards.
			if (tlView.SelectedNode == null && oSelectedNode != null)
			{
				// can't set it within a selectannotations callback because invalidation happens at the end
				// so it would select second item on pdf before clearing selection of tl
				tlView.SelectedNode = oSelectedNode;
			}

			Redline.Core.DoViewRefresh(Redline.Core.ActiveDocumentView);
		} /* OnSelectedAnnotationsChanged */

		#region public callbacks for global

		/// <summary>
		/// Public entry for other parts of the program to rebuild the tree for a given context.
		/// </summary>
		public void RefreshDocument(DocumentContext pDocumentContext)
		{
			BuildTree(pDocumentContext);
		} /* RefreshDocument */

		void m_oRedline_OnDocumentContextClose(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
		{
			// Clears the tree and disables the dropdown only when the closing context is the
			// active one. Closing a background document leaves the pane as it is.
			if (pDocumentContext == Redline.Core.ActiveDocumentContext)
			{
				SpinnerStop();
				BuildTree(null);
				UpdateTabOrderDropDownItems(null);
			}
		} /* m_oRedline_OnDocumentContextClose */

		void m_oRedline_OnDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
		{
			// Stops any running spinner, then rebuilds the tree and menu state for the new
			// context. A context that is not a DocumentContext becomes null and empties the tree.
			SpinnerStop();
			BuildTree(pDocumentContext as DocumentContext);
			RefreshDisplay();
			UpdateTabOrderDropDownItems(pDocumentContext as DocumentContext);
		} /* m_oRedline_OnDocumentContextSwitch */

		#endregion public callbacks for global

		#endregion public methods

		#region private methods

		/// <summary>
		/// A null context disables and unchecks every menu item. Otherwise items are handled by
		/// position, counting separators: 5 and 6 are always enabled and reflect their preferences,
		/// 8 is only captured, and the rest need edit and remote-save rights. An item is checked
		/// when its Tag equals the page tab order.
		/// </summary>
		protected void UpdateTabOrderDropDownItems(DocumentContext pDocumentContext)
		{
			// If there is no document, there is no order to do
			if (pDocumentContext == null)
			{
				foreach (ToolStripItem item in m_oDropDownTabOrder.DropDownItems)
				{
					ToolStripMenuItem oMenuItem = item as ToolStripMenuItem;
					if (oMenuItem != null)
					{
						oMenuItem.Enabled = false;
						oMenuItem.Checked = false;
					}
				}
				return;
			}

			DocSecurityFlags oFlags = pDocumentContext.Document.DocSecurityFlags;

			// Get current order type
			string strOrder = pDocumentContext.ActivePage?.TabOrder;
			// A missing page or tab order counts as the empty string, so Unspecified is checked.
			// For example, a page with order R checks only Row.
			if (strOrder == null)
				strOrder = String.Empty;

			int i = -1;
			foreach (ToolStripItem item in m_oDropDownTabOrder.DropDownItems)
			{
				i++;
				ToolStripMenuItem oMenuItem = item as ToolStripMenuItem;
				if (oMenuItem != null)
				{
					if (i == 5)
					{
						// this is where we enable the show all pages and set it to checked if it's set to true
						oMenuItem.Enabled = true;
						oMenuItem.Checked = APreferences.Keg.FormsShowAllPages;
					}
					else if (i == 6) // "Snap to fields"
					{
						oMenuItem.Enabled = true;
						oMenuItem.Checked = APreferences.Keg.SnapToForm;
					}
                    else if (i == 8) //Reorder calculation menu item
                    {
                        m_oMenuItemCalculationOrder = oMenuItem;
                    }
					else
					{
						oMenuItem.Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
						oMenuItem.Checked = (string)oMenuItem.Tag == strOrder;
					}
				}
			}
		} /* UpdateTabOrderDropDownItems */

		/// <summary>
		/// Build the TLView data(nodes).
		/// </summary>
		/// <param name="pDocumentContext"></param>
		private void BuildTree(DocumentContext pDocumentContext)
		{
			// Collapsed states are saved by node text before the tree is cleared, then applied to
			// new nodes with the same text. When several nodes share a text only the first one's
			// state is kept.
			Dictionary<string, bool> nodeCollapseStates = new Dictionary<string, bool>(); //Capture the collapsed state of each TLNode by name
			foreach (TLNode fNode in tlView.Nodes.SelectMany(oRoot => tlView.GetChildNodesRecursive(oRoot, true)))
			{
				if (!nodeCollapseStates.ContainsKey(fNode.ToString())) //apparently they do have duplicate names
					nodeCollapseStates.Add(fNode.ToString(), fNode.Collapsed);
			}

			tlView.ClearManualNodes(true);
			try
			{
				if (pDocumentContext == null)
				{
					return;
				}
				//Already have document data in dictionary.
				AcroformFields oFormFields = (AcroformFields)pDocumentContext.GetData(ACROFORMFIELDS);
				if (oFormFields != null)
				{
					//use existing data
					foreach (TLNode oNode in oFormFields.TLNodes)
					{
						tlView.AddManualNode(oNode);
					}

					tlView.VScrollOffset = oFormFields.ScrollOffset;
				}
				else
				{
					//create new tl view for a document
					TLNode oDocumentTLNode = new TLNode();
					oDocumentTLNode.DrawsHierarchy = true;
					tlView.AddManualNode(oDocumentTLNode);
					PopulateTLNode(pDocumentContext.Document, oDocumentTLNode);

					oFormFields = new AcroformFields();
					foreach (TLNode oNode in tlView.Nodes)
					{
						oFormFields.Add(oNode);
					}
					oFormFields.ScrollOffset = tlView.VScrollOffset;
				}
				foreach (TLNode oNode in tlView.Nodes.SelectMany(oRoot => tlView.GetChildNodesRecursive(oRoot, true)))
				{
					bool collapseState;
					if (nodeCollapseStates.TryGetValue(oNode.ToString(), out collapseState))
						oNode.Collapsed = collapseState;
				}
			}
			finally
			{
				// Locations are rebuilt in finally, so the layout is refreshed even for a null
				// context or when building throws.
				tlView.RebuildLocations(true);
			}
		} /* BuildTree */

		/// <summary>
		/// With the show-all-pages preference every page qualifies. Otherwise a page qualifies when
		/// at least one of its annotations is a widget.
		/// </summary>
		protected bool PageHasWidgets(PDF.Page page)
		{
			if (APreferences.Keg.FormsShowAllPages)
			{
				return true;
			}

			foreach (Annotation annot in page.Annotations)
			{
                if ((annot as AnnotationWidget) != null)
                {
                    return true;
                }
			}

			return false;
		}

		/// <summary>
		/// For a document: if loading is complete, the spinner stops and one node is added for each
		/// qualifying page; if not, the spinner starts and only the root remains until the loaded
		/// event rebuilds. For a page: widgets get nodes, and radio buttons are grouped under one
		/// node per parent field name.
		/// </summary>
		private void PopulateTLNode(Object pObject, TLNode pParent)
		{
			if (pObject is PDF.Document)
			{
				if (Redline.Core.AnnotationManager.LoadAnnotationsStart(pObject as PDF.Document) == AnnotationManager.LoadStatus.Complete)
				{
					SpinnerStop();

					foreach (PDF.Page oPage in (pObject as PDF.Document).DocCatalog.Pages)
					{
						// Load the annotations of the page the first time the acroform tool is used
						oPage.Annotations.Load();

						if (PageHasWidgets(oPage))
						{
							TLNode oPageNode = CreateNode(oPage);

							if (pParent == null)
							{
								tlView.AddManualNode(oPageNode);
							}
							else
							{
								pParent.AddChild(oPageNode);
							}
							this.PopulateTLNode(oPage, oPageNode);
						}
					}
				}
				else
				{
					SpinnerStart();
					return;
				}
			}
			else if (pObject is PDF.Page)
			{
				PDF.Page oPage = pObject as PDF.Page;
				// Radio group nodes keyed by the parent's full name, so all radio buttons of one
				// group on this page share a single group node.
				Dictionary<string, TLNode> oNodes = new Dictionary<string, TLNode>(); //Collection of radio groups

				foreach (Annotation oAnnot in oPage.Annotations)
				{
					AnnotationWidget oAnnotWidget = oAnnot as AnnotationWidget;
					if (oAnnotWidget != null)
					{
						// FORM FIELD
						TLNode oNodeRadioGroup = null;
						if (oAnnotWidget.FormField != null)
						{
							String strWidgetValue = String.Empty;
							if (oAnnotWidget.FormField.Parent != null) // Widget is child of a group field
							{
								AcroFormFieldButtonCheckBox oCheckBox = oAnnotWidget.FormField as AcroFormFieldButtonCheckBox;
								if (oCheckBox != null)
								{
									// Check boxes with a parent field use their ValueX as the row
									// label. A non-empty value replaces the field name in the node
									// text.
									strWidgetValue = oCheckBox.ValueX;
									if (oCheckBox.Radio) //TLNode for the radio group
									{
										if (oNodes.ContainsKey(oAnnotWidget.FormField.Parent.NameFull)) //Find TLNode for this radio group
										{
											oNodeRadioGroup = oNodes[oAnnotWidget.FormField.Parent.NameFull];
										}
										if (oNodeRadioGroup == null) //Add new radio group if necessary
										{
											oNodeRadioGroup = CreateNode(oAnnotWidget.FormField.Parent);
											oNodes.Add(oAnnotWidget.FormField.Parent.NameFull, oNodeRadioGroup);
											if (pParent == null)
											{
												tlView.AddManualNode(oNodeRadioGroup);
											}
											else
											{
												pParent.AddChild(oNodeRadioGroup);
											}
										}
									}
								}
							}
							else // Widget field has no parent field
							{
								AcroFormFieldButtonCheckBox oCheckBox2 = oAnnotWidget.FormField as AcroFormFieldButtonCheckBox;
								if (oCheckBox2 != null && oCheckBox2.Radio)
								{
									// A radio button with no parent field gets a group node made
									// from its own field, so each such widget sits under its own
									// group node.
									oNodeRadioGroup = CreateNode(oAnnotWidget.FormField);
									if (pParent == null)
									{
										tlView.AddManualNode(oNodeRadioGroup);
									}
									else
									{
										pParent.AddChild(oNodeRadioGroup);
									}
								}
							}

							TLNode oNode2 = null;
							if (String.IsNullOrEmpty(strWidgetValue))
							{
								oNode2 = CreateNode(oAnnotWidget); //node for the widget or widget in radio group
							}
							else
							{
								oNode2 = CreateNode(oAnnotWidget, strWidgetValue); //node for the widget or widget in radio group
							}

							// Radio buttons go under their group node with the radio image. Every
							// other widget goes under the page node, or at the top level when
							// there is no parent.
							if (oNodeRadioGroup != null) //this widget is a child of a radio group, should add to radio group node
							{
								oNodeRadioGroup.AddChild(oNode2);
								oNode2.Image = BBTheme.Theme.Images.GetImageFromName("FormsRadioButton");
							}
							else if (pParent == null)
							{
								tlView.AddManualNode(oNode2);
							}
							else
							{
								pParent.AddChild(oNode2);
							}
						}
					}
				}
			}
		} /* PopulateTLNode */

		/// <summary>
		/// Widget node with explicit display text. No image is set here, unlike the single-argument
		/// overload.
		/// </summary>
		public TLNode CreateNode(AnnotationWidget pAnnotation, String value)
		{
			TLNode oNode = new TLNode();
			oNode.AddSubItem(new TLSubItemAnnotationWidget(pAnnotation, value));
			oNode.DrawsHierarchy = true;
			oNode.Tag = pAnnotation;
			return oNode;
		} /* CreateNode */

		/// <summary>
		/// Radio buttons show an option label instead of the field name. The AS on value is parsed
		/// as an index into Options. For example, Options Yes and No with on value 1 gives No. A
		/// failed parse leaves 0, so the first option is shown. Out-of-range values and empty
		/// options use the export value.
		/// </summary>
		public TLNode CreateNode(AnnotationWidget pAnnotation)
		{
			bool bUseRadioExportValues = false;
			TLNode oNode = new TLNode();
			oNode.DrawsHierarchy = true;

			AcroFormFieldButtonCheckBox oCheckBox = pAnnotation.FormField as AcroFormFieldButtonCheckBox;
			if ((oCheckBox != null) && (oCheckBox.Radio)) // It is a radio button
			{
				bUseRadioExportValues = true;
			}

			if (!bUseRadioExportValues)
			{
				oNode.AddSubItem(new TLSubItemAnnotationWidget(pAnnotation));
			}
			else
			{
				if ((oCheckBox.Options == null) || (oCheckBox.Options.Count == 0))
				{
					oNode.AddSubItem(new TLSubItemAnnotationWidget(pAnnotation, oCheckBox.Widget.ExportValue));
				}
				else
				{
					int iOptionIndex = 0;
					int.TryParse(oCheckBox.Widget.GetASONValue(), out iOptionIndex);
					if (iOptionIndex >= 0 && iOptionIndex < oCheckBox.Options.Count)
					{
						oNode.AddSubItem(new TLSubItemAnnotationWidget(pAnnotation, oCheckBox.Options[iOptionIndex]));
					}
					else
					{
						oNode.AddSubItem(new TLSubItemAnnotationWidget(pAnnotation, oCheckBox.Widget.ExportValue));
					}
				}
			}
			oNode.Tag = pAnnotation;

			// The image follows the form field type. A widget whose field matches none of these
			// types gets no image.
			if (pAnnotation.FormField is AcroFormFieldText)
			{
				oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsTextField");
			}
			else if (pAnnotation.FormField is AcroFormFieldSignature)
			{
				oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsDigitalSignature");
			}
			else if (pAnnotation.FormField is AcroFormFieldButtonCheckBox)
			{
				if (((AcroFormFieldButtonCheckBox)pAnnotation.FormField).Radio)
				{
					oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsRadioButton");
				}
				else
				{
					oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsCheckBox");
				}
			}
			else if (pAnnotation.FormField is AcroFormFieldButton)
			{
				oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsButton");
			}
			else if (pAnnotation.FormField is AcroFormFieldChoiceComboBox)
			{
				oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsComboBox");
			}
			else if (pAnnotation.FormField is AcroFormFieldChoiceListBox)
			{
				oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsListBox");
			}

			return oNode;
		} /* CreateNode */

		/// <summary>
		/// Page node labelled with the 1-based page number through TLSubItemPage. Its Tag is the
		/// page, which tlView_OnSelectedNodesChanged uses to avoid expanding a page into its
		/// children.
		/// </summary>
		public TLNode CreateNode(PDF.Page pPage)
		{
			TLNode oNode = new TLNode();
			oNode.DrawsHierarchy = true;
			oNode.AddSubItem(new TLSubItemPage(pPage));
			oNode.Tag = pPage;
			oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsPage");
			return oNode;
		} /* CreateNode */

		/// <summary>
		/// Group node labelled with the field's full name. Its Tag is the form field, which delete
		/// and rename use to tell groups from widgets.
		/// </summary>
		public TLNode CreateNode(PDF.Forms.AcroFormField formField)
		{
			TLNode oNode = new TLNode();
			oNode.DrawsHierarchy = true;
			oNode.AddSubItem(new TLSubItemAcroFormGroupField(formField));
			oNode.Tag = formField;
			oNode.Image = BBTheme.Theme.Images.GetImageFromName("FormsRadioGroup");
			return oNode;
		} /* CreateNode */

		/// <summary>
		/// Update the TLView display items.
		/// </summary>
		private void RefreshDisplay()
		{
		} /* RefreshDisplay */
		#endregion private methods

		#region events for resetting data and laying out controls

		#region initialization

		void DocTabAcroforms_Load(object sender, EventArgs e)
		{

		}

		#endregion initialization

		#region mouse up/down for starting the drag

		void tlView_MouseUp(object sender, MouseEventArgs e)
		{
			m_bMouseDown = false;
		}

		/// <summary>
		/// Only a single click arms a drag. Double clicks leave the state alone so they can start a
		/// rename.
		/// </summary>
		void tlView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Clicks == 1)
			{
				m_bDragging = false;
				m_bMouseDown = true;
				m_oMouseDownPoint = e.Location;
			}
		}

		/// <summary>
		/// A drag starts once the pointer has moved more than 8 pixels on either axis while
		/// pressed. For example, a press at 10,10 and a move to 19,10 qualifies. It also needs the
		/// Unspecified tab order, a document allowing assembly, a node under the press point and a
		/// selected node.
		/// </summary>
		void tlView_MouseMove(object sender, MouseEventArgs e)
		{
			// move mouse while down
			if (this.IsMouseDown)
			{
				// Drag if the left button has been held more than a bit
				if (Math.Abs(e.X - this.MouseDownPoint.X) > 8 || Math.Abs(e.Y - this.MouseDownPoint.Y) > 8)
				{
					if (!m_bDragging)
					{
						if (!IsTabOrderUnspecified())
						{
							return;
						}

						// Allow drag and drop if document is editable
						PDF.Document oDocument = Redline.Core.ActiveDocument;
						if (oDocument == null)
						{
							return;
						}
						if (!oDocument.DocSecurityFlags.CanAssembleDocument)
						{
							return;
						}

						TLView.MouseNodePositionEnum eHoverPos;
						TLNode fNode = tlView.FindNodeFromPoint(this.MouseDownPoint, out eHoverPos);
						// Selected node is automatically set, but tag may be the annotation instead of the TLNode
						if (fNode != null)
						{
							if (fNode != null && !m_bDragging)
							{
								m_oDropTargetNode = null;
								m_bDragging = true;

								tlView.PostPaint = true;

								if(tlView.SelectedNode != null)
								{			
									FireDoDragDrop(tlView.SelectedNode, DragDropEffects.Move);
								}
							}
						}
					}
				}
			}
		} /* tlView_MouseMove */

		/// <summary>
		/// Performs a DoDragDrop on the selectedNode. Win8 Tablets needs this because 
		/// standard DoDragDrop is buggy during a ToolWindow focus issue.
		/// </summary>
		private void FireDoDragDrop(TLNode pSelectedNode, DragDropEffects pDragEffect)
		{
			// Starts the drag through CustomDragDrop on Win8 tablets and through the tree's own
			// DoDragDrop otherwise. Both raise the same handlers bound in BindDragEvents.
			if (DocumentCanvas.IsWin8Tablet)
			{
				m_oCustomDragDrop.DoDragDrop(pSelectedNode, pDragEffect);
			}
			else
			{
				tlView.DoDragDrop(pSelectedNode, pDragEffect);
			}
		}

		public bool IsMouseDown
		{
			get
			{
				return m_bMouseDown;
			} /* IsMouseDown */
		} /* m_oIsMouseDown */

		#endregion mouse up/down for starting the drag

		#region tlView drag drop

		/// <summary>
		/// Lets the dock parent handle the drag first, passing whether no document is open. Only an
		/// internal tree drag gets the Move effect.
		/// </summary>
		void tlView_DragEnter(object sender, DragEventArgs e)
		{
			PDF.Document pdfDoc = Redline.Core.ActiveDocument;
			if (this.DockParent.DragEnterData(sender, e, pdfDoc == null))
			{
				return;
			}

			if (m_bDragging)
			{
				e.Effect = DragDropEffects.Move;
			}
		}

		/// <summary>
		/// Stops auto-scroll and clears the marker on the last drop target, repainting only when a
		/// marker was actually drawn.
		/// </summary>
		void tlView_DragLeave(object sender, EventArgs e)
		{
			m_oAutoScrollTimer.Enabled = false;
			// on mouse exit, make sure the dragtarget graph is still drawn on the tl item you are hovering off of
			// it's the only way to get removed
			if (m_oDropTargetNode != null)
			{
				TLSubItemTextbox2 subItem = m_oDropTargetNode.GetSubItem(0) as TLSubItemTextbox2;
												if (subItem != null)
				{
					if (subItem.DragTarget != TLSubItemTextbox2.DragTargetEnum.None)
					{
						subItem.DragTarget = TLSubItemTextbox2.DragTargetEnum.None;
						tlView.Invalidate();
					}
				}
			};
		}

		/// <summary>
		/// Finds the node under the pointer and maps it with FindDropNode. It then rejects drops
		/// outside the dragged node's level and drops into the dragged node's own subtree. Accepted
		/// targets get a Child or Sibling marker and the Move effect. The tree is always repainted.
		/// </summary>
		void tlView_DragOver(object sender, DragEventArgs e)
		{
			if (m_bDragging)
			{
				Point fSourcePoint;
				fSourcePoint = tlView.PointToClient(new Point(e.X, e.Y));

				TLView.MouseNodePositionEnum oPos;
				TLNode fTargetedNode = tlView.FindNodeFromPoint(fSourcePoint, out oPos, true);
				if (fTargetedNode != null)
				{
					fTargetedNode = this.FindDropNode(fTargetedNode, oPos);
				}

				try
				{
					// Detect entering a new node....
					TLSubItemTextbox2 subItemOld;
					if (m_oDropTargetNode != null && m_oDropTargetNode != fTargetedNode)
					{
						m_oHoverTimer.Enabled = false;

						subItemOld = m_oDropTargetNode.GetSubItem(0) as TLSubItemTextbox2;
						if (subItemOld == null)
						{
							return;
						}


						// only draw dragtarget on one item at a time
						if (subItemOld.DragTarget != TLSubItemTextbox2.DragTargetEnum.None)
						{
							subItemOld.DragTarget = TLSubItemTextbox2.DragTargetEnum.None;
						}
					}

					if (fTargetedNode == null) //Will be null when dragging above the first element of the tree
					{
						e.Effect = DragDropEffects.None;
						return;
					}

					bool bDraggingOntoChild = false;

					// first, store off rectangle of the annotTL, ie y position
					TLNode fSelectedNode = tlView.SelectedNode;
					TLSubItemTextbox2 subItemNewTarget = fTargetedNode.GetSubItem(0) as TLSubItemTextbox2;

					// A target without an annotation, such as a page or group row, is accepted
					// only as the dragged node's own parent when the dragged node is not already
					// its first child. That drop is marked Child.
					if(subItemNewTarget.AnnotationItem == null)
					{
						if(fSelectedNode.Parent == fTargetedNode && fSelectedNode.ChildIndex != 0)
						{
							bDraggingOntoChild = true;
						}
						else
						{
							e.Effect = DragDropEffects.None;
							return;
						}
					}

					// debilitate P1 and other sub parent-k-id objects
					TLNode fInnerTargetedNode = fTargetedNode;
					// Walks up from the target to the root. Meeting the dragged node means the
					// target lies inside it, and the drop is refused.
					while(fInnerTargetedNode!=null)
					{
						if(fInnerTargetedNode == fSelectedNode)
						{
							e.Effect = DragDropEffects.None;
							return;
						}
						fInnerTargetedNode = fInnerTargetedNode.Parent;
					}

					// Only targets in the same parent, or the parent itself, are allowed, so a
					// drag never moves a widget to another page or group.
					if(tlView.SelectedNode.Parent != fTargetedNode.Parent && tlView.SelectedNode.Parent != fTargetedNode)
					{
						// we can't move it, so no archors
						subItemNewTarget.DragTarget = TLSubItemTextbox2.DragTargetEnum.None;
						e.Effect = DragDropEffects.None;
						return;
					}

					// we have a new target, start showing the cursor and anchors on the next
					m_oDropTargetNode = fTargetedNode;
					if (m_oDropTargetNode != null)
					{
						TLSubItemTextbox2.DragTargetEnum nextDragTarget = TLSubItemTextbox2.DragTargetEnum.None;
						if(bDraggingOntoChild)
						{
							nextDragTarget = TLSubItemTextbox2.DragTargetEnum.Child;
						}
						else if(oPos == TLView.MouseNodePositionEnum.Middle)
						{
							nextDragTarget = TLSubItemTextbox2.DragTargetEnum.Sibling;
						}
						else
						{
							if (subItemNewTarget != null)
							{
								nextDragTarget = TLSubItemTextbox2.DragTargetEnum.Sibling;
							}
						}

						if (subItemNewTarget.DragTarget != nextDragTarget)
						{
							subItemNewTarget.DragTarget = nextDragTarget;
						}
					};
					e.Effect = DragDropEffects.Move;
				}
				finally
				{
					// most permissive of all cases to always invalidate on any mouse movement
					// over the treelist, so we can continue to draw dragtargets on hover over the items
					// in the tl
					tlView.Invalidate();
				}

				// Detect and respond to some scrolling
				if (fSourcePoint.Y < SCROLL_DMZ)
				{
					// Scroll speed grows with depth into the 25-pixel band. With SmallChange 10
					// and a pointer at Y 5: (25 - 5) / 25 * -10 = -8, times 3 gives -24 per tick.
					// The cast to int happens before the multiply by 3.
					m_oAutoScrollTimer.Enabled = true;
					m_iAutoScollBy = (int)((SCROLL_DMZ - fSourcePoint.Y) / (float)SCROLL_DMZ * -tlView.VScrollBar.SmallChange) * 3;
				}
				else if (tlView.Height - fSourcePoint.Y < SCROLL_DMZ)
				{
					m_oAutoScrollTimer.Enabled = true;
					m_iAutoScollBy = (int)((SCROLL_DMZ - (tlView.Height - fSourcePoint.Y)) / (float)SCROLL_DMZ * tlView.VScrollBar.SmallChange) * 3;
				}
				else
				{
					m_oAutoScrollTimer.Enabled = false;
				}

				// Hovering a collapsed target arms the 2-second timer that expands it.
				if (m_oDropTargetNode != null && m_oDropTargetNode.Collapsed && !m_oHoverTimer.Enabled)
				{
					m_oHoverTimer.Enabled = true;
				}
			}
		} /* tlView_DragDrop */


		/// <summary>
		/// The dock parent may take the drop first. Otherwise a marked target moves the dragged
		/// node in the tree and reorders the matching page annotations inside a transaction. The
		/// finally block clears all drag state in every case.
		/// </summary>
		void tlView_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				PDF.Document pdfDoc = Redline.Core.ActiveDocument;
				if (this.DockParent.DragDropData(sender, e, pdfDoc == null))
				{
					return;
				}

				if (m_bDragging && m_oDropTargetNode != null)
				{
					TLNode fSelectedNode = tlView.SelectedNode;
					TLNode targetNode = m_oDropTargetNode;
					TLSubItemTextbox2 subItemSelection = fSelectedNode.GetSubItem(0) as TLSubItemTextbox2;
					TLSubItemTextbox2 subItemNewTarget = targetNode.GetSubItem(0) as TLSubItemTextbox2;

					Annotation oAnnotSelection = subItemSelection.AnnotationItem;
					//this is a multi-level drag
					TLNode fNewSelection = fSelectedNode;

					if (subItemNewTarget != null && subItemNewTarget.DragTarget != TLSubItemTextbox2.DragTargetEnum.None)
					{
						try
						{
							pdfDoc.TransactionStart(Resources.StrReorderFormFields, DocTransRebuildEnum.Refresh);

							if(fSelectedNode != targetNode)
							{
								List<TLSubItemTextbox2> oList = new List<TLSubItemTextbox2>();
								
								// A dragged group node has no annotation of its own. Its first
								// child supplies the page, and every child widget is reordered,
								// collected from the last to the first.
								if(oAnnotSelection == null)
								{
									//Get the first child, that is the text item that was being dragged
									subItemSelection = fSelectedNode.Children[0].GetSubItem(0) as TLSubItemTextbox2;
									
									// Get the rest of the children
									for (int i = fSelectedNode.Children.Count - 1; i >= 0; i--)
									{
										oList.Add(fSelectedNode.Children[i].GetSubItem(0) as TLSubItemTextbox2);
									}
								}
								else
								{
									oList.Add(fSelectedNode.GetSubItem(0) as TLSubItemTextbox2);
								}

								fSelectedNode.Parent.RemoveChild(fSelectedNode);

								Page oPage = subItemSelection.AnnotationItem.Page;

								// A target with no parent is a root. The dragged node is inserted
								// first under it, and each widget is reordered with a null
								// reference.
								if(targetNode.Parent == null)
								{
									targetNode = targetNode.Children[0];
									targetNode.Parent.InsertChild(0, fNewSelection);

									foreach(TLSubItemTextbox2 item in oList)
									{
										oPage.Annotations.Reorder(item.AnnotationItem, null);
									}
								}
								else
								{
									// A Child marker puts the node first under the target. A
									// Sibling marker puts it right after the target. The
									// annotations are reordered relative to the target's
									// annotation.
									if (subItemNewTarget.DragTarget == TLSubItemTextbox2.DragTargetEnum.Child)
									{
										targetNode.InsertChild(0, fNewSelection);
									}
									else
									{
										targetNode.Parent.InsertChild(targetNode.ChildIndex + 1, fNewSelection);
									}

									foreach (TLSubItemTextbox2 item in oList)
									{
										oPage.Annotations.Reorder(item.AnnotationItem, subItemNewTarget.AnnotationItem);
									}
								}
							}
						}
						finally
						{
							pdfDoc.TransactionEnd();
						}

						// After the move the marker is cleared, the displays refreshed and the
						// node locations rebuilt, so the moved node can be selected at its new
						// place.
						subItemNewTarget.DragTarget = TLSubItemTextbox2.DragTargetEnum.None;
						Redline.Core.RefreshDisplay();
						this.RefreshDisplay();

						tlView.RebuildLocations(true);
						tlView.SelectedNode = fNewSelection;
					}
				}
			}
			finally
			{
				// cancel operation in all cases
				m_bDragging = false;
				m_bMouseDown = false;
				m_oDropTargetNode = null;
				tlView.PostPaint = false;
				m_oAutoScrollTimer.Enabled = false;
			}
		}/* tlView_DragDrop */

        /// <summary>
        /// Maps the nodes to their annotations, picks the one with the highest position on the
        /// page, and returns that node's sub item. A null list, or no match, gives null.
        /// </summary>
        private TLSubItemTextbox2 GetLastItemInGroup(List<TLNode> nodes, PDF.Page page)
        {
            if (nodes == null)
            {
                return null;
            }

            List<Annotation> oAnnots = new List<Annotation>();
            foreach (TLNode oSelectedNode in nodes)
            {
                TLSubItemTextbox2 oTextbox = oSelectedNode.GetSubItem(0) as TLSubItemTextbox2;
                oAnnots.Add(oTextbox.AnnotationItem);
            }

            Annotation oLast = GetLastAnnotation(oAnnots, page);
            if (oLast == null)
            {
                return null;
            }

            foreach (TLNode oSelectedNode in nodes)
            {
                TLSubItemTextbox2 oTextbox = oSelectedNode.GetSubItem(0) as TLSubItemTextbox2;
                if (oTextbox.AnnotationItem == oLast)
                {
                    return oTextbox;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the annotation with the highest position on the page. A null or empty list gives
        /// null, and annotations whose position is not above -1 are never chosen.
        /// </summary>
        public Annotation GetLastAnnotation(List<Annotation> annotations, PDF.Page page)
        {
            if (annotations == null || annotations.Count == 0)
            {
                return null;
            }

            Annotation lastAnnot = null;
            int lastPosition = -1;

            foreach (Annotation annot in annotations)
	        {
                int position = page.Annotations.GetPosition(annot);

                if (position > lastPosition)
                {
                    lastPosition = position;
                    lastAnnot = annot;
                }
	        }

            return lastAnnot;
        }

		/// <summary>
		/// Find drop node for hover over effects.
		/// </summary>
		/// <param name="pNode"></param>
		/// <param name="pMousePosition"></param>
		/// <returns></returns>
		private TLNode FindDropNode(TLNode pNode, TLView.MouseNodePositionEnum pMousePosition)
		{
			// Middle hits give no target. The first node, which has no previous sibling, maps to
			// the next node. A node whose parent has no previous sibling maps to itself. Otherwise
			// a bottom hit gives the node and a top hit gives the previous node, so the drop
			// always lands after the returned node.
			if (pMousePosition == TLView.MouseNodePositionEnum.Middle)
			{
				return null;
			}

			if (pNode == null)
			{
				return null;
			}

			if (pNode.PrevNode == null)
			{
				return pNode.NextNode;
			}

			if (pNode.Parent.PrevNode == null)
			{
				return pNode;
			}

			switch (pMousePosition)
			{
				case TLView.MouseNodePositionEnum.Bottom:
					return pNode;
				case TLView.MouseNodePositionEnum.Top:
					return pNode.PrevNode;
			}

			return null;
		} /* FindDropNode */
		#endregion tlView drag drop

		#region spinners

		/// <summary>
		/// Starts the wait spinner and clears the annotation tree.
		/// </summary>
		private void SpinnerStart()
		{
			// Restarts the spinner animation from its first frame and runs the 80 ms timer. The
			// paint handler draws it over the tree while the timer is enabled.
			m_oSpinner.Reset();
			m_oTimerLoading.Start();
		}

		/// <summary>
		/// Stops the wait spinner and draw the the annotation tree.
		/// </summary>
		private void SpinnerStop()
		{
			// Stops only a running spinner and then repaints the tree at once, so the spinner
			// disappears. Calling it when nothing runs does nothing.
			if (m_oTimerLoading.Enabled)
			{
				m_oTimerLoading.Stop();
				tlView.Refresh();
			}
		}
		
        /// <summary>
        /// Draws the spinner centred in the tree while loading. Its size is a quarter of the tree
        /// width, capped at 64: a 200-pixel-wide tree gets 50, a 400-pixel one gets 64.
        /// </summary>
        void tlView_Paint(object sender, PaintEventArgs e)
		{
			if (m_oTimerLoading.Enabled)
			{
				int size = 64;
				int spinnerSize = Math.Min(tlView.Width / 4, size);
				int centerX = tlView.Width / 2;
				int centerY = tlView.Height / 2;

				m_oSpinner.Draw(e.Graphics, BBTheme.Theme.UIBackgroundColor, spinnerSize, new Point(centerX, centerY));
			}
		}

		/// <summary>
		/// Each tick advances the spinner one frame and forces an immediate repaint, which the
		/// paint handler above uses.
		/// </summary>
		void m_oTimerLoading_Tick(object sender, EventArgs e)
		{
			m_oSpinner.Tick();
			tlView.Refresh();
		}
		#endregion spinners

		#endregion events for resetting data and laying out controls

		#region Component Designer generated code

		/// <summary>
		/// Disposes the designer container when disposing, then lets the base class release the
		/// rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the tool strip and tree list. The tree accepts drops and keeps insertion order,
		/// since the tab order comes from the document and not from sorting.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolStrip = new NorraReltrip();
			this.tlView = new TLView();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.Location = new Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new Size(266, 25);
			this.toolStrip.TabIndex = 1;
			// 
			// tlView
			// 
			this.tlView.AllowDrop = true;
			this.tlView.Location = new Point(0, 0);
			this.tlView.Name = "tlView";
			this.tlView.Size = new Size(620, 272);
			this.tlView.SortItems = false;
			this.tlView.TabIndex = 0;
			// 
			// DockTabAcroforms
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.Controls.Add(this.tlView);
			this.Controls.Add(this.toolStrip);
			this.Name = "DockTabAcroforms";
			this.Text = "Forms";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// SubItem Order Forms
		/// </summary>
		public class TLSubItemAcroFormGroupField : TLSubItemTextbox2
		{
			/// <summary>
			/// Sub item for a radio group row. The display text is the group field's full name.
			/// </summary>
			AcroFormField m_oAcroFormField;

			Font m_oFont;
			Color m_oTextColor;

			/// <summary>
			/// The base text and then Initialize both set the text to the field's full name, and
			/// Initialize also sets the font and colour fields.
			/// </summary>
			public TLSubItemAcroFormGroupField(AcroFormField acroFormField) : base(acroFormField.NameFull, false)
			{
				m_oAcroFormField = acroFormField;
				m_oFont = null;
				m_oTextColor = Color.Black;

				Initialize();
			} /* TLSubItemPage */

			public void Initialize()
			{
				m_oTextColor = Color.Black;
				m_oFont = FONT_REGULAR;

				m_sText = m_oAcroFormField.NameFull;
			} /* Initialize */
		} /* TLSubItemAcroFormGroupField */

		/// <summary>
		/// SubItem Order Forms
		/// </summary>
		public class TLSubItemPage : TLSubItemTextbox2
		{
			/// <summary>
			/// Sub item for a page row. It carries no annotation, which the drag code treats as a
			/// possible Child drop target.
			/// </summary>
			PDF.Page m_oPage;

			Font m_oFont;
			Color m_oTextColor;

			public PDF.Page GetPage()
			{
				return m_oPage;
			}

			/// <summary>
			/// Page.Index is zero-based, so the label adds 1. For example, index 0 shows as the
			/// page text followed by 1.
			/// </summary>
			public TLSubItemPage(PDF.Page page) 
				: base(Resources.StrPage + " " + (page.Index + 1), false)
			{
				m_oPage = page;
				m_oFont = null;
				m_oTextColor = Color.Black;

				Initialize();
			} /* TLSubItemPage */

			public void Initialize()
			{
				m_oTextColor = Color.Black;
				m_oFont = FONT_REGULAR;

				m_sText = Resources.StrPage + " " + (m_oPage.Index + 1);
			} /* Initialize */
		} /* TLSubItemPage */


		public class TLSubItemAnnotationWidget : TLSubItemTextbox2
		{
			/// <summary>
			/// Widget row with explicit text, such as a radio option or a check box value, in place
			/// of the field name.
			/// </summary>
			public TLSubItemAnnotationWidget(AnnotationWidget annotationItem, String value)
				: base(value, false)
			{
				Reset(annotationItem);

				Initialize(value);
			} /* TLSubItemAnnotationWidget */

			/// <summary>
			/// Widget row labelled with the field's full name. The widget must have a form field,
			/// because its name is read during construction.
			/// </summary>
			public TLSubItemAnnotationWidget(AnnotationWidget annotationItem)
				: base(annotationItem.FormField.NameFull, false)
			{
				Reset(annotationItem);

				Initialize(annotationItem.FormField.NameFull);
			} /* TLSubItemAnnotationWidget */

			/// <summary>
			/// Binds the widget and clears any drag marker. Both constructors call it before
			/// setting the text.
			/// </summary>
			protected void Reset(AnnotationWidget annotationItem)
			{
				m_oAnnotationItem = annotationItem;
				m_eDragTarget = DragTargetEnum.None;
			} /* Reset */


			public void Initialize(String text)
			{
				// will be a field name or a tab name
				m_sText = text;
			} /* Initialize */

			/// <summary>
			/// The clone is built with the name-only constructor, so it shows the field's full name
			/// even when the original showed an option or export value. It takes the view,
			/// location, width, read-only state and column, and has no parent.
			/// </summary>
			public override ATLSubItem Clone()
			{
				TLSubItemAnnotationWidget clone = new TLSubItemAnnotationWidget(m_oAnnotationItem);

				clone.m_oTLView = this.m_oTLView;
				clone.m_oParent = null;

				clone.m_oLocation = this.m_oLocation;
				clone.m_iWidth = this.m_iWidth;
				clone.m_bReadOnly = this.m_bReadOnly;
				clone.m_oColumn = this.m_oColumn;

				return clone;
			}
		}
		

		/// <summary>
		/// Text sub item that remembers its widget and a drag marker. PostPaint draws the marker,
		/// and DoPaint narrows rows whose widget is on the active page.
		/// </summary>
		public class TLSubItemTextbox2 : TLSubItemTextbox
		{
			/// <summary>
			/// Drag target enum for where to locate the item dragged.
			/// </summary>
			public enum DragTargetEnum { None, Child, Sibling, Phantom }

			/// <summary>
			/// Marker drawn after the normal paint. tlView_DragOver sets it, and DragLeave and
			/// DragDrop reset it to None.
			/// </summary>
			protected DragTargetEnum m_eDragTarget;

			protected AnnotationWidget m_oAnnotationItem;

			public TLSubItemTextbox2(string value, bool pMultiline) : base(value, false)
			{
			}

			public DragTargetEnum DragTarget
			{
				get
				{
					return m_eDragTarget;
				} /* DragTarget */

				set
				{
					m_eDragTarget = value;
				} /* DragTarget */
			} /* DragTarget */

			public Annotation AnnotationItem
			{
				get
				{
					return m_oAnnotationItem;
				}
			} /* AnnotationItem */

			/// <summary>
			/// Reset or draw the cursor of a dragging item in the tree view.
			/// </summary>
			/// <param name="g"></param>
			public override void PostPaint(Graphics g)
			{
				// Draws a dotted line with a right-pointing triangle. Child is indented by
				// StandardTextHeight along the bottom edge, Sibling spans the full bottom edge,
				// and Phantom runs 2 pixels below the top edge. Each pen is disposed after use.
				Rectangle fRect = this.Rectangle;
				int iYMajor = fRect.Y + fRect.Height;

				// draw dragtarget
				switch (m_eDragTarget)
				{
					case DragTargetEnum.Child:
						{
							Pen dashLine = new Pen(BBTheme.Theme.ItemFocusedColor, 1f);
							dashLine.DashStyle = DashStyle.Dot;

							g.DrawLine(dashLine, fRect.X + m_oTLView.StandardTextHeight, iYMajor, fRect.X + fRect.Width, iYMajor);
							dashLine.Dispose();

							DrawingUtil.DrawTriangle(g, BBTheme.Theme.ItemFocusedColor, TriangleDirectionEnu.Right, new Point(fRect.X + m_oTLView.StandardTextHeight, iYMajor), 4);
							break;
						}
				    case DragTargetEnum.Sibling:
					{
                          Pen penNewDragTarget = new Pen(BBTheme.Theme.ItemFocusedColor, 1f);
                          penNewDragTarget.DashStyle = DashStyle.Dot;

                          // independent line
                          g.DrawLine(penNewDragTarget, fRect.X, iYMajor, fRect.X + fRect.Width, iYMajor);
                          penNewDragTarget.Dispose();

                          DrawingUtil.DrawTriangle(g, BBTheme.Theme.ItemFocusedColor, TriangleDirectionEnu.Right, new Point(fRect.X, iYMajor), 4);
					    break;
					}
				    case DragTargetEnum.Phantom:
				        {
                            Pen penPhatomDragTarget = new Pen(BBTheme.Theme.ItemFocusedColor, 1f);
                            penPhatomDragTarget.DashStyle = DashStyle.Dot;
					        g.DrawLine(penPhatomDragTarget, fRect.X, fRect.Y + 2, fRect.X + fRect.Width, fRect.Y + 2);
					        penPhatomDragTarget.Dispose();

					        DrawingUtil.DrawTriangle(g, BBTheme.Theme.ItemFocusedColor, TriangleDirectionEnu.Right, new Point(fRect.X, fRect.Y + 2), 4);
							break;
					    }
				    default:
				        break;
				}
			}
			/// <summary>
			/// Rows whose widget is on the active page are painted StandardTextHeight narrower on
			/// the right. All other rows use the full rectangle.
			/// </summary>
			protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pWordWrap, bool pAllowMultiline, bool pPopup)
			{
				Rectangle cRect = pRectangle;

				DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
				if ((oDocumentContext != null) && (m_oAnnotationItem != null)
					&& (oDocumentContext.ActivePage == m_oAnnotationItem.Page))
				{
					// first nested node
					cRect = new Rectangle(cRect.X, cRect.Y, cRect.Width - m_oTLView.StandardTextHeight, cRect.Height);
				}
				base.DoPaint(g, cRect, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);
			}
		} /* TLSubItemTextbox */

		/// <summary>
		/// Delegate type used to marshal BuildTree onto the UI thread with BeginInvoke.
		/// </summary>
		public delegate void HandlerTree(DocumentContext docContext);
	}
}
