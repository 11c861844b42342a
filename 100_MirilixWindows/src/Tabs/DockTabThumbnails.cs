/*
 * Docked panel that shows thumbnails of the active document's pages and edits the page order
 * through the toolbar, context menu, keyboard, clipboard and drag and drop. Each DocumentContext
 * keeps its own ThumbnailTableViewContext under the THUMBNAILS key. RefreshDisplay and the
 * page-switch handler create it the first time it is needed, a context switch reuses it, and a
 * save reloads it. _boxSize is a logical size; it is passed through FormsUtil.ScaleUIHiRes
 * whenever it reaches the view, and it is saved with the user settings. A page drag from another
 * process is answered by that process's OnRequestDragPages, and ProcessRemoteDrag pastes the pages
 * it returns.
 */
#region Referenced Assemblies

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application.PlatformInterop;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.PipeUtil;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.APreferences;
using DradeZa.Documents;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs.Thumbnail;
using Mirilix.Windows.Tabs.Thumbnail.LabelPolicies;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.User;
using Mirilix.Windows.View;

#endregion

namespace Mirilix.Windows.Tabs
{
	/// <summary>
	/// Sealed dock tab; the table view fills the tab, and the external scroll bar and the size
	/// slider panel sit beside it.
	/// </summary>
	public sealed class DockTabThumbnails : DockTab
	{
		#region Constants

		/// <summary>
		/// Key under which each DocumentContext stores its thumbnail data through GetData and
		/// SetData; it is public so other code can reach the same object.
		/// </summary>
		public const string THUMBNAILS = "Thumbnails";

		/// <summary>
		/// Thumbnail sizes are logical pixels, scaled for the display only when they are passed to
		/// the view.
		/// </summary>
		private const int THUMBNAIL_DEFAULT_SIZE = 96;
		/// <summary>
		/// Lower bound that Scale_ValueChanged enforces, because the constructor sets only the
		/// slider's maximum.
		/// </summary>
		private const int THUMBNAIL_SMALLEST_SIZE = 48;
		private const int THUMBNAIL_LARGEST_SIZE = 512;
		/// <summary>
		/// Used as the slider's SmallChange.
		/// </summary>
		private const int THUMBNAIL_STEP_SIZE = 16;

		/// <summary>
		/// Command names exchanged through MultiRevuManager: the source process registers the
		/// request, and the dropping process waits for the response command.
		/// </summary>
		private const string CMD_REQUEST_DRAG_PAGES = "RDP";
		private const string CMD_REQUEST_DRAG_PAGES_RESPONSE = "RDPR";
		/// <summary>
		/// Key of the response dictionary entry that carries the serialized page data.
		/// </summary>
		private const string KEY_PAGE_DATA = "PD";

		#endregion

		#region Declrations

		private readonly IContainer _components;
		/// <summary>
		/// Assigned only when Redline.Core exists; it reports a dropped PDF that fails to open.
		/// </summary>
		private readonly IShowMessage _messageManager;

		private BBPanel _scalePanel;
		private BBSlider _scaleSlider;

		/// <summary>
		/// Logical thumbnail size, kept between THUMBNAIL_SMALLEST_SIZE and THUMBNAIL_LARGEST_SIZE
		/// by the slider handler.
		/// </summary>
		private int _boxSize;
		/// <summary>
		/// -1 means no cached position, and the SelectionPosition getter then asks the view for its
		/// current insertion location.
		/// </summary>
		private int _selectionPosition;
		/// <summary>
		/// True while the pointer-following paste marker is shown because the clipboard holds
		/// pages, so SelectLocationEnd runs only once after the clipboard stops holding pages.
		/// </summary>
		private bool _canPaste;

		/// <summary>
		/// Last pointer position, used to ignore MouseMove events that repeat the same point.
		/// </summary>
		private Point _mouseLocation;

		private ThumbnailTableView _thumbnailTableView;
		private NorraReltripDropDownButton _dropDownButtonOptions;

		/// <summary>
		/// Rebuilt by each BuildToolStrip call; its visibility dictionary goes to the view together
		/// with every box size.
		/// </summary>
		private AThumbnailLabelPolicy _showPage;
		private BBPictureBox _decreaseSizeIcon;
		private BBPictureBox _increaseSizeIcon;
		private VScrollBar _vScrollBar;

		public ThumbnailTableView ThumbnailTableView
		{
			get { return _thumbnailTableView; }
		}

		public int SelectionPosition
		{
			get
			{
				// A position cached by the context menu or by drag handling takes priority over
				// the view's live location.
				if (_selectionPosition != -1)
					return _selectionPosition;

				return _thumbnailTableView.GetSelectedLocation();
			}
			set { _selectionPosition = value; }
		}

		#endregion

		#region Constructor

		public DockTabThumbnails()
		{
			// Reset before InitializeComponent so SelectionPosition starts by reading the view.
			_selectionPosition = -1;
			InitializeComponent();

			// A change in entitlements rebuilds the toolbar so that feature buttons reflect the
			// new rights; Dispose removes this subscription.
			UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += EntitlementService_EntitlementChanged;

			_boxSize = THUMBNAIL_DEFAULT_SIZE;
			// The Graphics is created from this control with its Font and is disposed as soon as
			// the static label setup returns.
			using (Graphics graphics = CreateGraphics())
				ThumbnailTableViewCell.SetupLabel(graphics, Font);

			_vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;

			// Only the maximum is set here; values below THUMBNAIL_SMALLEST_SIZE are clamped in
			// Scale_ValueChanged.
			_scaleSlider.Maximum = THUMBNAIL_LARGEST_SIZE;
			_scaleSlider.SmallChange = THUMBNAIL_STEP_SIZE;

			_scaleSlider.ValueChanged += Scale_ValueChanged;
			_scaleSlider.TrackOnColor = _scaleSlider.Theme.ControlFillColor;

			// Without Redline.Core, no document events are subscribed and _messageManager stays
			// null.
			if (Redline.Core != null)
			{
				_messageManager = Redline.Core;

				Redline.Core.OnDocumentContextSwitch += OnDocumentContextSwitch;
				Redline.Core.OnDocumentContextPageSwitch += OnDocumentContextPageSwitch;
				Redline.Core.OnBeforeDocumentContextClose += OnDocumentContextClose;

				Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
				Redline.Core.Documents.OnDocOpen += Documents_OnDocOpen;
				Redline.Core.Documents.OnDocClose += Documents_OnDocClose;

				Redline.Core.OnDrawIdleStop += m_oRedline_OnDrawIdleStop;
				Redline.Core.OnDrawIdleStart += m_oRedline_OnDrawIdleStart;
			}

			_mouseLocation = Point.Empty;
			_canPaste = false;

			// On a Win8 tablet a CustomDragDrop wrapper raises the drag events as well, and they
			// go to the same four handlers as the tab's own events.
			if (DocumentCanvas.IsWin8Tablet)
			{
				ThumbnailTableView.CustomDragDrop = new Core.Utilities.UI.Support.CustomDragDrop(ThumbnailTableView);
				ThumbnailTableView.CustomDragDrop.DragOver += DockTabThumbnails_DragOver;
				ThumbnailTableView.CustomDragDrop.DragDrop += DockTabThumbnails_DragDrop;
				ThumbnailTableView.CustomDragDrop.DragLeave += DockTabThumbnails_DragLeave;
				ThumbnailTableView.CustomDragDrop.DragEnter += DockTabThumbnails_DragEnter;
			}

			DragOver += DockTabThumbnails_DragOver;
			DragDrop += DockTabThumbnails_DragDrop;
			DragLeave += DockTabThumbnails_DragLeave;
			DragEnter += DockTabThumbnails_DragEnter;

			ThumbnailTableView.AllowEdits();

			ThumbnailTableView.KeyDown += ThumbnailTableViewKeyDown;
			ThumbnailTableView.MouseLeave += ThumbnailTableViewMouseLeave;
			ThumbnailTableView.MouseMove += ThumbnailTableViewMouseMove;
			ThumbnailTableView.OnScrollView += ThumbnailTableView_OnScrollView;

			// Lets another process ask this one for its selected pages during a cross-process
			// drag; OnRequestDragPages answers.
			Revu.MultiRevuManager.RegisterCommand(CMD_REQUEST_DRAG_PAGES, OnRequestDragPages);
		}
		
		#endregion

		/// <summary>
		/// Runs on the UI thread through a synchronous Invoke, then replaces the toolbar.
		/// BuildToolStrip adds the new strip to Controls itself, so the old one is removed and
		/// disposed first. Layout is suspended for the whole swap.
		/// </summary>
		private void EntitlementService_EntitlementChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new EventHandler(EntitlementService_EntitlementChanged), sender, e);
				return;
			}

			try
			{
				SuspendLayout();
				Controls.Remove(m_oToolStrip);
				m_oToolStrip?.Dispose();
				m_oToolStrip = BuildToolStrip();
			}
			finally
			{
				ResumeLayout();
			}
			
		}

		private void m_oRedline_OnDrawIdleStop()
		{
			// Stops thumbnail loading while the drawing engine is busy.
			ThumbnailTableView.StopThumbnailLoad();
		}

		private void m_oRedline_OnDrawIdleStart()
		{
			// Repainting when drawing goes idle again lets thumbnails resume loading.
			ThumbnailTableView.Invalidate();
		}

		/// <summary>
		/// After the base set-up, the table view takes the tab's context menu and, if a document is
		/// already active, loads its thumbnails and clears any cached insertion position.
		/// </summary>
		public override void Initialize(string pKey, string pText)
		{
			base.Initialize(pKey, pText);

			_thumbnailTableView.SetContextMenu(m_oContextMenu);

			DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;

			if (oDocumentContext != null)
			{
				RefreshDisplay(oDocumentContext);

				_selectionPosition = -1;
				_thumbnailTableView.SelectLocationEnd();
			}

			_thumbnailTableView.BringToFront();
		}

		/// <summary>
		/// Unsubscribes every handler added by the constructor so Redline.Core and the entitlement
		/// service keep no reference to a disposed tab.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged -= EntitlementService_EntitlementChanged;

				if (Redline.Core != null)
				{
					Redline.Core.OnDocumentContextSwitch -= OnDocumentContextSwitch;
					Redline.Core.OnDocumentContextPageSwitch -= OnDocumentContextPageSwitch;
					Redline.Core.OnBeforeDocumentContextClose -= OnDocumentContextClose;

					Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;
					Redline.Core.Documents.OnDocOpen -= Documents_OnDocOpen;
					Redline.Core.Documents.OnDocClose -= Documents_OnDocClose;

					Redline.Core.OnDrawIdleStop -= m_oRedline_OnDrawIdleStop;
					Redline.Core.OnDrawIdleStart -= m_oRedline_OnDrawIdleStart;
				}

				_components?.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Rebuilds the whole toolbar. The label and scale visibility of the previous policy
		/// carries over, so a rebuild keeps the user's choices; on the first call both start as
		/// shown. The policy calls the action when a toggle changes, which resizes the cells with
		/// the new visibility and refreshes enablement.
		/// </summary>
		public override NorraReltrip BuildToolStrip()
		{
			Action action = () =>
			{
				_thumbnailTableView.SetBoxSize(FormsUtil.ScaleUIHiRes(_boxSize), _showPage.BuildVisibilityDictionary());
				RefreshDisplay();
			};

			bool showPageLabel = true;
			bool showPageScale = true;

			if (_showPage != null)
			{
				showPageLabel = _showPage.IsPageLabelShown();
				showPageScale = _showPage.IsPageScaleShown();
			}

			_showPage = new ShowPageLabelAndScale(action, showPageLabel, showPageScale);

			NorraReltrip toolStrip = new NorraReltrip {GripStyle = ToolStripGripStyle.Hidden};

			toolStrip.Items.AddRange(new ToolStripItem[] {
				_showPage.ExposeTopControl(),
			});
			// The strip is added to Controls here, which EntitlementService_EntitlementChanged
			// relies on.
			Controls.Add(toolStrip);

			FeatureManager features = Redline.Core.FeatureManager;

			NorraReltripButton btnLabelPages = features["Document.AutLabelPages"].BuildToolbarButton();
			toolStrip.Items.Add(btnLabelPages);
			
			_dropDownButtonOptions = new NorraReltripDropDownButton(CoreLoc.Translated.StrTabThumbnails) {UseBoldFont = true};
			// Clicking the options button refreshes enablement and caches the insertion marker's
			// position in SelectionPosition before ending it, so the chosen command can use where
			// the marker was.
			_dropDownButtonOptions.Click +=
				delegate
				{
					RefreshDisplay();
					SelectionPosition = ThumbnailTableView.SelectLocationEnd();
				};
			_dropDownButtonOptions.ToolTipText = CoreLoc.Translated.StrOptions;
			_dropDownButtonOptions.DropDownItems.AddRange(new ToolStripItem[] {
				features["Document.PageSetup"].BuildMenuItem(),
				new ToolStripSeparator(),
				// Cut/Copy/Paste
				features["Document.CutPages"].BuildMenuItem(),
				features["Document.CopyPages"].BuildMenuItem(),
				features["Document.CopyPageToSnapShot"].BuildMenuItem(),
				features["Document.PastePages"].BuildMenuItem(),
				new ToolStripSeparator(),
				// Stamp
				features["Document.ApplyStamp"].BuildMenuItem(false),
				new ToolStripSeparator(),
				// Insert/Extract/Replace Pages
				features["Document.InsertBlankPage"].BuildMenuItem(),
				features["Document.InsertPages"].BuildMenuItem(),
				features["Document.ExtractPages"].BuildMenuItem(),
				features["Document.ReplacePages"].BuildMenuItem(),
				features["Document.DeletePages"].BuildMenuItem(),
				features["Document.RotatePages"].BuildMenuItem(false),
				features["Document.NumberPages"].BuildMenuItem(false),
				features["Document.PageLabelRename"].BuildMenuItem(false),
				features["Document.PageLabelReset"].BuildMenuItem(false),
				// Separator
				new NorraReltripSeparator(),
				// Export/Mail/Print/Compare Pages
				features.GetGroup("Group.ExportPages").BuildMenuItem(CoreLoc.Translated.StrExportPages),
				features["Document.EmailPages"].BuildMenuItem(false),
				features["Document.PrintPages"].BuildMenuItem(false),
				// Separator
				new NorraReltripSeparator(),
				// Repair Page Content
				features["Document.RepairPageContent"].BuildMenuItem(false),
				// Flatten
				features["Document.Flatten"].BuildMenuItem(false),
				// Separator
				new NorraReltripSeparator(),
				// Markup Summary
				features.GetGroup("Group.MarkupSummary").BuildMenuItem(CoreLoc.Translated.StrMarkupSummary, false),
			});

			// Inserted at index 0 so the options drop-down comes before the label policy control
			// and the auto-label button.
			toolStrip.Items.Insert(0, _dropDownButtonOptions);

			return toolStrip;
		}

		/// <summary>
		/// Creates and lays out the child controls with layout suspended. The table view's own
		/// scroll bar is hidden because _vScrollBar is handed to it in
		/// SetThumbnailTableViewContext. The scale panel is 35 logical pixels high, and both size
		/// icons are squares of that height.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager _resources = new ComponentResourceManager(typeof(DockTabThumbnails));
			_thumbnailTableView = new ThumbnailTableView();
			_vScrollBar = new VScrollBar();
			_scalePanel = new BBPanel();
			_scaleSlider = new BBSlider();
			_increaseSizeIcon = new BBPictureBox();
			_decreaseSizeIcon = new BBPictureBox();
			_scalePanel.SuspendLayout();
			((ISupportInitialize) (_scaleSlider)).BeginInit();
			((ISupportInitialize) (_increaseSizeIcon)).BeginInit();
			((ISupportInitialize) (_decreaseSizeIcon)).BeginInit();
			SuspendLayout();
			
			// 
			// _thumbnailTableView
			// 
			_thumbnailTableView.BackColor = Theme.UIBackgroundColor;
			_resources.ApplyResources(_thumbnailTableView, "_thumbnailTableView");
			_thumbnailTableView.Name = "_thumbnailTableView";
			_thumbnailTableView.ScrollBarVisible = false;
			// 
			// _vScrollBar
			// 
			_resources.ApplyResources(_vScrollBar, "_vScrollBar");
			_vScrollBar.Name = "_vScrollBar";
			_vScrollBar.Scroll += vScrollBar_Scroll;
			_vScrollBar.MouseCaptureChanged += vScrollBar_MouseCaptureChanged;
			// 
			// _scalePanel
			// 
			_scalePanel.Controls.Add(_scaleSlider);
			_scalePanel.Controls.Add(_increaseSizeIcon);
			_scalePanel.Controls.Add(_decreaseSizeIcon);
			_resources.ApplyResources(_scalePanel, "_scalePanel");
			_scalePanel.Name = "_scalePanel";
			int height = FormsUtil.ScaleUIHiRes(35);
			_scalePanel.Height = height;
			// 
			// _scaleSlider
			// 
			_resources.ApplyResources(_scaleSlider, "_scaleSlider");
			_scaleSlider.Name = "_scaleSlider";
			_scaleSlider.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
			_scaleSlider.Dock = DockStyle.Fill;
			// 
			// _increaseSizeIcon
			// 
			_resources.ApplyResources(_increaseSizeIcon, "_increaseSizeIcon");
			_increaseSizeIcon.Size = new Size(height, height);
			_increaseSizeIcon.ImageName = "ThumbnailsIncrSize";
			_increaseSizeIcon.InitialImage = Theme.Images.ThumbnailsIncrSize;
			_increaseSizeIcon.Name = "_increaseSizeIcon";
			_increaseSizeIcon.TabStop = false;
			// 
			// _decreaseSizeIcon
			// 
			_resources.ApplyResources(_decreaseSizeIcon, "_decreaseSizeIcon");
			_decreaseSizeIcon.Size = new Size(height, height);
			_decreaseSizeIcon.ImageName = "ThumbnailsDecSize";
			_decreaseSizeIcon.InitialImage = Theme.Images.ThumbnailsDecSize;
			_decreaseSizeIcon.Name = "_decreaseSizeIcon";
			_decreaseSizeIcon.TabStop = false;
			// 
			// DockTabThumbnails
			// 
			AllowDrop = true;
			_resources.ApplyResources(this, "$this");
			Controls.Add(_vScrollBar);
			Controls.Add(_thumbnailTableView);
			Controls.Add(_scalePanel);
			Name = "DockTabThumbnails";
			_scalePanel.ResumeLayout(false);
			_scalePanel.PerformLayout();
			((ISupportInitialize) (_scaleSlider)).EndInit();
			((ISupportInitialize) (_increaseSizeIcon)).EndInit();
			((ISupportInitialize) (_decreaseSizeIcon)).EndInit();
			ResumeLayout(false);
		
		}

		/// <summary>
		/// Shows the given context's thumbnails and creates its data the first time, using the
		/// current scaled size, label visibility and active page. A context that already has data
		/// is reattached to the view with the current size and visibility. A null context clears
		/// the view. Toolbar enablement is refreshed in both cases.
		/// </summary>
		public void RefreshDisplay(DocumentContext pDocumentContext)
		{
			if (pDocumentContext != null)
			{
				ThumbnailTableViewContext oData = pDocumentContext.GetData(THUMBNAILS) as ThumbnailTableViewContext;
				Dictionary<ThumbnailTableViewCell.ThumbnailLabel, bool> visibility = _showPage.BuildVisibilityDictionary();

				if (oData == null)
				{
					AnnotationContextDimInfo dimInfo = AnnotationContextDimInfo.CreateFromContext(pDocumentContext);
					oData = new ThumbnailTableViewContext(_thumbnailTableView, pDocumentContext.Document.Pages, pDocumentContext.ActivePageIndex, FormsUtil.ScaleUIHiRes(_boxSize), visibility, _thumbnailTableView.Font, dimInfo);

					// Stored on the context so that switching back reuses the loaded thumbnails
					// instead of rebuilding them.
					pDocumentContext.SetData(THUMBNAILS, oData);
				}

				_thumbnailTableView.SetThumbnailTableViewContext(oData, _vScrollBar, FormsUtil.ScaleUIHiRes(_boxSize), visibility, pDocumentContext.ActivePageIndex);
			}
			else
				_thumbnailTableView.Clear();

			RefreshDisplay();
		}

		/// <summary>
		/// Marshals to the application's UI thread asynchronously. The toolbar is enabled only for
		/// an active document that is not a package.
		/// </summary>
		internal void RefreshDisplay()
		{
			if (Redline.Core.GetInvoker().InvokeRequired)
			{
				Redline.Core.GetInvoker().BeginInvoke(new Action(RefreshDisplay));
				return;
			}

			Document oDocument = Redline.Core.ActiveDocument;
			m_oToolStrip.Enabled = oDocument != null && !oDocument.IsPackage;
		}

		public void SelectPages(List<int> pPages)
		{
			//Select the old pages now visible on the control
			if (_thumbnailTableView.SetSelectedPages(pPages))
				_thumbnailTableView.Invalidate();
		}

		public List<int> GetSelectedPages()
		{
			// Returns null when the view has not been created.
			return _thumbnailTableView?.GetSelectedPages();
		}

		/// <summary>
		/// Works out which page commands are allowed. A package document returns early with all
		/// three false. Cut and delete need the page count to exceed the selection count: with 5
		/// pages and all 5 selected, copy may still be true but cut and delete are false. Copy
		/// needs only extract and save-as rights.
		/// </summary>
		public void CanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
		{
			pCanCopy = false;
			pCanCut = false;
			pCanDelete = false;

			Document oDocument = Redline.Core.ActiveDocument;
			bool bHasActiveDoc = oDocument != null;

			int iPageCount = 0;
			int iSelectedPages = 0;

			DocSecurityFlags oDocSecurityFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;

			if (oDocument != null)
			{
				if (oDocument.IsPackage) return;
				iPageCount = oDocument.DocCatalog.Pages.Count;
				oDocSecurityFlags = oDocument.DocSecurityFlags;
				iSelectedPages = _thumbnailTableView.GetSelectedPagesCount();
			}

			//There must be an open document with security permission to insert or extract pages. 
			//Also there must be more the one page in the document if extract is selected.
			pCanCopy = bHasActiveDoc && oDocSecurityFlags.CanExtract && oDocSecurityFlags.CanSaveAsRemote;
			pCanCut = bHasActiveDoc && oDocSecurityFlags.CanAssembleDocument && iPageCount > iSelectedPages && oDocSecurityFlags.CanExtract && oDocSecurityFlags.CanSaveAsRemote;
			pCanDelete = bHasActiveDoc && oDocSecurityFlags.CanAssembleDocument && iPageCount > iSelectedPages;
		}

		public override void WheelNext()
		{
			_thumbnailTableView.NextPage();
		}

		public override void WheelPrevious()
		{
			_thumbnailTableView.PrevPage();
		}
		#region Tab Events

		/// <summary>
		/// Clamps the slider value before storing it; for example, 30 becomes 48 and 600 becomes
		/// 512. The view receives the scaled size.
		/// </summary>
		private void Scale_ValueChanged(object sender, EventArgs e)
		{
			int value = (sender as BBSlider).Value;
			if (value < THUMBNAIL_SMALLEST_SIZE)
				value = THUMBNAIL_SMALLEST_SIZE;
			else if (value > THUMBNAIL_LARGEST_SIZE)
				value = THUMBNAIL_LARGEST_SIZE;
			_boxSize = value;

			_thumbnailTableView.SetBoxSize(FormsUtil.ScaleUIHiRes(_boxSize), _showPage.BuildVisibilityDictionary());
		}

		/// <summary>
		/// Runs in the process the pages are dragged from. It serializes the selected pages,
		/// deletes them in a single transaction so that the drag acts as a move, and replies with
		/// the data. Without an active document no reply is sent. When serialization yields
		/// nothing, nothing is deleted, but a reply still goes out with that value.
		/// </summary>
		private void OnRequestDragPages(string pID, Dictionary<string, string> pData)
		{
			Document oDoc = Redline.Core.ActiveDocument;
			if (oDoc != null)
			{
				List<int> selectedIndicies = GetSelectedPages();
				string sData = PageClipboardUtil.GetCopyPageData(oDoc, selectedIndicies);

				if (!string.IsNullOrEmpty(sData))
				{
					List<int> removedPages;
					oDoc.TransactionStart(CoreLoc.Translated.StrReorderPages, DocTransRebuildEnum.Single);
					try
					{
						oDoc.DocCatalog.Pages.Delete(selectedIndicies, false, out removedPages);
					}
					finally
					{
						oDoc.TransactionEnd();
					}
			
					Redline.Core.RefreshDocument();
				}

				var respondData = new Dictionary<string, string>();

				//Escape any windows slashes
				sData = sData?.Replace(@"\", @"\\");

				respondData[KEY_PAGE_DATA] = sData;
				Revu.MultiRevuManager.Send(pID, CMD_REQUEST_DRAG_PAGES_RESPONSE, respondData);

				// Ends the insertion marker in this process after the pages have left it.
				ThumbnailTableView.SelectLocationEnd();
				Redline.Core.RefreshDisplay();
			}
		}


		/// <summary>
		/// While the clipboard holds pages, scrolling moves the insertion marker with the pointer,
		/// so a paste target is always visible; thumbnail loading stops so the marker is not held
		/// up.
		/// </summary>
		private void ThumbnailTableView_OnScrollView(object sender, MouseEventArgs e)
		{
			ThumbnailTableView view = ThumbnailTableView;

			if (PageClipboardUtil.CanPastePages())
			{
				_canPaste = true;

				view.StopThumbnailLoad();

				if (!view.HasSelectLocation)
					view.SelectLocationBegin();

				ThumbnailTableView.DragOverSelectLocation(e.Location, false);
			}
			else if (_canPaste)
			{
				_canPaste = false;
				view.SelectLocationEnd();
			}
		}

		private void ThumbnailTableViewMouseMove(object sender, MouseEventArgs e)
		{
			if (Redline.Core == null) return;

			// Only real pointer movement is handled.
			if (_mouseLocation != e.Location)
			{
				_mouseLocation = e.Location;

				// The paste marker follows the pointer only when no button is held, so normal
				// clicks and drags are unaffected.
				if (e.Button == MouseButtons.None)
				{
					ThumbnailTableView view = ThumbnailTableView;

					if (PageClipboardUtil.CanPastePages())
					{
						_canPaste = true;

						view.StopThumbnailLoad();

						if (!view.HasSelectLocation)
							view.SelectLocationBegin();

						ThumbnailTableView.DragOverSelectLocation(e.Location, false);
					}
					else if (_canPaste)
					{
						_canPaste = false;
						view.SelectLocationEnd();
					}
				}
			}
		}

		/// <summary>
		/// Holds the same page commands as the toolbar drop-down plus PageSetScale, which appears
		/// only here.
		/// </summary>
		public override BBContextMenuStrip BuildContextMenu()
		{
			FeatureManager features = Redline.Core.FeatureManager;

			BBContextMenuStrip contextMenuStrip = new BBContextMenuStrip();
			contextMenuStrip.Items.AddRange(new ToolStripItem[] {
					features["Document.PageSetup"].BuildMenuItem()
			});

			contextMenuStrip.Items.AddRange(new ToolStripItem[] {
					features["Document.PageSetScale"].BuildMenuItem(false)
			});

			contextMenuStrip.Items.AddRange(new ToolStripItem[] {
					new NorraReltripSeparator(),
					features["Document.CutPages"].BuildMenuItem(),
					features["Document.CopyPages"].BuildMenuItem(),
					features["Document.CopyPageToSnapShot"].BuildMenuItem(),
					features["Document.PastePages"].BuildMenuItem(),
					new NorraReltripSeparator(),
					features["Document.ApplyStamp"].BuildMenuItem(false),
					new NorraReltripSeparator(),
					features["Document.InsertBlankPage"].BuildMenuItem(),
					features["Document.InsertPages"].BuildMenuItem(),
					features["Document.ExtractPages"].BuildMenuItem(),
					features["Document.ReplacePages"].BuildMenuItem(),
					features["Document.DeletePages"].BuildMenuItem(),
					features["Document.RotatePages"].BuildMenuItem(false),
					features["Document.NumberPages"].BuildMenuItem(false),
					features["Document.PageLabelRename"].BuildMenuItem(false),
					features["Document.PageLabelReset"].BuildMenuItem(false),
					new ToolStripSeparator(),
					features.GetGroup("Group.ExportPages").BuildMenuItem(CoreLoc.Translated.StrExportPages),
					features["Document.EmailPages"].BuildMenuItem(false),
					features["Document.PrintPages"].BuildMenuItem(false),
					new ToolStripSeparator(),
					features["Document.RepairPageContent"].BuildMenuItem(false),
					features["Document.Flatten"].BuildMenuItem(false),
					new ToolStripSeparator(),
					features.GetGroup("Group.MarkupSummary").BuildMenuItem(CoreLoc.Translated.StrMarkupSummary, false)
			});
			contextMenuStrip.Opening += ContextMenuStripOpening;

			return contextMenuStrip;
		}

		/// <summary>
		/// Caches the marker's position before ending it, so commands run from the menu act at the
		/// spot that was marked.
		/// </summary>
		private void ContextMenuStripOpening(object sender, CancelEventArgs e)
		{
			RefreshDisplay();
			SelectionPosition = ThumbnailTableView.SelectLocationEnd();
		}

		/// <summary>
		/// Only Insert is consumed: with an active document and assemble rights it inserts pages at
		/// the active context's selected page. Every other key sets Handled back to false so it
		/// passes on.
		/// </summary>
		private void ThumbnailTableViewKeyDown(object sender, KeyEventArgs e)
		{
			Document oDocument = Redline.Core.ActiveDocument;
			bool bHasActiveDoc = oDocument != null;

			DocSecurityFlags oDocSecurityFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;

			if (oDocument != null)
			{
				oDocSecurityFlags = oDocument.DocSecurityFlags;
				GetSelectedPages();
			}

			e.Handled = true;
			switch (e.KeyData)
			{
				case Keys.Insert:
					if (bHasActiveDoc && oDocSecurityFlags.CanAssembleDocument)
					{
						Revu.Application.DocumentInsertPages(Redline.Core.ActiveDocumentContext.GetSelectedPage());
						Redline.Core.RefreshDisplay();
					}
					break;
				default:
					e.Handled = false;
					break;
			}
		}



		/// <summary>
		/// Returns true whenever a document is active, even if Paste does nothing because of
		/// missing rights or an empty clipboard.
		/// </summary>
		internal bool PastePages()
		{
			var activeDoc = Redline.Core.ActiveDocument;
			if (activeDoc != null)
			{
				Paste(true, activeDoc.DocSecurityFlags);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Pastes at the view's current insertion location, then ends the marker and refreshes.
		/// </summary>
		private void Paste(bool pHasActiveDoc, DocSecurityFlags pSecurityFlags)
		{
			if (pHasActiveDoc && pSecurityFlags.CanAssembleDocument && PageClipboardUtil.CanPastePages())
			{
				Revu.Application.DocumentPastePages(ThumbnailTableView.GetSelectedLocation());
				ThumbnailTableView.SelectLocationEnd();
				Redline.Core.RefreshDisplay();
			}
		}

		private void ThumbnailTableViewMouseLeave(object sender, EventArgs e)
		{
			// The leave is forwarded to the view only while the paste marker can be showing.
			if (PageClipboardUtil.CanPastePages())
				ThumbnailTableView.ApplyMouseLeave(sender, e);
		}

		#endregion

		#region Events

		/// <summary>
		/// Reads BoxSize first, then the label policy, then the base settings. Setting the slider
		/// raises ValueChanged, which clamps the value. A missing or non-numeric BoxSize throws
		/// before the assignment, so the old size stays, the remaining steps are skipped and the
		/// error is reported.
		/// </summary>
		public override void LoadUserSettings(XElement pXel)
		{
			try
			{
				_boxSize = int.Parse(pXel.Element("BoxSize").Value);
				_showPage.LoadUserSettings(pXel);

				base.LoadUserSettings(pXel);

				_scaleSlider.Value = _boxSize;

				_thumbnailTableView.SetBoxSize(FormsUtil.ScaleUIHiRes(_boxSize), _showPage.BuildVisibilityDictionary());
				RefreshDisplay();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Writes in the same order that LoadUserSettings reads: logical size first, then policy,
		/// then base.
		/// </summary>
		public override void SaveUserSettings(XmlWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString("BoxSize", _boxSize.ToString());
			_showPage.SaveUserSettings(pXmlTextWriter);
			base.SaveUserSettings(pXmlTextWriter);
		}

		private void OnDocumentContextClose(IDocumentContextCore pDocumentContext)
		{
			//Clear thumbnails when the active document context is closed
			try
			{
				// Only the active context's close clears the view; closing a background context
				// leaves the display alone.
				if (pDocumentContext == Redline.Core.ActiveDocumentContext)
				{
					_thumbnailTableView.Clear();
					RefreshDisplay();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Lets BeginInvoke carry the context argument when the page-switch handler is marshaled.
		/// </summary>
		private delegate void OnDocumentContextPageSwitchHandler(IDocumentContextCore pDocumentContext);

		/// <summary>
		/// For the active context the view moves directly to the new page. For a background context
		/// the stored data is created if absent and its active page is updated, so switching to
		/// that context later shows the right page.
		/// </summary>
		private void OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			if (Redline.Core.GetInvoker().InvokeRequired)
			{
				Redline.Core.GetInvoker().BeginInvoke(new OnDocumentContextPageSwitchHandler(OnDocumentContextPageSwitch), pDocumentContext);
				return;
			}

			//Selected document was just closed, but document switch event had not fired yet
			if (pDocumentContext == null)
			{
				_thumbnailTableView.ScrollBarVisible = false;
				return;
			}

			if (pDocumentContext == Redline.Core.ActiveDocumentContext)
			{
				_thumbnailTableView.SetPage(pDocumentContext.ActivePageIndex);
				return;
			}

			ThumbnailTableViewContext oData = pDocumentContext.GetData(THUMBNAILS) as ThumbnailTableViewContext;

			if (oData == null)
			{
				AnnotationContextDimInfo dimInfo = AnnotationContextDimInfo.CreateFromContext(pDocumentContext as DocumentContext);
				oData = new ThumbnailTableViewContext(_thumbnailTableView, pDocumentContext.Document.Pages, pDocumentContext.ActivePageIndex, FormsUtil.ScaleUIHiRes(_boxSize), _showPage.BuildVisibilityDictionary(), _thumbnailTableView.Font, dimInfo);


				pDocumentContext.SetData(THUMBNAILS, oData);
			}
			oData.SetActivePage(pDocumentContext.ActivePageIndex);
		}

		/// <summary>
		/// Shows the new context's thumbnails and discards any cached insertion position from the
		/// previous document.
		/// </summary>
		private void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
		{
			RefreshDisplay(pDocumentContext as DocumentContext);

			_selectionPosition = -1;
			_thumbnailTableView.SelectLocationEnd();
		}

		private void Documents_OnDocClose(object sender, DocumentCloseEventArgs e)
		{
			RefreshDisplay();
		}

		private void Documents_OnDocOpen(Document pDocument, bool pFocus)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// Marshals synchronously, but only once the handle exists, because Invoke needs it. Every
		/// context of the saved document reloads its pages, since a save can change them; only the
		/// active context also moves the view.
		/// </summary>
		private void Documents_OnDocSaved(Document pDocument)
		{
			if (IsHandleCreated && InvokeRequired)
			{
				Invoke(new HandlerDocument(Documents_OnDocSaved), pDocument);
				return;
			}

			foreach (DocumentContext oContext in Redline.Core.GetDocumentContexts(pDocument))
			{
				ThumbnailTableViewContext oData = oContext.GetData(THUMBNAILS) as ThumbnailTableViewContext;
				if (oData != null)
				{
					oData.ReloadPages(oContext.Document.Pages, oContext.ActivePageIndex,
						FormsUtil.ScaleUIHiRes(_boxSize),_showPage.BuildVisibilityDictionary());
					if (oContext == Redline.Core.ActiveDocumentContext)
						_thumbnailTableView.SetPage(oContext.ActivePageIndex);
				}
			}
		}

		/// <summary>
		/// Translates the wheel location from the sender's coordinates into the table view's,
		/// through screen coordinates. A sender that is not a Control passes its coordinates
		/// unchanged.
		/// </summary>
		public override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			//Override to pass up with mouse location relative to thumbnail table (not the active document canvas)

			//Get the screen location
			Control testControl = sender as Control;
			
			if(testControl != null)
			{
				Point mouseLocation = testControl.PointToScreen(e.Location);

				Point adjustedLocation = _thumbnailTableView.PointToClient(mouseLocation);
				e = new MouseEventArgs(e.Button, e.Clicks, adjustedLocation.X, adjustedLocation.Y, e.Delta);
			}

			_thumbnailTableView.ThumbnailTableView_MouseWheel(sender, e);
		}

		/// <summary>
		/// The external scroll bar drives the view's offset directly.
		/// </summary>
		private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			_thumbnailTableView.SetOffset(e.NewValue);
		}

		private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
		{
			// Takes focus back after the scroll bar releases mouse capture.
			if (!Focused)
				Focus();
		}
		
		/// <summary>
		/// Handles file drops and page drops. A document without assemble rights refuses both, and
		/// DockParent gets the first chance to handle the data. Files are used only if every path
		/// ends in .pdf, compared without regard to case. They are inserted at the marker when a
		/// document is open and opened one by one when none is. A single non-PDF file means nothing
		/// happens except ending the marker.
		/// </summary>
		private void DockTabThumbnails_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				Document oDocument = Redline.Core.ActiveDocument;
				if (oDocument != null && !oDocument.DocSecurityFlags.CanAssembleDocument)
					return;

				if (DockParent.DragDropData(sender, e, oDocument == null))
					return;
			
				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{ //[A] Insert PDF by taking file pdf.
					// Get File Name
					string[] astrFilePaths = (string[]) e.Data.GetData(DataFormats.FileDrop);

					//test all extensions are .pdf
					bool bNon_Pdf_File = false;
					foreach (string sFilePath in astrFilePaths)
					{
						if (string.Compare(Path.GetExtension(sFilePath), ".pdf", true) != 0)
						{
							bNon_Pdf_File = true;
							break;
						}
					}

					if (!bNon_Pdf_File)
					{
						if (Redline.Core.ActiveDocument != null)
						{
							Revu.Application.Activate();
							int iInsPageNo = ThumbnailTableView.GetSelectedLocation();

							Revu.Application.DocumentInsertPages(iInsPageNo, astrFilePaths);
						}
						else
						{
							foreach (string sFilePath in astrFilePaths)
							{
								if (Path.GetExtension(sFilePath).ToLower() == ".pdf")
								{
									try
									{
										DocumentOpenResultEnu openResult;
										Redline.Core.Documents.Open(sFilePath, out openResult);
									}
									catch (PDFFileFormateException ex)
									{
										PDFUtil.Report.Err(ex);
										_messageManager.DoErrorMessage(ex.Message);
									}
								}
							}
						}
					}

					SelectionPosition = -1;
					ThumbnailTableView.SelectLocationEnd();
				}
				else
				{ //[B] Move page to target position by dragging and dropping.
					string[] astrFormats = e.Data.GetFormats();
					if (astrFormats.Length > 0)
					{
						var oDragData = e.Data.GetData(astrFormats[0]) as ThumbnailTableView.PageDragData;
						if (oDragData != null)
						{
							// A drag from this process is a local move; a drag from another
							// process needs that process to hand the pages over.
							if (oDragData.ProcessID == Process.GetCurrentProcess().Id)
							{
								List<int> oSelectedPageList = oDragData.SelectedPages;
								int iSelectedPageNo = ThumbnailTableView.GetSelectedLocation();
								DocumentContext context = Redline.Core.ActiveDocumentContext;
								if (context != null)
								{
									int currentPage = context.ActivePageIndex;
									// AfterMoveSelection runs only when the move reports success,
									// so a failed move leaves the selection and active page alone.
									if (Revu.Application.DocumentMovePages(iSelectedPageNo, oSelectedPageList, Keg.DocumentAutoReorderBookmarks, false))
									{
										AfterMoveSelection(currentPage, iSelectedPageNo, oSelectedPageList);
									}
								}
							}
							else
							{
								// Queued on the application invoker, so the request and wait in
								// ProcessRemoteDrag run after this handler has returned. The early
								// return keeps the marker, whose location ProcessRemoteDrag reads
								// as the paste target.
								Revu.Application.GetInvoker().BeginInvoke(new HandlerInt(ProcessRemoteDrag), oDragData.ProcessID);
								return;
							}
						}
					}

					ThumbnailTableView.SelectLocationEnd();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Asks the source process for its selected pages and pastes the reply at the marker. For
		/// example, with the marker at 3 and 2 pasted pages, page 4 becomes current and pages 4 and
		/// 5 are selected. The temporary file from the paste is deleted, and a failed delete is
		/// ignored.
		/// </summary>
		private void ProcessRemoteDrag(int pProcessID)
		{
			Dictionary<string, string> oReceiveData = Revu.MultiRevuManager.SendWaitForResponse(pProcessID.ToString(), CMD_REQUEST_DRAG_PAGES, CMD_REQUEST_DRAG_PAGES_RESPONSE, new Dictionary<string, string>());
			var selectLocation = ThumbnailTableView.GetSelectedLocation();
			string clipData;
			if (oReceiveData.TryGetValue(KEY_PAGE_DATA, out clipData))
			{
				var context = Redline.Core.ActiveDocumentContext;

				string tempDataPath;
				int pageCount;
				if (PageClipboardUtil.PastePages(context.Document, selectLocation, clipData, CoreLoc.Translated.StrReorderPages, out pageCount, out tempDataPath, _inputManager))
				{
					Redline.Core.RefreshDocumentAndTabs(context.Document);
					context.SetPage(selectLocation + 1, true);

					try
					{
						File.Delete(tempDataPath);
					}
					catch
					{
						//Ignore!
					}
				}

				var insertedPages = new List<int>();

				if (pageCount > 0)
				{
					for (int i = 0; i < pageCount; i++)
						insertedPages.Add(++selectLocation);

					ThumbnailTableView.SelectLocationEnd();
					SelectPages(insertedPages);
				}
			}
		}

		/// <summary>
		/// Works out where moved pages landed and keeps the active page on the same page. With
		/// pages {1,2} moved to location 5, each moved page before 5 lowers the target from 6 to 4,
		/// so 4 and 5 are selected. If page 2 was active it becomes 4 plus its index 1, giving 5.
		/// The list is sorted in place so IndexOf follows ascending order.
		/// </summary>
		private void AfterMoveSelection(int pCurrentPage, int pSelectedLocation, List<int> pPages)
		{
			pPages.Sort();

			List<int> oSelectedPageList = new List<int>();
			int nTargetPage = pSelectedLocation + 1;

			var activePageIndex = pCurrentPage;

			//Calculate target page of moved pages 
			foreach (int nPage in pPages)
			{
				if (pSelectedLocation > nPage)
					nTargetPage--;
			}

			for (int i = 0; i < pPages.Count; i++)
				oSelectedPageList.Add(nTargetPage + i);

			if (pPages.Contains(pCurrentPage))
			{
				//Active paged was moved
				activePageIndex = nTargetPage + pPages.IndexOf(pCurrentPage);
				DocumentContext context = Redline.Core.ActiveDocumentContext;
				if (context != null)
					context.SetActivePageIndex(activePageIndex);
			}
			else
			{
				// For an unmoved active page, a drop before it raises its index once for each
				// moved page that came from after it; for example, pages {8} dropped at 2 with
				// page 5 active make page 6 active.
				if (pSelectedLocation < pCurrentPage)
				{
					//Active page is somewhere forward in the document
					foreach (int nPage in pPages)
					{
						if (nPage > pCurrentPage)
							activePageIndex++;
					}
				}
				else if (pSelectedLocation >= pCurrentPage)
				{
					//Active page is somewhere backwards in the document
					foreach (int nPage in pPages)
					{
						if (nPage < pCurrentPage)
							activePageIndex--;
					}
				}

				//If the active page number was changed, set the active page number to new number
				if (activePageIndex != pCurrentPage)
				{
					DocumentContext context = Redline.Core.ActiveDocumentContext;
					if (context != null)
						context.SetActivePageIndex(activePageIndex);
				}
			}

			Redline.Core.RefreshDocumentAndTabs(Redline.Core.ActiveDocument);
			SelectPages(oSelectedPageList);
		}

		/// <summary>
		/// Ends any old marker, lets DockParent decide first, then needs an active document with
		/// assemble rights before starting a marker. An effect already chosen is kept. Files get
		/// Copy only if every one ends in .pdf; page drag data gets Move.
		/// </summary>
		private void DockTabThumbnails_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				SelectionPosition = -1;
				ThumbnailTableView.SelectLocationEnd();

				Document oDocument = Redline.Core.ActiveDocument;
				if (DockParent.DragEnterData(sender, e, oDocument == null)) return;

				if (oDocument == null) return;
				if (!oDocument.DocSecurityFlags.CanAssembleDocument) return;

				ThumbnailTableView.SelectLocationBegin();

				if (e.Effect != DragDropEffects.None) return;
				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{
					//test all extensions are .pdf
					string[] astrFilePaths = (string[]) e.Data.GetData(DataFormats.FileDrop);
					foreach (string sFilePath in astrFilePaths)
					{
						if (Path.GetExtension(sFilePath).ToLower() != ".pdf")
						{ //Not PDF file!!
							return;
						}
					}
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					string[] astrFormats = e.Data.GetFormats();
					if (astrFormats.Length > 0)
					{
						if (e.Data.GetData(astrFormats[0]) is ThumbnailTableView.PageDragData)
							e.Effect = DragDropEffects.Move;
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void DockTabThumbnails_DragOver(object sender, DragEventArgs e)
		{
			// DragEventArgs gives screen coordinates, which go to the view with true, while the
			// mouse-move path passes client coordinates with false.
			ThumbnailTableView.DragOverSelectLocation(new Point(e.X, e.Y), true);
		}

		/// <summary>
		/// Leaving the tab clears the cached position and removes the marker.
		/// </summary>
		private void DockTabThumbnails_DragLeave(object sender, EventArgs e)
		{
			SelectionPosition = -1;
			ThumbnailTableView.SelectLocationEnd();
		}
		#endregion
	}
}
