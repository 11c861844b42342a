/*
 * A dockable tab that shows a page set in a PageSetView with its own vertical scroll bar and
 * connects the set file held by that view to the rest of the application. The constructor
 * subscribes to application, document and DMS events and forwards them, mostly onto the UI thread,
 * to the set file or the view, so the set is rebuilt, saved or closed as its documents change. The
 * toolbar and context-menu builders create the buttons whose handlers run the open, save, close,
 * print, selection and batch compare or overlay flows. The open, reset and close flows first go
 * through SaveChanges, and most flows end with RefreshDisplay, which re-syncs the enabled state of
 * buttons and features. Every operation reaches the set file through pageSetView.PageSetBEXFile,
 * while the public PageSetBEXFile property exposes it only when the set holds documents.
 */
namespace Mirilix.Framework.Tabs
{
    using Mirilix.Framework.Dependencies;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.Dialogs.PagesManagement;
    using Mirilix.Framework.DMS;
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Support.Search;
    using Mirilix.Framework.Tabs.PageSet;
    using Mirilix.Framework.User;
    using Mirilix.Framework.View;
    using Mirilix.Windows.Tabs.PageSet;
    using DradeZa;
    using DradeZa.Tags;
    using DradeZa.Util;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Most members dereference pageSetView.PageSetBEXFile directly, so they assume
    /// InitializeComponent has run and the view already holds a set file object.
    /// </summary>
    public class DockTabPageSet : Mirilix.Framework.Dock.DockTab, IUserSettings
    {
        /// <summary>
        /// Toolbar and context-menu items are created by BuildToolStrip and BuildContextMenu, not
        /// by the constructor, so they stay null until those methods run; RefreshDisplay tests
        /// m_oSelectAllButton for that reason.
        /// </summary>
        private ToolStripButton m_oPreferencesButton;
        private NorraReltripSplitButton m_oSetOptionsListButton;
        private ToolStripMenuItem m_oSelectAllButton;
        private NorraReltripSplitButton m_oPrintSetButton;
        private ToolStripMenuItem m_oOpenDocumentInTabButton;
        private ToolStripMenuItem m_oCompareButton;
        private ToolStripMenuItem m_oSelectLatestRevButton;
        private ToolStripMenuItem m_oSelectPreviousRevButton;
        private ToolStripMenuItem m_oPrintAll;
        private ToolStripMenuItem m_oPrintLatestRev;
        private ToolStripMenuItem m_oPrintPreviousRev;
        private ToolStripMenuItem m_oOverlayPagesButton;
        /// <summary>
        /// While true, IsInPageSet reports false for every document; it is set only for the
        /// duration of the open-in-new-tab command and by SetEnableOpenInPlace.
        /// </summary>
        private bool m_bDisableOpenInPlace;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Handed to pageSetView in DoInit and reset to 0 whenever a set is closed or opened, so
        /// the next set starts at the top.
        /// </summary>
        private VScrollBar vScrollBarPageSet;
        private PageSetView pageSetView;

        public DockTabPageSet()
        {
            // Must run first, because it creates pageSetView and vScrollBarPageSet, which the rest
            // of the constructor uses.
            InitializeComponent();
            m_bDisableOpenInPlace = false;

            // Events are hooked only when Redline.Core exists; a tab built without it gets no
            // document, DMS or preference updates.
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += new DradeZa.Handler(OnColorUpdate);

                Redline.Core.OnDocumentContextPageSwitch += new Mirilix.Framework.View.HandlerDocumentContext(OnDocumentContextPageSwitch);
                Redline.Core.OnDocumentContextSwitch += new Mirilix.Framework.View.HandlerDocumentContext(OnDocumentContextSwitch);


                // Subscribe for updates to the page set if the document closes.
                Redline.Core.Documents.OnDocClosed += new HandlerDocumentBool(OnDocClosed);
                // Close and closed are handled separately: before closing, a dirty set document
                // schedules a rebuild; after closing, the set file is told the document is gone.
                Redline.Core.Documents.OnDocClose += new HandlerDocument(OnDocClose);
                Redline.Core.Documents.OnDocOpened += new HandlerDocument(OnDocOpened);
                // Subscribe to redline close to be able to save the BEX file.

                Redline.Core.OnRedlineClosing += new DradeZa.Handler(OnRedlineClosing);
                // Preference changes re-lay out thumbnails, and document transactions can trigger
                // a rebuild of the set list.
                APreferences.Keg.OnPreferencesUpdated += new DradeZa.Handler(OnPreferencesUpdated);
                Redline.Core.Documents.OnDocTransEnd += new HandlerDocumentTransaction(OnDocTransEnd);
                Redline.Core.OnLeftProject += new EventHandler<EventArgs>(OnLeftProject);
                // Of the DMS hooks, check-in and both undo-checkout events are handled
                // synchronously, while a local file update is queued.
                Redline.Core.DMSManager.OnUpdatedLocalFile += new HandlerADMSDocumentBool(OnUpdatedLocalFile);
                Redline.Core.DMSManager.OnBeforeCheckIn += new HandlerADMSDocument(OnBeforeCheckInDMS);
                Redline.Core.DMSManager.OnBeforeUndoCheckout += new HandlerADMSDocument(OnBeforeUndoDMSCheckout);
                Redline.Core.DMSManager.OnAfterUndoCheckout += new HandlerADMSDocument(OnAfterUndoDMSCheckout);
            }

            // Replaces the designer width of 21 with the system's vertical scroll bar width.
            vScrollBarPageSet.Width = SystemInformation.VerticalScrollBarWidth;
            vScrollBarPageSet.MouseCaptureChanged += new EventHandler(vScrollBarPageSet_MouseCaptureChanged);
            // DoInit gives the view this tab and the scroll bar it drives.
            pageSetView.DoInit(this, vScrollBarPageSet);

            // The toolbar items do not exist yet, so this first refresh only updates the set
            // features, the extender and the view.
            RefreshDisplay();
        }
        #region Event Handlers
        void OnBeforeCheckInDMS(ADMSDocument pDocument)
        {
            // Invoke runs the DMS save check on the UI thread and blocks, so the check-in waits
            // for it.
            Redline.Core.GetInvoker().Invoke(new HandlerADMSDocument(pageSetView.PageSetBEXFile.CheckSaveDMS), new object[] { pDocument });
        }

        /// <summary>
        /// Invoked the same way as the check-in hook, so the set file handles the document before
        /// the undo checkout proceeds.
        /// </summary>
        void OnBeforeUndoDMSCheckout(ADMSDocument pDocument)
        {
            Redline.Core.GetInvoker().Invoke(new HandlerADMSDocument(pageSetView.PageSetBEXFile.OnBeforeUndoDMSCheckout), new object[] { pDocument });
        }
        
        /// <summary>
        /// Runs through the same invoker after the undo checkout, letting the set file react once
        /// the DMS operation has finished.
        /// </summary>
        void OnAfterUndoDMSCheckout(ADMSDocument pDocument)
        {
            Redline.Core.GetInvoker().Invoke(new HandlerADMSDocument(pageSetView.PageSetBEXFile.OnAfterUndoDMSCheckout), new object[] { pDocument });
        }
        
        /// <summary>
        /// Unlike the hooks above, this queues CheckForUpdateDMS with BeginInvoke and returns at
        /// once; its bool result is not read.
        /// </summary>
        void OnUpdatedLocalFile(ADMSDocument pDocument, bool pSave)
        {
            Redline.Core.GetInvoker().BeginInvoke(new Func<ADMSDocument, bool, bool>(pageSetView.PageSetBEXFile.CheckForUpdateDMS), new object[] { pDocument, pSave });
        }

        /// <summary>
        /// Only sets that hold studio documents are closed on leaving the project, and they are
        /// closed with force, so the save question offers no Cancel.
        /// </summary>
        void OnLeftProject(object sender, EventArgs e)
        {
            if (pageSetView.PageSetBEXFile.HasStudioDocuments())
            {
                PageSetClose(true);
            }
        }

        /// <summary>
        /// Requests a rebuild of the set view when a transaction on a set document calls for a
        /// document-level rebuild.
        /// </summary>
        void OnDocTransEnd(DradeZa.Document pDocument, DocumentTransaction pDocTrans)
        {
            // Temporary documents and missing arguments are ignored.
            if (pDocument == null || pDocTrans == null || pDocument.IsTemp)
            {
                return;
            }
            // While the batch annotation manager has anything queued, no rebuild is requested for
            // this transaction.
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
            {
                return;
            }
            if (pDocTrans.CheckDocTransRebuildType(DocTransRebuildEnum.doc) &&
                pageSetView.PageSetBEXFile.ContainsDocument(pDocument))
            {
                // BeginInvoke runs queued delegates in order, so ShouldRebuildPageSetList for the
                // file name always runs before RebuildPageSet.
                this.BeginInvoke(new HandlerString(pageSetView.PageSetBEXFile.ShouldRebuildPageSetList), new object[] { pDocument.FileName });
                this.BeginInvoke(new DradeZa.Handler(pageSetView.RebuildPageSet));
            }
        }

        /// <summary>
        /// Moves focus to the tab when the scroll bar's mouse capture changes and the tab is not
        /// already focused.
        /// </summary>
        void vScrollBarPageSet_MouseCaptureChanged(object sender, EventArgs e)
        {
            if(!this.Focused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Wheel events can arrive from any child control, so the location is moved from that
        /// control's client space to screen space and then into pageSetView's client space.
        /// Example: point (10, 5) in a control whose client origin is at screen (300, 200) becomes
        /// screen (310, 205); with the view's origin at screen (290, 180) it becomes (20, 25).
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Map point onto pageset control and created a new mouse args object to pass in.
                Point screenPoint = ctrl.PointToScreen(e.Location);
                Point pagesetPoint = pageSetView.PointToClient(screenPoint);

                e = new MouseEventArgs(e.Button, e.Clicks, pagesetPoint.X, pagesetPoint.Y, e.Delta);
            }
            // When sender is not a Control, the original event arguments are passed on unchanged.
            pageSetView.GetMouseWheelInfoFromParent(e);
        }
        /// <summary>
        /// Moves the view's active document and page to the context's full file name and active
        /// page index; a null context is ignored.
        /// </summary>
        private void OnDocumentContextPageSwitch(DocumentContext pContext)
        {
            if (pContext != null)
            {
                pageSetView.ActivateDocumentAndPage(pContext.Document.FullFileName, pContext.ActivePageIndex);
            }
        }
        /// <summary>
        /// Handled exactly like a page switch inside the same document.
        /// </summary>
        private void OnDocumentContextSwitch(DocumentContext pContext)
        {
            if (pContext != null)
            {
                pageSetView.ActivateDocumentAndPage(pContext.Document.FullFileName, pContext.ActivePageIndex);
            }
        }

        /// <summary>
        /// On application close the menu page ranges are stored, unsaved changes are offered for
        /// saving, and the previous set file and page info are saved; Close comes last, after every
        /// step that uses the open set.
        /// </summary>
        private void OnRedlineClosing()
        {
            // Clear out any old reference...
            if (pageSetView != null && pageSetView.PageSetBEXFile != null)
            {
                pageSetView.SetPageRangesBasedOnMenu();
                // Passing true gives a Yes/No question, so the application close cannot be
                // cancelled from here.
                SaveChanges(true);

                pageSetView.PageSetBEXFile.SavePreviousSetFile();
                pageSetView.SetPreviousPageInfo();
                pageSetView.PageSetBEXFile.Close();
            }
        }
        /// <summary>
        /// Subscribed to OnDocOpened but takes no action.
        /// </summary>
        private void OnDocOpened(DradeZa.Document pDocument)
        {
        }
        private void OnDocClosed(DradeZa.Document pDocument, bool bCanceled)
        {
            // When called off the UI thread, the set file is updated through a queued call; on the
            // UI thread, PageSetBEXFile.OnDocClosed is called directly.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new HandlerDocument(pageSetView.PageSetBEXFile.OnDocClosed), new object[] { pDocument });
            }
            else
            {
                pageSetView.PageSetBEXFile.OnDocClosed(pDocument);
            }
            // The view is repainted in both branches so the closed document's state is drawn.
            pageSetView.Invalidate();
        }

        /// <summary>
        /// Only a dirty document that belongs to the set schedules the queued list rebuild and
        /// RebuildPageSet pair, the same pair used for a rebuilding transaction.
        /// </summary>
        private void OnDocClose(DradeZa.Document pDocument)
        {
            if (pDocument == null || pDocument.IsDirty == false)
            {
                return;
            }

            if (pageSetView.PageSetBEXFile.ContainsDocument(pDocument))
            {
                this.BeginInvoke(new HandlerString(pageSetView.PageSetBEXFile.ShouldRebuildPageSetList), new object[] { pDocument.FileName });
                this.BeginInvoke(new DradeZa.Handler(pageSetView.RebuildPageSet));
            }
        }
   
        #endregion

        #region Initialize

        /// <summary>
        /// Only forwards to the base dock tab initialization.
        /// </summary>
        public override void Initialize(string pKey, string pText, Mirilix.Framework.Dock.ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);
        }

        /// <summary>
        /// Re-applies the current color scheme to both split buttons and to the tab's context menu.
        /// </summary>
        private void OnColorUpdate()
        {
            ColorUtil.UpdateSplitButton(m_oSetOptionsListButton);
            ColorUtil.UpdateSplitButton(m_oPrintSetButton);

            ColorUtil.UpdateContextMenu(m_oContextMenu);
        }

        /// <summary>
        /// A preferences change re-lays out the thumbnails with argument false and then refreshes
        /// the toolbar state and the view.
        /// </summary>
        private void OnPreferencesUpdated()
        {
            pageSetView.PageSetBEXFile.UpdateThumbnailLayout(false);
            RefreshDisplay();
        }

        /// <summary>
        /// Builds the tab's toolbar in this order: the modify split button, whose main click opens
        /// the set editor and whose drop-down holds set commands and selection items; the add files
        /// button; the print split button; the preferences button; and the thumbnail toggle. The
        /// strip is added to the tab's controls before it is returned.
        /// </summary>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            // Items requested by key, such as "Set.New", are built by the feature manager, which
            // owns their handlers and enabled state; only the selection and print items are wired
            // in this method.
            FeatureManager oFeatureManager = Redline.Core.FeatureManager;
            m_oPreferencesButton = new ToolStripButton(Resources.properties);
            m_oPreferencesButton.ToolTipText = Resources.StrPageSetPreferences;
            m_oPreferencesButton.Click += new EventHandler(On_PreferencesButtonClick);

            m_oSetOptionsListButton = new NorraReltripSplitButton(Resources.StrPageSetModify, Resources.sets_modify_singular);
            m_oSetOptionsListButton.ButtonClick += new EventHandler(OnContextMenuOpenBexFile);
            List<ToolStripItem> listItemsOptions = new List<ToolStripItem>();
            listItemsOptions.Add(oFeatureManager["Set.New"].BuildMenuItem());
            listItemsOptions.Add(oFeatureManager["Set.Open"].BuildMenuItem());
            listItemsOptions.Add(new ToolStripSeparator());
            listItemsOptions.Add(oFeatureManager["Set.Save"].BuildMenuItem());
            listItemsOptions.Add(oFeatureManager["Set.SaveAs"].BuildMenuItem());
            listItemsOptions.Add(new ToolStripSeparator());
            // The assignments inside Add keep references, so RefreshDisplay can enable these items
            // only while the set has documents.
            listItemsOptions.Add(m_oSelectAllButton = new ToolStripMenuItem(Resources.StrSelectAll, null, new EventHandler(On_ContextMenuSelectAll)));
            listItemsOptions.Add(m_oSelectLatestRevButton = new ToolStripMenuItem(Resources.StrSelectLatestRevisions, null, new EventHandler(On_ContextMenuSelectLatestRev)));
            listItemsOptions.Add(m_oSelectPreviousRevButton = new ToolStripMenuItem(Resources.StrSelectPreviousRevisions, null, new EventHandler(On_ContextMenuSelectPreviousRev)));
            listItemsOptions.Add(new ToolStripSeparator());
            listItemsOptions.Add(oFeatureManager["Set.Close"].BuildMenuItem());
            m_oSetOptionsListButton.DropDownItems.AddRange(listItemsOptions.ToArray());
            m_oSetOptionsListButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_oSetOptionsListButton.Enabled = true;
            ColorUtil.UpdateSplitButton(m_oSetOptionsListButton);

            //print split button
            m_oPrintSetButton = new NorraReltripSplitButton(Resources.StrPageSetPrint, Resources.sets_print);
            // The main print click prints the current selection, while each drop-down item first
            // changes the selection and then prints.
            m_oPrintSetButton.ButtonClick += new EventHandler(On_ContextMenuPrintPageSetDocuments);
            List<ToolStripItem> listItems = new List<ToolStripItem>();
            listItems.Add(m_oPrintAll = new ToolStripMenuItem(Resources.StrPrintAll, null, new EventHandler(On_ContextMenuPrintAll)));
            listItems.Add(m_oPrintLatestRev = new ToolStripMenuItem(Resources.StrPrintLatestRevisions, null, new EventHandler(On_ContextMenuPrintLatest)));
            listItems.Add(m_oPrintPreviousRev = new ToolStripMenuItem(Resources.StrPrintPreviousRevisions, null, new EventHandler(On_ContextMenuPrintPrevious)));
            m_oPrintSetButton.DropDownItems.AddRange(listItems.ToArray());
            m_oPrintSetButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_oPrintSetButton.Enabled = true;

            ColorUtil.UpdateSplitButton(m_oPrintSetButton);

            ColorUtil.MirilixToolStrip tool = new ColorUtil.MirilixToolStrip();
            tool.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            tool.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
            tool.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;
            tool.GripStyle = ToolStripGripStyle.Hidden;
            tool.Items.AddRange(new ToolStripItem[]
                                                   {
                                                       m_oSetOptionsListButton
                                                       , oFeatureManager["Set.AddFiles"].BuildToolbarButton()
                                                       , m_oPrintSetButton
                                                       , m_oPreferencesButton
                                                   });
            // Added after the range, so the thumbnail toggle ends up as the last toolbar item.
            tool.Items.Add(oFeatureManager["Set.ToggleThumbnails"].BuildToolbarButton());

            // Add the bad boy to the controls collection
            this.Controls.Add(tool);

            // Lets get the state of the controls going...
            RefreshDisplay();

            // Return the build strip
            return tool;
        }

        /// <summary>
        /// Requires BuildToolStrip to have run and the button to sit on a strip, since
        /// GetCurrentParent is dereferenced; on the strip as built, the index is 3, after the
        /// modify, add files and print buttons.
        /// </summary>
        public int PreferencesToolbarIndex
        {
            get
            {
                ToolStrip tool = m_oPreferencesButton.GetCurrentParent();
                return tool.Items.IndexOf(m_oPreferencesButton);
            }
        }

        /// <summary>
        /// Builds the right-click menu for set items; the open-in-new-tab, compare and overlay
        /// items are kept in fields because PageSetRightClick shows, hides or enables them each
        /// time the menu opens.
        /// </summary>
        public override ContextMenuStrip BuildContextMenu()
        {
            m_oOpenDocumentInTabButton = new ToolStripMenuItem(Resources.StrOpenInNewTab, null, new EventHandler(On_ContextMenuOpenInTabNewTab));
            ContextMenuStrip oContextMenu = FormsUtil.BuildContextMenu();

            m_oCompareButton = new ToolStripMenuItem(Resources.StrCompareDocuments, Resources.sets_compare_documents, new EventHandler(On_ContextMenuBatchMatchCompareDocuments));
            m_oOverlayPagesButton = new ToolStripMenuItem(Resources.StrOverlayPages, Resources.sets_overlay_pages, new EventHandler(On_ContextMenuBatchMatchOverlayPages));
            FeatureManager oFeatureManager = Redline.Core.FeatureManager;
            oContextMenu.Items.AddRange(new ToolStripItem[]{                                             
                                                m_oOpenDocumentInTabButton
                                                , new ToolStripMenuItem(Resources.StrPageSetModify, Resources.sets_modify_singular, new EventHandler(OnContextMenuOpenBexFile))
                                                , oFeatureManager["Set.AddFiles"].BuildMenuItem()
                                                , oFeatureManager["Set.RemoveFiles"].BuildMenuItem()
                                                , m_oCompareButton
                                                , m_oOverlayPagesButton
                                                , oFeatureManager["Set.Print"].BuildMenuItem()
                                            });
            return oContextMenu;
        }

        /// <summary>
        /// True only when a set file exists and holds at least one document.
        /// </summary>
        public bool HasDocuments
        {
            get
            {
                bool bRval = ((pageSetView.PageSetBEXFile != null) && !(pageSetView.PageSetBEXFile.DocumentCount < 1));
                return bRval;
            }
        }

        /// <summary>
        /// Drives the Set.Save feature's enabled state through RefreshDisplaySetFeatures.
        /// </summary>
        public bool HasDirtyPageSet
        {
            get
            {
                return (pageSetView.PageSetBEXFile != null && pageSetView.PageSetBEXFile.IsDirty());
            }
        }

        /// <summary>
        /// Goes through the PageSetBEXFile property, so the result is null both when there is no
        /// set file and when the set is empty.
        /// </summary>
        public ADMSDocument PageSetDMSDocument
        {
            get
            {
                PageSetBEXFile oPageSetBEXFile = PageSetBEXFile;
                if (oPageSetBEXFile != null)
                {
                    return oPageSetBEXFile.DMSDocument;
                }
                return null;
            }
        }

        /// <summary>
        /// Static so features can be refreshed without a tab instance. When the "Sets" tab is not
        /// loaded, both flags stay false, which disables Set.Print and Set.Save; when IS_CES_BUILD
        /// is set, the two features are not touched at all.
        /// </summary>
        public static void RefreshDisplaySetFeatures()
        {
            // Assume we have no files
            FeatureManager oFeatureManager = Redline.Core.FeatureManager;
            bool bSetWithFiles = false;
            bool bDirty = false;
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {                
                DockTabPageSet set = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                bSetWithFiles = set.HasDocuments;
                bDirty = set.HasDirtyPageSet;
            }

            if (!Redline.IS_CES_BUILD)
            {
                oFeatureManager["Set.Print"].Enabled = bSetWithFiles;
                oFeatureManager["Set.Save"].Enabled = bDirty;
            }
        }

        /// <summary>
        /// Moves itself onto the UI thread with a blocking Invoke, then enables the selection and
        /// print items from HasDocuments, refreshes the set features and the extender, and repaints
        /// the view.
        /// </summary>
        private void RefreshDisplay()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DradeZa.Handler(RefreshDisplay));
                return;
            }
            // Null until BuildToolStrip has created the drop-down items; the other items checked
            // below are created in the same call.
            if (m_oSelectAllButton != null)
            {
                bool bEnabled = HasDocuments;
                // Reset the menu options.
                m_oSelectAllButton.Enabled = bEnabled;
                m_oSelectLatestRevButton.Enabled = bEnabled;
                m_oSelectPreviousRevButton.Enabled = bEnabled;

                m_oPrintAll.Enabled = bEnabled;
                m_oPrintLatestRev.Enabled = bEnabled;
                m_oPrintPreviousRev.Enabled = bEnabled;
                m_oPrintSetButton.Enabled = bEnabled;
            }

            RefreshDisplaySetFeatures();
            if (Extender != null)
            {
                Extender.RefreshDisplay();
            }
            
            pageSetView.RefreshDisplay(true);
        }
        #endregion
        #region New Page Set Operations
        /// <summary>
        /// Asks about unsaved changes and maps the answer: OK when the set is clean or was saved,
        /// No when the user declines, and Cancel when the user cancels. Yes on a set without a file
        /// name returns PageSetSaveAs's result instead. With pForceClose the question has no Cancel
        /// button, and any other dialog result falls through to OK.
        /// </summary>
        private DialogResult SaveChanges(bool pForceClose)
        {
            // Set up the message box if we have a dirty set.
            if (pageSetView.PageSetBEXFile.IsDirty())
            {
                DialogQuestion message = new DialogQuestion();
                StringBuilder totalString = new StringBuilder();
                totalString.AppendFormat(Resources.StrBexFileUnsavedQuestion, pageSetView.PageSetBEXFile.DisplayFileName);
                DialogQuestion.DialogQuestionEnum eBttnType = pForceClose ? DialogQuestion.DialogQuestionEnum.Yes_No : DialogQuestion.DialogQuestionEnum.Yes_No_Cancel;
                message.SetupQuestion(Resources.StrPageSetSave, totalString.ToString(), eBttnType);
                DialogResult bResult = message.ShowDialog(this);
                switch (bResult)
                {
                    case DialogResult.Yes:
                        // A set without a file name cannot be saved in place, so Save As is used,
                        // and it may return Cancel or Abort.
                        if (string.IsNullOrEmpty(pageSetView.PageSetBEXFile.FileName))
                        {
                            return PageSetSaveAs();
                        }
                        pageSetView.PageSetBEXFile.Save();
                        return DialogResult.OK;
                    case DialogResult.No:
                        return DialogResult.No;
                    case DialogResult.Cancel:
                        return DialogResult.Cancel;
                    default:
                        break;
                }
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Closes the current set after the save question and opens the editor on the now-empty
        /// set. RefreshDisplay runs before the editor, so its controls reflect the closed set, and
        /// again afterwards to pick up changes made in the editor.
        /// </summary>
        internal void On_ContextMenuResetSet()
        {
            if (SaveChanges(false) == DialogResult.Cancel)
            {
                return;
            }
            pageSetView.PageSetBEXFile.Close();
            vScrollBarPageSet.Value = 0;
            RefreshDisplay();
            PageSetEdit();
            RefreshDisplay();
        }
        
        /// <summary>
        /// Opens a set chosen in the DMS open dialog or, when that dialog returns Retry, in a
        /// standard file dialog. A file that the set file reports as already loading is not opened
        /// again. Exceptions are reported and return false without the final refresh.
        /// </summary>
        public bool PageSetOpen()
        {
            bool bOpened = false;
            if (SaveChanges(false) == DialogResult.Cancel)
            {
                return false;
            }

            try
            {
                List<ADMSDocument> dmsDocuments = null;
                DialogResult dResult = Redline.Core.DMSManager.OpenFilesDialog(APreferences.Keg.InitialOpenDirectoryBEX, true, false, false, false, DMSFileFilterType.Custom, out dmsDocuments, ".bex");
                switch(dResult)
                {
                    case DialogResult.OK:
                        // Zero or several chosen documents open nothing, and bOpened stays false.
                        if (dmsDocuments.Count == 1)
                        {
                            ADMSDocument dmsDocument = dmsDocuments[0];
                            string sFile = dmsDocument.LocalFileName;
                            if (!pageSetView.PageSetBEXFile.LoadingSetFile(sFile))
                            {
                                bOpened = pageSetView.PageSetBEXFile.Open(sFile, dmsDocument);
                                if (bOpened)
                                {
                                    vScrollBarPageSet.Value = 0;
                                }
                            }
                        }
                        break;
                    case DialogResult.Retry:
                        OpenFileDialog dialog = new OpenFileDialog();
                        dialog.Filter = Resources.StrFilterPageSet;
                        dialog.InitialDirectory = APreferences.Keg.InitialOpenDirectoryBEX;
                        if (dialog.ShowDialog(this) == DialogResult.OK && !pageSetView.PageSetBEXFile.LoadingSetFile(dialog.FileName))
                        {
                            // The current set is closed before the chosen file is opened.
                            pageSetView.PageSetBEXFile.Close();
                            bOpened = pageSetView.PageSetBEXFile.Open(dialog.FileName);
                            if (bOpened)
                            {
                                vScrollBarPageSet.Value = 0;
                            }
                            // The folder is remembered whenever the dialog was confirmed and the
                            // file was not already loading, even if Open fails.
                            APreferences.Keg.InitialOpenDirectoryBEX = Path.GetDirectoryName(dialog.FileName);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }

            // Make sure the set is visible
            RefreshDisplay();
            // The application display is refreshed after this tab's own refresh.
            Redline.Core.RefreshDisplay();

            return bOpened;
        }

        /// <summary>
        /// Opens a known file without any dialogs. Nothing is opened if the user cancels the save
        /// question, the file is missing or already loading, or the set file is in progress;
        /// otherwise the current set is closed first. The display is refreshed whether or not the
        /// file opened.
        /// </summary>
        public bool PageSetOpen(string pFileName, ADMSDocument pDMSDocument)
        {
            bool bOpened = false;
            if (SaveChanges(false) == DialogResult.Cancel)
            {
                return false;
            }

            if (File.Exists(pFileName) && 
                !(pageSetView.PageSetBEXFile.LoadingSetFile(pFileName)) &&
                !pageSetView.PageSetBEXFile.IsInProgress)
            {
                pageSetView.PageSetBEXFile.Close();
                bOpened = pageSetView.PageSetBEXFile.Open(pFileName, pDMSDocument);
            }

            // Make sure the set is visible
            RefreshDisplay();
            Redline.Core.RefreshDisplay();

            return bOpened;
        }

        /// <summary>
        /// Set creation is deferred to the UI message queue by CreateNewPageSetBexFile.
        /// </summary>
        internal void On_ContextMenuNewSet()
        {
            CreateNewPageSetBexFile();
        }
        
        /// <summary>
        /// Asks for confirmation before removing the selected files, listing each file's DMS file
        /// name on its own indented line; with no selection nothing happens. Example: two selected
        /// files add "\r\n  " before each name in the list inside the question.
        /// </summary>
        internal void On_ContextMenuRemoveFiles()
        {
            // Warn before removing
            List<String> files = pageSetView.PageSetBEXFile.GetSelectedFileNames();
            if (files != null && files.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < files.Count; i++)
                {
                    sb.Append("\r\n  ");
                    sb.Append(Redline.Core.DMSManager.GetFileName(files[i]));
                }
                DialogQuestion dq = new DialogQuestion();
                dq.SetupQuestion(Resources.StrPageSetRemoveFiles, string.Format(Resources.StrPageSetRemoveFilesQuestion, sb.ToString()), DialogQuestion.DialogQuestionEnum.Yes_No);
                if (dq.ShowDialog(this) == System.Windows.Forms.DialogResult.Yes)
                {
                    pageSetView.PageSetBEXFile.RemoveFiles(files);
                    RefreshDisplay();
                }
            }
        }
       
        /// <summary>
        /// Stores the batch search data and saves at once only if the set was clean beforehand, so
        /// the data alone does not leave a clean set unsaved; a set with earlier unsaved changes is
        /// left for the user to save.
        /// </summary>
        public void PageSetSetBatchSearchData(BatchSearchData pBatchSearchData)
        {
            bool bWasDirty = pageSetView.PageSetBEXFile.IsDirty();
            pageSetView.PageSetBEXFile.SetBatchSearchData(pBatchSearchData);
            if (!bWasDirty)
            {
                PageSetSave();
            }
            RefreshDisplay();
        }
        /// <summary>
        /// A clean set is only refreshed; an unnamed dirty set goes through Save As, whose result
        /// is dropped here.
        /// </summary>
        public void PageSetSave()
        {
            if (pageSetView.PageSetBEXFile.IsDirty())
            {
                if (string.IsNullOrEmpty(pageSetView.PageSetBEXFile.FileName))
                {
                    PageSetSaveAs();
                }
                else
                {
                    pageSetView.PageSetBEXFile.Save();
                }
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Returns Cancel by default, otherwise the result of the DMS or file dialog, and Abort
        /// when the set file's SaveAs reports failure. The DMS Save As dialog is tried first, and a
        /// Retry from it falls back to the standard file dialog prepared here. Exceptions are
        /// reported, and the result reached so far is returned.
        /// </summary>
        public DialogResult PageSetSaveAs()
        {
            DialogResult dResult = DialogResult.Cancel;
            try
            {
                string sLocalFileName = pageSetView.PageSetBEXFile.FileName;
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Resources.StrFilterPageSet;
                if (!string.IsNullOrEmpty(sLocalFileName))
                {
                    string oldDir = Path.GetDirectoryName(sLocalFileName);
                    // A set whose file lies under Path.GetTempPath() is offered the user's
                    // Personal folder as its start directory, keeping only its file name.
                    if (sLocalFileName.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
                    {
                        oldDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    dialog.InitialDirectory = oldDir;
                    dialog.FileName = Path.GetFileName(sLocalFileName);
                }
                else
                {
                    // An unnamed set proposes its display name both to the file dialog and to the
                    // DMS dialog.
                    sLocalFileName = pageSetView.PageSetBEXFile.DisplayFileName;
                    dialog.FileName = sLocalFileName;
                }
                ADMSDocument dmsDocument = null;
                dResult = Redline.Core.DMSManager.SaveAsDialog(null, sLocalFileName, true, false, false, DMSFileFilterType.Custom, out dmsDocument);
                // The assignment inside the condition means dResult holds the file dialog's result
                // after a Retry, so a cancelled file dialog returns Cancel.
                if (dResult == DialogResult.OK || (dResult == DialogResult.Retry && (dResult = dialog.ShowDialog(this)) == DialogResult.OK))
                {
                    // dmsDocument is null when the file dialog was used, so the local name then
                    // comes from that dialog.
                    if (dmsDocument == null)
                    {
                        sLocalFileName = dialog.FileName;
                    }
                    else
                    {
                        sLocalFileName = dmsDocument.LocalFileName;
                    }

                    // The finalizing delegate captures dmsDocument and is handed to the set file's
                    // SaveAs, which decides when to call it.
                    if (!pageSetView.PageSetBEXFile.SaveAs(sLocalFileName, dmsDocument, delegate()
                    {
                        return dmsDocument.FinalizeSaveAs(false, -1);
                    }))
                    {
                        dResult = DialogResult.Abort;
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            RefreshDisplay();

            return dResult;
        }
        #endregion

        #region Context menu methods
        private void On_ContextMenuSaveBexFileAs(object sender, EventArgs e)
        {
            PageSetSaveAs();
        }

        /// <summary>
        /// Selection commands only repaint the view; the toolbar's enabled state depends on whether
        /// the set has documents, not on the selection.
        /// </summary>
        private void On_ContextMenuSelectAll(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.SelectAll();
            pageSetView.Invalidate();
        }

        private void On_ContextMenuSelectLatestRev(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.SelectLatesetRevisions();
            pageSetView.Invalidate();
        }

        private void On_ContextMenuSelectPreviousRev(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.SelectPreviousRevisions();
            pageSetView.Invalidate();
        }
        #endregion
        #region PageSetOptions

        /// <summary>
        /// Without force, a Cancel at the save question or a cancelled XML write of the documents
        /// stops the close; with force, the set is always closed and the scroll position reset.
        /// </summary>
        public void PageSetClose(bool pForceClose)
        {
            if (SaveChanges(pForceClose) == DialogResult.Cancel && !pForceClose)
            {
                return;
            }

            if (pageSetView.PageSetBEXFile.WriteDocumentsAsXMLCancelled && !pForceClose)
            {
                return;
            }

            pageSetView.PageSetBEXFile.Close();
            vScrollBarPageSet.Value = 0;
            RefreshDisplay();
        }

        /// <summary>
        /// m_bDisableOpenInPlace is true only while SelectVisible runs, so IsInPageSet reports
        /// false for documents opened during it; finally resets it to false even if SelectVisible
        /// throws.
        /// </summary>
        void On_ContextMenuOpenInTabNewTab(object sender, EventArgs e)
        {
            try
            {
                m_bDisableOpenInPlace = true;
                pageSetView.PageSetBEXFile.SelectVisible();
            }
            finally
            {
                m_bDisableOpenInPlace = false;
            }
        }

        /// <summary>
        /// Opens the set editor dialog, exactly as the modify button's main click does.
        /// </summary>
        public void PageSetEdit()
        {
			OnContextMenuOpenBexFile(null, null);
        }

        /// <summary>
        /// Shown through the show-again manager under the key "SaveNewSetWarningMsg", so the user
        /// can suppress it; it is skipped when the set file has categories.
        /// </summary>
        public void NewSetWarning()
        {
            if (!pageSetView.PageSetBEXFile.FileHasCategories)
            {
                Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, Resources.WarnNewSet, "SaveNewSetWarningMsg");
            }
        }

        /// <summary>
        /// True when the set has categories or when the user confirms the warning with OK.
        /// </summary>
        public bool OpenOldSetWarning()
        {
            return OldSetWarning(Resources.WarnOldSetOpenLine2) == DialogResult.OK;
        }

        /// <summary>
        /// pAction becomes the second paragraph after a blank line. Cancel is enabled, so any
        /// result other than OK means the user backed out.
        /// </summary>
        private DialogResult OldSetWarning(string pAction)
        {
            if (!pageSetView.PageSetBEXFile.FileHasCategories)
            {
                DialogMessage message = new DialogMessage(DialogMessage.DialogMessageEnum.Warn)
                {
                    EnableCancel = true,
                    Text = Resources.StrSetsVersionWarningTitle,
                    Statement = Resources.WarnOldSetLine1 + Environment.NewLine + Environment.NewLine + pAction
                };

                return message.ShowDialog(Redline.Core.ParentWindow);
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Before the modal editor opens, the set file is marked as editing, checked for DMS
        /// updates and asked to save its category states; the editing mark is cleared after the
        /// dialog closes, and the dialog is disposed by the using block.
        /// </summary>
        private void OnContextMenuOpenBexFile(object sender, EventArgs e)
        {
            NewSetWarning();

            using (DialogPageSet oDialog = new DialogPageSet())
            {
                pageSetView.PageSetBEXFile.m_bIsEditing = true;
                pageSetView.PageSetBEXFile.CheckForUpdateDMS(true);
                pageSetView.PageSetBEXFile.SaveCategoryStates();
                oDialog.Init(pageSetView.PageSetBEXFile);
                oDialog.ShowDialog(this);
                pageSetView.PageSetBEXFile.m_bIsEditing = false;
                RefreshDisplay();
            }
        }

        #endregion

        private void On_ContextMenuBatchMatchOverlayPages(object sender, EventArgs e)
        {
            // With two or more selected items, the batch match runs in overlay mode and the mode
            // is reset to None afterwards. With one item or none, the overlay-pages path runs
            // instead, with CanCloseDocuments turned off for its duration and then restored to its
            // previous value.
            if (pageSetView.PageSetBEXFile.GetSelectedPageSetItems().Count > 1)
            {
                pageSetView.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.OverlayPages;
                Redline.Core.DoPageSetBatchMatch(pageSetView.PageSetBEXFile);
                pageSetView.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.None;
            }
            else
            {
                // If you don't have two or more docs, use the old overlay pages logic.
                bool bCanCloseSetFile = pageSetView.PageSetBEXFile.CanCloseDocuments;
                pageSetView.PageSetBEXFile.CanCloseDocuments = false;
                Redline.Core.DoPageSetOverlayPages(pageSetView.PageSetBEXFile);
                pageSetView.PageSetBEXFile.CanCloseDocuments = bCanCloseSetFile;
            }
        }

        /// <summary>
        /// Runs the batch match in compare mode whatever the number of selected items, then resets
        /// the mode to None.
        /// </summary>
        private void On_ContextMenuBatchMatchCompareDocuments(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.CompareDocuments;
            Redline.Core.DoPageSetBatchMatch(pageSetView.PageSetBEXFile);
            pageSetView.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.None;
        }

        /// <summary>
        /// BeginInvoke defers the creation flow until the current message, such as the menu click,
        /// has been handled.
        /// </summary>
        private void CreateNewPageSetBexFile()
        {
            this.BeginInvoke(new DradeZa.Handler(CreateNewPageSetBexFileT));
        }

        /// <summary>
        /// Returns OK without a prompt when the set has no category type, when the prompt
        /// preference is off, or when category values and a data set already exist. Otherwise a
        /// template dialog is shown: OK returns its template; No, the skip button, counts as OK
        /// only for manual categories, after building an empty data set. Any other result,
        /// including No for other category types, is returned and stops set creation.
        /// </summary>
        private DialogResult SetCategoryStartTemplate(out string pTemplate)
        {
            DialogResult bDialogResult = DialogResult.OK;
            pTemplate = string.Empty;

            if (pageSetView.PageSetBEXFile.GetCategoryType() == PageSetBEXFile.CategoryType.None
               || WinPreferences.Keg.PageSetCategoriesDefaultDisplayTemplatesPrompt == false)
            {
                return DialogResult.OK;
            }

            // if we have current values in display template, let the user proceed.
            if (pageSetView.PageSetBEXFile.GetSetCategoryValues() != null &&
                 pageSetView.PageSetBEXFile.GetSetCategoryValues().Count > 0 &&
                 pageSetView.PageSetBEXFile.HasCategoryDataSet() == true)
            {
                return DialogResult.OK;
            }

            using DialogSelectTemplate dlg = new DialogSelectTemplate();
            bool bManualCategory = pageSetView.PageSetBEXFile.GetCategoryType() == PageSetBEXFile.CategoryType.Manual;
            // For manual categories the second button reads Skip, otherwise Cancel.
            dlg.ButtonSkipText = bManualCategory ? Resources.StrSkip : Resources.StrCancel;
            bDialogResult = dlg.ShowDialog();
            if (bDialogResult == DialogResult.OK)
            {
                pTemplate = dlg.Template;
            }
            else
                if (bDialogResult == DialogResult.No) // skip
                {
                    if (bManualCategory)
                    {
                        pTemplate = dlg.Template;
                        pageSetView.PageSetBEXFile.BuildEmptyDataSet();
                        bDialogResult = DialogResult.OK;
                    }
                }
            return bDialogResult;
        }

        /// <summary>
        /// Category types other than Manual need no value and return true with an empty value. For
        /// manual ones the user must confirm a category in the dialog; otherwise false stops the
        /// files from being added.
        /// </summary>
        private bool SetCategoryValue(out string pValue)
        {
            pValue = string.Empty;

            if (pageSetView.PageSetBEXFile.GetCategoryType() != PageSetBEXFile.CategoryType.Manual)
            {
                return true;
            }

            bool bRval = false;
            DialogSelectCategory dlg = new DialogSelectCategory();

            dlg.m_oDataset = pageSetView.PageSetBEXFile.GetCategoryDataSet();
            dlg.Template = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                pValue = dlg.Category;
                bRval = true;
            }

            return bRval;
        }
		
		/// <summary>
		/// Runs on the UI thread through CreateNewPageSetBexFile. It picks a template, then the PDF
		/// files, then a category, and adds the files only when each step succeeds. The template
		/// file and category are changed on the set file only for this flow and are reset to the
		/// default template and an empty category at the end. An early return happens before
		/// anything has been set.
		/// </summary>
		private void CreateNewPageSetBexFileT()
        {
            // hide New Set warning message if extra properties exist
            NewSetWarning();

            string sCategoryTemplateFile = string.Empty;
            DialogResult dResult = SetCategoryStartTemplate(out sCategoryTemplateFile);
            if (dResult != DialogResult.OK)
            {
                return;
            }
            if (!string.IsNullOrEmpty(sCategoryTemplateFile))
            {
                // Only the template name derived by PageSetUtilities is stored on the set file.
                pageSetView.PageSetBEXFile.CategoryTemplateFile = PageSetUtilities.GetTemplateName(sCategoryTemplateFile);
            }

            List<ADMSDocument> documents = null;
            
            dResult = Redline.Core.DMSManager.OpenFilesDialog(APreferences.Keg.InitialOpenDirectory, true, true, false, false, DMSFileFilterType.PDF, out documents, "");
            switch(dResult)
            {
                case DialogResult.OK:

                    // Did the user pick a category?
                    string sCategory = string.Empty;
                    if (SetCategoryValue(out sCategory))
                    {
                        // keep other settings.
                        pageSetView.PageSetBEXFile.Category = sCategory;
                        // documents may still be null on OK; the category is then set, but no
                        // files are added.
                        if (documents != null)
                        {
                            pageSetView.PageSetBEXFile.AddFiles(documents);
                        }
                    }
                    break;
                case DialogResult.Retry:
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = Resources.StrFilterPDF;
                    dialog.Multiselect = true;
                    dialog.InitialDirectory = APreferences.Keg.InitialOpenDirectory;
                    if (dialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                    {
                        // Did the user pick a category?
                        if (SetCategoryValue(out sCategory))
                        {
                            pageSetView.PageSetBEXFile.Category = sCategory;
                            pageSetView.PageSetBEXFile.AddFiles(dialog.FileNames);
                            // With multiselect, dialog.FileName is the first selected file, so its
                            // folder becomes the next start folder if that folder exists.
                            string dir = Path.GetDirectoryName(dialog.FileName);
                            if (Directory.Exists(dir))
                            {
                                APreferences.Keg.InitialOpenDirectory = dir;
                            }
                        }
                    }
                    break;                
                default:
                    break;
            }
            RefreshDisplay();
            // Restores the defaults after the files have been added, whichever branch ran.
            pageSetView.PageSetBEXFile.CategoryTemplateFile = WinPreferences.Keg.PageSetCategoriesDefaultTemplate;
            pageSetView.PageSetBEXFile.Category = string.Empty;
        }

        #region Page Set Print Methods
        /// <summary>
        /// Sends the page ranges of the current selection, gathered with argument false, to the
        /// document printing path.
        /// </summary>
        internal void OnContextMenuPrintPageSetDocuments()
		{    
            List<PageRangeDocItem> docRanges = pageSetView.PageSetBEXFile.GetPageRangeDocItems(false);
            Redline.Core.DocumentPrintPages(docRanges);
        }

        
        internal void On_ContextMenuPrintPageSetDocuments(object sender, EventArgs e)
        {
            OnContextMenuPrintPageSetDocuments();
        }

        /// <summary>
        /// Each print variant changes the selection first and repaints, so the new selection
        /// remains after printing.
        /// </summary>
        private void On_ContextMenuPrintAll(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.SelectAll();
            pageSetView.Invalidate();
            OnContextMenuPrintPageSetDocuments();
        }

        private void On_ContextMenuPrintLatest(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.SelectLatesetRevisions();
            pageSetView.Invalidate();
            OnContextMenuPrintPageSetDocuments();
        }

        private void On_ContextMenuPrintPrevious(object sender, EventArgs e)
        {
            pageSetView.PageSetBEXFile.SelectPreviousRevisions();
            pageSetView.Invalidate();
            OnContextMenuPrintPageSetDocuments();
        }
        #endregion

        /// <summary>
        /// Opens the application preferences with the "Sets" key.
        /// </summary>
        void On_ToggleShowPageSetPreferencesButton()
        {
           Redline.Core.ShowPreferences("Sets");
        }

        /// <summary>
        /// Stricter than a null check: an empty set counts as having no set file, which is the test
        /// the PageSetBEXFile property uses.
        /// </summary>
        public bool HasPageSetBEXFile()
        {
            return (pageSetView != null && pageSetView.PageSetBEXFile != null && pageSetView.PageSetBEXFile.DocumentCount > 0);
        }

        /// <summary>
        /// Callers get null for an empty set even though pageSetView still holds a set file object;
        /// members of this class use pageSetView.PageSetBEXFile directly.
        /// </summary>
        public PageSetBEXFile PageSetBEXFile
        {
            get
            {
                if (!HasPageSetBEXFile())
                {
                    return null;
                }
                return pageSetView.PageSetBEXFile;
            }
        }
        
        /// <summary>
        /// Gathers the values of the set's changed tag fields for the items: a tag the page holds
        /// under a field's key (of the field's type) goes to the item, and a tag only the item
        /// holds is written onto its page. Null items gather nothing.
        /// </summary>
        public void GatherAndApplyTags(List<PageSetItem> pItems)
        {
            PageSetBEXFile pageSet = pageSetView?.PageSetBEXFile;
            TagFieldManager manager = pageSet?.TagFieldMgr;
            if (pItems == null || manager == null)
                return;

            // Only fields marked dirty are compared, and the same list is used for every item.
            List<TagField> fields = manager.AllFields.Where(field => field.IsDirty).ToList();
            List<TagEdits> tagEdits = new List<TagEdits>();
            foreach (PageSetItem item in pItems)
            {
                // Items for which GetPage(false) gives no page are skipped and keep their tags as
                // they are.
                Page page = item.GetPage(false);
                if (page == null)
                    continue;

                TagEdits edits = new TagEdits(item);
                foreach (TagField field in fields)
                {
                    Tag pageTag = page.GetTagByKey(field.Key);
                    if (pageTag != null && pageTag.Type == field.Type)
                    {
                        if (edits.HasTag(field.Key))
                            edits.ModifyTag(pageTag);
                        else
                            edits.AddTag(pageTag);
                    }
                    else if (edits.HasTag(field.Key))
                    {
                        edits.MarkTagAsDirty(field.Key);
                    }
                }
                // Items without dirty tags are left out, so ApplyTags touches only items that
                // changed.
                if (edits.HasDirtyTags)
                    tagEdits.Add(edits);
            }
            ApplyTags(tagEdits);
        }

        /// <summary>
        /// Writes the changed tags of each edit onto its page (a tag of the same value is left as
        /// it is, a deleted one is removed) and gives the item the edited tags.
        /// </summary>
        public void ApplyTags(List<TagEdits> pTagEdits)
        {
            // A null or empty list returns before the field refresh and repaint.
            if (pTagEdits == null || pTagEdits.Count == 0)
                return;

            foreach (TagEdits edits in pTagEdits)
            {
                PageSetItem item = edits.PageSetItem;
                Page page = item.GetPage(false);
                if (page != null)
                {
                    // Dead tags are removed first, so a key that is both deleted and dirty is
                    // added back from the edits afterwards.
                    foreach (string key in edits.DeadTags)
                        page.DeleteTag(key);
                    foreach (Tag tag in edits.Tags.Where(t => edits.IsTagDirty(t)))
                    {
                        Tag pageTag = page.GetTagByKey(tag.Key);
                        if (pageTag == null)
                            page.AddTag(tag);
                        else if (pageTag.Type != tag.Type || pageTag.ToString() != tag.ToString())
                            page.ModifyTag(tag);
                    }
                }
                // The item's tags are replaced with the edited ones even when the item has no
                // page.
                item.Tags.Clear();
                item.Tags.AddRange(edits.Tags);
                // Clearing the dirty marks means that applying the same edits again writes no
                // tags.
                edits.ClearDirtyTags();
            }

            // The field manager is refreshed once, after all edits have been applied.
            PageSetBEXFile pageSet = pageSetView?.PageSetBEXFile;
            if (pageSet != null && pageSet.TagFieldMgr != null)
                pageSet.TagFieldMgr.Refresh();
            pageSetView.Invalidate();
        }

        public PageSetView PageSetView
        {
            get
            {
                return pageSetView;
            }
        }
        /// <summary>
        /// True only for a document that has restrictions outside DMS and may not be assembled;
        /// when GetDocument gives no document, the item counts as assemblable.
        /// </summary>
        private bool AddendaNotAssemblable(PageSetItem pPageSetItem)
        {
            DradeZa.Document oDocument = pPageSetItem.GetDocument(false, false, int.MaxValue);
            if (oDocument == null)
            {
                return false;
            }
            bool bCanAdd = false;
            if (oDocument.DocSecurityFlags.HasRestrictionsNoDMS && !oDocument.DocSecurityFlags.CanAssembleDocument)
            {
                bCanAdd = true;
            }
            return bCanAdd;
            
        }
        /// <summary>
        /// Every selected item must be an addendum, not a previous revision, have at least one page
        /// selected, and be assemblable; the first failure returns false, and an empty selection
        /// returns true.
        /// </summary>
        private bool CanMatchUnlockedDocuments()
        {
            bool bCanBatchMatch = true;
            List<PageSetItem> oSelectedDocs = pageSetView.PageSetBEXFile.GetSelectedPageSetItems();
            foreach (PageSetItem oPageSetItem in oSelectedDocs)
            {
                if (!oPageSetItem.IsAddendum || oPageSetItem.IsPreviousRevision || oPageSetItem.GetPageSelectionCount() < 1 || AddendaNotAssemblable(oPageSetItem))
                {
                    bCanBatchMatch = false;
                    break;
                }
            }
            return bCanBatchMatch;
        }

        /// <summary>
        /// Prepares the context menu and shows it at p, so BuildContextMenu must have run first.
        /// Open-in-new-tab is visible only when the open-document preference is non-zero; in the
        /// reader container, compare and overlay are hidden, otherwise both are enabled by
        /// CanMatchUnlockedDocuments.
        /// </summary>
        internal void PageSetRightClick(Point p, PageSetItem pItem)
        {
            m_oOpenDocumentInTabButton.Visible = WinPreferences.Keg.PageSetOpenDocumentOption != 0;
            if (Redline.Core != null && Redline.Core.Container.Reader)
            {
                m_oOverlayPagesButton.Visible = false;
                m_oCompareButton.Visible = false;
            }
            else
            {
                m_oOverlayPagesButton.Enabled = CanMatchUnlockedDocuments();
                m_oCompareButton.Enabled = CanMatchUnlockedDocuments();
            }
            m_oContextMenu.Show(p);
        }

        public bool DisableOpenInPlace
        {
            get
            {
                return m_bDisableOpenInPlace;
            }
            set
            {
                m_bDisableOpenInPlace = value;
            }
        }

        /// <summary>
        /// Checks if a specified document is part of the set file.
        /// </summary>
        /// <param name="pDocument">The document to check</param>
        /// <returns></returns>
        public bool IsInPageSet(DradeZa.Document pDocument)
        {
            // Returns false while open in place is disabled, for a null or closed document, and
            // when there is no set file.
            return (!m_bDisableOpenInPlace && pDocument != null && !pDocument.IsClosed && pageSetView.PageSetBEXFile != null && pageSetView.PageSetBEXFile.ContainsDocument(pDocument));
        }

        /// <summary>
        /// Static, and has no effect when the "Sets" tab is not loaded; it stores the inverse of
        /// pEnable.
        /// </summary>
        public static void SetEnableOpenInPlace(bool pEnable)
        {
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {                
                DockTabPageSet set = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                set.m_bDisableOpenInPlace = !pEnable;
            }
        }
        #region Page Set Menus
        /// <summary>
        /// Flips the thumbnail preference and copies the new value to the set file in one
        /// assignment, re-lays out the thumbnails while list rebuilding is switched off, then
        /// switches it back on before refreshing the view and keeping the first visible item in
        /// sight.
        /// </summary>
        public void PageSetToggleThumbnails()
        {
            // With a null or empty visible list nothing happens, and the preference is not toggled
            // either.
            List<PageSetItem> itemList = pageSetView.GetPageSetItemsView();
            if (itemList != null && itemList.Count > 0)
            {                
                // want to refocus on the right document.
                int anchorIndex = pageSetView.PageSetBEXFile.PageSetList.IndexOf(itemList[0]);
                pageSetView.PageSetBEXFile.ShowPageThumbnails = (WinPreferences.Keg.PageSetShowPageThumbnail = !WinPreferences.Keg.PageSetShowPageThumbnail);
                // Avoid multiple refreshes.
                pageSetView.PageSetBEXFile.m_bRebuildPageSetList = false;
                pageSetView.PageSetBEXFile.UpdateThumbnailLayout(false);
                pageSetView.PageSetBEXFile.m_bRebuildPageSetList = true;

                pageSetView.RefreshDisplay(true);
                List<PageSetItem> refocusItems;

                // Always true here, because the outer check already required a non-empty list.
                if (itemList.Count > 0)
                {
                    // only reset the top level if the previously previewed item is not part of an expanded addendum.
                    refocusItems = pageSetView.GetPageSetItemsView();
                    // The first right-click item is still visible after the refresh, so the view
                    // is left where it is; the top level is reset only when that item has dropped
                    // out of the visible list and was a top-level item.
                    if (refocusItems.IndexOf(itemList[0]) < 0 && anchorIndex >= 0)
                    {
                        // refocus on the item.
                        pageSetView.VerifyPageVisible(pageSetView.PageSetBEXFile.PageSetList[anchorIndex]);
                    }
                }
                pageSetView.Invalidate();
            }
        }

        #endregion
        /// <summary>
        /// Disposes the designer components when disposing, then lets the base dock tab dispose the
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrollBarPageSet = new System.Windows.Forms.VScrollBar();
            this.pageSetView = new Mirilix.Framework.Tabs.PageSet.PageSetView();
            this.SuspendLayout();
            // 
            // vScrollbarPageSet
            // 
            this.vScrollBarPageSet.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBarPageSet.Location = new System.Drawing.Point(245, 0);
            this.vScrollBarPageSet.Name = "vScrollBarPageSet";
            this.vScrollBarPageSet.Size = new System.Drawing.Size(21, 379);
            this.vScrollBarPageSet.TabIndex = 0;
            // 
            // pageSetView
            // 
            this.pageSetView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSetView.Location = new System.Drawing.Point(0, 0);
            this.pageSetView.Name = "pageSetView";
            this.pageSetView.Size = new System.Drawing.Size(245, 379);
            this.pageSetView.TabIndex = 1;
            // 
            // DockTabPageSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.Controls.Add(this.pageSetView);
            this.Controls.Add(this.vScrollBarPageSet);
            this.Name = "DockTabPageSet";
            this.ResumeLayout(false);
        }
        #endregion
        #region Preferences
        /// <summary>
        /// The preferences toolbar button opens the "Sets" preferences through
        /// On_ToggleShowPageSetPreferencesButton.
        /// </summary>
        private void On_PreferencesButtonClick(object sender, EventArgs e)
        {
            On_ToggleShowPageSetPreferencesButton();
        }
        #endregion
    }
}
