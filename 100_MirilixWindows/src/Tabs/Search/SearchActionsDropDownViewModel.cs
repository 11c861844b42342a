/*
 * Backs a search-results drop-down whose commands turn search hits into markups (hyperlink,
 * bookmark, redaction mark, highlight, underline, squiggly, strikethrough) or count measures, each
 * passed on to the owning search tab along with whether it targets checked or selected hits. The
 * search tab reports document permissions and result kinds through RefreshEnabledState, which
 * stores them and asks every command to re-query its enabled state. BuildCustomCountList fills a
 * master list of count tools grouped under header entries, and RefreshFilteredSet copies a
 * text-filtered view of it into the collection the UI binds to. The build methods must end with
 * RefreshFilteredSet, or the bound list keeps stale entries.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Features;
using DradeZa.Annotations;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DradeZa;


namespace Mirilix.Windows.Tabs.Search
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Every command's execute delegate reads _checkedOrSelected when it runs, so changing
    /// CheckedOrSelected retargets all actions without rebuilding them.
    /// </summary>
    public class SearchActionsDropDownViewModel : ViewModel
    {
        #region "Fields"

        /// <summary>
        /// Search tab that performs every action; each command just forwards to it.
        /// </summary>
        private DockTabSearch2 _dockTabSeach;
        /// <summary>
        /// Master list of headers and count tools in build order; nothing binds to it directly.
        /// </summary>
        private ObservableCollection<IMeasureCountItem> _measureCountItems;
        /// <summary>
        /// Filtered copy exposed as MeasureCountItems; it changes only when RefreshFilteredSet
        /// runs.
        /// </summary>
        private RangeObservableCollection<IMeasureCountItem> _filterdMeasureCountItems;
        private String _searchText;
        /// <summary>
        /// Chooses the target of every action and which label each Str* property returns.
        /// </summary>
        private CheckedOrSelectedEnum _checkedOrSelected;
        private bool _applyBookmarkVisible;
        private bool _markForRedactionVisible;

        /// <summary>
        /// True when the results include text hits; gates bookmark, underline, squiggly,
        /// strikethrough and the per-tool count commands.
        /// </summary>
        private bool _searchContainsTextResult;
        /// <summary>
        /// Derived in RefreshEnabledState as text or visual hits; gates hyperlink, redaction,
        /// highlight and CanCreateMeasure.
        /// </summary>
        private bool _searchContainsPdfContentResult;
        /// <summary>
        /// Permissions of the searched document, combined with the result-kind flags in each
        /// command's can-execute test.
        /// </summary>
        private DradeZa.Security.DocSecurityFlags _searchDocSecurityFlags;
        #endregion

        #region "Constructor"
        public SearchActionsDropDownViewModel(DockTabSearch2 pDockTabSearch)
        {
            _markForRedactionVisible = false;
            _dockTabSeach = pDockTabSearch;
            //commands
            ApplyHyperlink = new RelayCommand<object>(o => _dockTabSeach.ApplyHyperLinkExecution(_checkedOrSelected == CheckedOrSelectedEnum.Checked), o => _searchDocSecurityFlags.CanEdit 
                                                                                                                                                                            && _searchDocSecurityFlags.CanSaveRemote 
                                                                                                                                                                            && _searchContainsPdfContentResult);
            // Bookmarks need assemble and remote-save rights plus text hits, and ignore the
            // checked or selected choice.
            ApplyBookmark = new RelayCommand<object>(o => _dockTabSeach.ApplyBookmarkExecution(), o => _searchDocSecurityFlags.CanAssembleDocument 
                                                                                                            && _searchDocSecurityFlags.CanSaveRemote
                                                                                                            && _searchContainsTextResult);
            // Redaction additionally needs the MARK_FOR_REDACTION feature to be on, checked each
            // time the command is queried.
            ApplyMarkForRedaction = new RelayCommand<object>(o => _dockTabSeach.ApplyMarkuForRedactionExecution(_checkedOrSelected == CheckedOrSelectedEnum.Checked), 
                o => _searchDocSecurityFlags.CanEdit && _searchContainsPdfContentResult && _searchDocSecurityFlags.CanSaveRemote && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.MARK_FOR_REDACTION));
            // Highlight accepts any hit, text or visual, while the three text markups below
            // require text hits.
            ApplyHighlight = new RelayCommand<object>(o => _dockTabSeach.ApplyHighlightExecution(_checkedOrSelected == CheckedOrSelectedEnum.Checked),
                o => _searchDocSecurityFlags.CanComment && _searchContainsPdfContentResult);
            ApplyUnderline = new RelayCommand<object>(o => _dockTabSeach.ApplyUnderlineExecution(_checkedOrSelected == CheckedOrSelectedEnum.Checked),
                o => _searchDocSecurityFlags.CanComment && _searchContainsTextResult);
            ApplySquiggly = new RelayCommand<object>(o => _dockTabSeach.ApplySquigglyExecution(_checkedOrSelected == CheckedOrSelectedEnum.Checked),
                o => _searchDocSecurityFlags.CanComment && _searchContainsTextResult);
            ApplyStrikethrough = new RelayCommand<object>(o => _dockTabSeach.ApplyStrickthroughExecution(_checkedOrSelected == CheckedOrSelectedEnum.Checked),
                o => _searchDocSecurityFlags.CanComment && _searchContainsTextResult);

            //count measure commands
            ApplyDefaultCountCheckMark = new RelayCommand<object>(o => CreateCountMeasure(Types.Core.Enums.MeasureCountStyleEnum.Checkmark),o => _searchDocSecurityFlags.CanComment);
            // The default-shape count commands test only comment rights, not the result kind.
            ApplyDefaultCountTriangle = new RelayCommand<object>(o => CreateCountMeasure(Types.Core.Enums.MeasureCountStyleEnum.Triangle),o => _searchDocSecurityFlags.CanComment);
            ApplyDefaultCountSquare = new RelayCommand<object>(o => CreateCountMeasure(Types.Core.Enums.MeasureCountStyleEnum.Square),o => _searchDocSecurityFlags.CanComment);
            ApplyDefaultCountCircle = new RelayCommand<object>(o => CreateCountMeasure(Types.Core.Enums.MeasureCountStyleEnum.Circle),o => _searchDocSecurityFlags.CanComment);
            ApplyDefaultCountDiamond = new RelayCommand<object>(o => CreateCountMeasure(Types.Core.Enums.MeasureCountStyleEnum.Diamond),o => _searchDocSecurityFlags.CanComment);

            // Both lists start empty and are reused across rebuilds; only their contents are
            // replaced.
            _measureCountItems = new ObservableCollection<IMeasureCountItem>();
            _filterdMeasureCountItems = new RangeObservableCollection<IMeasureCountItem>();

            // Defaults assume all permissions and both result kinds, so until the first
            // RefreshEnabledState every command is enabled, except redaction when its feature is
            // off.
            _checkedOrSelected = CheckedOrSelectedEnum.Checked;
            _searchDocSecurityFlags = DradeZa.Security.DocSecurityFlags.SECURITY_FLAGS_ALL;
            _searchContainsTextResult = true;
            _searchContainsPdfContentResult = true;
        }
        #endregion
        #region "Insure Data Access Safty"
        /// <summary>
        /// Called by the search tab when the document or the results change; after storing the
        /// inputs it notifies each command and CanCreateMeasure so bound controls update.
        /// </summary>
        internal void RefreshEnabledState(DradeZa.Security.DocSecurityFlags pDocSecurityFlags, bool pIsTextResult, bool pIsVisualResult)
        {
            _searchContainsTextResult = pIsTextResult;
            // Example: pIsTextResult false and pIsVisualResult true gives PDF content true, so
            // highlight, hyperlink and redaction can run but underline, squiggly, strikethrough
            // and bookmark cannot.
            _searchContainsPdfContentResult = pIsTextResult || pIsVisualResult;
            _searchDocSecurityFlags = pDocSecurityFlags;
            ApplyHyperlink.RaiseCanExecuteChanged();
            ApplyBookmark.RaiseCanExecuteChanged();
            ApplyMarkForRedaction.RaiseCanExecuteChanged();
            ApplyHighlight.RaiseCanExecuteChanged();
            ApplyUnderline.RaiseCanExecuteChanged();
            ApplySquiggly.RaiseCanExecuteChanged();
            ApplyStrikethrough.RaiseCanExecuteChanged();
            // CanCreateMeasure is a computed property, so it needs an explicit change notice to be
            // re-read.
            RaisePropertyChanged(nameof(CanCreateMeasure));
            ApplyDefaultCountCheckMark.RaiseCanExecuteChanged();
            ApplyDefaultCountTriangle.RaiseCanExecuteChanged();
            ApplyDefaultCountSquare.RaiseCanExecuteChanged();
            ApplyDefaultCountCircle.RaiseCanExecuteChanged();
            ApplyDefaultCountDiamond.RaiseCanExecuteChanged();

            // Per-tool count commands live on each list item and read CanCreateMeasure through
            // their parent, so each must be told separately; headers are skipped by the type
            // filter.
            foreach (var c in _measureCountItems.OfType<SearchActionMeasureCount>())
            {
                c.ApplyCountCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion
        #region "Public Functions"
        /// <summary>
        /// Switching between Checked and Selected changes both the labels and what the commands act
        /// on.
        /// </summary>
        public CheckedOrSelectedEnum CheckedOrSelected 
        { 
             get {return _checkedOrSelected;}
             set 
             {
                 if (_checkedOrSelected != value)
                 {
                     _checkedOrSelected = value;
                     // Passing null tells bindings that every property may have changed, so all
                     // the Str* labels are re-read at once.
                     RaisePropertyChanged(null);
                 }
             }
         }

        /// <summary>
        /// Used by each per-tool count command; needs comment rights and any text or visual hit.
        /// </summary>
        public bool CanCreateMeasure
        {
            get { return _searchDocSecurityFlags.CanComment && _searchContainsPdfContentResult; }
        }

        /// <summary>
        /// Count measure in a default shape, applied to checked or selected hits according to the
        /// current mode.
        /// </summary>
        internal void CreateCountMeasure(Types.Core.Enums.MeasureCountStyleEnum pMeasureCountStyle)
        {
            _dockTabSeach.CreateCountMeasure(pMeasureCountStyle, _checkedOrSelected == CheckedOrSelectedEnum.Checked);
        }

        /// <summary>
        /// Count measure copied from a tool chest annotation; called by
        /// SearchActionMeasureCount.ApplyCountCommand.
        /// </summary>
        internal void CreateCountMeasure(AnnotationMeasureCount pToolChestCountAnnot)
        {
            _dockTabSeach.CreateCountMeasure(pToolChestCountAnnot, _checkedOrSelected == CheckedOrSelectedEnum.Checked);
        }

        public void AddSearchActionMeasureCountHeader(String pName)
        {
            _measureCountItems.Add(new SearchActionMeasureCountHeader(pName));
        }

        /// <summary>
        /// Returns false and adds nothing unless the annotation is a count measure; callers must
        /// call RefreshFilteredSet afterwards for the item to appear in MeasureCountItems.
        /// </summary>
        public Boolean AddSearchActionMeasureCount(AnnotationMarkup pToolChestCountAnnot, System.Drawing.Bitmap pBmp)
        {
            if (pToolChestCountAnnot is AnnotationMeasureCount annot)
            {
                _measureCountItems.Add(new SearchActionMeasureCount(this, annot, pBmp));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resetting SearchText first refilters from the old master list, so the bound list keeps
        /// the old entries until the next RefreshFilteredSet after the master list is refilled.
        /// </summary>
        internal void ClearSearchActionMeasureCountList()
        {
            SearchText = "";
            _measureCountItems.Clear();
        }

        /// <summary>
        /// Set by BuildCustomCountList: true only in Selected mode with exactly one selection.
        /// </summary>
        public bool ApplyBookmarkVisible
        {
            get { return _applyBookmarkVisible; }
            set
            {
                if (_applyBookmarkVisible != value)
                {
                    _applyBookmarkVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool MarkForRedactionVisible
        {
            get { return _markForRedactionVisible; }
            set
            {
                if(_markForRedactionVisible != value)
                {
                    _markForRedactionVisible = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion
        #region "String resources"
        /// <summary>
        /// Checked mode returns the wording for checked results; otherwise the general
        /// add-hyperlink label.
        /// </summary>
        public string StrApplyHyperlink
        {
            get
            {
                if (_checkedOrSelected == CheckedOrSelectedEnum.Checked)
                    return CoreLoc.Translated.StrHyperlinkChecked;
                else
                    return CoreLoc.Translated.StrAddHyperlink;
            }
        }

        public string StrApplyBookmark
        {
            get { return CoreLoc.Translated.StrAddBookmark; }
        }

        public string StrMarkForRedaction
        {
            get { return CoreLoc.Translated.StrFeatureMarkForRedaction; }
        }

        public string StrApplyCountMeasure
        {
            get
            {
                if (_checkedOrSelected == CheckedOrSelectedEnum.Checked)
                    return CoreLoc.Translated.StrApplyCountMeasurementToChecked;
                else
                    return CoreLoc.Translated.StrApplyCountMeasurement;
            }
        }

        public string StrApplyHighlight
        {
            get
            {
                if (_checkedOrSelected == CheckedOrSelectedEnum.Checked)
                    return CoreLoc.Translated.StrHighlightChecked;
                else
                    return CoreLoc.Translated.StrHighlight;
            }
        }

        public string StrApplyUnderline
        {
            get
            {
                if (_checkedOrSelected == CheckedOrSelectedEnum.Checked)
                    return CoreLoc.Translated.StrUnderlineChecked;
                else
                    return CoreLoc.Translated.StrUnderline;
            }
        }

        public string StrApplySquiggly
        {
            get
            {
                if (_checkedOrSelected == CheckedOrSelectedEnum.Checked)
                    return CoreLoc.Translated.StrSquigglyChecked;
                else
                    return CoreLoc.Translated.StrFeatureSquiggly;
            }
        }

        public string StrApplyStrikethrough
        {
            get
            {
                if (_checkedOrSelected == CheckedOrSelectedEnum.Checked)
                    return CoreLoc.Translated.StrStrikethroughChecked;
                else
                    return CoreLoc.Translated.StrStrikethrough;
            }
        }

        public IBBCommand ApplyHyperlink { get; }

        public IBBCommand ApplyBookmark { get; }

        public IBBCommand ApplyMarkForRedaction { get; }

        public IBBCommand ApplyHighlight { get; }

        public IBBCommand ApplyUnderline { get; }

        public IBBCommand ApplySquiggly { get; }

        public IBBCommand ApplyStrikethrough { get; }

        public IBBCommand ApplyDefaultCountCheckMark { get; }
        public IBBCommand ApplyDefaultCountTriangle { get; }
        public IBBCommand ApplyDefaultCountSquare { get; }
        public IBBCommand ApplyDefaultCountCircle { get; }
        public IBBCommand ApplyDefaultCountDiamond { get; }

        /// <summary>
        /// The UI binds to the filtered copy, never the master list.
        /// </summary>
        public RangeObservableCollection<IMeasureCountItem> MeasureCountItems => _filterdMeasureCountItems;
        /// <summary>
        /// Setting the text immediately rebuilds the filtered list, then raises the change notice.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RefreshFilteredSet(_searchText);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A null or empty text copies the whole master list, headers included; otherwise the match
        /// is case-insensitive because both sides are lowered.
        /// </summary>
        public void RefreshFilteredSet(string pSeachText = null)
        {

            // Stores the text without a change notice, so calling this directly with a new text
            // does not update bindings of SearchText.
            _searchText = pSeachText;
            if (string.IsNullOrEmpty(pSeachText))
            {
                _filterdMeasureCountItems.Clear();
                _filterdMeasureCountItems.AddRange(_measureCountItems);
                return;
            }

            pSeachText = pSeachText.ToLower();
            // A header is held back and added only before the first matching tool under it, so
            // headers whose tools all fail the filter are dropped.
            SearchActionMeasureCountHeader pendingHeader = null;
            _filterdMeasureCountItems.Clear();

            foreach (var item in _measureCountItems)
            {
                //remember the latest header; it is added before its first matching item
                if (item is SearchActionMeasureCountHeader header)
                {
                    pendingHeader = header;
                    continue;
                }

                //otherwise attempt to cast as a child item
                if (item is SearchActionMeasureCount countItem && countItem.CheckSeach(pSeachText) == true)
                {
                    // Example: [H1, Door, H2, Window] filtered by "door" gives [H1, Door]; H2
                    // never gets a match and is never added.
                    if (pendingHeader != null)
                    {
                        _filterdMeasureCountItems.Add(pendingHeader);
                        pendingHeader = null;
                    }
                    _filterdMeasureCountItems.Add(countItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds the count list from the older tool chest views: sets the mode, clears both the
        /// text filter and the master list, adds each visible chest's count tools under its title,
        /// then refreshes the bound list.
        /// </summary>
        public void BuildCustomCountList(bool pChecked, int pSelectionCount, IEnumerable<ToolChestView> pToolChestViews)
        {
            if (pChecked== true)
                CheckedOrSelected = CheckedOrSelectedEnum.Checked;
            else
                CheckedOrSelected = CheckedOrSelectedEnum.Selected;

            // Setting the mode first means the list is rebuilt under the new mode, and the mode
            // change alone refreshes the labels.
            ClearSearchActionMeasureCountList();

            // A null source is allowed and yields an empty list; the other overload relies on this
            // to reset state.
            if (pToolChestViews != null)
            {
                foreach (var chestView in pToolChestViews)
                {
                    // Hidden chests contribute nothing, not even a header.
                    if (chestView.Hidden == false)
                    {
                        // Per chest, so a chest with no count tools adds no header and a chest
                        // with several gets exactly one.
                        bool headerAdded = false;
                        foreach (var row in chestView.Rows)
                        {
                            foreach (var item in row.Items)
                            {
                                // Only count-measure tools are listed; other tools in the same
                                // rows are skipped.
                                if (item.PrimaryAnnotation is AnnotationMeasureCount)
                                {
                                    if (headerAdded == false)
                                    {
                                        headerAdded = true;
                                        AddSearchActionMeasureCountHeader(chestView.GetDisplayTitle());
                                    }

                                    AddSearchActionMeasureCount(item.PrimaryAnnotation as AnnotationMarkup, item.AnnotationImageCopy);
                                }
                            }
                        }
                    }
                }
            }
            // Without this call the bound list would still hold the entries from before the clear.
            RefreshFilteredSet();

            // Example: Selected mode with pSelectionCount 1 shows the bookmark action; a count of
            // 0 or 2, or Checked mode, hides it.
            if (CheckedOrSelected == CheckedOrSelectedEnum.Selected && pSelectionCount == 1)
                ApplyBookmarkVisible = true;
            else
                ApplyBookmarkVisible = false;
        }

        /// <summary>
        /// The same list from the newer tool chest's tool set models: each shown, loaded set adds
        /// its count tools under its title, each with the small picture the set draws of it.
        /// </summary>
        public void BuildCustomCountList(bool pChecked, int pSelectionCount, IEnumerable<AToolSetModel> pToolSets)
        {
            // Reuses the older overload with a null source to set the mode, clear the lists and
            // set bookmark visibility, then fills the master list from the tool sets.
            BuildCustomCountList(pChecked, pSelectionCount, (IEnumerable<ToolChestView>)null);

            // With no tool sets the list stays empty; the call above has already refreshed the
            // bound list.
            if (pToolSets == null)
                return;

            foreach (var toolSet in pToolSets)
            {
                // Hidden sets and sets whose items are not loaded are skipped.
                if (!toolSet.ShowToolSet || toolSet.ToolSetItems == null)
                    continue;

                bool headerAdded = false;
                foreach (var item in toolSet.ToolSetItems)
                {
                    if (item.PrimaryAnnotation is AnnotationMeasureCount)
                    {
                        if (headerAdded == false)
                        {
                            headerAdded = true;
                            AddSearchActionMeasureCountHeader(toolSet.GetDisplayTitle());
                        }

                        AddSearchActionMeasureCount(item.PrimaryAnnotation as AnnotationMarkup, item.GetBitmapSmall());
                    }
                }
            }
            // Needed again because the items were added after the reset call above had already
            // refreshed the bound list.
            RefreshFilteredSet();
        }

        #endregion

        /// <summary>
        /// Checked targets hits ticked in the results; Selected targets the selected hits.
        /// </summary>
        public enum CheckedOrSelectedEnum
        {
            Checked,
            Selected
        }
    }

    /// <summary>
    /// Group header in the count list; it carries only a title and has no command.
    /// </summary>
    public class SearchActionMeasureCountHeader : IMeasureCountItem
    {
        public string Name { get; }

        public SearchActionMeasureCountHeader(string pName)
        {
            Name = pName;
        }
    }

    /// <summary>
    /// One count tool in the list; its command applies that tool's annotation to the current
    /// targets through the parent view model.
    /// </summary>
    public class SearchActionMeasureCount : IMeasureCountItem
    {
        readonly SearchActionsDropDownViewModel _parent;
        readonly AnnotationMeasureCount _annotation;

        public SearchActionMeasureCount(SearchActionsDropDownViewModel pParent, AnnotationMeasureCount pToolChestCountAnnot, System.Drawing.Bitmap pBmp)
        { 
            _parent = pParent;
            _annotation = pToolChestCountAnnot;
            Image = pBmp;
            // The enabled test reads the parent each time, so the parent's RefreshEnabledState
            // must raise this command's change notice to refresh it.
            ApplyCountCommand = new RelayCommand<object>(o => _parent.CreateCountMeasure(_annotation), o => _parent.CanCreateMeasure);
        }

        public System.Drawing.Bitmap Image { get; }
        public string Subject => _annotation.Subject;
        public string Label => _annotation.Label;
        public IBBCommand ApplyCountCommand { get; }

        /// <summary>
        /// pSeachText is expected already lowered, as RefreshFilteredSet passes it; a match on
        /// either the subject or the label is enough.
        /// </summary>
        internal bool CheckSeach(string pSeachText)
        {
            return Subject.ToLower().Contains(pSeachText) || Label.ToLower().Contains(pSeachText);
        }
    }
    
}
