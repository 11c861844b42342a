/*
 * Keeps the ordered list of tool set views in the tool chest panel, and keeps the toolbar
 * drop-down and the legacy toolbar manager in step with that list. Adding, importing, moving,
 * removing or replacing views all end in DoToolChestViewsUpdated, which rebuilds the drop-down
 * menu and calls SetSizes. SetSizes stacks the views in a vertically scrolled column and then
 * calls RefreshDisplay. Document-core event handlers refresh the panel or drop the selected tool
 * when documents, annotations, sequences or interaction modes change. User settings supply item
 * size and column widths, and a one-shot timer finishes loading My Tools settings after
 * preferences load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Search;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.UI.WinForms.Controls.Extensions;
using Mirilix.Windows.Extensions;
using Mirilix.Windows.Dialogs;
using System.Threading;
using System.Drawing.Imaging;
using System.Timers;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.FeatureFlags.Core;
using Mirilix.Windows.Tabs.ToolChest.Cells;
using Mirilix.Windows.Overlays.SequenceOverlays;
using Mirilix.DesktopUI.Utilities;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.Tabs
{
    /// <summary>
    /// Class for the toolchest
    /// </summary>
    public partial class DockTabToolChest : DockTab
    {
        #region --- Set / Cell Input ---

        /// <summary>
        /// Only detaches doc from _modelSource; the views, menu and layout are not touched here.
        /// </summary>
        internal void RemoveFromModelSource(Document doc)
        {
            _modelSource.Remove(doc);
        }

        #endregion --- Set / Cell Input ---

        #region --- Basic Functions ---

        /// <summary>
        /// Called when ToolChestViews are Updated (Moved, added, removed)
        /// </summary>
        public void DoToolChestViewsUpdated()
        {
            // -> Code
            SetSizes();

            // The menu is cleared first and rebuilt in m_oToolChestViews order on every call, so a
            // moved view shows in its new place and a removed view disappears.
            _mainToolChestDropDownButton.DropDownItems.Clear();

            // add the toolchest tabs to the toolbar button
            foreach (ToolChestView view in m_oToolChestViews)
            {
                // Each view contributes its own MenuItem, so menu order matches panel order.
                _mainToolChestDropDownButton.DropDownItems.Add(view.MenuItem);

                // register the toolchest with the toolbar manager
                this.RegisterWithToolbarManager(view);
            }

            // The separator and the manage entry are appended after every view, so they always
            // stay at the bottom of the menu.
            _mainToolChestDropDownButton.DropDownItems.Add(m_oViewMenuSeparator);
            _mainToolChestDropDownButton.DropDownItems.Add(m_oViewMenuManage);


            // The cloud opt-in entry is re-checked on every rebuild and is appended last only
            // while the service asks for it.
            if (CloudToolsetService.Instance.ShowOptInMenuItem)
                _mainToolChestDropDownButton.DropDownItems.Add(m_oViewMenuShowCloudToolsetOptIn);

            // Unsubscribing before subscribing keeps exactly one Closing handler attached however
            // often the menu is rebuilt; otherwise each rebuild would stack another handler.
            _mainToolChestDropDownButton.DropDown.Closing -= this.DropDown_Closing;
            _mainToolChestDropDownButton.DropDown.Closing += this.DropDown_Closing;
        }

        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Only closes caused by clicking an entry are cancelled, so the drop-down stays open
            // while several entries are toggled; clicking elsewhere or other close reasons still
            // close it.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                // Setting Cancel keeps the drop-down visible after the click has already been
                // handled by the item.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Does nothing when the ToolbarRefactoring flag is on; otherwise creates or updates one
        /// toolbar manager item per view, keyed by the view's Key.
        /// </summary>
        private void RegisterWithToolbarManager(ToolChestView pToolChestView)
        {
            // #10239 - The Tool sets with hyperlinks created originally screw up the toolbar manager
            // when we're trying not to use the toolbar manager. figured this was the best place to solve the problem
            if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarRefactoring])
            {
                // The category is created lazily once; the ToolChestViews setter removes it and
                // resets this flag, so it is recreated on the next registration.
                if (!this.m_bInitializedCategory)
                {
                    Revu.Application.ToolbarManager.AddCategory(DockTabToolChest.CATEGORY_TOOLSETS, CoreLoc.Translated.StrFeatureToolSets);
                    m_bInitializedCategory = true;
                }

                // An existing key only gets its text updated, so repeated calls from
                // DoToolChestViewsUpdated rename items instead of duplicating them.
                if (Revu.Application.ToolbarManager.ItemExists(pToolChestView.Key))
                {
                    Revu.Application.ToolbarManager.UpdateItemText(pToolChestView.Key, pToolChestView.Title);
                }
                else
                {
                    // New items are placed in the tool sets category, use the view's flyout button
                    // and are available in all view modes.
                    Revu.Application.ToolbarManager.InitializeItem(CATEGORY_TOOLSETS, pToolChestView.ToolStripDropDownButtonFlyout, pToolChestView.Key, pToolChestView.Title, ViewModePolicy.All);
                }
            }
        }

        /// <summary>
        /// Add a ToolChestViewToolSet
        /// </summary>
        /// <param name="pTitle">Toolset title</param>
        /// <param name="pHidden">Hidden</param>
        /// <param name="pPath">The path to the toolset</param>
        /// <param name="pAcrossAllProfiles">Across all profiles</param>
        public void AddToolChestViewToolSet(string pTitle, bool pHidden, string pPath, bool pAcrossAllProfiles)
        {
            // -> Code
            var pView = new ToolChestViewToolSet(this, pTitle, false, false, pPath, m_oColumns, _inputManager, this._dmsManager);

            // Hidden is set before InitializeToolSet so initialization already sees the final
            // visibility.
            pView.Hidden = pHidden;
            // InitializeToolSet receives true when no file exists yet at pPath.
            pView.InitializeToolSet(!File.Exists(pPath)); // non-permanent files
            // A tool set with no file on disk is written at once: marked dirty, and LockedByMe is
            // held true only around SaveToFile, then released.
            if (!File.Exists(pPath))
            {
                pView.SetDirty();
                pView.LockedByMe = true;
                pView.SaveToFile(false, false);
                pView.LockedByMe = false;
            }

            // New views are appended, so a newly added tool set appears last in the panel and
            // menu.
            m_oToolChestViews.Add(pView);
            this.RegisterWithToolbarManager(pView);

            // InTopLevel is assigned unconditionally here, so false clears it, unlike the
            // path-based overload.
            pView.InTopLevel = pAcrossAllProfiles;

            // Raise Event
            DoToolsetAdded(pView);

            // Rebuilds the menu and layout so the new view is shown and sized.
            DoToolChestViewsUpdated();

            // Logs the load for analytics with false as the second argument, as the other add
            // paths do.
            LogAnalyticsToolsetLoaded(pView, false);
        }

        /// <summary>
        /// Import a ToolChestViewToolSet
        /// </summary>
        /// <param name="pPath">Toolset path</param>
        /// <param name="pSilent">Do not show message boxes</param>
        public bool Import(string pPath, bool pSilent)
        {
            try
            {
                // The import target is the configuration folder plus only the source file name, so
                // two sources with the same file name map to the same target.
                var newPath = Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pPath));
                // A second candidate in the preference location is built only to test whether the
                // source is already the installed copy.
                var newPathInDir = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(pPath));
                // pExists is the currently loaded view at the target path, including the recents
                // view, or null.
                var pExists = FindToolChestViewByPath(newPath);

                // check whether or not the toolset already exists and is in the correct location.
                if (pExists != null && Win32Util.ComparePaths(newPathInDir, pPath))
                {
                    // Importing a file that is already loaded and already in place is refused; the
                    // error box is skipped in silent mode.
                    if (!pSilent)
                        _messageManager.DoErrorMessage(CoreLoc.Translated.StrToolSetAlreadyLoaded);
                    // Returns before any file is copied or deleted.
                    return false;
                }

                // An existing target file needs a decision: interactive imports ask to overwrite,
                // silent imports give up.
                if (File.Exists(newPath))
                {
                    if (!pSilent)
                    {
                        DialogQuestion pDiagQuestion = new DialogQuestion();

                        pDiagQuestion.SetupQuestion(CoreLoc.Translated.StrOverwriteToolSet,
                            CoreLoc.Translated.StrToolSetAlreadyExistsWouldYouLikeToOverwrite,
                            DialogQuestion.DialogQuestionEnum.Yes_No);

                        // Answering Yes unloads the view for the target and deletes the target
                        // file, so the File.Copy that follows does not hit an existing file.
                        if (pDiagQuestion.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                        {
                            if (pExists != null)
                                RemoveToolChestViewToolSet(pExists);
                            // Deletion is skipped when the source is the target itself, so the
                            // file being imported is not destroyed before it is copied.
                            if (!Win32Util.ComparePaths(newPath, pPath))
                                File.Delete(newPath);

                        }
                        else
                        {
                            // Answering No leaves the existing tool set and file as they are.
                            return false;
                        }
                    }
                    else
                    {
                        // Silent mode reports the skipped file name through the report log instead
                        // of a dialog.
                        DradeZa.Util.PDFUtil.Report.Msg(String.Format(CoreLoc.Translated.StrDidNotLoadSetFileAlreadyExists, Path.GetFileName(newPath)));
                        // Silent imports never overwrite an existing target.
                        return false;
                    }
                }

                // if we got here, we are cleared to import the toolset.

                File.Copy(pPath, newPath);

                // The copy is already done, so this nested try only logs a failure to clear
                // read-only and still lets the import continue.
                try
                {
                    // Folders a source may sit in when it is a cached or downloaded copy: studio
                    // cache, temp, internet cache and the local application data subfolder.
                    List<string> cachePathList = new List<string>();
                    cachePathList.Add(GetStudioCacheBasePath());
                    cachePathList.Add(Path.GetTempPath());
                    cachePathList.Add(System.Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
                    // The subfolder is appended with a literal backslash, matching Windows path
                    // rules.
                    cachePathList.Add(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Mirilix");
                    var fullPath = Path.GetFullPath(pPath).ToLower();
                    if (cachePathList.Where(s => fullPath.StartsWith(s.ToLower())).Any()
                        && ((File.GetAttributes(pPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                    {
                        // Remove the readonly flag (1.5.4 file storage stores them read only but now we also store other files in temp files, so can't do generically)
                        var att = File.GetAttributes(newPath);
                        // OR then XOR clears the read-only bit whether or not it was set:
                        // ReadOnly|Archive (0x21) becomes 0x21 ^ 0x01 = 0x20, Archive only.
                        att = (att | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly;
                        // The attribute change is applied to the imported copy; the source file
                        // keeps its own attributes.
                        File.SetAttributes(newPath, att);
                    }
                }
                catch (Exception e)
                {
                    // Attribute errors are logged only; the copied tool set still loads.
                    PDFUtil.Report.Err(e);
                }

                // Loads the copy synchronously, not across profiles, with pForceRelative true so a
                // file in the configuration folder is stored by relative path.
                AddToolChestViewToolSet(false, newPath, false, pSilent, false, true);

                // True means the file was copied and the add was attempted; the add's own result
                // is not checked.
                return true;
            }
            catch (Exception e)
            {
                // Any earlier failure, including the copy or the overwrite dialog, is logged here
                // and then falls through to the error message and false.
                PDFUtil.Report.Err(e, CoreLoc.Translated.StrErrorImportingToolSet);
            }
            // The error box appears only for interactive imports; the log entry is written in both
            // modes.
            if (!pSilent)
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrErrorImportingToolSet);
            }
            return false;
        }

        /// <summary>
        /// Walks from the studio manager singleton to its cache root provider; when called from
        /// Import, an exception here is caught by the attribute try block.
        /// </summary>
        private string GetStudioCacheBasePath()
        {
            return Tabs.Studio.StudioManager.Instance.StudioViewModel.Descriptor.StudioBehaviors.CacheRootPathProvider.GetBasePath();
        }

        /// <summary>
        /// Add a ToolChestViewToolSet
        /// </summary>
        /// <param name="pHidden">Hidden</param>
        /// <param name="pPath">ToolSet path</param>
        /// <param name="pAsyncronous">If asynchronous</param>
        /// <param name="pSilent">Do not show message boxes</param>
        /// <param name="pAcrossAllProfiles">Across all profiles</param>
        /// <returns></returns>
        public bool AddToolChestViewToolSet(bool pHidden, string pPath, bool pAsyncronous, bool pSilent, bool pAcrossAllProfiles, bool pForceRelative)
        {
            // -> Code
            if (FindToolChestViewByPath(pPath) != null)
                return false;

            // Paths already loaded, including the recents view's path, were rejected before this
            // try and return false without any message.
            try
            {

                // fullpath is only for the file existence check below; the view itself is built
                // from pPath.
                string fullpath = pPath;
                // A relative path is resolved against the configuration folder; resolution errors
                // are swallowed and leave fullpath as given.
                try
                {
                    if (!Path.IsPathRooted(fullpath))
                    {
                        fullpath = Win32Util.GetFullPath(Revu.Application.ConfigurationPath, fullpath);
                    }
                }
                catch
                {

                }

                // With pForceRelative, a rooted path whose folder is the configuration folder is
                // stored relative, e.g. <config>\Site.btx becomes Site.btx; files elsewhere stay
                // absolute.
                if (pForceRelative)
                {
                    try
                    {
                        // Relative paths are left alone, since they are already relative to the
                        // configuration folder.
                        if (Path.IsPathRooted(pPath))
                        {
                            // is in same dir? make relative
                            if (Win32Util.ComparePaths(Revu.Application.ConfigurationPath, Path.GetDirectoryName(pPath)))
                            {
                                pPath = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pPath);
                            }
                        }
                        
                    }
                    catch
                    {

                    }
                }

                // Constructed from the possibly relativized pPath, so the stored FullPath reflects
                // that choice.
                var pView = new ToolChestViewToolSet(this, pPath, m_oColumns, _inputManager, this._dmsManager);

                pView.Hidden = pHidden;
                // Loads the tool set contents, asynchronously when pAsyncronous is true.
                pView.LoadFromFile(pAsyncronous);
                // InitializeToolSet receives true when no file exists at the resolved path.
                pView.InitializeToolSet(!File.Exists(fullpath)); // the app needs to be able to delete it when the filepicker file requests it.

                // Appended after loading and initializing, so a failure in either leaves the list
                // unchanged.
                m_oToolChestViews.Add(pView);
                this.RegisterWithToolbarManager(pView);

                // InTopLevel is only ever set to true here; false leaves the view's default.
                if (pAcrossAllProfiles)
                    pView.InTopLevel = pAcrossAllProfiles;

                // Raise Event
                DoToolsetAdded(pView);

                DoToolChestViewsUpdated();

                LogAnalyticsToolsetLoaded(pView, false);

                return true;
            }
            catch (Exception e)
            {
                // Load errors show a message combining the exception text and a fixed notice,
                // unless silent; they are always logged.
                if (!pSilent)
                {
                    _messageManager.DoErrorMessage(e.Message + " " + CoreLoc.Translated.StrCouldNotLoadToolSet);
                }
                PDFUtil.Report.Err(e, CoreLoc.Translated.StrErrorLoadingToolSet);
            }
            // Reached only through the catch, so false here means an exception was thrown.
            return false;
        }

        /// <summary>
        /// Move a toolchest view up in the ordering
        /// </summary>
        /// <param name="pToolChestView"></param>
        public void MoveUp(ToolChestView pToolChestView)
        {
            // -> Code
            if (m_oToolChestViews.Contains(pToolChestView))
            {
                // IndexOf is safe to use because Contains has already confirmed membership.
                int iIndex = m_oToolChestViews.IndexOf(pToolChestView);

                // Index 0 cannot move up; otherwise, e.g. index 2 is removed and reinserted at 1,
                // swapping with its upper neighbour.
                if (iIndex > 0)
                {
                    m_oToolChestViews.RemoveAt(iIndex);
                    m_oToolChestViews.Insert(iIndex - 1, pToolChestView);

                    // The menu and layout are rebuilt only when the order actually changed.
                    DoToolChestViewsUpdated();
                }
            }
        }

        /// <summary>
        /// Move a toolchest view down in the ordering
        /// </summary>
        /// <param name="pToolChestView"></param>
        public void MoveDown(ToolChestView pToolChestView)
        {
            // -> Code
            if (m_oToolChestViews.Contains(pToolChestView))
            {
                // IndexOf is safe to use because Contains has already confirmed membership.
                int iIndex = m_oToolChestViews.IndexOf(pToolChestView);

                // The last view cannot move down; otherwise, e.g. index 1 of 4 is removed and
                // reinserted at 2.
                if (iIndex < m_oToolChestViews.Count - 1)
                {
                    m_oToolChestViews.RemoveAt(iIndex);
                    m_oToolChestViews.Insert(iIndex + 1, pToolChestView);

                    // The menu and layout are rebuilt only when the order actually changed.
                    DoToolChestViewsUpdated();
                }
            }
        }

        /// <summary>
        /// Remove a toolchest view from ToolChestViews
        /// </summary>
        /// <param name="pToolChestView"></param>
        public void RemoveToolChestViewToolSet(ToolChestView pToolChestView)
        {
            // -> Code
            if (pToolChestView != null)
            {
                // My Tools and Recents are never removed through this method; null and unknown
                // views are ignored as well.
                if (!pToolChestView.IsMyToolsOrRecents)
                {
                    // Views that are not in the list are ignored, so a second removal of the same
                    // view does nothing.
                    if (m_oToolChestViews.Contains(pToolChestView))
                    {
                        m_oToolChestViews.Remove(pToolChestView);
                        // The legacy toolbar item is removed only when the ToolbarRefactoring flag
                        // is off, matching RegisterWithToolbarManager.
                        if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarRefactoring])
                            Revu.Application.ToolbarManager.RemoveItem(pToolChestView.Key);

                        // Update icon files to not be in use
                        DoToolsetRemoved(pToolChestView);

                        // Rebuilds the menu without the removed entry and closes the gap in the
                        // layout.
                        DoToolChestViewsUpdated();
                    }
                }
            }
        }
        #endregion --- Basic Functions --- 

        #region --- Support Functions ---

        /// <summary>
        /// Rebuilds fonts and metrics from the theme; title row height is the title font height
        /// plus 3 scaled pixels, and width is 90 times the scale factor, e.g. 135 at 1.5.
        /// </summary>
        protected override void UpdateColors()
        {
            DETAIL_FONT = Theme.FontFactory.CreateBodyFont();
            Font = DETAIL_FONT;
            TITLE_FONT = new Font(DETAIL_FONT.FontFamily, TITLE_FONT_SIZE);
            DETAIL_HEADER_FONT = DETAIL_FONT;
            ROW_TITLE_HEIGHT = TITLE_FONT.GetHeight() + FormsUtil.ScaleUIHiRes(3);
            ROW_TITLE_WIDTH = (int)(FormsUtil.ScaleFactorHiRes * 90);
            // Alpha 153 of 255 gives the title box brush 60 percent opacity over the theme's
            // black.
            TITLE_BOX_BRUSH = new SolidBrush(Color.FromArgb(153, Theme.BlackColor));

            // The base class update runs after the fonts and metrics are replaced.
            base.UpdateColors();
        }

        /// <summary>
        /// Closing a document context only re-lays out the panel.
        /// </summary>
        private void m_oRedline_OnDocumentContextClosed(IDocumentContextCore pDocumentContext)
        {
            SetSizes();
        }

        /// <summary>
        /// On shutdown, pending item edits are finished first and then every file-backed tool set
        /// is saved; an exception stops the remaining saves and is logged.
        /// </summary>
        private void m_oRedline_OnRedlineClosing()
        {
            // -> Code
            try
            {
                // Close item
                ToolChestItemEditItem();

                // Save based on place
                foreach (ToolChestView pView in m_oToolChestViews)
                {
                    // My Tools view - this is saved to app dir
                    if (pView is ToolChestViewToolSet)
                    {
                        (pView as ToolChestViewToolSet).SaveToFile(true, true);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged so shutdown continues.
                DradeZa.Util.PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Reacts only to non-empty switches in non-temporary documents, judged by the first
        /// annotation.
        /// </summary>
        void m_oRedline_OnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            // -> Code
            if (pAnnotations != null && pAnnotations.Count > 0)
            {
                // Temporary documents never clear the tool selection.
                if (!pAnnotations[0].Document.IsTemp)
                {
                    // A measurement markup, or a sticky add-annotation interaction, counts as the
                    // selected tool still being in use.
                    AnnotationMarkup pMarkup = pAnnotations[0] as AnnotationMarkup;

                    //CR #15 unselect stamp item and all others
                    bool bIsMeasureOrStampedInteraction = ((pMarkup != null && pMarkup.IsMeasure)
                        || (_inputManager.StickyInterractionMode && _inputManager.CurrentInteraction is IAddAnnotation));

                    // Check for program selecting new interaction
                    if (SelectedItem != null && !IsFreeTextSticky() && !bIsMeasureOrStampedInteraction)
                    {
                        // Deselect items
                        foreach (ToolChestView pView in m_oToolChestViews)
                        {
                            // When a tool is selected, free text is not sticky and the switch was
                            // not from a measure or sticky add, every view's selection is cleared
                            // and default interaction is restored.
                            pView.ClearSelectedItem();
                        }

                        // Set proper input manager
                        _inputManager.SetDefaultInteraction();

                        // Refresh
                        RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Updates document-dependent state first, then re-lays out, then restores tool mode for
        /// the new document.
        /// </summary>
        void m_oRedline_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            // -> Update stuff
            UpdateDocument(pDocumentContext as DocumentContext);

            // -> Code
            SetSizes();

            // -> Set mode
            if (pDocumentContext != null)
            {
                // Only in documents that allow commenting, and only when a tool is still selected
                // while input is in default mode, does the selected tool become active again.
                if (pDocumentContext.Document.DocSecurityFlags.CanComment)
                {
                    if (SelectedItem != null && _inputManager.IsDefaultInteractionMode)
                        SetInteractiveMode();
                }
            }
        }

        /// <summary>
        /// Page switches only refresh sequence state for the new page.
        /// </summary>
        void Core_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            UpdateSequencesPage(pDocumentContext as DocumentContext);
        }

        /// <summary>
        /// Rebuilds in documents other than the active one are ignored.
        /// </summary>
        void Core_OnAnnotationsRebuild(Document pDocument, string pText)
        {
            // -> Local Variables
            var pContext = Redline.Core.ActiveDocumentContext;

            // -> Check
            if (pContext == null || pDocument != pContext.Document)
            {
                // Covers both no active context and a rebuild of a background document.
                return;
            }

            // -> Code
            UpdateDocument(Redline.Core.FindDocumentContext(pDocument));
        }

        /// <summary>
        /// Occurs when the sequences are updated
        /// </summary>
        /// <param name="pSequenceItem"></param>
        void Documents_OnSequenceUpdated(BSISequenceItem pSequenceItem)
        {
            // A single sequence item change is applied directly without rebuilding the document.
            SequenceUpdateInstance(pSequenceItem);
        }

        /// <summary>
        /// Called when sequences are updated
        /// </summary>
        /// <param name="pDocument"></param>
        void Documents_OnSequencesUpdated(Document pDocument, bool pStudioLoading)
        {
            // Documents without an open context are skipped.
            var oContext = Redline.Core.FindDocumentContext(pDocument);
            if (oContext != null)
            {
                UpdateDocument(oContext);
            }
        }

        /// <summary>
        /// Called when actions are updated
        /// </summary>
        /// <param name="pDocument"></param>
        void Documents_OnActionsUpdated(Document pDocument)
        {
            // Documents without an open context are skipped.
            var oContext = Redline.Core.FindDocumentContext(pDocument);
            if (oContext != null)
            {
                UpdateDocument(oContext);
            }
        }

        /// <summary>
        /// Opening a document refreshes the panel, e.g. so enabled states follow the new document.
        /// </summary>
        void Documents_OnDocOpen(Document pDocument, bool pFocus)
        {
            RefreshDisplay();
        }

        void Documents_OnDocClosed(Document pDocument, bool pExiting)
        {
            // While the application is exiting, closing documents does not trigger refreshes.
            if (!pExiting)
            {
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Any mouse down in the input manager commits the item being edited.
        /// </summary>
        private void InputManager_MouseDownEvent(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ToolChestItemEditItem();
        }
        /// <summary>
        /// Called when mode switches
        /// </summary>
        /// <param name="pInteractionMode"></param>
        void m_oRedline_OnInteractionModeSwitch(string pInteractionMode)
        {
            // -> Code
            if (!IsPropertiesMode)
            {
                // Outside properties mode, switching to any mode other than these two deselects
                // the selected tool.
                if (pInteractionMode != "MyToolChest" && pInteractionMode != "FormatPainter")
                {
                    if (SelectedItem != null)
                    {
                        // Deselects by selecting at an empty point with true as the second
                        // argument.
                        SelectItem(BBPoint.Empty, true);
                    }
                }
            }
        }

        /// <summary>
        /// Missing ItemSize falls back to DEFAULT_ITEM_SIZE; a malformed value makes int.Parse
        /// throw.
        /// </summary>
        public override void LoadUserSettings(XElement pXel)
        {
            var node = pXel.Element("ItemSize");
            m_iItemSize = (node != null) ? int.Parse(node.Value) : DEFAULT_ITEM_SIZE;
            // The slider holds the size minus ITEM_SIZE_RANGE and is set only when that lies in
            // 0..ITEM_SIZE_RANGE; were the range 32, size 48 gives 16 and size 20 gives -12,
            // leaving the slider untouched.
            int calcRange = m_iItemSize - ITEM_SIZE_RANGE;
            if(calcRange >= 0 && calcRange <= ITEM_SIZE_RANGE)_bbSliderSize.Value = calcRange;
            // The My Tools element is stored in m_oMyToolsXel, not applied here.
            m_oMyToolsXel = pXel.Element("MyTools");

            // A missing or non-numeric UploadToCloudCount leaves the current value unchanged.
            node = pXel.Element("UploadToCloudCount");
            int uploadCount;
            if (node != null && int.TryParse(node.Value, out uploadCount))
                UploadToCloudCount = uploadCount;

            // The base class reads its own settings after this tab's values are set.
            base.LoadUserSettings(pXel);
        }

        /// <summary>
        /// Starts deferred My Tools loading when a pending node exists, then lays the four columns
        /// end to end from the stored preference widths.
        /// </summary>
        void PreferenceManager_OnLoaded(double pDouble)
        {
            // -> My Tools
            if (m_oMyToolsNode != null)
            {
                var pView = FindToolChestView(CoreLoc.Translated.StrMyTools) as ToolChestViewToolSet;

                if (pView != null)
                {
                    // MigrateMyToolsBegin here pairs with MigrateMyToolsEnd in LoadFromFileThread.
                    pView.MigrateMyToolsBegin();
                    m_oMyToolsLoadTimer = new System.Timers.Timer(1000); // 1 sec
                    // AutoReset false makes the timer fire once, one second after starting.
                    m_oMyToolsLoadTimer.AutoReset = false;
                    m_oMyToolsLoadTimer.Elapsed += this.LoadFromFileThread;
                    m_oMyToolsLoadTimer.Start();
                }
            }

            // ->  Column Settings
            m_oColumns[0].SetSize(0, DradeZa.APreferences.Keg.ToolChestColumn0Width);
            // Each column starts where the previous one ends: widths 100, 60 and 80 give starts 0,
            // 100, 160 and 240.
            m_oColumns[1].SetSize(m_oColumns[0].Start + m_oColumns[0].Width, DradeZa.APreferences.Keg.ToolChestColumn1Width);
            m_oColumns[2].SetSize(m_oColumns[1].Start + m_oColumns[1].Width, DradeZa.APreferences.Keg.ToolChestColumn2Width);
            m_oColumns[3].SetSize(m_oColumns[2].Start + m_oColumns[2].Width, DradeZa.APreferences.Keg.ToolChestColumn3Width);
        }

        /// <summary>
        /// Runs on a thread-pool thread, as a System.Timers.Timer without a synchronizing object
        /// does; it applies the stored My Tools settings, then initializes and finishes migration.
        /// </summary>
        void LoadFromFileThread(object sender, ElapsedEventArgs e)
        {
            // Disabled at once so the callback cannot run again while this one works.
            m_oMyToolsLoadTimer.Enabled = false;
            try
            {
                if (m_oMyToolsNode != null)
                {
                    var pView = FindToolChestView(CoreLoc.Translated.StrMyTools) as ToolChestViewToolSet;

                    if (pView != null)
                    {
                        pView.LoadUserSettings(m_oMyToolsNode);
                        // The lookup table is also used by other code, so registration happens
                        // under m_oLookupSyncRoot.
                        lock (m_oLookupSyncRoot)
                        {
                            pView.RegisterItems(_lookupTbl);
                        }
                        pView.InitializeToolSet(false);
                        pView.MigrateMyToolsEnd();
                    }
                }
            }
            finally
            {
                // Cleared in finally so the deferred load never repeats, even when it throws.
                m_oMyToolsNode = null;
                m_oMyToolsLoadTimer = null;
            }

            // Refresh ...
            TryRefresh();
        }

        /// <summary>
        /// Writes item size and upload count to the XML; column widths 1 to 3 go to the preference
        /// store instead, while column 0 is not written here.
        /// </summary>
        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // -> Code
            pXmlTextWriter.WriteElementString("ItemSize", m_iItemSize.ToString());
            pXmlTextWriter.WriteElementString("UploadToCloudCount", UploadToCloudCount.ToString());

            DradeZa.APreferences.Keg.ToolChestColumn1Width = m_oColumns[1].Width;
            DradeZa.APreferences.Keg.ToolChestColumn2Width = m_oColumns[2].Width;
            DradeZa.APreferences.Keg.ToolChestColumn3Width = m_oColumns[3].Width;

            // The base class writes its own settings after this tab's elements.
            base.SaveUserSettings(pXmlTextWriter);
        }

        /// <summary>
        /// The parameterless form allows one extra layout pass when the scroll bar appears or the
        /// scroll position is clamped.
        /// </summary>
        internal void SetSizes()
        {
            this.SetSizes(true);
        }

        /// <summary>
        /// Set the sizes
        /// </summary>
        internal void SetSizes(bool pAllowRecursion)
        {
            // -> Local Variables
            int iBaseHeight = 0;
            // Running layout offset in content coordinates, starting below the toolbar strip and
            // growing by each view's height.
            int iAdditionalHeight = _toolStripMyTools.Height;
            int iScrollVisableWidth;
            IDockParent oParent;

            oParent = this.DockParent;
            if (oParent != null && oParent.HasTabMover)
            {
                _searchBox.RightMargin = Constants.TAB_HEADER_SIZE;
            }
            else
            {
                _searchBox.RightMargin = 0;
            }

            _toolStripMyTools.UpdateSpringSize();
            // The cached visibility from the previous pass decides how much width the scroll bar
            // takes.
            iScrollVisableWidth = m_bCachedScrollVisable ? vScrollBar.Width : 0;
            // Visible area: below the toolbar strip, above the slider panel, minus the scroll bar
            // width.
            var pRectClient = new BBRectangle(0, _toolStripMyTools.Height, Width - iScrollVisableWidth, Height - _bbPanelSlider.Height - _toolStripMyTools.Height);

            foreach (ToolChestView pView in m_oToolChestViews)
            {
                // Recents views get their item count set before sizing, since the count affects
                // their height.
                if (pView.IsRecents)
                {
                    SetToolsItemNumber(pView);
                }

                // Each view's top is the toolbar height plus earlier view heights minus the scroll
                // offset; toolbar 25, views 100 and 200, scroll 40 puts the second view at 85.
                pView.SetSize(iBaseHeight, iAdditionalHeight - m_iScrollPosition, Width - iScrollVisableWidth, m_iHeaderHeight, FormsUtil.ScaleUIHiRes(m_iItemSize), 4);
                pView.SetBounds(pRectClient);

                iAdditionalHeight += pView.Height;
            }

            // The scroll range is the total height of all views.
            vScrollBar.Maximum = iAdditionalHeight - _toolStripMyTools.Height;
            // One small scroll step is half a scaled item.
            vScrollBar.SmallChange = FormsUtil.ScaleUIHiRes(m_iItemSize) / 2;
            // The page size tracks the visible height; a zero or negative height keeps the
            // previous LargeChange.
            if (pRectClient.Height > 0)
                vScrollBar.LargeChange = pRectClient.Height;

            // The scroll bar is needed only when the content is taller than one page.
            bool scrollVisable = vScrollBar.Maximum > vScrollBar.LargeChange;
            // Showing or hiding the bar changes the usable width and resets scrolling, so layout
            // is redone once with recursion off to avoid flipping back and forth.
            if (m_bCachedScrollVisable != scrollVisable)
            {
                m_bCachedScrollVisable = scrollVisable;
                m_iScrollPosition = 0;
                vScrollBar.Value = 0;
                vScrollBar.Visible = scrollVisable;

                if (pAllowRecursion)
                {
                    this.SetSizes(false);
                    return;
                }
            }

            // Scrolled past the end, the position is pulled back so the last page fills the view:
            // maximum 500, page 300, position 350 becomes 200; negative results become 0.
            if (m_iScrollPosition + pRectClient.Height > vScrollBar.Maximum)
            {
                m_iScrollPosition = vScrollBar.Maximum - pRectClient.Height;
                if (m_iScrollPosition < 0)
                    m_iScrollPosition = 0;
                vScrollBar.Value = m_iScrollPosition;
                if (pAllowRecursion)
                {
                    this.SetSizes(false);
                    return;
                }
            }

            // Only the final pass reaches here, since recursive calls return early, so one refresh
            // follows each layout.
            RefreshDisplay();
        }

        #endregion --- Support Functions ---

        #region --- Common Functions ---

        /// <summary>
        /// Refresh the display - must always be called from main thread
        /// </summary>
        public void RefreshDisplay()
        {
            // -> Code
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                // Calls from other threads, such as the My Tools timer, are re-posted
                // asynchronously to the UI thread and return at once.
                Redline.Core.GetInvoker().BeginInvoke(new Action(RefreshDisplay));
                return;
            }

            _toolStripMyTools.Enabled = Redline.Core != null;
            // The manage entry's enabled state is re-checked against the entitlement on every
            // refresh.
            m_oViewMenuManage.Enabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ManageToolSets");

            this.Refresh();
        }

        /// <summary>
        /// Get Tool Chest Titles
        /// </summary>
        /// <returns></returns>
        public string[] GetToolChestTitles()
        {
            // -> Local Variables
            List<string> oLstTabs = new List<string>();

            // -> Code
            foreach (ToolChestView pView in m_oToolChestViews)
            {
                // The recent tools view is left out of the titles; hidden views are included.
                if (pView != m_oViewRecentTools)
                {
                    oLstTabs.Add(pView.Title);
                }
            }

            return oLstTabs.ToArray();
        }

        internal ToolChestView FindToolChestViewByFileName(string pPath)
        {
            // Matches by file name only, ignoring folder, extension and case, so C:\a\Tools.btx
            // matches d:\b\tools.xml; the recents view is checked first.
            if (Path.GetFileNameWithoutExtension(m_oViewRecentTools.FullPath).Equals(Path.GetFileNameWithoutExtension(pPath), StringComparison.OrdinalIgnoreCase))
                return m_oViewRecentTools;

            foreach (ToolChestView pView in m_oToolChestViews)
            {
                if (Path.GetFileNameWithoutExtension(pView.FullPath).Equals(Path.GetFileNameWithoutExtension(pPath), StringComparison.OrdinalIgnoreCase))
                {
                    return pView;
                }
            }

            return null;
        }

        /// <summary>
        /// Find ToolChestView by path from ToolChestViews
        /// </summary>
        /// <param name="pPath">The path</param>
        /// <returns></returns>
        internal ToolChestView FindToolChestViewByPath(string pPath, bool includeRecents = true)
        {
            // Recents is checked first unless includeRecents is false; Win32Util.ComparePaths
            // decides equality, then the first matching view in list order wins.
            if (includeRecents && Win32Util.ComparePaths(m_oViewRecentTools.FullPath, pPath))
                return m_oViewRecentTools;

            foreach (ToolChestView pView in m_oToolChestViews)
            {
                if (Win32Util.ComparePaths(pView.FullPath, pPath))
                {
                    return pView;
                }
            }

            return null;
        }

        /// <summary>
        /// Find Active ToolChestView by title from ToolChestViews
        /// </summary>
        /// <param name="pTitle">The title</param>
        /// <returns></returns>
        internal ToolChestView FindActiveToolChestView(string pTitle)
        {
            // Hidden views are skipped; titles match exactly and case-sensitively, and the first
            // match wins.
            foreach (ToolChestView pView in m_oToolChestViews.Where(tcv=>!tcv.Hidden))
            {
                if (pView.Title == pTitle)
                {
                    return pView;
                }
            }

            return null;
        }

        /// <summary>
        /// Find ToolChestView by title from ToolChestViews
        /// </summary>
        /// <param name="pTitle">The title</param>
        /// <returns></returns>
        internal ToolChestView FindToolChestView(string pTitle)
        {
            // Unlike FindActiveToolChestView, hidden views are included; the first exact title
            // match wins.
            foreach (ToolChestView pView in m_oToolChestViews)
            {
                if (pView.Title == pTitle)
                {
                    return pView;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Find ToolChestView by point from ToolChestViews
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        internal ToolChestView FindToolChestView(BBPoint pPoint)
        {
            // Hit test on the icon or header area; the first view in list order whose rectangle
            // contains the point wins.
            foreach (ToolChestView pView in m_oToolChestViews)
            {
                if (pView.IconRectangle.Contains(pPoint) || pView.HeaderRectangle.Contains(pPoint))
                {
                    return pView;
                }
            }

            return null;
        }
        #endregion --- Common Functions ---

        #region --- CS Interface Functions ---

        /// <summary>
        /// Set ToolChestViews and update ToolChest
        /// </summary>
        internal List<ToolChestView> ToolChestViews
        {
            get
            {
                return m_oToolChestViews;
            }
            // Replacing the list tears down every old view before adopting the new one, so toolbar
            // items, delete lists and removal events do not carry over.
            set
            {
                // -> Remove Old
                if (m_oToolChestViews != null)
                {
                    if (m_oToolChestViews.Count > 0)
                    {
                        // Legacy toolbar items and the category are removed only when the flag is
                        // off, and the category flag is reset so it is recreated for the new list.
                        if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarRefactoring])
                        {
                            // Delete toolbar menu items
                            foreach (ToolChestView pView in m_oToolChestViews)
                            {
                                Revu.Application.ToolbarManager.RemoveItem(pView.Key);
                            }
                            Revu.Application.ToolbarManager.RemoveCategory(CATEGORY_TOOLSETS);
                            m_bInitializedCategory = false;
                        }

                        foreach (ToolChestView pView in m_oToolChestViews)
                        {
                            // Pending delete items are cleared for user tool sets only; My Tools
                            // and Recents keep theirs.
                            if (!pView.IsMyToolsOrRecents)
                            {
                                // #50172 - Clear ToolChestItems from added delete list, so they don't persist to other toolsets
                                pView.ClearDeleteItems();
                            }

                            // Each old view, including My Tools and Recents, raises the removed
                            // event.
                            DoToolsetRemoved(pView);
                        }

                        // Remove
                        m_oToolChestViews.Clear();
                    }
                }

                // -> Set new List
                m_oToolChestViews = value;

                // Every new view is logged and raises the added event before the rebuild
                // re-registers it with the toolbar manager.
                foreach (ToolChestView pView in m_oToolChestViews)
                {
                    LogAnalyticsToolsetLoaded(pView, false);
                    DoToolsetAdded(pView);
                }

                // -> Update ToolChest
                DoToolChestViewsUpdated();
            }
        }
        #endregion --- CS Interface Functions ---
    }
}
