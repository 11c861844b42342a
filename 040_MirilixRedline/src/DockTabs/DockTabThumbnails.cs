/*
 * Hosts a dockable tab that shows page thumbnails for the active PDF document tab, with page
 * commands offered from a toolbar drop-down and from a context menu. SetRedline registers the tab
 * and subscribes to color updates. Initialize hands the Redline and the context menu to the
 * ThumbnailView and subscribes to tab and document events, which Dispose removes again. Each PDF
 * tab keeps its own ThumbnailViewInfo under the THUMBNAILS key, created on first need and rebuilt
 * after a save, while boxSize and the label toggle are shared by all tabs and persisted in user
 * settings. Menu handlers pass the list from thumbnailView.ᐇ(), or an index from the view, to
 * Redline document methods, and UpdateButtons recomputes which commands are enabled from the
 * active document's security flags.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.View;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs.Thumbnail;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.Support.PageMan;
using Mirilix.Utilities.GUI.Support;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// State that outlives a single document tab is held here: boxSize, the label toggle button and
    /// pasteTargetIndex. Everything tied to one tab lives in the ThumbnailViewInfo attached to that
    /// tab.
    /// </summary>
    public class DockTabThumbnails : DockTab, IRedlineControl
    {
        #region Locals

        /// <summary>
        /// The same string serves three roles: the dock key returned by Key, the name passed to
        /// Register in SetRedline, and the key under which each PDF tab stores its
        /// ThumbnailViewInfo through GetData and SetData.
        /// </summary>
        public const string THUMBNAILS = "Thumbnails";

        /// <summary>
        /// boxSize is the size value handed to the view and to every ThumbnailViewInfo; it starts
        /// at 96 and moves in steps of 16 between 48 and 256. pasteTargetIndex uses -1 to mean no
        /// captured target, in which case PastePages asks the view for an index instead.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "toolStripThumb", Justification = "Disposed of elsewhere")]
        private ColorUtil.MirilixToolStrip toolStripThumb;         private IContainer components;         private ThumbnailView thumbnailView;         private ToolStripButton toolStripButtonSmaller;         private ToolStripButton toolStripButtonBigger;         private VScrollBar vScrollBar;         private ToolStripButton toolStripButtonShowLabel;         private ContextMenuStrip contextMenuStrip;         private ToolStripMenuItem pageSetupToolStripMenuItem;         private ToolStripSeparator toolStripSeparator1;         private ToolStripMenuItem insertBlankPageToolStripMenuItem;         private ToolStripMenuItem insertPagesToolStripMenuItem;         private ToolStripMenuItem extractPagesToolStripMenuItem;         private ToolStripMenuItem replacePagesToolStripMenuItem;         private ToolStripMenuItem deletePagesToolStripMenuItem;         private ToolStripMenuItem rotatePagesToolStripMenuItem;         private ToolStripMenuItem setPageTransitionsToolStripMenuItem;         private ToolStripMenuItem numberPagesToolStripMenuItem;         private ToolStripSeparator toolStripSeparator4;         private ToolStripMenuItem printPagesToolStripMenuItem;         private ToolStripSeparator toolStripSeparator5;         private ToolStripMenuItem reducePageThumbnailsToolStripMenuItem;         private ToolStripMenuItem enlargePageThumbnailsToolStripMenuItem;         private ToolStripSeparator toolStripSeparator6;         private ToolStripMenuItem pagePropertiesToolStripMenuItem;         private ToolStripDropDownButton toolStripDropDownButtonOptions;         private ToolStripMenuItem pageSetupToolStripMenuItem1;         private ToolStripSeparator toolStripSeparator7;         private ToolStripMenuItem insertBlankPagesToolStripMenuItem;         private ToolStripMenuItem insertPagesToolStripMenuItem1;         private ToolStripMenuItem extractPagesToolStripMenuItem1;         private ToolStripMenuItem replacePagesToolStripMenuItem1;         private ToolStripMenuItem deletePagesToolStripMenuItem1;         private ToolStripMenuItem rotatePagesToolStripMenuItem1;         private ToolStripMenuItem setPageTransitionsToolStripMenuItem1;         private ToolStripMenuItem numberPagesToolStripMenuItem1;         private ToolStripSeparator toolStripSeparator10;         private ToolStripMenuItem printPagesToolStripMenuItem1;         private ToolStripSeparator toolStripSeparator11;         private ToolStripMenuItem reducePageThumbnailsToolStripMenuItem1;         private ToolStripMenuItem enlargePageThumbnailsToolStripMenuItem1;         private ToolStripSeparator toolStripSeparator12;         private ToolStripMenuItem pagePropertiesToolStripMenuItem1;         private ToolStripMenuItem repairPageContentToolStripMenuItem1;         private ToolStripMenuItem flattenPageMarkupsToolStripMenuItem1;         private ToolStripMenuItem repairPageContentToolStripMenuItem;         private ToolStripMenuItem flattenPageMarkupsToolStripMenuItem;         private ToolStripSeparator toolStripMenuItem1;         private ToolStripSeparator toolStripMenuItem2;         private ToolStripSeparator toolStripSeparator13;         private ToolStripMenuItem markupSummaryToolStripMenuItem;         private ToolStripMenuItem cSVSummaryToolStripMenuItem;         private ToolStripMenuItem xMLSummaryToolStripMenuItem;         private ToolStripMenuItem pDFSummaryToolStripMenuItem;         private ToolStripMenuItem printSummaryToolStripMenuItem;         private ToolStripSeparator toolStripSeparator14;         private ToolStripMenuItem markupSummaryToolStripMenuItem1;         private ToolStripMenuItem cSVSummaryToolStripMenuItem1;         private ToolStripMenuItem xMLSummaryToolStripMenuItem1;         private ToolStripMenuItem pDFSummaryToolStripMenuItem1;         private ToolStripMenuItem printSummaryToolStripMenuItem1;         private ToolStripMenuItem toolStripMenuItemCopyPages;         private ToolStripMenuItem toolStripMenuItemCutPages;         private ToolStripMenuItem toolStripMenuItemPastePages;         private ToolStripSeparator toolStripSeparator15;         private ToolStripMenuItem toolStripMenuItemCopyPages1;         private ToolStripMenuItem toolStripMenuItemCutPages1;         private ToolStripMenuItem toolStripMenuItemPastePages1;         private ToolStripSeparator toolStripSeparator16;         private int boxSize;         private ToolStripMenuItem applyRedactionsToolStripMenuItem;         private ToolStripMenuItem applyRedactionsToolStripMenuItem1;         private ToolStripSeparator toolStripMenuItem3;         private ToolStripMenuItem compareDocumentsToolStripMenuItem2;         private ToolStripSeparator toolStripMenuItem4;         private ToolStripMenuItem compareDocumentsToolStripMenuItem;         private ToolStripMenuItem applyStampContextMenuToolStripMenuItem;         private ToolStripSeparator toolStripMenuItem5;         private ToolStripMenuItem applyStampToolStripMenuItem;         private ToolStripSeparator toolStripMenuItem6;         private ToolStripMenuItem exportPagesToolStripMenuItem;         private ToolStripMenuItem tiffToolStripMenuItem;         private ToolStripMenuItem jPEGToolStripMenuItem;         private ToolStripMenuItem pNGToolStripMenuItem;         private ToolStripMenuItem gIFToolStripMenuItem;         private ToolStripMenuItem bMPToolStripMenuItem;         private ToolStripMenuItem textToolStripMenuItem;         private ToolStripMenuItem emailPagesToolStripMenuItem;         private ToolStripMenuItem exportPagesToolStripMenuItem1;         private ToolStripMenuItem tIFFToolStripMenuItem1;         private ToolStripMenuItem jPEGToolStripMenuItem1;         private ToolStripMenuItem pNGToolStripMenuItem1;         private ToolStripMenuItem gIFToolStripMenuItem1;         private ToolStripMenuItem bMPToolStripMenuItem1;         private ToolStripMenuItem textToolStripMenuItem1;         private ToolStripMenuItem emailPagesToolStripMenuItem1;                 private int pasteTargetIndex = -1;
        #endregion


        #region Constructor

        /// <summary>Constructs a new instance of <see cref="DockTabThumbnails"/>.</summary>
        public DockTabThumbnails()
        {
            // Must run first, because every control touched below is created inside
            // InitializeComponent.
            InitializeComponent();

            // InitializeComponent applies resources to m_oDockTabHeader, so the image is set
            // afterwards to make sure this assignment is the one that remains.
            m_oDockTabHeader.Image = Mirilix.Redline.Properties.Resources.ᔸ();
            // Default used until LoadUserSettings replaces it; the step arithmetic in
            // ReduceThumbnails and EnlargeThumbnails keeps values reached from 96 on the 48..256
            // grid.
            boxSize = 96;

            /////////////////////
            // Color Updater stuff: Set Drop down buttons color to current state
            toolStripThumb.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            ((ToolStrip)toolStripThumb).OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            // The renderers are assigned before the Update calls so that those calls work on menus
            // that already use the themed renderers; UpdateColors repeats the update part when the
            // theme changes.
            contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
            ColorUtil.UpdateContextMenu(contextMenuStrip);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonOptions);
            /////////////////////
        }
        #endregion


        #region Properties

        /// <summary>Gets the window key to register with the <see cref="DockTabContainer"/>.</summary>
        /// <value>A string representing the <see cref="Thumbnails"/> key.</value>
        public override string Key
        {
            get { return THUMBNAILS; }
        }

        /// <summary>Cleans up the resources, if necessary, used by this instance.</summary>
        /// <param name="disposing"><b>true</b> if managed resources should be disposed; otherwise <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes exactly the handlers added in Initialize and SetRedline. The guard on
            // m_oRedline covers a tab that is disposed without ever having been given a Redline.
            if (disposing && m_oRedline != null)
            {
                m_oRedline.OnDocumentTabSwitch -= this.DocumentTabSwitched;
                m_oRedline.OnDocumentTabPageSwitch -= this.DocumentTabPageSwitched;
                m_oRedline.OnBeforeDocumentTabClose -= this.DocumentTabClosing;
                m_oRedline.Documents.OnDocSaved -= this.DocumentSaved;
                m_oRedline.Documents.OnDocOpen -= this.DocumentOpened;
                m_oRedline.Documents.OnDocClose -= this.DocumentClosed;
                m_oRedline.OnColorUpdate -= this.UpdateColors;
            }
            // components owns the context menu, which was created with this container, so
            // disposing it also releases contextMenuStrip.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Gets the shortcut key associated with the tab.</summary>
        /// <value>A <see cref="Keys"/> value that represents the shortcut key for the tab.</value>
        public override Keys KeyboardShortcut { get { return Keys.Alt | Keys.T; } }
        #endregion


        #region Designer Generated Code

        /// <summary>
        /// Builds two parallel command sets: the items under toolStripDropDownButtonOptions and the
        /// items in contextMenuStrip. Twin items are wired to the same handler, so a command
        /// changed here must be changed in both sets, and UpdateButtons must also be kept in step.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabThumbnails));
            this.toolStripThumb = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonSmaller = new ToolStripButton();
            this.toolStripButtonBigger = new ToolStripButton();
            this.toolStripButtonShowLabel = new ToolStripButton();
            this.toolStripDropDownButtonOptions = new ToolStripDropDownButton();
            this.pageSetupToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.toolStripMenuItemCutPages1 = new ToolStripMenuItem();
            this.toolStripMenuItemCopyPages1 = new ToolStripMenuItem();
            this.toolStripMenuItemPastePages1 = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.compareDocumentsToolStripMenuItem2 = new ToolStripMenuItem();
            this.toolStripSeparator16 = new ToolStripSeparator();
            this.applyStampToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem6 = new ToolStripSeparator();
            this.insertBlankPagesToolStripMenuItem = new ToolStripMenuItem();
            this.insertPagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.extractPagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.replacePagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.deletePagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.applyRedactionsToolStripMenuItem = new ToolStripMenuItem();
            this.rotatePagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.setPageTransitionsToolStripMenuItem1 = new ToolStripMenuItem();
            this.numberPagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.exportPagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.tIFFToolStripMenuItem1 = new ToolStripMenuItem();
            this.jPEGToolStripMenuItem1 = new ToolStripMenuItem();
            this.pNGToolStripMenuItem1 = new ToolStripMenuItem();
            this.gIFToolStripMenuItem1 = new ToolStripMenuItem();
            this.bMPToolStripMenuItem1 = new ToolStripMenuItem();
            this.textToolStripMenuItem1 = new ToolStripMenuItem();
            this.emailPagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.printPagesToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.repairPageContentToolStripMenuItem1 = new ToolStripMenuItem();
            this.flattenPageMarkupsToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripSeparator14 = new ToolStripSeparator();
            this.markupSummaryToolStripMenuItem1 = new ToolStripMenuItem();
            this.cSVSummaryToolStripMenuItem1 = new ToolStripMenuItem();
            this.xMLSummaryToolStripMenuItem1 = new ToolStripMenuItem();
            this.pDFSummaryToolStripMenuItem1 = new ToolStripMenuItem();
            this.printSummaryToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.reducePageThumbnailsToolStripMenuItem1 = new ToolStripMenuItem();
            this.enlargePageThumbnailsToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.pagePropertiesToolStripMenuItem1 = new ToolStripMenuItem();
            this.thumbnailView = new Mirilix.Redline.DockTabs.Thumbnail.ThumbnailView();
            this.vScrollBar = new VScrollBar();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.pageSetupToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripMenuItemCutPages = new ToolStripMenuItem();
            this.toolStripMenuItemCopyPages = new ToolStripMenuItem();
            this.toolStripMenuItemPastePages = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.compareDocumentsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator15 = new ToolStripSeparator();
            this.applyStampContextMenuToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripSeparator();
            this.insertBlankPageToolStripMenuItem = new ToolStripMenuItem();
            this.insertPagesToolStripMenuItem = new ToolStripMenuItem();
            this.extractPagesToolStripMenuItem = new ToolStripMenuItem();
            this.replacePagesToolStripMenuItem = new ToolStripMenuItem();
            this.deletePagesToolStripMenuItem = new ToolStripMenuItem();
            this.applyRedactionsToolStripMenuItem1 = new ToolStripMenuItem();
            this.rotatePagesToolStripMenuItem = new ToolStripMenuItem();
            this.setPageTransitionsToolStripMenuItem = new ToolStripMenuItem();
            this.numberPagesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.exportPagesToolStripMenuItem = new ToolStripMenuItem();
            this.tiffToolStripMenuItem = new ToolStripMenuItem();
            this.jPEGToolStripMenuItem = new ToolStripMenuItem();
            this.pNGToolStripMenuItem = new ToolStripMenuItem();
            this.gIFToolStripMenuItem = new ToolStripMenuItem();
            this.bMPToolStripMenuItem = new ToolStripMenuItem();
            this.textToolStripMenuItem = new ToolStripMenuItem();
            this.emailPagesToolStripMenuItem = new ToolStripMenuItem();
            this.printPagesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.repairPageContentToolStripMenuItem = new ToolStripMenuItem();
            this.flattenPageMarkupsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.markupSummaryToolStripMenuItem = new ToolStripMenuItem();
            this.cSVSummaryToolStripMenuItem = new ToolStripMenuItem();
            this.xMLSummaryToolStripMenuItem = new ToolStripMenuItem();
            this.pDFSummaryToolStripMenuItem = new ToolStripMenuItem();
            this.printSummaryToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.reducePageThumbnailsToolStripMenuItem = new ToolStripMenuItem();
            this.enlargePageThumbnailsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.pagePropertiesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripThumb.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
            // 
            // toolStripThumb
            // 
            this.toolStripThumb.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripThumb.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripThumb.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonSmaller,
            this.toolStripButtonBigger,
            this.toolStripButtonShowLabel,
            this.toolStripDropDownButtonOptions});
            resources.ApplyResources(this.toolStripThumb, "toolStripThumb");
            this.toolStripThumb.Name = "toolStripThumb";
            // 
            // toolStripButtonSmaller
            // 
            this.toolStripButtonSmaller.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSmaller.Image = Mirilix.Redline.Properties.Resources.ᔁ();
            resources.ApplyResources(this.toolStripButtonSmaller, "toolStripButtonSmaller");
            this.toolStripButtonSmaller.Name = "toolStripButtonSmaller";
            this.toolStripButtonSmaller.Click += new EventHandler(this.toolStripButtonSmaller_Click);
            // 
            // toolStripButtonBigger
            // 
            this.toolStripButtonBigger.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBigger.Image = Mirilix.Redline.Properties.Resources.ᔂ();
            resources.ApplyResources(this.toolStripButtonBigger, "toolStripButtonBigger");
            this.toolStripButtonBigger.Name = "toolStripButtonBigger";
            this.toolStripButtonBigger.Click += new EventHandler(this.toolStripButtonBigger_Click);
            // 
            // toolStripButtonShowLabel
            // 
            this.toolStripButtonShowLabel.Checked = true;
            this.toolStripButtonShowLabel.CheckState = CheckState.Checked;
            this.toolStripButtonShowLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowLabel.Image = Mirilix.Redline.Properties.Resources.ᔻ();
            resources.ApplyResources(this.toolStripButtonShowLabel, "toolStripButtonShowLabel");
            this.toolStripButtonShowLabel.Name = "toolStripButtonShowLabel";
            this.toolStripButtonShowLabel.Click += new EventHandler(this.toolStripButtonShowLabel_Click);
            // 
            // toolStripDropDownButtonOptions
            // 
            this.toolStripDropDownButtonOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonOptions.DropDownItems.AddRange(new ToolStripItem[] {
            this.pageSetupToolStripMenuItem1,
            this.toolStripSeparator7,
            this.toolStripMenuItemCutPages1,
            this.toolStripMenuItemCopyPages1,
            this.toolStripMenuItemPastePages1,
            this.toolStripMenuItem3,
            this.compareDocumentsToolStripMenuItem2,
            this.toolStripSeparator16,
            this.applyStampToolStripMenuItem,
            this.toolStripMenuItem6,
            this.insertBlankPagesToolStripMenuItem,
            this.insertPagesToolStripMenuItem1,
            this.extractPagesToolStripMenuItem1,
            this.replacePagesToolStripMenuItem1,
            this.deletePagesToolStripMenuItem1,
            this.applyRedactionsToolStripMenuItem,
            this.rotatePagesToolStripMenuItem1,
            this.setPageTransitionsToolStripMenuItem1,
            this.numberPagesToolStripMenuItem1,
            this.toolStripSeparator10,
            this.exportPagesToolStripMenuItem1,
            this.emailPagesToolStripMenuItem1,
            this.printPagesToolStripMenuItem1,
            this.toolStripSeparator11,
            this.repairPageContentToolStripMenuItem1,
            this.flattenPageMarkupsToolStripMenuItem1,
            this.toolStripSeparator14,
            this.markupSummaryToolStripMenuItem1,
            this.toolStripMenuItem2,
            this.reducePageThumbnailsToolStripMenuItem1,
            this.enlargePageThumbnailsToolStripMenuItem1,
            this.toolStripSeparator12,
            this.pagePropertiesToolStripMenuItem1});
            this.toolStripDropDownButtonOptions.Image = Mirilix.Redline.Properties.Resources.ᓢ();
            resources.ApplyResources(this.toolStripDropDownButtonOptions, "toolStripDropDownButtonOptions");
            this.toolStripDropDownButtonOptions.Name = "toolStripDropDownButtonOptions";
            this.toolStripDropDownButtonOptions.Click += new EventHandler(this.toolStripDropDownButtonOptions_Click);
            // 
            // pageSetupToolStripMenuItem1
            // 
            this.pageSetupToolStripMenuItem1.Name = "pageSetupToolStripMenuItem1";
            resources.ApplyResources(this.pageSetupToolStripMenuItem1, "pageSetupToolStripMenuItem1");
            this.pageSetupToolStripMenuItem1.Click += new EventHandler(this.pageSetup_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // toolStripMenuItemCutPages1
            // 
            this.toolStripMenuItemCutPages1.Name = "toolStripMenuItemCutPages1";
            resources.ApplyResources(this.toolStripMenuItemCutPages1, "toolStripMenuItemCutPages1");
            this.toolStripMenuItemCutPages1.Click += new EventHandler(this.cutPages_Click);
            // 
            // toolStripMenuItemCopyPages1
            // 
            this.toolStripMenuItemCopyPages1.Name = "toolStripMenuItemCopyPages1";
            resources.ApplyResources(this.toolStripMenuItemCopyPages1, "toolStripMenuItemCopyPages1");
            this.toolStripMenuItemCopyPages1.Click += new EventHandler(this.copyPages_Click);
            // 
            // toolStripMenuItemPastePages1
            // 
            this.toolStripMenuItemPastePages1.Name = "toolStripMenuItemPastePages1";
            resources.ApplyResources(this.toolStripMenuItemPastePages1, "toolStripMenuItemPastePages1");
            this.toolStripMenuItemPastePages1.Click += new EventHandler(this.pastePages_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // compareDocumentsToolStripMenuItem2
            // 
            this.compareDocumentsToolStripMenuItem2.Name = "compareDocumentsToolStripMenuItem2";
            resources.ApplyResources(this.compareDocumentsToolStripMenuItem2, "compareDocumentsToolStripMenuItem2");
            this.compareDocumentsToolStripMenuItem2.Click += new EventHandler(this.compareDocuments_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // applyStampToolStripMenuItem
            // 
            this.applyStampToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᔉ();
            this.applyStampToolStripMenuItem.Name = "applyStampToolStripMenuItem";
            resources.ApplyResources(this.applyStampToolStripMenuItem, "applyStampToolStripMenuItem");
            this.applyStampToolStripMenuItem.Click += new EventHandler(this.applyStamp_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            // 
            // insertBlankPagesToolStripMenuItem
            // 
            this.insertBlankPagesToolStripMenuItem.Name = "insertBlankPagesToolStripMenuItem";
            resources.ApplyResources(this.insertBlankPagesToolStripMenuItem, "insertBlankPagesToolStripMenuItem");
            this.insertBlankPagesToolStripMenuItem.Click += new EventHandler(this.insertBlankPages_Click);
            // 
            // insertPagesToolStripMenuItem1
            // 
            this.insertPagesToolStripMenuItem1.Name = "insertPagesToolStripMenuItem1";
            resources.ApplyResources(this.insertPagesToolStripMenuItem1, "insertPagesToolStripMenuItem1");
            this.insertPagesToolStripMenuItem1.Click += new EventHandler(this.insertPages_Click);
            // 
            // extractPagesToolStripMenuItem1
            // 
            this.extractPagesToolStripMenuItem1.Name = "extractPagesToolStripMenuItem1";
            resources.ApplyResources(this.extractPagesToolStripMenuItem1, "extractPagesToolStripMenuItem1");
            this.extractPagesToolStripMenuItem1.Click += new EventHandler(this.extractPages_Click);
            // 
            // replacePagesToolStripMenuItem1
            // 
            this.replacePagesToolStripMenuItem1.Name = "replacePagesToolStripMenuItem1";
            resources.ApplyResources(this.replacePagesToolStripMenuItem1, "replacePagesToolStripMenuItem1");
            this.replacePagesToolStripMenuItem1.Click += new EventHandler(this.replacePages_Click);
            // 
            // deletePagesToolStripMenuItem1
            // 
            this.deletePagesToolStripMenuItem1.Name = "deletePagesToolStripMenuItem1";
            resources.ApplyResources(this.deletePagesToolStripMenuItem1, "deletePagesToolStripMenuItem1");
            this.deletePagesToolStripMenuItem1.Click += new EventHandler(this.deletePages_Click);
            // 
            // applyRedactionsToolStripMenuItem
            // 
            this.applyRedactionsToolStripMenuItem.Name = "applyRedactionsToolStripMenuItem";
            resources.ApplyResources(this.applyRedactionsToolStripMenuItem, "applyRedactionsToolStripMenuItem");
            this.applyRedactionsToolStripMenuItem.Click += new EventHandler(this.applyRedactions_Click);
            // 
            // rotatePagesToolStripMenuItem1
            // 
            this.rotatePagesToolStripMenuItem1.Name = "rotatePagesToolStripMenuItem1";
            resources.ApplyResources(this.rotatePagesToolStripMenuItem1, "rotatePagesToolStripMenuItem1");
            this.rotatePagesToolStripMenuItem1.Click += new EventHandler(this.rotatePages_Click);
            // 
            // setPageTransitionsToolStripMenuItem1
            // 
            this.setPageTransitionsToolStripMenuItem1.Name = "setPageTransitionsToolStripMenuItem1";
            resources.ApplyResources(this.setPageTransitionsToolStripMenuItem1, "setPageTransitionsToolStripMenuItem1");
            // 
            // numberPagesToolStripMenuItem1
            // 
            this.numberPagesToolStripMenuItem1.Name = "numberPagesToolStripMenuItem1";
            resources.ApplyResources(this.numberPagesToolStripMenuItem1, "numberPagesToolStripMenuItem1");
            this.numberPagesToolStripMenuItem1.Click += new EventHandler(this.numberPages_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // exportPagesToolStripMenuItem1
            // 
            this.exportPagesToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.tIFFToolStripMenuItem1,
            this.jPEGToolStripMenuItem1,
            this.pNGToolStripMenuItem1,
            this.gIFToolStripMenuItem1,
            this.bMPToolStripMenuItem1,
            this.textToolStripMenuItem1});
            this.exportPagesToolStripMenuItem1.Name = "exportPagesToolStripMenuItem1";
            resources.ApplyResources(this.exportPagesToolStripMenuItem1, "exportPagesToolStripMenuItem1");
            // 
            // tIFFToolStripMenuItem1
            // 
            this.tIFFToolStripMenuItem1.Name = "tIFFToolStripMenuItem1";
            resources.ApplyResources(this.tIFFToolStripMenuItem1, "tIFFToolStripMenuItem1");
            this.tIFFToolStripMenuItem1.Click += new EventHandler(this.exportTiff_Click);
            // 
            // jPEGToolStripMenuItem1
            // 
            this.jPEGToolStripMenuItem1.Name = "jPEGToolStripMenuItem1";
            resources.ApplyResources(this.jPEGToolStripMenuItem1, "jPEGToolStripMenuItem1");
            this.jPEGToolStripMenuItem1.Click += new EventHandler(this.exportJpeg_Click);
            // 
            // pNGToolStripMenuItem1
            // 
            this.pNGToolStripMenuItem1.Name = "pNGToolStripMenuItem1";
            resources.ApplyResources(this.pNGToolStripMenuItem1, "pNGToolStripMenuItem1");
            this.pNGToolStripMenuItem1.Click += new EventHandler(this.exportPng_Click);
            // 
            // gIFToolStripMenuItem1
            // 
            this.gIFToolStripMenuItem1.Name = "gIFToolStripMenuItem1";
            resources.ApplyResources(this.gIFToolStripMenuItem1, "gIFToolStripMenuItem1");
            this.gIFToolStripMenuItem1.Click += new EventHandler(this.exportGif_Click);
            // 
            // bMPToolStripMenuItem1
            // 
            this.bMPToolStripMenuItem1.Name = "bMPToolStripMenuItem1";
            resources.ApplyResources(this.bMPToolStripMenuItem1, "bMPToolStripMenuItem1");
            this.bMPToolStripMenuItem1.Click += new EventHandler(this.exportBmp_Click);
            // 
            // textToolStripMenuItem1
            // 
            this.textToolStripMenuItem1.Name = "textToolStripMenuItem1";
            resources.ApplyResources(this.textToolStripMenuItem1, "textToolStripMenuItem1");
            this.textToolStripMenuItem1.Click += new EventHandler(this.exportText_Click);
            // 
            // emailPagesToolStripMenuItem1
            // 
            this.emailPagesToolStripMenuItem1.Name = "emailPagesToolStripMenuItem1";
            resources.ApplyResources(this.emailPagesToolStripMenuItem1, "emailPagesToolStripMenuItem1");
            this.emailPagesToolStripMenuItem1.Click += new EventHandler(this.emailPages_Click);
            // 
            // printPagesToolStripMenuItem1
            // 
            this.printPagesToolStripMenuItem1.Name = "printPagesToolStripMenuItem1";
            resources.ApplyResources(this.printPagesToolStripMenuItem1, "printPagesToolStripMenuItem1");
            this.printPagesToolStripMenuItem1.Click += new EventHandler(this.printPages_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // repairPageContentToolStripMenuItem1
            // 
            this.repairPageContentToolStripMenuItem1.Name = "repairPageContentToolStripMenuItem1";
            resources.ApplyResources(this.repairPageContentToolStripMenuItem1, "repairPageContentToolStripMenuItem1");
            this.repairPageContentToolStripMenuItem1.Click += new EventHandler(this.repairPageContent_Click);
            // 
            // flattenPageMarkupsToolStripMenuItem1
            // 
            this.flattenPageMarkupsToolStripMenuItem1.Name = "flattenPageMarkupsToolStripMenuItem1";
            resources.ApplyResources(this.flattenPageMarkupsToolStripMenuItem1, "flattenPageMarkupsToolStripMenuItem1");
            this.flattenPageMarkupsToolStripMenuItem1.Click += new EventHandler(this.flattenPageMarkups_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // markupSummaryToolStripMenuItem1
            // 
            this.markupSummaryToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.cSVSummaryToolStripMenuItem1,
            this.xMLSummaryToolStripMenuItem1,
            this.pDFSummaryToolStripMenuItem1,
            this.printSummaryToolStripMenuItem1});
            this.markupSummaryToolStripMenuItem1.Image = Mirilix.Redline.Properties.Resources.ᒧ();
            this.markupSummaryToolStripMenuItem1.Name = "markupSummaryToolStripMenuItem1";
            resources.ApplyResources(this.markupSummaryToolStripMenuItem1, "markupSummaryToolStripMenuItem1");
            // 
            // cSVSummaryToolStripMenuItem1
            // 
            this.cSVSummaryToolStripMenuItem1.Name = "cSVSummaryToolStripMenuItem1";
            resources.ApplyResources(this.cSVSummaryToolStripMenuItem1, "cSVSummaryToolStripMenuItem1");
            this.cSVSummaryToolStripMenuItem1.Click += new EventHandler(this.csvSummary_Click);
            // 
            // xMLSummaryToolStripMenuItem1
            // 
            this.xMLSummaryToolStripMenuItem1.Name = "xMLSummaryToolStripMenuItem1";
            resources.ApplyResources(this.xMLSummaryToolStripMenuItem1, "xMLSummaryToolStripMenuItem1");
            this.xMLSummaryToolStripMenuItem1.Click += new EventHandler(this.xmlSummary_Click);
            // 
            // pDFSummaryToolStripMenuItem1
            // 
            this.pDFSummaryToolStripMenuItem1.Name = "pDFSummaryToolStripMenuItem1";
            resources.ApplyResources(this.pDFSummaryToolStripMenuItem1, "pDFSummaryToolStripMenuItem1");
            this.pDFSummaryToolStripMenuItem1.Click += new EventHandler(this.pdfSummary_Click);
            // 
            // printSummaryToolStripMenuItem1
            // 
            this.printSummaryToolStripMenuItem1.Image = Mirilix.Redline.Properties.Resources.ᓞ();
            this.printSummaryToolStripMenuItem1.Name = "printSummaryToolStripMenuItem1";
            resources.ApplyResources(this.printSummaryToolStripMenuItem1, "printSummaryToolStripMenuItem1");
            this.printSummaryToolStripMenuItem1.Click += new EventHandler(this.printSummary_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // reducePageThumbnailsToolStripMenuItem1
            // 
            this.reducePageThumbnailsToolStripMenuItem1.Name = "reducePageThumbnailsToolStripMenuItem1";
            resources.ApplyResources(this.reducePageThumbnailsToolStripMenuItem1, "reducePageThumbnailsToolStripMenuItem1");
            this.reducePageThumbnailsToolStripMenuItem1.Click += new EventHandler(this.reducePageThumbnails_Click);
            // 
            // enlargePageThumbnailsToolStripMenuItem1
            // 
            this.enlargePageThumbnailsToolStripMenuItem1.Name = "enlargePageThumbnailsToolStripMenuItem1";
            resources.ApplyResources(this.enlargePageThumbnailsToolStripMenuItem1, "enlargePageThumbnailsToolStripMenuItem1");
            this.enlargePageThumbnailsToolStripMenuItem1.Click += new EventHandler(this.enlargePageThumbnails_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // pagePropertiesToolStripMenuItem1
            // 
            this.pagePropertiesToolStripMenuItem1.Name = "pagePropertiesToolStripMenuItem1";
            resources.ApplyResources(this.pagePropertiesToolStripMenuItem1, "pagePropertiesToolStripMenuItem1");
            // 
            // thumbnailView
            // 
            this.thumbnailView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.thumbnailView, "thumbnailView");
            this.thumbnailView.Name = "thumbnailView";
            this.thumbnailView.ScrollBarVisible = false;
            // 
            // vScrollBar
            // 
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.MouseCaptureChanged += new System.EventHandler(this.vScrollBar_MouseCaptureChanged);
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.pageSetupToolStripMenuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItemCutPages,
            this.toolStripMenuItemCopyPages,
            this.toolStripMenuItemPastePages,
            this.toolStripMenuItem4,
            this.compareDocumentsToolStripMenuItem,
            this.toolStripSeparator15,
            this.applyStampContextMenuToolStripMenuItem,
            this.toolStripMenuItem5,
            this.insertBlankPageToolStripMenuItem,
            this.insertPagesToolStripMenuItem,
            this.extractPagesToolStripMenuItem,
            this.replacePagesToolStripMenuItem,
            this.deletePagesToolStripMenuItem,
            this.applyRedactionsToolStripMenuItem1,
            this.rotatePagesToolStripMenuItem,
            this.setPageTransitionsToolStripMenuItem,
            this.numberPagesToolStripMenuItem,
            this.toolStripSeparator4,
            this.exportPagesToolStripMenuItem,
            this.emailPagesToolStripMenuItem,
            this.printPagesToolStripMenuItem,
            this.toolStripSeparator5,
            this.repairPageContentToolStripMenuItem,
            this.flattenPageMarkupsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.markupSummaryToolStripMenuItem,
            this.toolStripSeparator13,
            this.reducePageThumbnailsToolStripMenuItem,
            this.enlargePageThumbnailsToolStripMenuItem,
            this.toolStripSeparator6,
            this.pagePropertiesToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // pageSetupToolStripMenuItem
            // 
            this.pageSetupToolStripMenuItem.Name = "pageSetupToolStripMenuItem";
            resources.ApplyResources(this.pageSetupToolStripMenuItem, "pageSetupToolStripMenuItem");
            this.pageSetupToolStripMenuItem.Click += new EventHandler(this.pageSetup_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemCutPages
            // 
            this.toolStripMenuItemCutPages.Name = "toolStripMenuItemCutPages";
            resources.ApplyResources(this.toolStripMenuItemCutPages, "toolStripMenuItemCutPages");
            this.toolStripMenuItemCutPages.Click += new EventHandler(this.cutPages_Click);
            // 
            // toolStripMenuItemCopyPages
            // 
            this.toolStripMenuItemCopyPages.Name = "toolStripMenuItemCopyPages";
            resources.ApplyResources(this.toolStripMenuItemCopyPages, "toolStripMenuItemCopyPages");
            this.toolStripMenuItemCopyPages.Click += new EventHandler(this.copyPages_Click);
            // 
            // toolStripMenuItemPastePages
            // 
            this.toolStripMenuItemPastePages.Name = "toolStripMenuItemPastePages";
            resources.ApplyResources(this.toolStripMenuItemPastePages, "toolStripMenuItemPastePages");
            this.toolStripMenuItemPastePages.Click += new EventHandler(this.pastePages_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // compareDocumentsToolStripMenuItem
            // 
            this.compareDocumentsToolStripMenuItem.Name = "compareDocumentsToolStripMenuItem";
            resources.ApplyResources(this.compareDocumentsToolStripMenuItem, "compareDocumentsToolStripMenuItem");
            this.compareDocumentsToolStripMenuItem.Click += new EventHandler(this.compareDocuments_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // applyStampContextMenuToolStripMenuItem
            // 
            this.applyStampContextMenuToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᔉ();
            this.applyStampContextMenuToolStripMenuItem.Name = "applyStampContextMenuToolStripMenuItem";
            resources.ApplyResources(this.applyStampContextMenuToolStripMenuItem, "applyStampContextMenuToolStripMenuItem");
            this.applyStampContextMenuToolStripMenuItem.Click += new EventHandler(this.applyStamp_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // insertBlankPageToolStripMenuItem
            // 
            this.insertBlankPageToolStripMenuItem.Name = "insertBlankPageToolStripMenuItem";
            resources.ApplyResources(this.insertBlankPageToolStripMenuItem, "insertBlankPageToolStripMenuItem");
            this.insertBlankPageToolStripMenuItem.Click += new EventHandler(this.insertBlankPages_Click);
            // 
            // insertPagesToolStripMenuItem
            // 
            this.insertPagesToolStripMenuItem.Name = "insertPagesToolStripMenuItem";
            resources.ApplyResources(this.insertPagesToolStripMenuItem, "insertPagesToolStripMenuItem");
            this.insertPagesToolStripMenuItem.Click += new EventHandler(this.insertPages_Click);
            // 
            // extractPagesToolStripMenuItem
            // 
            this.extractPagesToolStripMenuItem.Name = "extractPagesToolStripMenuItem";
            resources.ApplyResources(this.extractPagesToolStripMenuItem, "extractPagesToolStripMenuItem");
            this.extractPagesToolStripMenuItem.Click += new EventHandler(this.extractPages_Click);
            // 
            // replacePagesToolStripMenuItem
            // 
            this.replacePagesToolStripMenuItem.Name = "replacePagesToolStripMenuItem";
            resources.ApplyResources(this.replacePagesToolStripMenuItem, "replacePagesToolStripMenuItem");
            this.replacePagesToolStripMenuItem.Click += new EventHandler(this.replacePages_Click);
            // 
            // deletePagesToolStripMenuItem
            // 
            this.deletePagesToolStripMenuItem.Name = "deletePagesToolStripMenuItem";
            resources.ApplyResources(this.deletePagesToolStripMenuItem, "deletePagesToolStripMenuItem");
            this.deletePagesToolStripMenuItem.Click += new EventHandler(this.deletePages_Click);
            // 
            // applyRedactionsToolStripMenuItem1
            // 
            this.applyRedactionsToolStripMenuItem1.Name = "applyRedactionsToolStripMenuItem1";
            resources.ApplyResources(this.applyRedactionsToolStripMenuItem1, "applyRedactionsToolStripMenuItem1");
            this.applyRedactionsToolStripMenuItem1.Click += new EventHandler(this.applyRedactions_Click);
            // 
            // rotatePagesToolStripMenuItem
            // 
            this.rotatePagesToolStripMenuItem.Name = "rotatePagesToolStripMenuItem";
            resources.ApplyResources(this.rotatePagesToolStripMenuItem, "rotatePagesToolStripMenuItem");
            this.rotatePagesToolStripMenuItem.Click += new EventHandler(this.rotatePages_Click);
            // 
            // setPageTransitionsToolStripMenuItem
            // 
            this.setPageTransitionsToolStripMenuItem.Name = "setPageTransitionsToolStripMenuItem";
            resources.ApplyResources(this.setPageTransitionsToolStripMenuItem, "setPageTransitionsToolStripMenuItem");
            this.setPageTransitionsToolStripMenuItem.Click += new System.EventHandler(this.setPageTransitions_Click);
            // 
            // numberPagesToolStripMenuItem
            // 
            this.numberPagesToolStripMenuItem.Name = "numberPagesToolStripMenuItem";
            resources.ApplyResources(this.numberPagesToolStripMenuItem, "numberPagesToolStripMenuItem");
            this.numberPagesToolStripMenuItem.Click += new EventHandler(this.numberPages_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // exportPagesToolStripMenuItem
            // 
            this.exportPagesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.tiffToolStripMenuItem,
            this.jPEGToolStripMenuItem,
            this.pNGToolStripMenuItem,
            this.gIFToolStripMenuItem,
            this.bMPToolStripMenuItem,
            this.textToolStripMenuItem});
            this.exportPagesToolStripMenuItem.Name = "exportPagesToolStripMenuItem";
            resources.ApplyResources(this.exportPagesToolStripMenuItem, "exportPagesToolStripMenuItem");
            // 
            // tiffToolStripMenuItem
            // 
            this.tiffToolStripMenuItem.Name = "tiffToolStripMenuItem";
            resources.ApplyResources(this.tiffToolStripMenuItem, "tiffToolStripMenuItem");
            this.tiffToolStripMenuItem.Click += new EventHandler(this.exportTiff_Click);
            // 
            // jPEGToolStripMenuItem
            // 
            this.jPEGToolStripMenuItem.Name = "jPEGToolStripMenuItem";
            resources.ApplyResources(this.jPEGToolStripMenuItem, "jPEGToolStripMenuItem");
            this.jPEGToolStripMenuItem.Click += new EventHandler(this.exportJpeg_Click);
            // 
            // pNGToolStripMenuItem
            // 
            this.pNGToolStripMenuItem.Name = "pNGToolStripMenuItem";
            resources.ApplyResources(this.pNGToolStripMenuItem, "pNGToolStripMenuItem");
            this.pNGToolStripMenuItem.Click += new EventHandler(this.exportPng_Click);
            // 
            // gIFToolStripMenuItem
            // 
            this.gIFToolStripMenuItem.Name = "gIFToolStripMenuItem";
            resources.ApplyResources(this.gIFToolStripMenuItem, "gIFToolStripMenuItem");
            this.gIFToolStripMenuItem.Click += new EventHandler(this.exportGif_Click);
            // 
            // bMPToolStripMenuItem
            // 
            this.bMPToolStripMenuItem.Name = "bMPToolStripMenuItem";
            resources.ApplyResources(this.bMPToolStripMenuItem, "bMPToolStripMenuItem");
            this.bMPToolStripMenuItem.Click += new EventHandler(this.exportBmp_Click);
            // 
            // textToolStripMenuItem
            // 
            this.textToolStripMenuItem.Name = "textToolStripMenuItem";
            resources.ApplyResources(this.textToolStripMenuItem, "textToolStripMenuItem");
            this.textToolStripMenuItem.Click += new EventHandler(this.exportText_Click);
            // 
            // emailPagesToolStripMenuItem
            // 
            this.emailPagesToolStripMenuItem.Name = "emailPagesToolStripMenuItem";
            resources.ApplyResources(this.emailPagesToolStripMenuItem, "emailPagesToolStripMenuItem");
            this.emailPagesToolStripMenuItem.Click += new System.EventHandler(this.emailPages_Click);
            // 
            // printPagesToolStripMenuItem
            // 
            this.printPagesToolStripMenuItem.Name = "printPagesToolStripMenuItem";
            resources.ApplyResources(this.printPagesToolStripMenuItem, "printPagesToolStripMenuItem");
            this.printPagesToolStripMenuItem.Click += new System.EventHandler(this.printPages_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // repairPageContentToolStripMenuItem
            // 
            this.repairPageContentToolStripMenuItem.Name = "repairPageContentToolStripMenuItem";
            resources.ApplyResources(this.repairPageContentToolStripMenuItem, "repairPageContentToolStripMenuItem");
            this.repairPageContentToolStripMenuItem.Click += new System.EventHandler(this.repairPageContent_Click);
            // 
            // flattenPageMarkupsToolStripMenuItem
            // 
            this.flattenPageMarkupsToolStripMenuItem.Name = "flattenPageMarkupsToolStripMenuItem";
            resources.ApplyResources(this.flattenPageMarkupsToolStripMenuItem, "flattenPageMarkupsToolStripMenuItem");
            this.flattenPageMarkupsToolStripMenuItem.Click += new System.EventHandler(this.flattenPageMarkups_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // markupSummaryToolStripMenuItem
            // 
            this.markupSummaryToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.cSVSummaryToolStripMenuItem,
            this.xMLSummaryToolStripMenuItem,
            this.pDFSummaryToolStripMenuItem,
            this.printSummaryToolStripMenuItem});
            this.markupSummaryToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᒧ();
            this.markupSummaryToolStripMenuItem.Name = "markupSummaryToolStripMenuItem";
            resources.ApplyResources(this.markupSummaryToolStripMenuItem, "markupSummaryToolStripMenuItem");
            // 
            // cSVSummaryToolStripMenuItem
            // 
            this.cSVSummaryToolStripMenuItem.Name = "cSVSummaryToolStripMenuItem";
            resources.ApplyResources(this.cSVSummaryToolStripMenuItem, "cSVSummaryToolStripMenuItem");
            this.cSVSummaryToolStripMenuItem.Click += new System.EventHandler(this.csvSummary_Click);
            // 
            // xMLSummaryToolStripMenuItem
            // 
            this.xMLSummaryToolStripMenuItem.Name = "xMLSummaryToolStripMenuItem";
            resources.ApplyResources(this.xMLSummaryToolStripMenuItem, "xMLSummaryToolStripMenuItem");
            this.xMLSummaryToolStripMenuItem.Click += new System.EventHandler(this.xmlSummary_Click);
            // 
            // pDFSummaryToolStripMenuItem
            // 
            this.pDFSummaryToolStripMenuItem.Name = "pDFSummaryToolStripMenuItem";
            resources.ApplyResources(this.pDFSummaryToolStripMenuItem, "pDFSummaryToolStripMenuItem");
            this.pDFSummaryToolStripMenuItem.Click += new System.EventHandler(this.pdfSummary_Click);
            // 
            // printSummaryToolStripMenuItem
            // 
            this.printSummaryToolStripMenuItem.Image = Mirilix.Redline.Properties.Resources.ᓞ();
            this.printSummaryToolStripMenuItem.Name = "printSummaryToolStripMenuItem";
            resources.ApplyResources(this.printSummaryToolStripMenuItem, "printSummaryToolStripMenuItem");
            this.printSummaryToolStripMenuItem.Click += new System.EventHandler(this.printSummary_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // reducePageThumbnailsToolStripMenuItem
            // 
            this.reducePageThumbnailsToolStripMenuItem.Name = "reducePageThumbnailsToolStripMenuItem";
            resources.ApplyResources(this.reducePageThumbnailsToolStripMenuItem, "reducePageThumbnailsToolStripMenuItem");
            this.reducePageThumbnailsToolStripMenuItem.Click += new EventHandler(this.reducePageThumbnails_Click);
            // 
            // enlargePageThumbnailsToolStripMenuItem
            // 
            this.enlargePageThumbnailsToolStripMenuItem.Name = "enlargePageThumbnailsToolStripMenuItem";
            resources.ApplyResources(this.enlargePageThumbnailsToolStripMenuItem, "enlargePageThumbnailsToolStripMenuItem");
            this.enlargePageThumbnailsToolStripMenuItem.Click += new EventHandler(this.enlargePageThumbnails_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // pagePropertiesToolStripMenuItem
            // 
            this.pagePropertiesToolStripMenuItem.Name = "pagePropertiesToolStripMenuItem";
            resources.ApplyResources(this.pagePropertiesToolStripMenuItem, "pagePropertiesToolStripMenuItem");
            this.pagePropertiesToolStripMenuItem.Click += new System.EventHandler(this.pageProperties_Click);
            // 
            // DockTabThumbnails
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.thumbnailView);
            this.Controls.Add(this.vScrollBar);
            this.Controls.Add(this.toolStripThumb);
            this.Name = "DockTabThumbnails";
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.DockTabThumbnails_DragOver);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DockTabThumbnails_DragDrop);
            this.DragLeave += new System.EventHandler(this.DockTabThumbnails_DragLeave);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DockTabThumbnails_DragEnter);
            this.toolStripThumb.ResumeLayout(false);
            this.toolStripThumb.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region DockTab/Redline Overrides

        /// <summary>Initializes necessary windows forms controls and adds event handlers.</summary>
        protected override void Initialize()
        {
            // The context menu is handed to the view here rather than assigned as this control's
            // ContextMenuStrip, so it opens from the thumbnail area.
            thumbnailView.SetRedline(m_oRedline);
            thumbnailView.ᐁ(contextMenuStrip);

            // A temporary Graphics for this control is created, passed with the control's font to
            // ThumbnailItem2.ᐁ, and then disposed at once, so ᐁ must not keep the Graphics for
            // later use.
            Graphics g = this.CreateGraphics();
            ThumbnailItem2.ᐁ(g, this.Font);
            g.Dispose();

            // These three subscriptions and the three document subscriptions below are mirrored in
            // Dispose; when a new one is added, remove it there as well.
            m_oRedline.OnDocumentTabSwitch += this.DocumentTabSwitched;
            m_oRedline.OnDocumentTabPageSwitch += this.DocumentTabPageSwitched;
            m_oRedline.OnBeforeDocumentTabClose += this.DocumentTabClosing;

            m_oRedline.Documents.OnDocSaved += this.DocumentSaved;
            m_oRedline.Documents.OnDocOpen += this.DocumentOpened;
            m_oRedline.Documents.OnDocClose += this.DocumentClosed;

            // Sets the initial enabled states for whatever document is already active when the tab
            // is initialized.
            UpdateButtons();
        }

        /// <summary>
        /// After a save, the thumbnails of every tab showing that document are rebuilt with the
        /// current size and label setting. The view is then scrolled back to the active tab's
        /// current page.
        /// </summary>
        private void DocumentSaved(Document pDocument)
        {
            // A document can be open in more than one view manager, so each manager is asked for
            // its tab showing pDocument, and every PDF tab that already has thumbnail data is
            // reloaded.
            foreach (ViewManager viewManager in m_oRedline.DockContainer.DocumentManager)
            {
                PDFDocumentTab pdfTab = viewManager.GetTab(pDocument) as PDFDocumentTab;
                if (pdfTab != null)
                {
                    // Tabs that have never shown thumbnails have no ThumbnailViewInfo and are
                    // skipped; they get one lazily from RefreshDisplay or DocumentTabPageSwitched.
                    ThumbnailViewInfo viewInfo = pdfTab.GetData(THUMBNAILS) as ThumbnailViewInfo;
                    if (viewInfo != null)
                    {
                        // The reload uses the current shared boxSize and label setting, so a tab
                        // whose data was built with older settings is brought up to date.
                        Boolean showLabel = toolStripButtonShowLabel.Checked;

                        viewInfo.ReloadPages(pdfTab, boxSize, showLabel);

                        // Only the tab in front moves the visible view to its current page; the
                        // other reloaded tabs just have their data refreshed.
                        if (pdfTab == m_oRedline.ActiveViewManager.ActiveTab)
                            thumbnailView.ᐁ(pdfTab.ᐁ().CurrentPageNumber);
                    }
                }
            }
        }

        /// <summary>Sets the redline instance of the object.</summary>
        /// <param name="pRedline">An instance of the Redline class.</param>
        /// <remarks>A call to base.SetRedline must be made at the begin of a SetRedline method.</remarks>
        public override void SetRedline(Redline pRedline)
        {
            // base.SetRedline runs before m_oRedline is used on the next lines, as the remark
            // above requires.
            base.SetRedline(pRedline);
            m_oRedline.ᐚ().Register(THUMBNAILS, this, false);

            // Subscribed here, not in Initialize, so color changes reach the tab from the moment
            // it has a Redline; Dispose removes this handler.
            m_oRedline.OnColorUpdate += this.UpdateColors;
        }

        /// <summary>
        /// Reapplies the theme colors and swaps each icon between two resource sets according to
        /// ColorUtil.USE_ALTERNATE_ICONS. The non-alternate images are the same resources that
        /// InitializeComponent assigns, so switching back restores the designer look.
        /// </summary>
        private void UpdateColors()
        {
            ((ToolStrip)toolStripThumb).OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            ColorUtil.UpdateContextMenu(contextMenuStrip);
            ColorUtil.UpdateDropDownButton(toolStripDropDownButtonOptions);

            toolStripButtonSmaller.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.ᔹ() : Mirilix.Redline.Properties.Resources.ᔁ();
            toolStripButtonBigger.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.ᔺ() : Mirilix.Redline.Properties.Resources.ᔂ();
            toolStripButtonShowLabel.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.ᔼ() : Mirilix.Redline.Properties.Resources.ᔻ();
            toolStripDropDownButtonOptions.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.ᓤ() : Mirilix.Redline.Properties.Resources.ᓢ();  
            // Chained assignments give the context-menu item and its drop-down twin the same
            // image.
            markupSummaryToolStripMenuItem.Image = markupSummaryToolStripMenuItem1.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.ᒨ() : Mirilix.Redline.Properties.Resources.ᒧ();
            applyStampContextMenuToolStripMenuItem.Image = applyStampToolStripMenuItem.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.ᔌ() : Mirilix.Redline.Properties.Resources.ᔉ();
        }

        /// <summary>Loads the thumbnail user settings stored in XML.</summary>
        /// <param name="pXmlNode">An XML node representing the Thumbnails settings.</param>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            // Reads the BoxSize and ShowLabels child elements written by SaveUserSettings. A
            // missing element makes FirstChild access throw, and bad text makes Parse throw;
            // either failure is reported and the tab keeps its previous settings.
            try
            {
                // boxSize is assigned before ShowLabels is parsed, so if only ShowLabels fails,
                // the new size stays in the field but is not pushed to the view until the next
                // size change.
                boxSize = Int32.Parse(pXmlNode.SelectSingleNode("BoxSize").FirstChild.Value);
                Boolean showLabel = Boolean.Parse(pXmlNode.SelectSingleNode("ShowLabels").FirstChild.Value);

                toolStripButtonShowLabel.Checked = showLabel;

                // Pushes both values to the view and then refreshes the enabled state of the size
                // buttons for the loaded boxSize.
                thumbnailView.ᐁ(boxSize, showLabel);
                UpdateButtons();
            }
            catch (Exception ex) { PDFUtil.Report.Err(ex); }
        }

        /// <summary>Saves the Thumbnails user settings in XML.</summary>
        /// <param name="pXmlTextWriter">Writing mechanism for writing the user settings.</param>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Boolean.ToString writes True or False, which Boolean.Parse in LoadUserSettings
            // accepts, so the two methods round-trip.
            pXmlTextWriter.WriteElementString("BoxSize", boxSize.ToString());
            pXmlTextWriter.WriteElementString("ShowLabels", toolStripButtonShowLabel.Checked.ToString());
        }

        /// <summary>Overridden by inherited classes to add a handler for the <see cref="Control.MouseWheel"/> event.</summary>
        /// <param name="sender">Object that is sending the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        protected internal override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel event can come from another control. Its location is converted through
            // screen coordinates into thumbnailView client coordinates before being forwarded, so
            // the view receives a point in its own space. When sender is not a Control, the
            // original arguments are passed on unchanged.
            Control control = sender as Control;
            if (control != null)
            {
                Point locationScreen = control.PointToScreen(e.Location);
                Point locationClient = thumbnailView.PointToClient(locationScreen);
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, locationClient.X, locationClient.Y, e.Delta);
                e = me;
            }
            thumbnailView.ᐄ(thumbnailView, e);
        }

        /// <summary>
        /// Clears the view on any tab close, whichever tab is closing, and recomputes button
        /// states.
        /// </summary>
        private void DocumentTabClosing(ADocumentTab pDocumentTab)
        {
            thumbnailView.Clear();
            UpdateButtons();
        }
        private void DocumentTabPageSwitched(ADocumentTab pDocumentTab)
        {
            // Non-PDF tabs only hide the view's scroll bar and return, leaving thumbnails from the
            // previous PDF out of sight without clearing them.
            PDFDocumentTab pdfTab = pDocumentTab as PDFDocumentTab;

            if (pdfTab == null)
            {
                thumbnailView.ScrollBarVisible = false; //get rid of the left over thumbnails for other document types.
                return;
            }

            // For the tab in front, the view itself follows the new current page.
            if (pDocumentTab == m_oRedline.ActiveViewManager.ActiveTab)
                thumbnailView.ᐁ(pdfTab.ᐁ().CurrentPageNumber);
            else
            {
                // For a background tab, its ThumbnailViewInfo is created if missing and stored on
                // the tab, then told the new active page, so the page is already marked when the
                // tab is later shown.
                ThumbnailViewInfo viewInfo = null;
                if (pDocumentTab != null)
                {
                    viewInfo = pDocumentTab.GetData(THUMBNAILS) as ThumbnailViewInfo;

                    Boolean showLabel = toolStripButtonShowLabel.Checked;
                    if (viewInfo == null)
                    {
                        // Created with the shared boxSize and label setting and the view's font,
                        // the same arguments RefreshDisplay uses, so both paths build identical
                        // data.
                        viewInfo = new ThumbnailViewInfo(m_oRedline, pdfTab, boxSize, showLabel, thumbnailView.Font);
                        pDocumentTab.SetData(THUMBNAILS, viewInfo);
                    }
                    viewInfo.SetActivePage(pdfTab.ᐁ().CurrentPageNumber);
                }
            }
        }
        /// <summary>Refreshes the display of the control.</summary>
        public void RefreshDisplay(PDFDocumentTab pDocumentTab)
        {
            // Shows the thumbnails of pDocumentTab, creating and attaching its ThumbnailViewInfo
            // on first use, and clears the view when given null. DocumentTabSwitched passes null
            // for any non-PDF tab, so switching to such a tab empties the view.
            ThumbnailViewInfo viewInfo = null;
            if (pDocumentTab != null)
            {
                viewInfo = pDocumentTab.GetData(THUMBNAILS) as ThumbnailViewInfo;

                Boolean fShowLabel = toolStripButtonShowLabel.Checked;
                if (viewInfo == null)
                {
                    viewInfo = new ThumbnailViewInfo(m_oRedline, pDocumentTab, boxSize, fShowLabel, thumbnailView.Font);
                    pDocumentTab.SetData(THUMBNAILS, viewInfo);
                }
                // The external vScrollBar is handed to the view together with the data, since the
                // view's own scroll bar is turned off in InitializeComponent.
                thumbnailView.SetThumbnailViewInfo(viewInfo, vScrollBar, boxSize, fShowLabel);
            }
            else
            {
                thumbnailView.Clear();
            }
            // Runs in both branches so the commands reflect the newly shown document, or its
            // absence.
            UpdateButtons();
        }

        /// <summary>
        /// On a tab switch the view is refreshed first; then any paste target captured for the old
        /// tab is dropped and thumbnailView.ᐌ() is called, so no target carries over to the new
        /// document.
        /// </summary>
        private void DocumentTabSwitched(ADocumentTab pDocumentTab)
        {
            RefreshDisplay(pDocumentTab as PDFDocumentTab);
            pasteTargetIndex = -1;
            thumbnailView.ᐌ();
        }

        /// <summary>
        /// Opening or closing a document only changes enabled states; the thumbnails themselves
        /// follow the tab events.
        /// </summary>
        private void DocumentClosed(Document pDocument)
        {
            UpdateButtons();
        }

        private void DocumentOpened(Document pDocument)
        {
            UpdateButtons();
        }
        #endregion

        /// <summary>
        /// The scroll bar is not owned by the view, so its position is forwarded by value on every
        /// scroll event.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            thumbnailView.SetOffset(e.NewValue);
        }

        #region Toolbar Controls

        /// <summary>
        /// The check happens before subtracting 16. From the default 96 the sizes run 80, 64, 48;
        /// at 48 the check fails and the size stays.
        /// </summary>
        private void ReduceThumbnails() //Down
        {
            if (boxSize > 48)
            {
                Boolean fShowLabel = toolStripButtonShowLabel.Checked;
                boxSize -= 16;
                thumbnailView.ᐁ(boxSize, fShowLabel);
            }
            // Called even when nothing changed so the buttons stay in step with boxSize.
            UpdateButtons();
        }

        /// <summary>
        /// Mirror of ReduceThumbnails. From 96 it takes ten steps of 16 to reach 256, after which
        /// the check fails.
        /// </summary>
        private void EnlargeThumbnails() //Up
        {
            if (boxSize < 256)
            {
                Boolean fShowLabel = toolStripButtonShowLabel.Checked;
                boxSize += 16;
                thumbnailView.ᐁ(boxSize, fShowLabel);
            }
            UpdateButtons();
        }
        private void toolStripButtonSmaller_Click(object sender, EventArgs e) { ReduceThumbnails(); }//Down
        private void toolStripButtonBigger_Click(object sender, EventArgs e) { EnlargeThumbnails(); }//Up

        /// <summary>
        /// A ToolStripButton with CheckOnClick off does not toggle itself, so the Checked state is
        /// flipped here and then passed to the view with the current size.
        /// </summary>
        private void toolStripButtonShowLabel_Click(object sender, EventArgs e)
        {
            toolStripButtonShowLabel.Checked = !toolStripButtonShowLabel.Checked;
            thumbnailView.ᐁ(boxSize, toolStripButtonShowLabel.Checked);
            UpdateButtons();
        }
        #endregion

        #region UI Helpers

        /// <summary>
        /// Computes the copy, cut and insert permissions using the same rules that UpdateButtons
        /// applies to the menu items. Package documents return early with all three false, as does
        /// the absence of an active document, because then fIsOKPDF is false.
        /// </summary>
        internal void GetPageCommandStates(out Boolean fCopy, out Boolean rCut, out Boolean insert)
        {
            fCopy = false;
            rCut = false;
            insert = false;

            Document pdfDocument = m_oRedline.ActiveDocument;
            Boolean fIsOKPDF = (pdfDocument != null);
            Int32 iPageCount = 0;
            Int32 iSelectedCount = 0;
            DocSecurityFlags flags = DocSecurityFlags.SECURITY_FLAGS_NONE;

            if (pdfDocument != null)
            {
                if (pdfDocument.IsPackage)
                    return;

                iPageCount = pdfDocument.DocCatalog.Pages.Count;
                flags = pdfDocument.DocSecurityFlags;
                // The count from thumbnailView.ᐈ() is compared with the page count below; for
                // example, with 5 pages and a count of 5, both cut and insert are refused, while
                // with a count of 4 they depend only on the flags.
                iSelectedCount = thumbnailView.ᐈ();
            }

            // Copying needs both extract and remote save-as rights, and cut adds the assembly
            // right plus the requirement that the count stays below the page count.
            fCopy = fIsOKPDF && flags.CanExtract && flags.CanSaveAsRemote;
            rCut = fIsOKPDF && flags.CanAssembleDocument && iPageCount > iSelectedCount && flags.CanExtract && flags.CanSaveAsRemote;
            insert = fIsOKPDF && flags.CanAssembleDocument && iPageCount > iSelectedCount;
        }

        /// <summary>
        /// Recomputes the Enabled state of every command in both the context menu and the
        /// drop-down. It is called after each size change, tab change, document event and before
        /// either menu opens.
        /// </summary>
        internal void UpdateButtons()
        {

            // These bounds match the checks in ReduceThumbnails and EnlargeThumbnails, so a button
            // is disabled exactly when its click would do nothing.
            toolStripButtonSmaller.Enabled = boxSize > 48;
            reducePageThumbnailsToolStripMenuItem.Enabled = boxSize > 48;
            toolStripButtonBigger.Enabled = boxSize < 256;
            enlargePageThumbnailsToolStripMenuItem.Enabled = boxSize < 256;

            Document pdfDocument = m_oRedline.ActiveDocument;
            Boolean fIsOKPDF = (pdfDocument != null);

            // The whole toolbar is disabled without a document or for a package; the && stops
            // before IsPackage is read when pdfDocument is null.
            toolStripThumb.Enabled = fIsOKPDF && !(pdfDocument.IsPackage);

            Int32 iPageCount = 0;
            Int32 iSelectedCount = 0;
            DocSecurityFlags flags = DocSecurityFlags.SECURITY_FLAGS_NONE;

            if (pdfDocument != null)
            {
                // When DocCatalog is null the method returns here, leaving every menu item below
                // with the Enabled state it had before.
                if (pdfDocument.DocCatalog == null) //For Package files, this seems to be null
                    return;
                    
                iPageCount = pdfDocument.DocCatalog.Pages.Count;
                flags = pdfDocument.DocSecurityFlags;
                iSelectedCount = thumbnailView.ᐈ();
            }

            //Set menu item enabling
            setPageTransitionsToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            applyStampContextMenuToolStripMenuItem.Enabled = fIsOKPDF && flags.CanComment;

            insertPagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            insertBlankPagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            extractPagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanExtract && flags.CanSaveAsRemote;
            replacePagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            // Delete needs the count from thumbnailView.ᐈ() to be below the page count; this rule
            // is applied to both twins.
            deletePagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument && iPageCount > iSelectedCount;
            pageSetupToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            rotatePagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;

            toolStripMenuItemCopyPages.Enabled = fIsOKPDF && flags.CanExtract && flags.CanSaveAsRemote;
            toolStripMenuItemCutPages.Enabled = fIsOKPDF && flags.CanAssembleDocument && iPageCount > iSelectedCount && flags.CanExtract && flags.CanSaveAsRemote;
            // Paste also needs PageClipboardUtil.CanPastePages() to report usable clipboard data.
            // The drop-down twin copies this result further down rather than querying the
            // clipboard again.
            toolStripMenuItemPastePages.Enabled = fIsOKPDF && flags.CanAssembleDocument && PageClipboardUtil.CanPastePages();

            // Redactions, page numbering, content repair and flattening all need both edit and
            // remote save rights.
            applyRedactionsToolStripMenuItem.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;
            numberPagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;
            setPageTransitionsToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            applyStampToolStripMenuItem.Enabled = fIsOKPDF && flags.CanComment;

            insertPagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            insertBlankPageToolStripMenuItem.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            extractPagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanExtract && flags.CanSaveAsRemote;
            replacePagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            deletePagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanAssembleDocument && iPageCount > iSelectedCount;
            pageSetupToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanAssembleDocument;
            rotatePagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanAssembleDocument;


            toolStripMenuItemCopyPages1.Enabled = fIsOKPDF && flags.CanExtract && flags.CanSaveAsRemote;
            toolStripMenuItemCutPages1.Enabled = fIsOKPDF && flags.CanAssembleDocument && iPageCount > iSelectedCount && flags.CanExtract && flags.CanSaveAsRemote;
            toolStripMenuItemPastePages1.Enabled = toolStripMenuItemPastePages.Enabled;

            applyRedactionsToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;
            numberPagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;

            printPagesToolStripMenuItem.Enabled = fIsOKPDF && flags.CanPrint;
            printPagesToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanPrint;
            repairPageContentToolStripMenuItem.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;
            repairPageContentToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;
            flattenPageMarkupsToolStripMenuItem.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;
            flattenPageMarkupsToolStripMenuItem1.Enabled = fIsOKPDF && flags.CanEdit && flags.CanSaveRemote;

            // The summary exports need only an open document, with no security flag check.
            cSVSummaryToolStripMenuItem.Enabled = fIsOKPDF;
            xMLSummaryToolStripMenuItem.Enabled = fIsOKPDF;
            pDFSummaryToolStripMenuItem.Enabled = fIsOKPDF;
            cSVSummaryToolStripMenuItem1.Enabled = fIsOKPDF;
            xMLSummaryToolStripMenuItem1.Enabled = fIsOKPDF;
            pDFSummaryToolStripMenuItem1.Enabled = fIsOKPDF;
        }
        #endregion

        #region Tool Strip Menu Item Event Handlers
        /// <summary>
        /// Opens the crop dialog on its PageSetup tab for the active page and the list from
        /// thumbnailView.ᐇ(), with an empty rectangle as the crop area.
        /// </summary>
        private void pageSetup_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentCropPageSetup(m_oRedline.ActivePage, thumbnailView.ᐇ(), DialogCropPages.DialogCropPagesTab.PageSetup, RectangleF.Empty);
        }

        /// <summary>
        /// thumbnailView.ᐋ() is called only when DocumentCopyPages reports success; cutPages_Click
        /// below follows the same pattern.
        /// </summary>
        private void copyPages_Click(object sender, EventArgs e)
        {
            if (m_oRedline.DocumentCopyPages(thumbnailView.ᐇ()))
            {                
                thumbnailView.ᐋ();
            }
        }

        private void cutPages_Click(object sender, EventArgs e)
        {
            if (m_oRedline.DocumentCutPages(thumbnailView.ᐇ()))
            {                
                thumbnailView.ᐋ();
            }
        }
        internal Boolean CanPastePages() //Check clipboard for important data
        {
            return PageClipboardUtil.CanPastePages();
        }

        /// <summary>
        /// Uses the captured pasteTargetIndex when one exists, otherwise thumbnailView.ᐊ().
        /// thumbnailView.ᐌ() is called afterwards, and the method returns true whatever
        /// DocumentCopyPages-style result the paste had, since DocumentPastePages gives no result
        /// here.
        /// </summary>
        internal Boolean PastePages() //paste
        {
            m_oRedline.DocumentPastePages(pasteTargetIndex == -1 ? thumbnailView.ᐊ() : pasteTargetIndex);
            thumbnailView.ᐌ();
            return true;
        }

        private void pastePages_Click(object sender, EventArgs e) { PastePages(); }

        /// <summary>
        /// The -1 and null arguments leave the comparison target unset for the called method, and
        /// false is passed as its flag.
        /// </summary>
        private void compareDocuments_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentCompareDocuments(-1, thumbnailView.ᐇ(), false, null);
        }

        private void applyStamp_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentApplyStamp(m_oRedline.ActivePage, thumbnailView.ᐇ());
        }

        /// <summary>
        /// Insert and replace commands take an index from thumbnailView.ᐉ(), while the list-based
        /// commands take thumbnailView.ᐇ().
        /// </summary>
        private void insertBlankPages_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentInsertBlankPages(thumbnailView.ᐉ());
        }

        private void insertPages_Click(object sender, EventArgs e)
        {
            // null means no file list, unlike the drag-drop path, which passes the dropped file
            // names.
            m_oRedline.DocumentInsertPages(thumbnailView.ᐉ(), null);
        }

        private void extractPages_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentExtractPages(thumbnailView.ᐇ());
        }

        private void replacePages_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentReplacePages(thumbnailView.ᐉ(), null);
        }

        private void deletePages_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentDeletePages(thumbnailView.ᐇ());
        }

        private void applyRedactions_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentApplyRedactions(thumbnailView.ᐇ());
        }

        private void rotatePages_Click(object sender, EventArgs e)
        {
            // Each call rotates by a fixed 90 degrees, starting from the active page and using the
            // list from thumbnailView.ᐇ().
            m_oRedline.DocumentRotatePages(m_oRedline.ActivePage, thumbnailView.ᐇ(), 90, false);
        }

        private void setPageTransitions_Click(object sender, EventArgs e)
        {
        }

        private void numberPages_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentPageNumbering(m_oRedline.ActivePage, thumbnailView.ᐇ());
        }

        private void printPages_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentPrintPages(thumbnailView.ᐇ());
        }

        private void repairPageContent_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentCleanseContent(m_oRedline.ActivePage, thumbnailView.ᐇ());
        }

        private void flattenPageMarkups_Click(object sender, EventArgs e)
        {
            m_oRedline.DocumentFlattenMarkups(m_oRedline.ActivePage, thumbnailView.ᐇ());
        }

        /// <summary>
        /// The markup summaries are delegated to the DockTabMarkup found in the dock container; the
        /// three handlers below repeat this lookup for XML, PDF and print output.
        /// </summary>
        private void csvSummary_Click(object sender, EventArgs e)
        {
            DockTabMarkup markupTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
            markupTab.CSVSummary(thumbnailView.ᐇ());
        }

        private void xmlSummary_Click(object sender, EventArgs e)
        {
            DockTabMarkup markupTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
            markupTab.XMLSummary(thumbnailView.ᐇ());
        }
        private void pdfSummary_Click(object sender, EventArgs e)
        {
            DockTabMarkup markupTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
            markupTab.PDFSummary(thumbnailView.ᐇ());
        }

        private void printSummary_Click(object sender, EventArgs e)
        {
            DockTabMarkup markupTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
            markupTab.PrintSummary(thumbnailView.ᐇ());
        }

        private void reducePageThumbnails_Click(object sender, EventArgs e) { ReduceThumbnails(); }//Down

        private void enlargePageThumbnails_Click(object sender, EventArgs e) { EnlargeThumbnails(); }//Up

        private void pageProperties_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region Drag/Drop Handling

        /// <summary>
        /// Handles two kinds of drop: file names, and a List&lt;Int32&gt; offered as the first data
        /// format. When DockParent.ᐂ returns true, it has taken the drop and nothing else happens
        /// here. Any exception is reported, not rethrown.
        /// </summary>
        private void DockTabThumbnails_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                Document pdfDocument = m_oRedline.ActiveDocument;
                if (DockParent.ᐂ(sender, e, pdfDocument == null))
                    return;

                //Was a String[] of filenames dropped.
                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    String[] fileList = (String[])(e.Data.GetData(DataFormats.FileDrop));

                    // Despite its name, the flag becomes true as soon as one file lacks a .pdf
                    // extension (compared case-insensitively). For example, dropping a.pdf and
                    // b.docx sets it and sends both files to the PDF creation dialog.
                    Boolean fIsAllSupportedTypes = false;
                    foreach (String file in fileList)
                    {
                        if (String.Compare(Path.GetExtension(file), ".pdf", true) != 0)
                        {
                            fIsAllSupportedTypes = true;
                            break;
                        }
                    }
                    if (!fIsAllSupportedTypes)
                    {
                        // With a document active, all the PDFs are inserted into it at the index
                        // from thumbnailView.ᐊ() in one call.
                        if (m_oRedline.ActiveDocument != null)
                        {
                            m_oRedline.Activate();
                            Int32 index = thumbnailView.ᐊ();

                            m_oRedline.DocumentInsertPages(index, fileList);
                        }
                        else
                        {                            
                            // Without a document each PDF is opened on its own. A
                            // PDFFileFormateException is reported and shown, and the loop
                            // continues; any other exception reaches the outer catch and stops the
                            // remaining files.
                            foreach (String filepdf in fileList) //Since we can't insert into a non-existant document, open each file.
                            {
                                if (Path.GetExtension(filepdf).ToLower() == ".pdf")
                                {
                                    try
                                    {
                                        DradeZa.Documents.DocumentOpenResultEnu openResult;
                                        m_oRedline.Documents.Open(filepdf, out openResult);
                                    }
                                    catch (PDFFileFormateException ex)
                                    {
                                        PDFUtil.Report.Err(ex);
                                        m_oRedline.DoErrorMessage(ex.Message);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The second argument is true when more than one file was dropped.
                        CreatePDF.CreatePDFDialogs.ᐁ(fileList, fileList.Length > 1);
                    }
                    // A file drop ends any captured paste target, as DragLeave does.
                    this.pasteTargetIndex = -1;
                    thumbnailView.ᐌ();
                }
                else
                {
                    // Only the first offered format is examined; page lists offered under another
                    // format are ignored.
                    String[] myFormats = e.Data.GetFormats();
                    if (myFormats.Length > 0)
                    {
                        Object myObject = e.Data.GetData(myFormats[0]);
                        if (myObject is List<Int32>)
                        {
                            List<Int32> pages = myObject as List<Int32>;

                            Int32 pageNumber = thumbnailView.ᐊ();

                            PDFDocumentTab currentTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                            if (currentTab != null)
                            {
                                // The current page is read before the move so UpdateAfterMove can
                                // work out where that page ended up.
                                Int32 currentPageNumber = currentTab.ᐁ().CurrentPageNumber;
                                if (m_oRedline.DocumentMovePages(pageNumber, pages, false))
                                {
                                    this.UpdateAfterMove(currentPageNumber, pageNumber, pages);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex) { PDFUtil.Report.Err(ex); }
        }

        /// <summary>
        /// Finds the new position of the moved block and of the active page after DocumentMovePages
        /// has moved pages from aSource to iTarget. The block starts at iTarget + 1 minus the
        /// number of moved pages that lay before iTarget. Example: iTarget 6 with aSource [1, 3]
        /// gives iFirst 5, so the moved pages become [5, 6].
        /// </summary>
        private void UpdateAfterMove(Int32 iActive, Int32 iTarget, List<Int32> aSource)
        {
            // Sorting makes IndexOf below match each page's position inside the moved block, so
            // the pages are assumed to keep their ascending order.
            aSource.Sort();

            List<Int32> aNew = new List<Int32>();

            Int32 iFirst = iTarget + 1;
            Int32 iNew = iActive;

            for (Int32 item = 0; item < aSource.Count; item++)
            {
                if (iTarget > aSource[item])
                {
                    iFirst--;
                }
            }

            for (Int32 index = 0; index < aSource.Count; index++)
            {
                aNew.Add(iFirst + index);
            }

            PDFDocumentTab currentTab;
            // If the active page was moved itself, it goes to its slot in the block. Example:
            // iActive 3 in [1, 3] with iTarget 6 gives iFirst 5 and IndexOf 1, so the new page is
            // 6.
            if (aSource.Contains(iActive))
            {
                iNew = iFirst + aSource.IndexOf(iActive);
                currentTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                if (currentTab != null)
                    currentTab.ᐁ().CurrentPageNumber = iNew;
            }
            else
            {
                // Moving toward the front: every moved page that came from after the active page
                // is now in front of it, so the active page shifts back by one for each. Example:
                // iActive 5, iTarget 2 and aSource [7, 8] give 7.
                if (iTarget < iActive)
                {
                    foreach (Int32 iItem in aSource)
                    {
                        if (iItem > iActive)
                            iNew++;
                    }
                }
                else if (iTarget >= iActive)
                {
                    // Moving toward the end: every moved page from before the active page leaves a
                    // gap, shifting it forward by one for each. Example: iActive 2, iTarget 6 and
                    // aSource [1, 3] give 1, since only page 1 lay before it.
                    foreach (Int32 iItem in aSource)
                    {
                        if (iItem < iActive)
                            iNew--;
                    }
                }

                // The tab's page is written only when it actually changed.
                if (iNew != iActive)
                {
                    currentTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    if (currentTab != null)
                        currentTab.ᐁ().CurrentPageNumber = iNew;
                }
            }
            // The document is refreshed before the block positions are given to the view, so the
            // view works against the reordered pages.
            m_oRedline.RefreshDocument();
            thumbnailView.ᐁ(aNew);
        }

        /// <summary>
        /// Passes the page list to the view and invalidates it so the new state is painted straight
        /// away.
        /// </summary>
        internal void SelectPages(List<Int32> aSelectedPages)
        {
            thumbnailView.ᐁ(aSelectedPages);
            thumbnailView.Invalidate();
        }

        /// <summary>
        /// Decides the drag effect; leaving e.Effect unchanged rejects the drag in this handler.
        /// The paste target is cleared first, so a drag never reuses a target captured by a menu.
        /// </summary>
        private void DockTabThumbnails_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                this.pasteTargetIndex = -1;
                thumbnailView.ᐌ();

                Document pdfDocument = m_oRedline.ActiveDocument;
                // When DockParent.ᐁ returns true, it has handled the drag and its effect stands.
                if (DockParent.ᐁ(sender, e, pdfDocument == null))
                    return;

                // Without a document or without the assembly right, nothing here can accept the
                // drop.
                if (pdfDocument == null)
                    return;

                DocSecurityFlags flags = pdfDocument.DocSecurityFlags;
                if (!flags.CanAssembleDocument)
                    return;

                thumbnailView.ᐋ();

                // An effect already set by the calls above is kept rather than overwritten.
                if (e.Effect != DragDropEffects.None)
                    return;

                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    String[] fileList = (String[])(e.Data.GetData(DataFormats.FileDrop));

                    if (m_oRedline.ActiveDocument != null)
                    {
                        // With a document active, one non-.pdf file makes the whole drag be
                        // refused by returning before the effect is set.
                        foreach (String file in fileList)
                        {
                            if (Path.GetExtension(file).ToLower() != ".pdf")
                                return;
                        }
                    }

                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    String[] myFormats = e.Data.GetFormats();
                    if (myFormats.Length > 0)
                    {
                        Object myObject = e.Data.GetData(myFormats[0]);
                        if (myObject is List<Int32>)
                        {
                            // A page list is accepted as a move, matching the DocumentMovePages
                            // call in DragDrop.
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                }
            }
            catch (Exception ex) { PDFUtil.Report.Err(ex); }
        }
        #endregion

        /// <summary>
        /// DragEventArgs X and Y are screen coordinates, and they are passed on unconverted with
        /// true as the second argument.
        /// </summary>
        private void DockTabThumbnails_DragOver(object sender, DragEventArgs e)
        {
            thumbnailView.ᐁ(new Point(e.X, e.Y), true);
        }

        /// <summary>
        /// Leaving the tab drops the paste target, and thumbnailView.ᐌ() is called as on a tab
        /// switch.
        /// </summary>
        private void DockTabThumbnails_DragLeave(object sender, EventArgs e)
        {
            this.pasteTargetIndex = -1;
            thumbnailView.ᐌ();
        }

        /// <summary>
        /// Prevents focus from being lost to the scroll bar.
        /// </summary>
        private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
        {
            // Focus is reclaimed whenever the scroll bar gains or loses mouse capture while this
            // tab does not hold focus.
            if (!this.Focused)
                this.Focus();
        }

        /// <summary>
        /// Both menus refresh their enabled states just before they appear and store the value
        /// returned by thumbnailView.ᐌ() as the paste target that PastePages uses.
        /// contextMenuStrip_Opening below does the same for the context menu.
        /// </summary>
        private void toolStripDropDownButtonOptions_Click(object sender, EventArgs e)
        {
            UpdateButtons();
            this.pasteTargetIndex = thumbnailView.ᐌ();
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            UpdateButtons();
            this.pasteTargetIndex = thumbnailView.ᐌ();
        }

        /// <summary>
        /// Returns null only when thumbnailView is null; otherwise it returns whatever
        /// thumbnailView.ᐇ() returns.
        /// </summary>
        internal List<Int32> GetSelectedPages()
        {
            return thumbnailView == null ? null : thumbnailView.ᐇ();
        }

        /// <summary>
        /// One export handler per SaveAsType, each passing the list from thumbnailView.ᐇ() with
        /// false as the third argument; the handlers below differ only in the type.
        /// </summary>
        private void exportTiff_Click(object sender, EventArgs e)
        {
            m_oRedline.SaveAs(SaveAsType.TIFF, thumbnailView.ᐇ(), false);
        }

        private void exportJpeg_Click(object sender, EventArgs e)
        {
            m_oRedline.SaveAs(SaveAsType.JPEG, thumbnailView.ᐇ(), false);
        }

        private void exportPng_Click(object sender, EventArgs e)
        {
            m_oRedline.SaveAs(SaveAsType.PNG, thumbnailView.ᐇ(), false);
        }

        private void exportGif_Click(object sender, EventArgs e)
        {
            m_oRedline.SaveAs(SaveAsType.GIF, thumbnailView.ᐇ(), false);
        }

        private void exportBmp_Click(object sender, EventArgs e)
        {
            m_oRedline.SaveAs(SaveAsType.BMP, thumbnailView.ᐇ(), false);
        }

        private void exportText_Click(object sender, EventArgs e)
        {
            m_oRedline.SaveAs(SaveAsType.TXT, thumbnailView.ᐇ(), false);
        }

        /// <summary>
        /// Passes the active document and the same list to Email; with no active document a null
        /// document is passed on.
        /// </summary>
        private void emailPages_Click(object sender, EventArgs e)
        {
            m_oRedline.Email(m_oRedline.ActiveDocument, thumbnailView.ᐇ());
        }
    }
}
