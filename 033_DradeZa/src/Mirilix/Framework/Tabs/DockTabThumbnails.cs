/*
 * Shows page thumbnails of the active document context in a dock tab, with toolbar buttons that
 * step the thumbnail size and toggle page labels. Core events drive it: a context switch rebuilds
 * the display through RefreshDisplay, a page switch moves the active page, a save reloads cached
 * pages, and open or close events refresh the toolbar state. Each DocumentContext caches its
 * ThumbnailViewInfo under the "Thumbnails" key. That cache is created lazily with the current size
 * and label setting, so switching back to a context reuses it. The size is kept unscaled and
 * passed through ScaleUIHiRes at each use. BuildToolStrip must run before RefreshDockTabPreview or
 * LoadUserSettings, which use the buttons it creates.
 */
namespace Mirilix.Framework.Tabs
{
    using Mirilix.Framework;
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Tabs.Thumbnail;
    using Mirilix.Framework.View;
    using DradeZa;
    using DradeZa.Util;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.Support.ColorUtil;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using System.Xml;

    public class DockTabThumbnails : DockTab, IUserSettings
    {
        /// <summary>
        /// Same text as the key literal passed to GetData and SetData in this class.
        /// </summary>
        public const string THUMBNAILS = "Thumbnails";
        private ThumbnailView m_oThumbnailView;
        private IContainer m_oContainer = null;
        private VScrollBar vScrollBar;
        /// <summary>
        /// Thumbnail box size before UI scaling, kept between 48 and 512 in steps of 16 by the size
        /// buttons; this unscaled value is what SaveUserSettings writes.
        /// </summary>
        private int m_iThumbnailSize;
        /// <summary>
        /// Selection position set from outside through SelectionPosition; -1 means unset, so the
        /// getter asks the view instead.
        /// </summary>
        private int _lastSelectLoc;
        private ToolStripButton m_oSizeDecButton;
        private ToolStripButton m_oSizeIncButton;
        private ToolStripButton m_oPageLabel;

        /// <summary>
        /// Starts at size 96 and measures the font height once with a temporary Graphics that is
        /// disposed right after. Core events are subscribed only when Redline.Core exists, and
        /// Dispose removes the same six handlers.
        /// </summary>
        public DockTabThumbnails()
        {
            this._lastSelectLoc = -1;
            this.InitializeComponent();
            this.m_iThumbnailSize = 0x60;
            Graphics g = base.CreateGraphics();
            ThumbnailItem2.CalculateFontHeight(g, base.Font);
            g.Dispose();
            // Sizes the scroll bar from the system setting rather than from the resource layout
            // applied in InitializeComponent.
            this.vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
            if (Redline.Core != null)
            {
                Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(this.Core_OnDocumentContextSwitch);
                Redline.Core.OnDocumentContextPageSwitch += new HandlerDocumentContext(this.Core_OnDocumentContextPageSwitch);
                Redline.Core.OnBeforeDocumentContextClose += new HandlerDocumentContext(this.Core_OnDocumentContextClosed);
                Redline.Core.Documents.OnDocSaved += new HandlerDocument(this.Core_OnDocSaved);
                Redline.Core.Documents.OnDocOpen += new HandlerDocumentBool(this.Core_OnDocOpen);
                Redline.Core.Documents.OnDocClose += new HandlerDocument(this.Core_OnDocClose);
            }
        }

        /// <summary>
        /// base.Initialize runs first so the base context menu exists before the view attaches its
        /// entries to it; then the active context, if any, is shown and the stored selection
        /// position is cleared, as a context switch does.
        /// </summary>
        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);
            this.m_oThumbnailView.InitializeContextMenu(base.m_oContextMenu);
            DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
            if (activeDocumentContext != null)
            {
                this.RefreshDisplay(activeDocumentContext);
                this._lastSelectLoc = -1;
                this.m_oThumbnailView.SelectLocationEnd();
            }
        }

        /// <summary>
        /// Removing a new delegate built from the same target and method removes the one added in
        /// the constructor, so Core stops holding and calling this disposed tab.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.m_oContainer != null))
            {
                this.m_oContainer.Dispose();
            }
            if (disposing && (Redline.Core != null))
            {
                Redline.Core.OnDocumentContextSwitch -= new HandlerDocumentContext(this.Core_OnDocumentContextSwitch);
                Redline.Core.OnDocumentContextPageSwitch -= new HandlerDocumentContext(this.Core_OnDocumentContextPageSwitch);
                Redline.Core.OnBeforeDocumentContextClose -= new HandlerDocumentContext(this.Core_OnDocumentContextClosed);
                Redline.Core.Documents.OnDocSaved -= new HandlerDocument(this.Core_OnDocSaved);
                Redline.Core.Documents.OnDocOpen -= new HandlerDocumentBool(this.Core_OnDocOpen);
                Redline.Core.Documents.OnDocClose -= new HandlerDocument(this.Core_OnDocClose);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label button starts checked, so labels show until LoadUserSettings or a click
        /// changes it; the strip is added to this control and also returned to the caller.
        /// </summary>
        public override MirilixToolStrip BuildToolStrip()
        {
            this.m_oSizeDecButton = new ToolStripButton(Resources.size_decrease);
            this.m_oSizeDecButton.ToolTipText = Resources.StrReduceThumbnailSize;
            this.m_oSizeDecButton.Click += new EventHandler(this.onButtonSizeDec);
            this.m_oSizeIncButton = new ToolStripButton(Resources.size_increase);
            this.m_oSizeIncButton.ToolTipText = Resources.StrIncreaseThumbnailSize;
            this.m_oSizeIncButton.Click += new EventHandler(this.onButtonSizeInc);
            this.m_oPageLabel = new ToolStripButton(Resources.show_page_label);
            this.m_oPageLabel.ToolTipText = Resources.StrShowPageLabel;
            this.m_oPageLabel.Click += new EventHandler(this.onPageLabelClick);
            this.m_oPageLabel.Checked = true;
            this.m_oPageLabel.CheckState = CheckState.Checked;
            MirilixToolStrip strip = new MirilixToolStrip();
            strip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            strip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            strip.Items.AddRange(new ToolStripItem[] { this.m_oSizeDecButton, this.m_oSizeIncButton, this.m_oPageLabel });
            base.Controls.Add(strip);
            return strip;
        }

        /// <summary>
        /// The overflow drop-down color is set by hand in BuildToolStrip, so it is set again here
        /// when colors change.
        /// </summary>
        protected override void OnColorUpdate()
        {
            base.OnColorUpdate();
            this.m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
        }

        /// <summary>
        /// The view's own scroll bar stays hidden; the tab's vScrollBar is handed to the view in
        /// RefreshDisplay, and its Scroll events move the view's offset.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(DockTabThumbnails));
            this.m_oThumbnailView = new ThumbnailView();
            this.vScrollBar = new VScrollBar();
            this.SuspendLayout();
            this.m_oThumbnailView.BackColor = SystemColors.Window;
            manager.ApplyResources(this.m_oThumbnailView, "m_oThumbnailView");
            this.m_oThumbnailView.Name = "m_oThumbnailView";
            this.m_oThumbnailView.ScrollBarVisible = false;
            manager.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Scroll += new ScrollEventHandler(this.vScrollBar_Scroll);
            this.vScrollBar.MouseCaptureChanged += new EventHandler(this.vScrollBar_MouseCaptureChanged);
            this.AllowDrop = true;
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.m_oThumbnailView);
            base.Controls.Add(this.vScrollBar);
            base.Name = "DockTabThumbnails";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Expects BoxSize and ShowLabels child elements. A missing node or unparsable text throws
        /// and is reported, and the steps after the failing one are skipped, so a bad ShowLabels
        /// leaves the new size stored but not applied to the view. The loaded size is taken as is,
        /// without the 48 to 512 limits the buttons keep; RefreshDockTabPreview then enables the
        /// buttons from it.
        /// </summary>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            try
            {
                this.m_iThumbnailSize = int.Parse(pXmlNode.SelectSingleNode("BoxSize").FirstChild.Value);
                bool flag = bool.Parse(pXmlNode.SelectSingleNode("ShowLabels").FirstChild.Value);
                this.m_oPageLabel.Checked = flag;
                this.m_oThumbnailView.SetDisplayOptions(this.m_iThumbnailSize.ScaleUIHiRes(), flag);
                base.LoadUserSettings(pXmlNode);
                this.RefreshDockTabPreview();
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Writes the unscaled size and the label flag as bool text, in the form LoadUserSettings
        /// parses back.
        /// </summary>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("BoxSize", this.m_iThumbnailSize.ToString());
            pXmlTextWriter.WriteElementString("ShowLabels", this.m_oPageLabel.Checked.ToString());
            base.SaveUserSettings(pXmlTextWriter);
        }

        /// <summary>
        /// Clears the view only when the closing context is the one currently shown; closing a
        /// background context leaves the view alone.
        /// </summary>
        private void Core_OnDocumentContextClosed(DocumentContext pDocumentContext)
        {
            try
            {
                if (ReferenceEquals(pDocumentContext, Redline.Core.ActiveDocumentContext))
                {
                    this.m_oThumbnailView.Clear();
                    this.RefreshDockTabPreview();
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// A null context hides the view's scroll bar. The active context moves the visible view,
        /// while any other context only gets its cached ThumbnailViewInfo updated, created first if
        /// missing, so the right page is selected when it is shown later.
        /// </summary>
        private void Core_OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            if (pDocumentContext == null)
            {
                this.m_oThumbnailView.ScrollBarVisible = false;
            }
            else if (ReferenceEquals(pDocumentContext, Redline.Core.ActiveDocumentContext))
            {
                this.m_oThumbnailView.SetActivePageIndex(pDocumentContext.ActivePageIndex);
            }
            else
            {
                ThumbnailViewInfo data = null;
                if (pDocumentContext != null)
                {
                    data = pDocumentContext.GetData("Thumbnails") as ThumbnailViewInfo;
                    bool showLabels = this.m_oPageLabel.Checked;
                    if (data == null)
                    {
                        data = new ThumbnailViewInfo(this.m_oThumbnailView, pDocumentContext, this.m_iThumbnailSize.ScaleUIHiRes(), showLabels, this.m_oThumbnailView.Font);
                        pDocumentContext.SetData("Thumbnails", data);
                    }
                    data.SetActivePage(pDocumentContext.ActivePageIndex);
                }
            }
        }

        /// <summary>
        /// Resetting _lastSelectLoc to -1 makes SelectionPosition fall back to the view for the new
        /// context.
        /// </summary>
        private void Core_OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            this.RefreshDisplay(pDocumentContext);
            this._lastSelectLoc = -1;
            this.m_oThumbnailView.SelectLocationEnd();
        }

        private void Core_OnDocClose(DradeZa.Document pDoc)
        {
            this.RefreshDockTabPreview();
        }

        private void Core_OnDocOpen(DradeZa.Document pDoc, bool pFirstAttached)
        {
            this.RefreshDockTabPreview();
        }

        /// <summary>
        /// Reloads pages for every context of the saved document that already has cached thumbnail
        /// data, using the current size and label setting; contexts without a cache are skipped and
        /// get fresh data when RefreshDisplay first shows them.
        /// </summary>
        private void Core_OnDocSaved(DradeZa.Document pDocument)
        {
            List<DocumentContext> documentContexts = Redline.Core.GetDocumentContexts(pDocument);
            foreach (DocumentContext context in documentContexts)
            {
                ThumbnailViewInfo data = context.GetData("Thumbnails") as ThumbnailViewInfo;
                if (data != null)
                {
                    bool showLabels = this.m_oPageLabel.Checked;
                    data.ReloadPages(context, this.m_iThumbnailSize.ScaleUIHiRes(), showLabels);
                    // Only the active context moves the visible view to its active page.
                    if (ReferenceEquals(context, Redline.Core.ActiveDocumentContext))
                    {
                        this.m_oThumbnailView.SetActivePageIndex(context.ActivePageIndex);
                    }
                }
            }
        }

        /// <summary>
        /// The event location is relative to sender, so it is mapped through screen coordinates
        /// into the view's client coordinates before the view handles the wheel; when sender is not
        /// a Control the event is passed on unchanged.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                Point point2 = control.PointToScreen(e.Location);
                Point point3 = this.m_oThumbnailView.PointToClient(point2);
                e = new MouseEventArgs(e.Button, e.Clicks, point3.X, point3.Y, e.Delta);
            }
            this.m_oThumbnailView.OnMouseWheel(sender, e);
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            this.m_oThumbnailView.SetOffset(e.NewValue);
        }

        /// <summary>
        /// Takes focus back to the tab when the scroll bar's mouse capture changes, unless the tab
        /// already has focus.
        /// </summary>
        private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
        {
            if (!Focused)
            {
                Focus();
            }
        }

        /// <summary>
        /// Steps the size down by 16 while it is above 48, so from 96 it reaches 48 after three
        /// clicks and then stops; the toolbar state is refreshed even when nothing changed.
        /// </summary>
        private void onSizeDecClick()
        {
            if (this.m_iThumbnailSize > 0x30)
            {
                this.m_iThumbnailSize -= 0x10;
                bool showLabels = this.m_oPageLabel.Checked;
                this.m_oThumbnailView.SetDisplayOptions(this.m_iThumbnailSize.ScaleUIHiRes(), showLabels);
            }
            this.RefreshDockTabPreview();
        }

        /// <summary>
        /// Steps the size up by 16 while it is below 512; 96 plus 26 steps of 16 gives exactly 512,
        /// where the increase button becomes disabled.
        /// </summary>
        private void onSizeIncClick()
        {
            if (this.m_iThumbnailSize < 0x200)
            {
                this.m_iThumbnailSize += 0x10;
                bool showLabels = this.m_oPageLabel.Checked;
                this.m_oThumbnailView.SetDisplayOptions(this.m_iThumbnailSize.ScaleUIHiRes(), showLabels);
            }
            this.RefreshDockTabPreview();
        }

        /// <summary>
        /// Reuses the context's cached ThumbnailViewInfo or creates and caches one, then binds it
        /// to the view together with the tab's scroll bar, the scaled size, the label flag and the
        /// active page; a null context clears the view.
        /// </summary>
        public void RefreshDisplay(DocumentContext pDocumentContext)
        {
            ThumbnailViewInfo data = null;
            if (pDocumentContext != null)
            {
                data = pDocumentContext.GetData("Thumbnails") as ThumbnailViewInfo;
                bool showLabels = this.m_oPageLabel.Checked;
                if (data == null)
                {
                    data = new ThumbnailViewInfo(this.m_oThumbnailView, pDocumentContext, this.m_iThumbnailSize.ScaleUIHiRes(), showLabels, this.m_oThumbnailView.Font);
                    pDocumentContext.SetData("Thumbnails", data);
                }
                this.m_oThumbnailView.SetThumbnailViewInfo(data, this.vScrollBar, this.m_iThumbnailSize.ScaleUIHiRes(), showLabels, pDocumentContext.ActivePageIndex);
            }
            else
            {
                this.m_oThumbnailView.Clear();
            }
            this.RefreshDockTabPreview();
        }

        /// <summary>
        /// The whole toolbar is enabled only for an active document that is not a package; each
        /// size button is enabled from the same limits that onSizeDecClick and onSizeIncClick test.
        /// </summary>
        internal void RefreshDockTabPreview()
        {
            DradeZa.Document activeDocument = Redline.Core.ActiveDocument;
            this.m_oToolStrip.Enabled = (activeDocument != null) && !activeDocument.IsPackage;
            this.m_oSizeDecButton.Enabled = this.m_iThumbnailSize > 0x30;
            this.m_oSizeIncButton.Enabled = this.m_iThumbnailSize < 0x200;
            if (this.m_oExtender != null)
            {
                this.m_oExtender.RefreshDisplay();
            }
        }

        /// <summary>
        /// Repaints only when SetSelectedPages returns true.
        /// </summary>
        public void SelectPages(List<int> pPages)
        {
            if (this.m_oThumbnailView.SetSelectedPages(pPages))
            {
                this.m_oThumbnailView.Invalidate();
            }
        }

        /// <summary>
        /// Returns null when the view is not set.
        /// </summary>
        public List<int> GetSelectedPages()
        {
            if (this.m_oThumbnailView != null)
            {
                return this.m_oThumbnailView.GetSelectedPages();
            }
            return null;
        }

        /// <summary>
        /// The getter prefers a value set through the setter; Initialize and a context switch reset
        /// it to -1 so the view's own selected location is used again.
        /// </summary>
        public int SelectionPosition
        {
            get
            {
                if (this._lastSelectLoc != -1)
                {
                    return this._lastSelectLoc;
                }
                return this.m_oThumbnailView.GetSelectedLocation();
            }
            set
            {
                this._lastSelectLoc = value;
            }
        }

        /// <summary>
        /// All three stay false with no active document or for a package. Cut and delete need
        /// assembly rights and at least one unselected page, so the document keeps a page: with 5
        /// pages and 5 selected both are false. Copy needs only the extract and save-as-remote
        /// rights, so it can still be true in that case.
        /// </summary>
        public void CanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
        {
            pCanCopy = false;
            pCanCut = false;
            pCanDelete = false;
            DradeZa.Document activeDocument = Redline.Core.ActiveDocument;
            bool flag = activeDocument != null;
            int num = 0;
            int selectedPagesCount = 0;
            DocSecurityFlags dsf = DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (activeDocument != null)
            {
                if (activeDocument.IsPackage)
                {
                    return;
                }
                num = activeDocument.DocCatalog.Pages.Count;
                dsf = activeDocument.DocSecurityFlags;
                selectedPagesCount = this.m_oThumbnailView.GetSelectedPagesCount();
            }
            pCanCopy = flag && dsf.CanExtract && dsf.CanSaveAsRemote;
            pCanCut = (((flag && dsf.CanAssembleDocument) && (num > selectedPagesCount)) && dsf.CanExtract) && dsf.CanSaveAsRemote;
            pCanDelete = (flag && dsf.CanAssembleDocument) && (num > selectedPagesCount);
        }

        private void onButtonSizeDec(object sender, EventArgs args)
        {
            this.onSizeDecClick();
        }

        private void onButtonSizeInc(object sender, EventArgs args)
        {
            this.onSizeIncClick();
        }

        /// <summary>
        /// The button does not toggle itself here, so Checked is flipped by hand before the new
        /// label setting goes to the view.
        /// </summary>
        private void onPageLabelClick(object sender, EventArgs args)
        {
            this.m_oPageLabel.Checked = !this.m_oPageLabel.Checked;
            this.m_oThumbnailView.SetDisplayOptions(this.m_iThumbnailSize.ScaleUIHiRes(), this.m_oPageLabel.Checked);
            this.RefreshDockTabPreview();
        }

        public ThumbnailView ThumbnailView
        {
            get
            {
                return this.m_oThumbnailView;
            }
        }
    }
}
