/*
 * Adds a search button and a publish drop-down to the page set tab's tool strip, and keeps these
 * features enabled only while the loaded "Sets" tab has documents. It also runs the set's
 * commands: search, combining the set's pages into a new document, building a drawing log, and
 * packaging the set's files. Each command works from the tab's PageSetBEXFile. Combine and package
 * create a new document and activate it on success, and they report exceptions instead of throwing
 * them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.User;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.Tabs.PageSet.DrawingLog;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    public class DockTabPageSetEx : ADockTabExtender
    {
        /// <summary>
        /// Created in BuildToolStrip and null before that, which RefreshDisplay checks for.
        /// </summary>
        NorraReltripDropDownButton _tbbPublish;

        protected override DockTab DoCreate()
        {
            DockTabPageSet dock = new DockTabPageSet();
            return dock;
        }

        public DockTabPageSet DockTabPageSet
        {
            get { return m_oDockTab as DockTabPageSet; }
        }

        public override void OnColorUpdate()
        {
            ColorUtil.UpdateDropDownButton((ToolStripDropDownButton)_tbbPublish);
        }

        //==================================================================================
        // TOOL STRIP
        //==================================================================================

        /// <summary>
        /// Build the Windows Tab specific tool strip.  Will be called once upon opening of tab.
        /// </summary>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            DockTabPageSet dock = DockTabPageSet;
            ColorUtil.MirilixToolStrip toolStrip = dock.BuildToolStrip();
            // The button's own click only refreshes which items are enabled; the commands are the
            // drop-down items built from the feature manager.
            _tbbPublish = new NorraReltripDropDownButton(null, Resources.sets_publish, ToolStripPublish_Click);
            _tbbPublish.ToolTipText = Resources.StrPublish;

            FeatureManager fMgr = Redline.Core.FeatureManager;
            _tbbPublish.DropDownItems.AddRange(new ToolStripItem[]
            {
                fMgr["Set.ArchiveCombine"].BuildMenuItem(),
                fMgr["Set.ArchivePackage"].BuildMenuItem(),
            });

            // The search button goes in at the tab's preferences index and the publish button
            // right after it, shifting the items at and after that index to the right. For
            // example, index 3 puts search at 3 and publish at 4.
            int idx = dock.PreferencesToolbarIndex;
            toolStrip.Items.Insert(idx++, fMgr["Set.Search"].BuildToolbarButton());
            toolStrip.Items.Insert(idx, _tbbPublish);

            ColorUtil.UpdateDropDownButton((ToolStripDropDownButton)_tbbPublish);
            RefreshDisplay();

            return toolStrip;
        }

        void ToolStripPublish_Click(object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Static, so it can run without an instance. It looks up the tab by its "Sets" key; when
        /// that tab is not loaded, the set counts as empty and all three features are disabled.
        /// </summary>
        public static void RefreshDisplaySetFeatures()
        {
            FeatureManager fMgr = Redline.Core.FeatureManager;

            bool hasDocs = false;
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                DockTabPageSet set = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                hasDocs = set.HasDocuments;
            }

            fMgr["Set.Search"].Enabled = hasDocs;
            fMgr["Set.ArchiveCombine"].Enabled = hasDocs;
            fMgr["Set.ArchivePackage"].Enabled = hasDocs;
        }

        /// <summary>
        /// Uses the same documents check as RefreshDisplaySetFeatures and also applies it to the
        /// publish button, which exists only after BuildToolStrip.
        /// </summary>
        public override void RefreshDisplay()
        {
            base.RefreshDisplay();

            bool hasDocs = false;
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                DockTabPageSet set = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                hasDocs = set.HasDocuments;
            }

            if (_tbbPublish != null)
            {
                _tbbPublish.Enabled = hasDocs;
            }

            RefreshDisplaySetFeatures();
        }

        //==================================================================================
        // ACTIVATE SET SEARCH
        //==================================================================================
        internal void ActivateSetSearch()
        {
            // Shows the search tab in current-set mode and focuses its text box, so typing goes
            // straight into the search.
            DockTabSearch2 searchTab = Redline.Core.DockTabs["Search"] as DockTabSearch2;
            searchTab.ShowTab();
            searchTab.SetSearchMode(SearchManager.SearchModeItem.SearchModeEnum.CurrentSet);
            searchTab.FocusTextBox();
        }

        //==================================================================================
        // ARCHIVE AND COMBINE 
        public void PageSetArchiveCombine()
        {
            // When this call returns false, the command does nothing.
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return;
            // Created before the try block so the finally block disposes it on every path.
            DialogInsertPages dialog = new DialogInsertPages();
            try
            {
                // Only the file-name part of the generated new document name is offered as the
                // default.
                string name = Redline.Core.Documents.GenerateNewDocumentName();
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = Resources.StrFilterPDF;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.AddExtension = true;
                saveFileDialog.FileName = Path.GetFileName(name);
                if (saveFileDialog.ShowDialog(DockTabPageSet) == DialogResult.OK) 
                {
                    // The new document is created at the chosen path before the insert dialog
                    // runs. If Init fails or the dialog is cancelled, the document is closed
                    // again.
                    Document doc = Redline.Core.Documents.CreateNewDocument(saveFileDialog.FileName, false);
                    // The set's page range items go to PreInit before Init is called.
                    var prdis = DockTabPageSet.PageSetBEXFile.GetPageRangeDocItems(false);
                    dialog.PreInit(prdis);
                    if (dialog.Init(doc, 0, null,true,false) && 
                        dialog.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK) 
                    {
                        // Saved with the user's save mode preference, then activated.
                        doc.Save(APreferences.Keg.DocumentSaveMode, -1);
                        Redline.Core.Documents.ActivateNewDocument(doc);
                        return;
                    }
                    else
                    {
                        Redline.Core.Documents.Close(doc, false);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Exports the set's drawing log: the wizard sets the columns and options, then the writer
        /// for the chosen type (PDF, CSV or Excel) saves the log, uploads it when it goes to a
        /// document management folder and opens it when asked.
        /// </summary>
        public void PageSetCreateDrawingLog()
        {
            Revu app = Revu.Application;
            // The null-conditional operator makes a missing tab give a null page set, so the
            // method returns quietly, as it does without an application.
            PageSetBEXFile pageSet = DockTabPageSet?.PageSetBEXFile;
            if (app == null || pageSet == null)
                return;
            var options = new PageSetDrawingLogOptions(pageSet, app.DMSManager);
            var wizard = new DrawingLogWizard(options, app, app.InputManager, app.DMSManager);
            if (wizard.Show(app.ParentWindow) != DialogResult.OK)
                return;
            PageSetDrawingLog log = PageSetDrawingLog.CreateDrawingLog(options, app.DMSManager);
            // A failed save ends the command: nothing is pushed or opened.
            if (!log.Save())
                return;
            if (options.IsDMSLocation)
                log.PushToDMS();
            if (options.ShouldOpenDocument)
                log.Open();
        }


        public void PageSetArchivePackage()
        {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return;
            try
            {
                // Nothing is created when the set has no documents.
                var docs = DockTabPageSet.PageSetBEXFile.GetPageSetDocuments();
                if (docs.Count > 0)
                {
                    // All attachments are added inside one transaction on the new package.
                    Document packageDoc = Redline.Core.Documents.CreateNewPackage();
                    packageDoc.TransactionStart(Resources.StrPDFPackage, DocTransRebuildEnum.Release, null);
                    var packageFolder = packageDoc.DocCatalog.PackageFolderRoot;
                    foreach (var doc in docs)
                    {
                        // For a document from a document management system, its local copy's path
                        // is used instead of FullFileName. Files that do not exist on disk are
                        // skipped without notice.
                        var d = doc.GetDocument(false, false, int.MaxValue);
                        var filepath = d.FullFileName;
                        if (d.DMSDocument != null)
                            filepath = d.DMSDocument.LocalFileName;
                        if (File.Exists(filepath))
                        {
                            // A document with unsaved changes is saved as a copy, under the same
                            // file name, into the temp folder, and that copy is attached. The
                            // package then has the edits while the original file stays unsaved. If
                            // the temp save fails, the document is left out.
                            if (d.IsDirty)
                            {
                                var temppath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filepath));
                                if (d.SaveAsTempFile(temppath, Document.SaveTypeEnum.AsCopy))
                                    packageFolder.AddFileAtachment(temppath);
                            }
                            else
                                packageFolder.AddFileAtachment(filepath);
                        }
                    }
                    packageDoc.TransactionEnd();
                    Redline.Core.Documents.ActivateNewDocument(packageDoc);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
    }
}
