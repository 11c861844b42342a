#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;
using DradeZa;
using DradeZa.Security;
using Mirilix.Framework.View;
using Mirilix.Framework.Dock;
using Mirilix.Properties;
using Mirilix.Framework.Tabs.Thumbnail;

#endregion

namespace Mirilix.Framework.Tabs
{
	#region DockTabThumbnails Class Declaration

  /// <summary>
	/// Manages a tab that displays thumbnail views of the pages within a PDF document.
	/// </summary>
  public class DockTabThumbnails : DockTab, IUserSettings
  {
		/// <summary>
		/// Name of the thumbnails view in PDFDocumentInfo.
		/// </summary> 
    public const String THUMBNAILS = "Thumbnails";
    #region Member Data

    /// <summary>
    /// Displays the thumbnails.
    /// </summary>
    private ThumbnailView m_oThumbnailView;

    /// <summary>
    /// Required data member for the designer.
    /// </summary>
    private IContainer components;

		/// <summary>
    /// Scroll thumbnails.
    /// </summary> 
    private VScrollBar vScrollBar;

    private ToolStripButton smaller;
    private ToolStripButton larger;
    private ToolStripButton showpageLabel;

		/// <summary>
		/// Thumbnail size in pixels.
		/// </summary> 
    private int m_iThumbnailSize;

    /// <summary>
    /// Poisition in the selection.
    /// </summary>
    private int m_iSelectionPosition = -1;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the DockTabThumbnails class.
    /// </summary>
    public DockTabThumbnails () : base ()
    {
      InitializeComponent();
			// Size is in logical pixels and is scaled by FormsUtil.ScaleUIHiRes wherever it is
			// used. It changes in steps of 16 within 48 to 512; 96 sits six steps above the floor.
			this.m_iThumbnailSize = 96;
      using (Graphics g = this.CreateGraphics())
      {
        // The item metrics are measured with this control's Graphics and Font before any thumbnail
        // is laid out.
        ThumbnailItem2.InitializeLabelMetrics(g, this.Font);
      }

      vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;

			// set up event handlers:
			if (Redline.Core != null)
			{
				// Subscribing only when Redline.Core exists lets the tab be built without a
				// running core, but such a tab never reacts to document events.
				Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(Core_OnDocumentContextSwitch);
				Redline.Core.OnDocumentContextPageSwitch += new HandlerDocumentContext(Core_OnDocumentContextPageSwitch);
				Redline.Core.OnBeforeDocumentContextClose += new HandlerDocumentContext(Core_OnBeforeDocumentContextClose);
				Redline.Core.Documents.OnDocSaved += new DradeZa.HandlerDocument(Documents_OnDocSaved);
				Redline.Core.Documents.OnDocOpen += new DradeZa.HandlerDocumentBool(Documents_OnDocOpen);
				Redline.Core.Documents.OnDocClose += new DradeZa.HandlerDocument(Documents_OnDocClose);
			}
    }


		/// <summary>
		/// Called when the tab is initialized.
		/// </summary>
		/// <param name="pKey">A unique key identifier.</param>
		/// <param name="pText">The label text that is displayed on the tab.</param>
		/// <param name="pExtender">The dockview that controls this tab.</param>
		public override void Initialize(String pKey, String pText, ADockTabExtender pExtender)
		{
			base.Initialize(pKey, pText, pExtender);
			// The view gets the context menu field only after base.Initialize has run.
			this.m_oThumbnailView.SetContextMenu(this.m_oContextMenu);

			// We now need to make sure the initial state of this tab reflects the active document
			DocumentContext dCtx = Redline.Core.ActiveDocumentContext;
			if (dCtx != null)
			{
				// Just treat it like a switched doc.
				RefreshDisplay(dCtx);
				
				// Reset the selection 
				this.m_iSelectionPosition = -1;
				// The explicit position is cleared so SelectionPosition falls back to the view's
				// own selection.
				this.m_oThumbnailView.SelectLocationEnd();
			}
		}

    /// <summary>
    /// Releases the managed resources used by the tab.
    /// </summary>
    /// <param name="disposing"><b>true</b> if manager resources should be disposed</param>
    protected override void Dispose (bool disposing)
    {
      if (disposing && Redline.Core != null)
      {
        Redline.Core.OnDocumentContextSwitch -= Core_OnDocumentContextSwitch;
        Redline.Core.OnDocumentContextPageSwitch -= Core_OnDocumentContextPageSwitch;
        Redline.Core.OnBeforeDocumentContextClose -= Core_OnBeforeDocumentContextClose;
        Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;
        Redline.Core.Documents.OnDocOpen -= Documents_OnDocOpen;
        Redline.Core.Documents.OnDocClose -= Documents_OnDocClose;
      }
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }


    /// <summary>
    /// Builds a toolstrip for this tab.  Can be overriden by subclasses to build custom toolstrips.
    /// Will be called exactly once per <see cref="DockTab"/>.
    /// </summary>
    public override ColorUtil.MirilixToolStrip BuildToolStrip()
    {
      // Create the zoom controls.
      smaller = new ToolStripButton(Resources.size_decrease);
			smaller.ToolTipText = Resources.StrReduceThumbnailSize;
			smaller.Click += new EventHandler(btnSmaller_Click);
      larger = new ToolStripButton(Resources.size_increase);
			larger.ToolTipText = Resources.StrIncreaseThumbnailSize;
      larger.Click += new EventHandler(btnLarger_Click);
      showpageLabel = new ToolStripButton(Resources.show_page_label);
			showpageLabel.ToolTipText = Resources.StrShowPageLabel;
			showpageLabel.Click += new EventHandler(showpageLabel_Click);
			showpageLabel.Checked = true;
			showpageLabel.CheckState = CheckState.Checked;

      ColorUtil.MirilixToolStrip ts = new ColorUtil.MirilixToolStrip();
      ts.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
      
      ts.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			ts.GripStyle = ToolStripGripStyle.Hidden;

      ts.Items.AddRange(new ToolStripItem[] { smaller, larger, showpageLabel });
      Controls.Add(ts);

      return ts;
    }

		protected override void OnColorUpdate()
		{
			base.OnColorUpdate();
			((ToolStrip)m_oToolStrip).OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
		}

		/// <summary>
		/// Gets the thumbnail view for this tab.
		/// </summary>
		/// <returns>Thumbnail view.</returns>
		public ThumbnailView ThumbnailView
		{
			get
			{
				return m_oThumbnailView;
			}
		}

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabThumbnails));
      this.m_oThumbnailView = new Mirilix.Framework.Tabs.Thumbnail.ThumbnailView();
      this.vScrollBar = new System.Windows.Forms.VScrollBar();
      this.SuspendLayout();
			this.m_oThumbnailView.BackColor = System.Drawing.SystemColors.Window;
			//
			// m_oThumbnailView
			//
			resources.ApplyResources(this.m_oThumbnailView, "m_oThumbnailView");
			this.m_oThumbnailView.Name = "m_oThumbnailView";
			this.m_oThumbnailView.ScrollBarVisible = false;
			//
			// vScrollBar
			//
			resources.ApplyResources(this.vScrollBar, "vScrollBar");
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
			this.vScrollBar.MouseCaptureChanged += new System.EventHandler(this.vScrollBar_MouseCaptureChanged);
			//
			// DockTabThumbnails
			//
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_oThumbnailView);
			this.Controls.Add(this.vScrollBar);
			this.Name = "DockTabThumbnails";
			this.ResumeLayout(false);

    }
    #endregion
    #endregion

		#region Methods
    public override void LoadUserSettings(XmlNode pXmlNode)
    {
      try
      {
        // If any step throws, the error is reported and the rest is skipped. If BoxSize parses but
        // ShowLabels fails, the new size is kept while the view and button stay as they were.
        m_iThumbnailSize = int.Parse(pXmlNode.SelectSingleNode("BoxSize").FirstChild.Value);
        Boolean bShowLabel = Boolean.Parse(pXmlNode.SelectSingleNode("ShowLabels").FirstChild.Value);
        showpageLabel.Checked = bShowLabel;
        // The stored size is logical, so it is scaled for the current DPI here as well as on every
        // resize.
        m_oThumbnailView.SetBoxSize(FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel);
        base.LoadUserSettings(pXmlNode);

        UpdateToolbarState();
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

    public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
    {
      // These element names must match the ones LoadUserSettings reads.
      pXmlTextWriter.WriteElementString("BoxSize", m_iThumbnailSize.ToString());
      pXmlTextWriter.WriteElementString("ShowLabels", showpageLabel.Checked.ToString());
      base.SaveUserSettings(pXmlTextWriter);
    }

    #region Event Handlers
		///<summary>
		///Called before a document context is closed.
		///</summary>
		private void Core_OnBeforeDocumentContextClose(DocumentContext pDocumentContext)
    {
      try
      {
				// Clear the thumbnails when the active document context is closed
				if (pDocumentContext == Redline.Core.ActiveDocumentContext)
				{
					m_oThumbnailView.Clear();
					UpdateToolbarState();
				}
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

		/// <summary>
		/// Invoked when doc contexts page index has changed
		/// </summary>
		/// <param name="pDocumentContext">The document context that has been changed</param>
		private void Core_OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			// A null context has nothing to scroll, so the scrollbar is hidden.
			if (pDocumentContext == null)
			{
				m_oThumbnailView.ScrollBarVisible = false;
				return;
			}
			
			// The view already shows the active context, so only the scroll position follows the
			// page.
			if (pDocumentContext == Redline.Core.ActiveDocumentContext)
			{
				// Only need to update the scrolling position
				m_oThumbnailView.SetPageActivated(pDocumentContext.ActivePageIndex);
				return;
			}
			else
			{
				// For an inactive context, the thumbnail info is created and cached under
				// THUMBNAILS so a later switch reuses it. Nothing is painted here.
				ThumbnailViewInfo oViews = null;
				if (pDocumentContext != null)
				{
					// This logic is the same as from refresh display without the actual paint and the actual page selection
					oViews = pDocumentContext.GetData(THUMBNAILS) as ThumbnailViewInfo;
					Boolean bShowLabel = showpageLabel.Checked;
					if (oViews == null)
					{
						oViews = new ThumbnailViewInfo(m_oThumbnailView, pDocumentContext, FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel, this.m_oThumbnailView.Font);
						pDocumentContext.SetData(THUMBNAILS, oViews);
					}

					// set active page
					oViews.SetActivePage(pDocumentContext.ActivePageIndex);
				}
			}
		}

		/// <summary>
		/// Called when a new document context is activated.
		/// </summary>
		/// <param name="pDocumentContext">The new doc context.</param>
		private void Core_OnDocumentContextSwitch(DocumentContext pDocumentContext)
		{
			RefreshDisplay(pDocumentContext);
			
			// Reset the selection 
			this.m_iSelectionPosition = -1;
			this.m_oThumbnailView.SelectLocationEnd();
		}

    /// <summary>
    /// Called when a document is closed
    /// </summary>
    private void Documents_OnDocClose(DradeZa.Document pDocument)
    {
      UpdateToolbarState();
    }

    /// <summary>
    /// Called when the specified document is opened, or a new document is created
    /// </summary>
    /// <param name="pDocument">The document that was opened or created</param>
    /// <param name="pFirstOpen">If the document was loaded/created for the first time</param>
    private void Documents_OnDocOpen(DradeZa.Document pDocument, Boolean pFirstOpen)
    {
      UpdateToolbarState();
    }

		/// <summary>
		/// Called when a document is saved
		/// </summary>
		/// <param name="pDocument">The document that was saved</param>
		private void Documents_OnDocSaved(DradeZa.Document pDocument)
		{
      // One document can be open in several contexts, and each cached thumbnail set is reloaded
      // after a save.
      List<DocumentContext> docContexts = Redline.Core.GetDocumentContexts(pDocument);

      ThumbnailViewInfo oViews;
      foreach (var docContext in docContexts)
      {
        oViews = docContext.GetData(THUMBNAILS) as ThumbnailViewInfo;
        if (oViews != null)
        {
          Boolean bShowLabel = showpageLabel.Checked;
          oViews.ReloadPages(docContext, FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel);

          // set the active page
          if (docContext == Redline.Core.ActiveDocumentContext)
            m_oThumbnailView.SetPageActivated(docContext.ActivePageIndex);
        }
      }
    }

    /// <summary>
		/// Handles the MouseWheel events that were caught on child controls.
		/// </summary>
		public override void OnMouseWheel(Object sender, MouseEventArgs e)
		{
			// The event may come from a child control, so its point is mapped through screen
			// coordinates into the view's client coordinates.
			Control ctl = sender as Control; 
			if (ctl != null)
			{
				// Convert coordinates
				Point pt = ctl.PointToScreen(e.Location);
				Point loc = this.m_oThumbnailView.PointToClient(pt);

				//make a new event:
				e = new MouseEventArgs(e.Button, e.Clicks, loc.X, loc.Y, e.Delta);
			}
			this.m_oThumbnailView.OnScroll(sender, e);
		}

    private void vScrollBar_Scroll (Object sender, ScrollEventArgs e)
    {
      m_oThumbnailView.SetOffset(e.NewValue);
    }

    private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
    {
      // Clicking the scrollbar moves focus to the tab so wheel and key input go to it.
      if (!this.Focused)
      {
        this.Focus();
      }
    }

    private void ReduceThumbSize()
    {
      // The floor is 48: from 96, three clicks give 80, 64 and 48, and then the size stops
      // changing.
      if (m_iThumbnailSize > (48))
      {
        Boolean bShowLabel = showpageLabel.Checked;
        m_iThumbnailSize = m_iThumbnailSize - 16;
        m_oThumbnailView.SetBoxSize(FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel);
      }
      UpdateToolbarState();
    }

    private void IncreaseThumbSize()
    {
      // The cap is 512: from 96, 26 clicks of 16 reach it.
      if (m_iThumbnailSize < (512))
      {
        Boolean bShowLabel = showpageLabel.Checked;
        m_iThumbnailSize = m_iThumbnailSize + 16;
        m_oThumbnailView.SetBoxSize(FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel);
      }
      UpdateToolbarState();
    }

    /// <summary>
    /// Refreshes the display for the given document context
    /// </summary>
    /// <param name="pDocumentContext"></param>
    public void RefreshDisplay(DocumentContext pDocumentContext)
    {
      ThumbnailViewInfo oViews = null;

      if (pDocumentContext != null)
      {
        oViews = pDocumentContext.GetData(THUMBNAILS) as ThumbnailViewInfo;
        Boolean bShowLabel = showpageLabel.Checked;
        if (oViews == null)
        {
          oViews = new ThumbnailViewInfo(m_oThumbnailView, pDocumentContext, FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel, this.m_oThumbnailView.Font);
          pDocumentContext.SetData(THUMBNAILS, oViews);
        }

        // set selected thumbnail
        this.m_oThumbnailView.SetThumbnailViewInfo(oViews, vScrollBar, FormsUtil.ScaleUIHiRes(m_iThumbnailSize), bShowLabel, pDocumentContext.ActivePageIndex);
      }
      else
      {
        m_oThumbnailView.Clear();
      }
      UpdateToolbarState();
    }

    /// <summary>
    /// Refreshes the toolbar
    /// </summary>
    internal void UpdateToolbarState()
    {
      // A package, or no document at all, disables the whole toolstrip.
      Boolean bHasDocNoRM = Redline.Core.ActiveDocument != null && !Redline.Core.ActiveDocument.IsPackage;
      m_oToolStrip.Enabled = bHasDocNoRM;

      // These limits must stay the same as those in ReduceThumbSize and IncreaseThumbSize.
      smaller.Enabled = m_iThumbnailSize > (48);
      larger.Enabled = m_iThumbnailSize < (512);

			if (m_oExtender != null) m_oExtender.RefreshDisplay();
    }

    /// <summary>
    /// Selects the given pages in the thumbnails.
    /// </summary>
    /// <param name="pPages">The pages to be selected.</param>
    public void SelectPages(List<Int32> pPages)
    {
      if (m_oThumbnailView.SetSelectedPages(pPages))
        m_oThumbnailView.Invalidate();
    }

    /// <summary>
    /// Gets all the pages that are currently selected.
    /// </summary>
    /// <returns>A list containing the selected pages' indexes.</returns>
    public List<Int32> GetSelectedPages()
    {
      if (m_oThumbnailView != null)
        return m_oThumbnailView.GetSelectedPages();
      else
        return null;
    }

    public int SelectionPosition
    {
      get
      {
        // -1 means no explicit position was set, and the view's selected location is used instead.
        if (this.m_iSelectionPosition != -1)
        {
          return this.m_iSelectionPosition;
        }

        return m_oThumbnailView.GetSelectedLocation();
      }

      set
      {
        this.m_iSelectionPosition = value;
      }
    }

    public void CanCopyItem(out Boolean pCanCopy, out Boolean pCanCut, out Boolean pCanDelete)
    {
      pCanCopy = false;
      pCanCut = false;
      pCanDelete = false;

      Document pDocument = Redline.Core.ActiveDocument;

      Boolean hasDoc = pDocument != null;

      int numPages = 0;
      int numSeldepartment = 0;
      DocSecurityFlags docFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
      if (pDocument != null)
      {
        // For packages, all three outputs stay false.
        if (pDocument.IsPackage) return;

        numPages = pDocument.DocCatalog.Pages.Count;
        docFlags = pDocument.DocSecurityFlags;
        numSeldepartment = m_oThumbnailView.GetSelectedPagesCount();
      }

      // Copy needs both the extract right and the save-as-remote right.
      pCanCopy = hasDoc && docFlags.CanExtract && docFlags.CanSaveAsRemote;
      // Cut and delete must leave at least one page: with 10 pages and 10 selected, both are
      // refused, while 9 selected is allowed.
      pCanCut = hasDoc && docFlags.CanAssembleDocument && numPages > numSeldepartment
                                && docFlags.CanExtract && docFlags.CanSaveAsRemote;
      pCanDelete = hasDoc && docFlags.CanAssembleDocument && numPages > numSeldepartment;
    }
    #endregion

    #region ToolStripButtons

    
    private void btnSmaller_Click(object pSender, EventArgs pEventArgs)
    {
      ReduceThumbSize();
    }

    private void btnLarger_Click(Object pSender, EventArgs pEventArgs)
    {
      IncreaseThumbSize();
    }


    private void showpageLabel_Click(Object pSender, EventArgs pEventArgs)
    {
      // The check state is flipped by hand here, and the view is rebuilt with the new label
      // setting.
      showpageLabel.Checked = !showpageLabel.Checked;
      m_oThumbnailView.SetBoxSize(FormsUtil.ScaleUIHiRes(m_iThumbnailSize), showpageLabel.Checked);

      UpdateToolbarState();
    }
    #endregion
    #endregion
  }
  #endregion
}
