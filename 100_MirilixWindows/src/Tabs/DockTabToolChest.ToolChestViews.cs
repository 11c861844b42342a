/*
 * Keeps the ordered list of tool sets in the tool chest tab: it loads, imports, creates, reorders
 * and removes sets, and keeps the dropdown menu, toolbar manager entries and analytics in step
 * with that list. Every change to the list ends in DoToolChestViewsUpdated, which first calls
 * SetSizes to stack the sets top to bottom and size the scroll bar, then rebuilds the dropdown and
 * registers each set. Handlers for document, annotation, sequence and interaction events redo the
 * layout or drop the selected tool. The tab's settings hold the item size and upload count, and My
 * Tools settings load on a one-shot timer once preferences have loaded.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Dock;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.WinForms.Dialogs;
using Mirilix.Windows.View;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using BBPoint = Mirilix.Core.Graphics.BBPoint;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using Constants = Mirilix.Framework.Constants;

    public partial class DockTabToolChest : DockTab
    {
        #region Public Methods

        internal void RemoveFromModelSource(Document doc)
        {
            _modelSource.Remove(doc);
        }
        
        public void DoToolChestViewsUpdated()
        {
            // Lays the sets out again first, so the menu below reflects heights and positions that
            // match the current list.
            SetSizes();
            // The dropdown is emptied and refilled in list order, so calling this after any
            // reorder makes the menu order match m_oToolChestViews.
            _mainToolChestDropDownButton.DropDownItems.Clear();
            foreach (ToolChestView curToolChestView in m_oToolChestViews)
            {
                _mainToolChestDropDownButton.DropDownItems.Add(curToolChestView.MenuItem);
                RegisterWithToolbarManager(curToolChestView);
            }

            // The separator, the manage item and the optional cloud opt-in item always follow the
            // tool set entries.
            _mainToolChestDropDownButton.DropDownItems.Add(m_oViewMenuSeparator);
            _mainToolChestDropDownButton.DropDownItems.Add(m_oViewMenuManage);

            if (CloudToolsetService.Instance.ShowOptInMenuItem)
            {
                _mainToolChestDropDownButton.DropDownItems.Add(m_oViewMenuShowCloudToolsetOptIn);
            }

            // Removing the handler before adding it keeps exactly one subscription, no matter how
            // often this method runs.
            _mainToolChestDropDownButton.DropDown.Closing -= DropDown_Closing;
            _mainToolChestDropDownButton.DropDown.Closing += DropDown_Closing;
        }

        // Prevent dropdown from closing when selecting an item in the dropdown
        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Adds the toolsets category only once per category lifetime; the ToolChestViews setter
        /// resets m_bInitializedCategory when it removes the category.
        /// </summary>
        private void RegisterWithToolbarManager(ToolChestView pToolChestView)
        {
            if (!m_bInitializedCategory)
            {
                Revu.Application.ToolbarManager.AddCategory(CATEGORY_TOOLSETS, CoreLoc.Translated.StrFeatureToolSets);
                m_bInitializedCategory = true;
            }
            // A set already known by its key only gets its text updated, so a renamed set keeps
            // its toolbar item instead of getting a second one.
            if (Revu.Application.ToolbarManager.ItemExists(pToolChestView.Key))
            {
                Revu.Application.ToolbarManager.UpdateItemText(pToolChestView.Key, pToolChestView.Title);
                return;
            }
            Revu.Application.ToolbarManager.InitializeItem(CATEGORY_TOOLSETS, pToolChestView.ToolStripDropDownButtonFlyout, pToolChestView.Key, pToolChestView.Title,
                Mirilix.Windows.UI.WinForms.Controls.Interfaces.ViewModePolicy.CustomerPreferencesOnly);
        }

        public void AddToolChestViewToolSet(string pTitle, bool pHidden, string pPath, bool pAcrossAllProfiles)
        {
            // Creates a new empty set in memory; the file at pPath may not exist yet.
            var tcvts = new ToolChestViewToolSet(this, pTitle, false, false, pPath, m_oColumns, _inputManager, _dmsManager) { Hidden = pHidden };
            tcvts.InitializeToolSet(!File.Exists(pPath));
            // For a new file the set is marked dirty and briefly locked by this user so that
            // SaveToFile writes it to disk; the lock is released right after.
            if (!File.Exists(pPath))
            {
                tcvts.SetDirty();
                tcvts.LockedByMe = true;
                tcvts.SaveToFile(false, false);
                tcvts.LockedByMe = false;
            }

            m_oToolChestViews.Add(tcvts);
            RegisterWithToolbarManager(tcvts);

            // InTopLevel is always assigned here, to false when pAcrossAllProfiles is false,
            // unlike the loading overload below.
            tcvts.InTopLevel = pAcrossAllProfiles;
            DoToolsetAdded(tcvts);
            DoToolChestViewsUpdated();
            LogAnalyticsToolsetLoaded(tcvts, false);
        }

        /// <summary>
        /// Copies a tool set file into the configuration folder under its own file name and loads
        /// the copy. Returns false on a duplicate, on a declined overwrite, on any failure, or when
        /// the silent mode finds a file already in the way.
        /// </summary>
        public bool Import(string pPath, bool pSilent)
        {
            try
            {
                var toolSetPath = Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pPath));
                var prefPath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(pPath));
                var existing = FindToolChestViewByPath(toolSetPath);
                // Counts as already loaded only when a set with the target path is loaded and the
                // source is the file of the same name in the preference location; any other source
                // falls through to the overwrite check.
                if (existing != null && Win32Util.ComparePaths(prefPath, pPath))
                {
                    if (!pSilent)
                    {
                        _messageManager.DoErrorMessage(CoreLoc.Translated.StrToolSetAlreadyLoaded);
                    }
                    return false;
                }
                if (File.Exists(toolSetPath))
                {
                    if (!pSilent)
                    {
                        var dlg = new DialogQuestion();
                        dlg.SetupQuestion(CoreLoc.Translated.StrOverwriteToolSet, CoreLoc.Translated.StrToolSetAlreadyExistsWouldYouLikeToOverwrite, DialogQuestion.DialogQuestionEnum.Yes_No);
                        // On Yes, the loaded set with the same name is removed first and the
                        // file in the configuration folder is deleted, unless it is the source
                        // itself, so that File.Copy below can write the new file.
                        if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                        {
                            if (existing != null)
                            {
                                RemoveToolChestViewToolSet(existing);
                            }
                            if (!Win32Util.ComparePaths(toolSetPath, pPath))
                            {
                                File.Delete(toolSetPath);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // In silent mode an existing file is never overwritten; the skip is only
                        // reported.
                        PDFUtil.Report.Msg(string.Format(CoreLoc.Translated.StrDidNotLoadSetFileAlreadyExists, Path.GetFileName(toolSetPath)));
                        return false;
                    }
                }

                // File.Copy without the overwrite flag throws if the target still exists, which
                // the outer catch turns into an import error.
                File.Copy(pPath, toolSetPath);

                try
                {
                    // Sources under the studio cache, the temp folder, the internet cache or the
                    // local application data folder for this product get special handling of the
                    // read-only flag.
                    List<string> restrictedPaths = new List<string>
                    {
                        GetStudioCacheBasePath(),
                        Path.GetTempPath(),
                        Environment.GetFolderPath(Environment.SpecialFolder.InternetCache),
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Mirilix"
                    };

                    string fullSourcePathLowercase = Path.GetFullPath(pPath).ToLower();

                    if (restrictedPaths.Where(s => fullSourcePathLowercase.StartsWith(s.ToLower())).Any())
                    {
                        FileAttributes oSourceAttributes = File.GetAttributes(pPath);

                        if ((oSourceAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            FileAttributes oDestinationAttributes = File.GetAttributes(toolSetPath);
                            // Setting ReadOnly and then toggling it with XOR always ends with the
                            // flag cleared and every other attribute kept, so the copy stays
                            // editable even though the cached source was read-only.
                            oDestinationAttributes = (oDestinationAttributes | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly;
                            File.SetAttributes(toolSetPath, oDestinationAttributes);
                        }
                    }
                }
                catch (Exception er)
                {
                    PDFUtil.Report.Err(er);
                }

                // pForceRelative is true, so the stored path becomes relative to the configuration
                // folder.
                return AddToolChestViewToolSet(false, toolSetPath, false, pSilent, false, true);
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException, CoreLoc.Translated.StrErrorImportingToolSet);
            }
            if (!pSilent)
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrErrorImportingToolSet);
            }
            return false;
        }

        private string GetStudioCacheBasePath()
        {
            return StudioManager.Instance.StudioViewModel.Descriptor.StudioBehaviors.CacheRootPathProvider.GetBasePath();
        }

        /// <summary>
        /// Loads a set from an existing file and adds it to the end of the list. A path that is
        /// already loaded returns false with no message; a load failure shows a message unless
        /// pSilent and returns false.
        /// </summary>
        public bool AddToolChestViewToolSet(bool pHidden, string pPath, bool pAsyncronous, bool pSilent, bool pAcrossAllProfiles, bool pForceRelative)
        {
            if (FindToolChestViewByPath(pPath) != null)
            {
                return false;
            }
            try
            {
                // pLocalPath is only used for the file existence check; relative paths are
                // resolved against the configuration folder, and a failure there leaves the path
                // as given.
                string pLocalPath = pPath;
                try
                {
                    if (!Path.IsPathRooted(pLocalPath))
                    {
                        pLocalPath = Win32Util.GetFullPath(Revu.Application.ConfigurationPath, pLocalPath);
                    }
                }
                catch { }
                // Only a path whose directory is the configuration folder itself becomes relative:
                // with ConfigurationPath "C:\Cfg", "C:\Cfg\Set.xml" becomes "Set.xml", while
                // "C:\Cfg\Sub\Set.xml" stays absolute.
                if (pForceRelative)
                {
                    try
                    {
                        if (Path.IsPathRooted(pPath))
                        {
                            if (Win32Util.ComparePaths(Revu.Application.ConfigurationPath, Path.GetDirectoryName(pPath)))
                            {
                                pPath = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pPath);
                            }
                        }
                    }
                    catch { }
                }
                var toolChestViewToolSet = new ToolChestViewToolSet(this, pPath, m_oColumns, _inputManager, _dmsManager) { Hidden = pHidden };
                // The file is read before InitializeToolSet, which gets true only when the
                // resolved file does not exist.
                toolChestViewToolSet.LoadFromFile(pAsyncronous);
                toolChestViewToolSet.InitializeToolSet(!File.Exists(pLocalPath));
                m_oToolChestViews.Add(toolChestViewToolSet);

                RegisterWithToolbarManager(toolChestViewToolSet);
                // InTopLevel is only set when true, so a false argument leaves whatever the loaded
                // set already holds.
                if (pAcrossAllProfiles)
                {
                    toolChestViewToolSet.InTopLevel = pAcrossAllProfiles; 
                }
                DoToolsetAdded(toolChestViewToolSet);
                DoToolChestViewsUpdated();
                LogAnalyticsToolsetLoaded(toolChestViewToolSet, false);
                return true;
            }
            catch (Exception oException)
            {
                if (!pSilent)
                {
                    _messageManager.DoErrorMessage(oException.Message + " " + CoreLoc.Translated.StrCouldNotLoadToolSet);
                }
                PDFUtil.Report.Err(oException, CoreLoc.Translated.StrErrorLoadingToolSet);
                return false;
            }
        }
        /// <summary>
        /// Swaps the set with its upper neighbour, e.g. index 2 moves to index 1; the first set and
        /// sets not in the list are left as they are.
        /// </summary>
        public void MoveUp(ToolChestView pToolChestView)
        {
            if (m_oToolChestViews.Contains(pToolChestView))
            {
                int iIndex = m_oToolChestViews.IndexOf(pToolChestView);
                if (iIndex > 0)
                {
                    m_oToolChestViews.RemoveAt(iIndex);
                    m_oToolChestViews.Insert((iIndex - 1), pToolChestView);
                    DoToolChestViewsUpdated();
                }
            }
        }
        public void MoveDown(ToolChestView pToolChestView)
        {
            if (m_oToolChestViews.Contains(pToolChestView))
            {
                int iIndex = m_oToolChestViews.IndexOf(pToolChestView);
                // The last set cannot move further; for a list of 4, only indices 0 to 2 move
                // down.
                if (iIndex < (m_oToolChestViews.Count - 1))
                {
                    m_oToolChestViews.RemoveAt(iIndex);
                    m_oToolChestViews.Insert((iIndex + 1), pToolChestView);
                    DoToolChestViewsUpdated();
                }
            }
        }
        public void RemoveToolChestViewToolSet(ToolChestView pToolChestView)
        {
            // My Tools and Recents are never removed, and a null set or a set not in the list is
            // ignored.
            if (pToolChestView != null && !pToolChestView.IsMyToolsOrRecents && m_oToolChestViews.Contains(pToolChestView))
            {
                m_oToolChestViews.Remove(pToolChestView);
                // The toolbar item goes before the removed event and the menu rebuild, so the
                // rebuild cannot find it again by key.
                Revu.Application.ToolbarManager.RemoveItem(pToolChestView.Key);
                DoToolsetRemoved(pToolChestView);
                DoToolChestViewsUpdated();
            }
        }

        #endregion

        #region Protected Function

        /// <summary>
        /// Rebuilds the fonts and the title brush from the current theme, disposing the previous
        /// title font and brush before replacing them.
        /// </summary>
        protected override void OnColorUpdate()
        {
            DETAIL_FONT = Theme.FontFactory.CreateBodyFont();
            Font = DETAIL_FONT;
            TITLE_FONT?.Dispose();
            TITLE_FONT = new Font(DETAIL_FONT.FontFamily, TITLE_FONT_SIZE);
            DETAIL_HEADER_FONT = DETAIL_FONT;
            // Title rows are the title font height plus 3 pixels scaled for the display; the title
            // width is 90 scaled pixels.
            ROW_TITLE_HEIGHT = TITLE_FONT.GetHeight() + FormsUtil.ScaleUIHiRes(3);
            ROW_TITLE_WIDTH = (int)(FormsUtil.ScaleFactorHiRes * 90F);
            TITLE_BOX_BRUSH?.Dispose();
            // Alpha 153 of 255 gives the title box a black fill at about 60 percent opacity.
            TITLE_BOX_BRUSH = new SolidBrush(System.Drawing.Color.FromArgb(153, Theme.BlackColor));
            base.OnColorUpdate();
        }

        #endregion

        #region Private Events

        private void m_oRedline_OnDocumentContextClosed(IDocumentContextCore pDocumentContext)
        {
            SetSizes();
        }
        private void m_oRedline_OnRedlineClosing()
        {
            try
            {
                // Finishes any item being edited before the files are written, so the edit is part
                // of the saved sets.
                ToolChestItemEditItem();
                foreach (ToolChestView oToolChestView in m_oToolChestViews)
                {
                    // Only tool set views have files; other views in the list are skipped.
                    if (oToolChestView is ToolChestViewToolSet)
                    {
                        (oToolChestView as ToolChestViewToolSet).SaveToFile(true, true);
                    }                    
                }
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
            }
        }
        /// <summary>
        /// Saves the file of every tool set in the chest, keeping its lock and without prompting,
        /// so that a change made to a set outside the chest persists.
        /// </summary>
        public void SaveToolChestSetFile()
        {
            foreach (ToolChestView oToolChestView in m_oToolChestViews)
            {
                (oToolChestView as ToolChestViewToolSet)?.SaveToFile(false, false);
            }
        }
        /// <summary>
        /// When annotations are selected in a document that is not temporary, the chosen tool is
        /// dropped and input returns to the default interaction.
        /// </summary>
        private void m_oRedline_OnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            if (pAnnotations != null && pAnnotations.Count > 0 && !pAnnotations[0].Document.IsTemp)
            {
                bool isMeasurementTool = (pAnnotations[0] as AnnotationMarkup)?.IsMeasure ?? false;
                // A measurement markup, or sticky mode with an add-annotation interaction running,
                // keeps the tool; so does sticky free text.
                isMeasurementTool |= _inputManager.StickyInterractionMode && _inputManager.CurrentInteraction is IAddAnnotation;
                if (SelectedItem != null && !IsFreeTextSticky() && !isMeasurementTool)
                {
                    foreach (ToolChestView toolChestView in m_oToolChestViews)
                    {
                        toolChestView.ClearSelectedItem();
                    }
                    _inputManager.SetDefaultInteraction();
                    RefreshDisplay();
                }
            }
        }
        private void m_oRedline_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            UpdateDocument(pDocumentContext as DocumentContext);
            SetSizes();
            // After switching documents, a selected tool re-enters interactive mode only when the
            // new document allows commenting and input is in the default mode.
            if (pDocumentContext != null && pDocumentContext.Document.DocSecurityFlags.CanComment && SelectedItem != null && _inputManager.IsDefaultInteractionMode)
            {
                SetInteractiveMode();
            }
        }
        private void Core_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            UpdateSequencesPage(pDocumentContext as DocumentContext);
        }

        private void Core_OnAnnotationsRebuild(Document pDocument, string pText)
        {
            // Only rebuild when the document is the active one.
            DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
            if (oDocumentContext == null) return;
            if (pDocument != oDocumentContext.Document) return;


            UpdateDocument(Redline.Core.FindDocumentContext(pDocument));
        }

        private void Documents_OnSequenceUpdated(BSISequenceItem pSequenceItem)
        {
            SequenceUpdateInstance(pSequenceItem);
        }
        /// <summary>
        /// Sequence and action changes rebuild the document's data only when that document has an
        /// open context; otherwise they are ignored.
        /// </summary>
        private void Documents_OnSequencesUpdated(Document pDocument, bool pStudioLoading)
        {
            DocumentContext documentContext = Redline.Core.FindDocumentContext(pDocument);
            if (documentContext != null)
            {
                UpdateDocument(documentContext);
            }
        }
        private void Documents_OnActionsUpdated(Document pDocument)
        {
            DocumentContext documentContext = Redline.Core.FindDocumentContext(pDocument);
            if (documentContext != null)
            {
                UpdateDocument(documentContext);
            }
        }
        private void Documents_OnDocOpen(Document pDocument, bool pFocus)
        {
            RefreshDisplay();
        }
        private void Documents_OnDocClosed(Document pDocument, bool pExiting)
        {
            // Skips the refresh while the application is exiting.
            if (pExiting)
                return;

            RefreshDisplay();
        }
        private void InputManager_MouseDownEvent(object sender, MouseEventArgs e)
        {
            ToolChestItemEditItem();
        }

        private void m_oRedline_OnInteractionModeSwitch(string pInteractionMode)
        {
            // Leaving for any mode other than the chest's own mode or the format painter drops the
            // selected tool, except in properties mode.
            if (!IsPropertiesMode && pInteractionMode != "MyToolChest" && pInteractionMode != "FormatPainter" && SelectedItem != null)
            {
                SelectItem(BBPoint.Empty, true);
            }
        }
        public override void LoadUserSettings(XElement pXel)
        {
            XElement oXel;
            oXel = pXel.Element("ItemSize");
            // int.Parse throws on a non-numeric stored value; a missing element falls back to
            // DEFAULT_ITEM_SIZE.
            m_iItemSize = oXel != null ? int.Parse(oXel.Value) : DEFAULT_ITEM_SIZE;

            // The slider shows the item size minus ITEM_SIZE_RANGE, so only sizes from
            // ITEM_SIZE_RANGE to twice that move the slider; other sizes keep the slider where it
            // was.
            var sliderValue = m_iItemSize - ITEM_SIZE_RANGE;
            if (sliderValue >= 0 && sliderValue <= ITEM_SIZE_RANGE)
            {
                _bbSliderSize.Value = sliderValue;
            }

            m_oMyToolsXel = pXel.Element("MyTools");

            oXel = pXel.Element("UploadToCloudCount");
            // An invalid stored count is ignored and the current UploadToCloudCount is kept.
            if (oXel != null && int.TryParse(oXel.Value, out int uploadToCloudCount))
                UploadToCloudCount = uploadToCloudCount;

            base.LoadUserSettings(pXel);
        }
        private void PreferenceManager_OnLoaded(double pDouble)
        {
            // Load my tools after a short delay
            if (m_oMyToolsNode != null)
            {
                ToolChestViewToolSet oToolChestViewToolSet = FindToolChestView(CoreLoc.Translated.StrMyTools) as ToolChestViewToolSet;
                if (oToolChestViewToolSet != null)
                {
                    // MigrateMyToolsBegin runs now, and the matching MigrateMyToolsEnd runs in
                    // LoadFromFileThread after the delayed load.
                    oToolChestViewToolSet.MigrateMyToolsBegin();
                    // A one-shot timer of 1000 ms; with no synchronizing object set, Elapsed runs
                    // on a thread pool thread, hence the lock in LoadFromFileThread.
                    m_oMyToolsLoadTimer = new System.Timers.Timer(1000);
                    m_oMyToolsLoadTimer.AutoReset = false;
                    m_oMyToolsLoadTimer.Elapsed += LoadFromFileThread;
                    m_oMyToolsLoadTimer.Start();
                }
            }
            // Each column starts where the previous one ends: widths of 100 and 200 put column 1
            // at 100 and column 2 at 300.
            m_oColumns[0].SetSize(0, APreferences.Keg.ToolChestColumn0Width);
            m_oColumns[1].SetSize(m_oColumns[0].Start + m_oColumns[0].Width, APreferences.Keg.ToolChestColumn1Width);
            m_oColumns[2].SetSize(m_oColumns[1].Start + m_oColumns[1].Width, APreferences.Keg.ToolChestColumn2Width);
            m_oColumns[3].SetSize(m_oColumns[2].Start + m_oColumns[2].Width, APreferences.Keg.ToolChestColumn3Width);
        }
        private void LoadFromFileThread(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disables the timer before loading so it cannot fire again during the load.
            m_oMyToolsLoadTimer.Enabled = false;
            try
            {
                if (m_oMyToolsNode != null)
                {
                    ToolChestViewToolSet oToolChestViewToolSet = FindToolChestView(CoreLoc.Translated.StrMyTools) as ToolChestViewToolSet;
                    if (oToolChestViewToolSet != null)
                    {
                        oToolChestViewToolSet.LoadUserSettings(m_oMyToolsNode);
                        // Registration into the shared lookup table happens under
                        // m_oLookupSyncRoot because this runs off the UI thread.
                        lock (m_oLookupSyncRoot)
                        {
                            oToolChestViewToolSet.RegisterItems(_lookupTbl);
                        }
                        oToolChestViewToolSet.InitializeToolSet(false);
                        oToolChestViewToolSet.MigrateMyToolsEnd();
                    }
                }
            }
            finally
            {
                // Clearing the node and the timer in finally makes the delayed load run at most
                // once, even if it throws.
                m_oMyToolsNode = null;
                m_oMyToolsLoadTimer = null;
            }
            TryRefresh();
        }
        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("ItemSize", m_iItemSize.ToString());

            pXmlTextWriter.WriteElementString("UploadToCloudCount", UploadToCloudCount.ToString());

            // Column widths go to the preference store rather than to the XML written above.
            APreferences.Keg.ToolChestColumn1Width = m_oColumns[1].Width;
            APreferences.Keg.ToolChestColumn2Width = m_oColumns[2].Width;
            APreferences.Keg.ToolChestColumn3Width = m_oColumns[3].Width;
            base.SaveUserSettings(pXmlTextWriter);
        }

        #endregion

        #region Public and Internal Functions

        /// <summary>
        /// Allows one extra layout pass, needed when the scroll bar appears, disappears or has to
        /// be clamped.
        /// </summary>
        internal void SetSizes()
        {
            SetSizes(true);
        }

        internal void SetSizes(bool pAllowRecursion)
        {
            const int X_COORDINATE = 0;
            // Views are stacked below the toolbar, each offset upward by the current scroll
            // position.
            int yCoordinate = _toolStripMyTools.Height;

            var dockParent= DockParent;
            if (dockParent != null && dockParent.HasTabMover)
            {
                _searchBox.RightMargin = Constants.TAB_HEADER_SIZE;
            }
            else
            {
                _searchBox.RightMargin = 0;
            }

            _toolStripMyTools.UpdateSpringSize();

            // Uses the scroll bar visibility cached from the previous pass, which is why a change
            // in visibility forces a second pass.
            int iScrollWidth = m_bCachedScrollVisable ? vScrollBar.Width : 0;

            // The client area excludes the toolbar, the slider panel and the scroll bar, if
            // visible.
            BBRectangle pClientRectangle = new BBRectangle(0, _toolStripMyTools.Height, this.Width - iScrollWidth, this.Height - _bbPanelSlider.Height - _toolStripMyTools.Height);

            foreach (ToolChestView curToolChestView in m_oToolChestViews)
            {
                if (curToolChestView.IsRecents)
                {
                    SetToolsItemNumber(curToolChestView);
                }

                curToolChestView.SetSize(X_COORDINATE, yCoordinate - m_iScrollPosition, this.Width - iScrollWidth, m_iHeaderHeight, FormsUtil.ScaleUIHiRes(m_iItemSize), 4);
                curToolChestView.SetBounds(pClientRectangle);
                yCoordinate += curToolChestView.Height;
            }

            // Maximum is the total height of all views; the scroll bar is needed only when that
            // exceeds the visible height.
            vScrollBar.Maximum = yCoordinate - _toolStripMyTools.Height;
            vScrollBar.SmallChange = FormsUtil.ScaleUIHiRes(m_iItemSize) / 2;
            if (pClientRectangle.Height > 0)
            {
                vScrollBar.LargeChange = pClientRectangle.Height;
            }
            bool bScrollVisable = (vScrollBar.Maximum > vScrollBar.LargeChange);
            // Showing or hiding the scroll bar changes the usable width, so the scroll position is
            // reset and the layout runs once more without further recursion.
            if (m_bCachedScrollVisable != bScrollVisable)
            {
                m_bCachedScrollVisable = bScrollVisable;
                m_iScrollPosition = 0;
                vScrollBar.Value = 0;
                vScrollBar.Visible = bScrollVisable;
                if (pAllowRecursion)
                {
                    SetSizes(false);
                    return;
                }
            }
            // Keeps the view from scrolling past the end: with Maximum 500, client height 300 and
            // position 350, the position becomes 200; a negative result is raised to 0.
            if ((m_iScrollPosition + pClientRectangle.Height) > vScrollBar.Maximum)
            {
                m_iScrollPosition = vScrollBar.Maximum - pClientRectangle.Height;
                if (m_iScrollPosition < 0)
                {
                    m_iScrollPosition = 0;
                }
                vScrollBar.Value = m_iScrollPosition;
                if (pAllowRecursion)
                {
                    SetSizes(false);
                    return;
                }
            }
            RefreshDisplay();
        }
        public void RefreshDisplay()
        {
            // Calls from other threads are queued to the UI thread and run this method again
            // there.
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().BeginInvoke(new Action(RefreshDisplay));
            }
            else
            {
                _toolStripMyTools.Enabled = Redline.Core != null;
                // The manage item is enabled only while the entitlement for managing tool sets is
                // granted.
                m_oViewMenuManage.Enabled = _entitlementService.IsFeatureEnabled(@"SpecialtyMarkup.ManageToolSets");
                Refresh();
            }
        }
        /// <summary>
        /// Returns the titles in list order, leaving out the Recents view.
        /// </summary>
        public string[] GetToolChestTitles()
        {
            List<string> oList = new List<string>();
            foreach (ToolChestView oView in m_oToolChestViews)
            {
                if (!ReferenceEquals(oView, m_oViewRecentTools))
                {
                    oList.Add(oView.Title);
                }
            }
            return oList.ToArray();
        }
        /// <summary>
        /// Matches on the file name without folder or extension, ignoring case, so
        /// "C:\Sets\Draft.xml" matches "draft.btx"; Recents is checked first.
        /// </summary>
        internal ToolChestView FindToolChestViewByFileName(string pPath)
        {
            if (Path.GetFileNameWithoutExtension(m_oViewRecentTools.FullPath).Equals(Path.GetFileNameWithoutExtension(pPath), StringComparison.OrdinalIgnoreCase))
            {
                return m_oViewRecentTools;
            }
            foreach (ToolChestView oView in m_oToolChestViews)
            {
                if (Path.GetFileNameWithoutExtension(oView.FullPath).Equals(Path.GetFileNameWithoutExtension(pPath), StringComparison.OrdinalIgnoreCase))
                {
                    return oView;
                }
            }
            return null;
        }
        /// <summary>
        /// Compares whole paths through Win32Util.ComparePaths; Recents is checked first unless
        /// includeRecents is false. Returns the first match or null.
        /// </summary>
        internal ToolChestView FindToolChestViewByPath(String pPath, bool includeRecents = true)
        {
            if (includeRecents && Win32Util.ComparePaths(m_oViewRecentTools.FullPath, pPath))
            {
                return m_oViewRecentTools;
            }
            foreach (ToolChestView oView in m_oToolChestViews)
            {
                if (Win32Util.ComparePaths(oView.FullPath, pPath))
                {
                    return oView;
                }
            }
            return null;
        }
        /// <summary>
        /// Skips hidden sets and compares titles with exact, case-sensitive equality.
        /// </summary>
        internal ToolChestView FindActiveToolChestView(string pTitle)
        {
            foreach (ToolChestView oView in m_oToolChestViews.Where(tcv => tcv.Hidden == false))
            {
                if (oView.Title == pTitle)
                {
                    return oView;
                }
            }
            return null;
        }
        internal ToolChestView FindToolChestView(string pTitle)
        {
            foreach (ToolChestView oView in m_oToolChestViews)
            {
                if (oView.Title == pTitle)
                {
                    return oView;
                }
            }
            return null;
        }
        /// <summary>
        /// Hit test used for clicks: returns the first set whose icon or header rectangle holds the
        /// point, or null.
        /// </summary>
        internal ToolChestView FindToolChestView(BBPoint pPoint)
        {
            foreach (ToolChestView oView in m_oToolChestViews)
            {
                if (!oView.IconRectangle.Contains(pPoint) && !oView.HeaderRectangle.Contains(pPoint))
                {
                    continue;
                }
                return oView;
            }
            return null;
        }

        #endregion

        internal List<ToolChestView> ToolChestViews
        {
            get { return m_oToolChestViews; }
            // Replacing the list first removes every toolbar item and the category and resets
            // m_bInitializedCategory, so the menu rebuild at the end adds the category again.
            set
            {
                if (m_oToolChestViews != null && m_oToolChestViews.Count > 0)
                {
                    foreach (ToolChestView oView in m_oToolChestViews)
                    {
                        Revu.Application.ToolbarManager.RemoveItem(oView.Key);
                    }
                    Revu.Application.ToolbarManager.RemoveCategory(CATEGORY_TOOLSETS);
                    m_bInitializedCategory = false;
                    foreach (var oView in m_oToolChestViews)
                    {
                        // Pending item deletions are cleared for every set except My Tools and
                        // Recents before the removed event fires.
                        if (!oView.IsMyToolsOrRecents)
                        {
                            oView.ClearDeleteItems();
                        }

                        DoToolsetRemoved(oView);
                    }
                    m_oToolChestViews.Clear();
                }
                // Each new set is logged and raised as added; DoToolChestViewsUpdated then
                // registers them and rebuilds the menu.
                m_oToolChestViews = value;
                foreach (var view in m_oToolChestViews)
                {
                    LogAnalyticsToolsetLoaded(view, false);
                    DoToolsetAdded(view);
                }
                DoToolChestViewsUpdated();
            }
        }
    }
}
