/*
 * Keeps a user's named markup filter sets for a markup tab. It loads and saves them as XML,
 * applies them to the current document, tracks which one is selected and whether its columns have
 * drifted from what is applied, and shows confirmation or error prompts inside the view.
 * Per-document state lives in the document context under the FILTERS and SELECTED_FILTER keys, so
 * ChangeDocContext must run before filter operations that reach the document. Choosing a filter
 * goes through the SelectedFilter setter to ApplySavedFilter, which either skips work when the
 * filters already match or calls the apply delegate. Prompts are filled by GeneratePrompt and
 * reset by InvokeAndClearPrompt before the caller's callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using DradeZa.Columns;
using System.Xml;
using System.Diagnostics;
using DradeZa.Util;
using System.Xml.Linq;

namespace Mirilix.Windows.Tabs.Markup
{
    public class FilterManagerViewModel : ViewModel
    {
        /// <summary>
        /// Document-context key for the per-document MarkupTabFilterInfo; GetMarkupFilterInfo
        /// creates and stores one under this key the first time it is read.
        /// </summary>
        internal const string FILTERS = "MarkupTabFilters";
        /// <summary>
        /// Serves both as the document-context key for the selected MarkupFilterSet and as the
        /// property name raised when SelectedFilter changes, since the string equals that
        /// property's name.
        /// </summary>
        internal const string SELECTED_FILTER = "SelectedFilter";
        readonly IAnalytics Analytics;
        /// <summary>
        /// Read-only view handed to bindings through SavedFilters; Sort is applied through this
        /// wrapper, not the backing list.
        /// </summary>
        readonly SortableReadOnlyObservableCollectionWithCollectionChanged<SavedFilterViewModel> _readOnlySavedFilters;
        /// <summary>
        /// Backing list that every add, remove and clear goes through; its CollectionChanged
        /// handler keeps HasSavedFilters notifications current.
        /// </summary>
        readonly RangeObservableCollection<SavedFilterViewModel> _savedFilters;

        IDocumentContextCore _docContext = null;
        /// <summary>
        /// Called after filters are cleared so the markup view can rebuild; each call site uses
        /// ?.Invoke, so null is tolerated.
        /// </summary>
        Action _rebuildInvoke = null;
        /// <summary>
        /// Applies a saved set to the document and reports a status; ApplySavedFilter calls it
        /// directly, so it must be non-null whenever a saved filter actually needs applying.
        /// </summary>
        Func<MarkupFilterSet, ApplySavedFilterResult> _applyFilters = null;

        public FilterManagerViewModel(IAnalytics pAnalytics, Action pRebuildInvoke, Func<MarkupFilterSet, ApplySavedFilterResult> pApplyFilterDelegate) : base()
        {
            Analytics = pAnalytics;

            _savedFilters = new RangeObservableCollection<SavedFilterViewModel>();
            // Subscribed before any item is added, so the first LoadFromXML already raises
            // HasSavedFilters.
            _savedFilters.CollectionChanged += SavedFilters_CollectionChanged;

            this._readOnlySavedFilters = new SortableReadOnlyObservableCollectionWithCollectionChanged<SavedFilterViewModel>(_savedFilters);
            this._rebuildInvoke = pRebuildInvoke;
            this._applyFilters = pApplyFilterDelegate;
            
            this.ClearAllCommand = new RelayCommand<object>(this.ClearAllExecute, this.ClearAllCanExecute);
            this.SaveFilterCommand = new RelayCommand<object>(this.SaveFilterExecute, this.SaveFilterCanExecute);
            this.ClearSaveTextCommand = new RelayCommand<object>(this.ClearSaveTextExecute, this.ClearSaveTextCanExecute);
            // Built without a can-execute delegate, so deleting is always enabled.
            this.DeleteCommand = new RelayCommand<SavedFilterViewModel>(this.DeleteSavedFilterExecute);
        }

        #region Properties

        bool _showCheckmark = true;
        public bool ShowCheckmark { get { return this._showCheckmark; } }

        public SortableReadOnlyObservableCollectionWithCollectionChanged<SavedFilterViewModel> SavedFilters { get { return this._readOnlySavedFilters; } }

        SavedFilterViewModel _selectedFilter = null;
        public SavedFilterViewModel SelectedFilter {
            get { return this._selectedFilter; }
            set {
                if (this._selectedFilter == value){ return; }
                // A false result means a column could not be matched and a prompt is already
                // showing; the selection, the document's stored set and the save text then stay as
                // they were, and nothing is raised.
                if (!this.ApplySavedFilter(value)){ return; }

                //set new value
                this._selectedFilter = value;
                // Stores the set in the document context so ChangeDocContext can restore the
                // choice when this document becomes current again; null clears it.
                this.DocumentSelectedFilterSet = this._selectedFilter?.FilterSet;
                // Putting the selected name in the save box means pressing save again hits the
                // case-insensitive name match in SaveFilterExecute and offers to overwrite this
                // filter.
                this.NewFilterText = this._selectedFilter?.Name ?? string.Empty;

                //raise a bunch of stuff tha depends on this value
                this.RaisePropertyChanged("HasAppliedFilters");
                this.ClearAllCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(SELECTED_FILTER);
            }
        }

        string _newFilterText;
        public string NewFilterText { 
            get { return this._newFilterText; }
            set {
                if (this._newFilterText == value) { return; }
                this._newFilterText = value;
                this.SaveFilterCommand.RaiseCanExecuteChanged();
                this.ClearSaveTextCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("NewFilterText"); }
        }

        public bool HasSavedFilters { get { return this._savedFilters.Any(); } }
        public bool HasAppliedFilters
        {
            get
            {
                var markupFilterInfo = this.GetMarkupFilterInfo();
                // With no selection the state counts as changed; a selected filter counts as
                // changed only while it is dirty.
                var isSelectedFilterDiff = this._selectedFilter?.IsDirty ?? true;
                // Worked cases: nothing selected and two columns filtered gives true; a clean
                // selected filter gives false even with columns filtered; a dirty one gives true
                // only if columns are filtered; no document context gives false.
                return isSelectedFilterDiff ? markupFilterInfo?.HasFilteredColumns == true : false;
            }
        }

        #region Prompt
        /// <summary>
        /// The prompt properties below are bound by the view; GeneratePrompt fills them and
        /// InvokeAndClearPrompt resets them.
        /// </summary>
        bool _showPrompt = false;
        public bool ShowPrompt
        {
            get => _showPrompt;
            private set
            {
                if (_showPrompt == value) { return; }
                _showPrompt = value;
                this.RaisePropertyChanged(nameof(ShowPrompt));
            }
        }

        string _promptHeader;
        public string PromptHeader
        {
            get => _promptHeader;
            set
            {
                if (_promptHeader == value) { return; }
                _promptHeader = value;
                this.RaisePropertyChanged(nameof(PromptHeader));
            }
        }

        string _promptText;
        public string PromptText
        {
            get => _promptText;
            set
            {
                if (_promptText == value) { return; }
                _promptText = value;
                this.RaisePropertyChanged(nameof(PromptText));
            }
        }

        string _button1Text;
        public string Button1Text
        {
            get => _button1Text;
            set
            {
                if (_button1Text == value) { return; }
                _button1Text = value;
                this.RaisePropertyChanged(nameof(Button1Text));
            }
        }

        IBBCommand _button1Command;
        public IBBCommand Button1Command
        {
            get => _button1Command;
            private set
            {
                if (_button1Command == value) { return; }
                _button1Command = value;
                this.RaisePropertyChanged(nameof(Button1Command));
            }
        }

        bool _button2Visible = false;
        public bool Button2Visible
        {
            get => _button2Visible;
            set
            {
                if (_button2Visible == value) { return; }
                _button2Visible = value;
                this.RaisePropertyChanged(nameof(Button2Visible));
            }
        }

        string _button2Text;
        public string Button2Text
        {
            get => _button2Text;
            set
            {
                if (_button2Text == value) { return; }
                _button2Text = value;
                this.RaisePropertyChanged(nameof(Button2Text));
            }
        }

        IBBCommand _button2Command;
        public IBBCommand Button2Command
        {
            get => _button2Command;
            private set
            {
                if (_button2Command == value) { return; }
                _button2Command = value;
                this.RaisePropertyChanged(nameof(Button2Command));
            }
        }
        #endregion

        #endregion

        #region Commands

        public IBBCommand ClearAllCommand { get; }
        public IBBCommand SaveFilterCommand { get; }
        public IBBCommand ClearSaveTextCommand { get; }
        public IBBCommand DeleteCommand { get; set; }//must be a settable publice property for the converter to bind the parameter

        #endregion

        /// <summary>
        /// Refills the save box only when it is empty, so text the user typed earlier is kept.
        /// </summary>
        public void DoOpened()
        {
            if (string.IsNullOrEmpty(this.NewFilterText) && this.SelectedFilter != null)
            {
                this.NewFilterText = this.SelectedFilter.Name;
            }
        }

        void SavedFilters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move leave the count unchanged, so only Add, Remove and Reset can change
            // HasSavedFilters.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.RaisePropertyChanged(nameof(HasSavedFilters));
                    break;
            }
        }

        #region Loading saved filters

        /// <summary>
        /// Clearing first means a null element leaves an empty list. The current selection is not
        /// touched here.
        /// </summary>
        public void LoadFromXML(XElement xel)
        {
            this._savedFilters.Clear();

            if (xel == null) { return;}
            var filterIter = xel.Elements("FilterSet");
            // Each FilterSet child is loaded on its own; a failed or throwing entry is reported
            // and skipped, so the remaining entries still load.
            foreach (var node in filterIter)
            {
                try
                {
                    var filterSet = new MarkupFilterSet();
                    if (filterSet.LoadFromXML(node))
                    {
                        this._savedFilters.Add(new SavedFilterViewModel(filterSet));
                    }
                    else
                    {
                        PDFUtil.Report.Msg("Error Loading Saved Filter " + filterSet.Name);
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Msg("Error Deserializing Saved Filters");
                    PDFUtil.Report.Msg(e.StackTrace);
                }
            }
            // Sorted once after all adds rather than per item.
            this.Sort();
        }

        /// <summary>
        /// Writes a single FilterSets element holding every saved set in the list's current order.
        /// </summary>
        public void SaveToXML(XmlWriter pXmlTextWriter)
        {
            try
            {
                pXmlTextWriter.WriteStartElement("FilterSets");
                foreach (var i in this._savedFilters.Select(vm => vm.FilterSet))
                {
                    i.SaveToXml(pXmlTextWriter);
                }
                pXmlTextWriter.WriteEndElement();//end FilterSets
            }
            catch (Exception e)
            {
                PDFUtil.Report.Msg("Error Serializing Saved Filters");
                PDFUtil.Report.Msg(e.StackTrace);
                // Unlike loading, a failure is reported and then rethrown, so the caller sees that
                // saving failed.
                throw;
            }
        }

        #endregion

        #region Document State

        /// <summary>
        /// Called when another document becomes current. The selection is restored from that
        /// document's stored set by writing _selectedFilter directly instead of using the
        /// SelectedFilter setter, so no filters are reapplied and the document's stored set is not
        /// rewritten.
        /// </summary>
        public void ChangeDocContext(IDocumentContextCore pContext)
        {
            this._docContext = pContext;
            var markupTabFilterInfo = this.GetMarkupFilterInfo();

            if(this.DocumentSelectedFilterSet == null)
            {
                //no document selected filter, so clear the selection
                if (markupTabFilterInfo?.HasFilteredColumns == false)
                {
                    markupTabFilterInfo?.Clear();
                }

                // Anything the user typed in the save box is dropped along with the selection.
                this._selectedFilter = null;
                this.NewFilterText = string.Empty;
                this.ClearAllCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(SELECTED_FILTER);
            }
            else
            {
                //document selected filter, so try to select it

                //find by name as relaoding filter sets from lists in multiple documents means object refs are probably not the same
                var newSelectedFilter = this._savedFilters.FirstOrDefault(f => f.FilterSet.Name == this.DocumentSelectedFilterSet.Name);

                if(newSelectedFilter == null)
                {
                    //this filter doesn't exist, so clear
                    this._selectedFilter = null;
                    this.NewFilterText = string.Empty;
                    // The stored set is non-null only when a document context exists, so the info
                    // here is non-null and the document's filters are cleared because its saved
                    // set is gone.
                    markupTabFilterInfo.Clear();
                    this.ClearAllCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(SELECTED_FILTER);
                }
                else
                {
                    // Reference comparison: when the same view model is already selected nothing
                    // is raised.
                    if (this._selectedFilter != newSelectedFilter)
                    {
                        //we found a filter with the selected filter name,
                        //but it wasn't a reference connected to the document
                        this._selectedFilter = newSelectedFilter;
                        this.NewFilterText = this._selectedFilter?.Name ?? string.Empty;
                        this.ClearAllCommand.RaiseCanExecuteChanged();
                        RaisePropertyChanged(SELECTED_FILTER);
                    }
                    //if it was already selected, then there wasnt really a change
                }
            }
        }

        /// <summary>
        /// Lazily creates a Standard info for a document that has none; returns null only when
        /// there is no document context.
        /// </summary>
        MarkupTabFilterInfo GetMarkupFilterInfo()
        {
            if (this._docContext == null)
            {
                return null;
            }

            var markupFilterInfo = this._docContext.GetData(FilterManagerViewModel.FILTERS) as MarkupTabFilterInfo;
            if (markupFilterInfo == null)
            {
                markupFilterInfo = new MarkupTabFilterInfo(MarkupTabType.Standard);
                this._docContext.SetData(FilterManagerViewModel.FILTERS, markupFilterInfo);
            }

            return markupFilterInfo;
        }

        MarkupFilterSet DocumentSelectedFilterSet
        {
            // The cast through as yields null both when nothing is stored and when the stored
            // value is another type.
            get { return this._docContext?.GetData(FilterManagerViewModel.SELECTED_FILTER) as MarkupFilterSet; }
            // Without a document context the write is silently skipped.
            set { this._docContext?.SetData(FilterManagerViewModel.SELECTED_FILTER, value); }
        }
        #endregion

        #region Clear All Command

        /// <summary>
        /// Clears the document's filters, drops every saved filter's unsaved state, then deselects.
        /// When something was selected the setter clears and rebuilds as well; when nothing was,
        /// the setter returns early, so the explicit rebuild below is what refreshes the view.
        /// </summary>
        void ClearAllExecute(object p)
        {
            var markupFilterInfo = this.GetMarkupFilterInfo();
            if (markupFilterInfo != null)
            {
                markupFilterInfo.Clear();
                foreach (var vm in _savedFilters)
                {
                    vm.SetUnsavedState(null);
                }
                this.SelectedFilter = null;
                this._rebuildInvoke?.Invoke();
                this.RaisePropertyChanged("HasAppliedFilters");
                this.ClearAllCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Example: nothing selected, no columns filtered and no dirty saved filter gives false; a
        /// single dirty saved filter is enough to enable clearing.
        /// </summary>
        bool ClearAllCanExecute(object p)
        {
            var markupFilterInfo = this.GetMarkupFilterInfo();
            if(this._selectedFilter == null)
            {
                //if nothings selected and something is filtered, then we can clear
                //if nothings either selected or filtered, we shouldn't have the option
                return markupFilterInfo?.HasFilteredColumns == true
                    || this._savedFilters.Any(f => f.IsDirty);
            }

            return true; //selected filter always gives the option of clearing
        }
        #endregion

        /// <summary>
        /// Reconciles the selected filter's unsaved state with what is applied now, then refreshes
        /// HasAppliedFilters and Clear All.
        /// </summary>
        public void Refresh()
        {
            if (this._selectedFilter != null)
            {
                var filterInfo = this.GetMarkupFilterInfo();
                if (this._selectedFilter.FilterSet.UnsavedState != null)
                {
                    // Once an unsaved state exists, the saved columns are compared against what is
                    // applied. If the applied filters return to them, the unsaved state is dropped.
                    // Otherwise it is replaced with a snapshot of the current filters.
                    if (DoesFilterSetMatchApplied(this._selectedFilter.FilterSet.ColumnFilters, filterInfo))
                    {
                        this._selectedFilter.SetUnsavedState(null);
                    }
                    else
                    {
                        // Snapshot replaces the earlier one, so the unsaved state always reflects
                        // the latest applied filters.
                        var configs = this.GenerateFilterSetColumnConfigs();
                        this._selectedFilter.SetUnsavedState(configs);
                    }
                }
                else
                {
                    // Without an unsaved state a snapshot is taken only when the applied filters
                    // diverge from the saved columns.
                    if (!DoesFilterSetMatchApplied(this._selectedFilter.FilterSet.ColumnFilters, filterInfo))
                    {
                        this._selectedFilter.SetUnsavedState(this.GenerateFilterSetColumnConfigs());
                    }
                }
            }

            // Raised even with nothing selected, because applied columns alone decide
            // HasAppliedFilters then.
            this.RaisePropertyChanged("HasAppliedFilters");
            this.ClearAllCommand.RaiseCanExecuteChanged();
        }

        #region Filter Set stuff

        MarkupFilterSet GenerateFilterSet(string pFilterSetName)
        {
            // The new set's columns are a snapshot of whatever is applied at this moment.
            return new MarkupFilterSet(pFilterSetName) { ColumnFilters = this.GenerateFilterSetColumnConfigs() };
        }

        /// <summary>
        /// Needs a document context, since the info is dereferenced directly. Only columns whose
        /// ColumnsFiltered value is true are kept.
        /// </summary>
        List<FilterSetColumnConfig> GenerateFilterSetColumnConfigs()
        {
            var colConfigs = new List<FilterSetColumnConfig>();
            var markupFilterInfo = this.GetMarkupFilterInfo();
            foreach(var kvp in markupFilterInfo.ColumnsFiltered.Where(c => c.Value))
            {
                var col = kvp.Key;
                var colConfig = new FilterSetColumnConfig();
                colConfig.ColumnKey = col.SerializationKey;
                colConfig.ColumnLabel = col.Text;
                // BsiColumnType is filled only for user-defined columns; DoesFilterSetMatchApplied
                // checks the type only when it is non-null.
                var userCol = col as TLColumnUserDefined; //will be null if we're not a user column
                if(userCol != null)
                {
                    colConfig.BsiColumnType = userCol.ColumnItem.Type;
                }
                var filter = markupFilterInfo.GetFilter3(col);
                // The saved config gets a clone instead of the live filter object held by the
                // info.
                colConfig.Filter = (MarkupFilter)filter.Clone();

                colConfigs.Add(colConfig);
            }

            return colConfigs;
        }

        /// <summary>
        /// Returns whether the selection may change. Null clears the document's filters, which
        /// needs a document context. A set whose stored state already matches the applied filters
        /// is accepted without reapplying; the unsaved state is compared when present, so
        /// re-selecting an edited filter keeps its edits.
        /// </summary>
        bool ApplySavedFilter(SavedFilterViewModel pNewSelected)
        {
            if(pNewSelected == null)
            {
                //clear all filters
                var markupFilterInfo = this.GetMarkupFilterInfo();
                markupFilterInfo.Clear();
                this._rebuildInvoke?.Invoke();
                return true;
            }
            else if (pNewSelected.FilterSet.UnsavedState != null)
            {
                if (DoesFilterSetMatchApplied(pNewSelected.FilterSet.UnsavedState, this.GetMarkupFilterInfo()))
                {
                    return true;
                }
            }
            else if (DoesFilterSetMatchApplied(pNewSelected.FilterSet.ColumnFilters, this.GetMarkupFilterInfo()))
            {
                return true;
            }
            
            // Statuses other than the two column mismatches below are treated as success.
            var applyResult = this._applyFilters(pNewSelected.FilterSet);
            if (applyResult.Status == ApplySavedFilterStatus.CouldNotMatchColumn)
            {
                var msgSB = new StringBuilder();
                // The message names the unmatched column data and the document's file name, then a
                // blank line and the note that the filter will not be applied.
                msgSB.AppendFormat(CoreLoc.Translated.StrSavedFilterNoColMatch, applyResult.Data, this._docContext.Document.FileName);
                msgSB.AppendLine(Environment.NewLine);
                msgSB.AppendLine(CoreLoc.Translated.StrSavedFilterWillNotApply);

                this.GeneratePrompt(CoreLoc.Translated.StrSavedFilterCannotApply, msgSB.ToString());

                return false;
            }
            else if (applyResult.Status == ApplySavedFilterStatus.CouldNotMatchUserColumn)
            {
                var msgSB = new StringBuilder();
                // Same layout as above, for a user column whose type differs.
                msgSB.AppendFormat(CoreLoc.Translated.StrSavedFilterNoColTypeMatch, applyResult.Data, this._docContext.Document.FileName);
                msgSB.AppendLine(Environment.NewLine);
                msgSB.AppendLine(CoreLoc.Translated.StrSavedFilterWillNotApply);

                this.GeneratePrompt(CoreLoc.Translated.StrSavedFilterCannotApply, msgSB.ToString());

                return false;
            }
            return true;
        }

        /// <summary>
        /// True only when exactly the same column keys are filtered and each matches on label, user
        /// column type and filter. Null arguments give false. ToDictionary throws ArgumentException
        /// when two configs share a ColumnKey or two applied columns share a SerializationKey.
        /// </summary>
        internal static bool DoesFilterSetMatchApplied(List<FilterSetColumnConfig> pColumnConfigs, MarkupTabFilterInfo pFilterInfo)
        {
            if(pColumnConfigs == null || pFilterInfo == null)
            {
                return false;
            }

            var setColsDict = pColumnConfigs.ToDictionary(c => c.ColumnKey);
            var appliedColsDict = pFilterInfo.ColumnsFiltered.Where(kv => kv.Value).Select(kv => kv.Key).ToDictionary(c => c.SerializationKey);

            // Example: a saved set of two columns against three applied gives false at once; equal
            // counts plus every saved key found means the key sets are identical.
            if(setColsDict.Count != appliedColsDict.Count)
            {
                //count check is simple check to start
                return false;
            }

            foreach(var i in setColsDict)
            {
                TLColumn tlCol;
                if(appliedColsDict.TryGetValue(i.Key, out tlCol))
                {
                    //found a matching key in applied filters
                    var setConfig = i.Value;

                    //then check label
                    if (setConfig.ColumnLabel != tlCol.Text)
                    {
                        return false;
                    }

                    //if the config has a BsiColumnType then check it matches
                    //this accounts for the fact that tlCol is possibly a user column where the type matters 
                    if(setConfig.BsiColumnType != null)
                    {
                        var userCol = tlCol as TLColumnUserDefined; //will be null if tlCol is not a user column
                        if(userCol != null)
                        {
                            if(userCol.ColumnItem.Type != setConfig.BsiColumnType.Value)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false; //BsiColumnType is set but we're not a user column
                        }
                    }

                    var appliedFilter = pFilterInfo.GetFilter3(tlCol);
                    // The saved filter's Equals decides whether the live filter for this column is
                    // the same.
                    if (!i.Value.Filter.Equals(appliedFilter))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        void Sort()
        {
            // Orders by Name using string.CompareTo, which is culture-sensitive.
            this._readOnlySavedFilters.Sort((l, r) => l.Name.CompareTo(r.Name));
        }
        #endregion

        #region Save Filter Command

        /// <summary>
        /// Name lookup ignores case, so saving "Open" when "open" exists asks to overwrite instead
        /// of adding a duplicate. The overwrite happens later in the prompt callback, while the
        /// analytics event is tracked immediately, even if the user answers No.
        /// </summary>
        void SaveFilterExecute(object p)
        {
            var existing = this._savedFilters.FirstOrDefault(f => string.Equals(f.Name, this._newFilterText, StringComparison.InvariantCultureIgnoreCase));
            if(existing != null)
            {
                GeneratePrompt(CoreLoc.Translated.StrTitleConfirmOverwrite, CoreLoc.Translated.StrSavedFilterOverwrite, AlertButtons.YesNo,
                    res =>
                    {
                        if (res == BBDialogResult.Yes)
                        {
                            if(this.SelectedFilter != null)
                            {
                                // The current selection loses its unsaved edits, because they are
                                // either written into the overwritten set or replaced by it.
                                this.SelectedFilter.SetUnsavedState(null);
                            }

                            if (this.SelectedFilter == existing)
                            {
                                // The overwritten set is the one already selected, so its columns
                                // are replaced in place and nothing is reapplied.
                                this.SelectedFilter.FilterSet.ColumnFilters = this.GenerateFilterSetColumnConfigs();
                                this.RaisePropertyChanged("HasAppliedFilters");
                            }
                            else
                            {
                                existing.FilterSet.ColumnFilters = this.GenerateFilterSetColumnConfigs();
                                existing.SetUnsavedState(null);
                                // Selecting goes through ApplySavedFilter, which compares the
                                // fresh snapshot with the applied filters before calling the apply
                                // delegate.
                                this.SelectedFilter = existing;
                            }
                        }
                    });
            }
            else
            {
                // The new set keeps the name exactly as typed, including its case.
                var newFilter = new SavedFilterViewModel(this.GenerateFilterSet(this._newFilterText));
                this._savedFilters.Add(newFilter);
                this.Sort();

                if(this.SelectedFilter?.IsDirty == true)
                {
                    // A dirty previous selection is reset so its stale edits do not linger once
                    // the new filter takes over.
                    this.SelectedFilter.SetUnsavedState(null);
                }

                this.SelectedFilter = newFilter;
            }

            this.Analytics.EventTrack(AnalyticsCategory.MarkupList, "FilterSetSaved");
        }

        bool SaveFilterCanExecute(object p)
        {
            // Whitespace-only names disable saving.
            return !string.IsNullOrWhiteSpace(this._newFilterText);
        }
        #endregion

        #region ClearSaveText command

        void ClearSaveTextExecute(object p)
        {
            this.NewFilterText = string.Empty;
        }

        bool ClearSaveTextCanExecute(object p)
        {
            return !string.IsNullOrWhiteSpace(this._newFilterText);
        }
        #endregion

        #region Delete Saved Filter Command

        /// <summary>
        /// The list entry is removed only when the user answers Yes; the prompt returns at once.
        /// </summary>
        void DeleteSavedFilterExecute(SavedFilterViewModel vm)
        {
            var msg = string.Format(CoreLoc.Translated.StrDeleteSavedFilterConfirm, vm.Name);
            GeneratePrompt(CoreLoc.Translated.StrConfirmDelete, msg, AlertButtons.YesNo,
                res =>
                {
                    if(res == BBDialogResult.Yes)
                    {
                        this._savedFilters.Remove(vm);
                    }
                });
        }
        #endregion

        /// <summary>
        /// Fills the bound prompt properties and button commands, then shows the prompt; each
        /// button's command routes its result through InvokeAndClearPrompt to the callback.
        /// YesNoCancel shows only Yes and No, and any other value leaves the button properties as
        /// they were.
        /// </summary>
        void GeneratePrompt(string pHeader, string pMessage = null, AlertButtons pButtons = AlertButtons.OK, Action<BBDialogResult> pResultCallback = null)
        {
            this.PromptHeader = pHeader;
            this.PromptText = pMessage;

            switch (pButtons)
            {
                case AlertButtons.OK:
                    Button1Text = CoreLoc.Translated.StrOK1;
                    Button2Visible = false;
                    // OK hides the second button but leaves its text and command unchanged.
                    Button1Command = new RelayCommand<object>(_ => InvokeAndClearPrompt(pResultCallback, BBDialogResult.OK));
                    break;
                case AlertButtons.OKCancel:
                    Button1Text = CoreLoc.Translated.StrOK1;
                    Button2Text = CoreLoc.Translated.StrCancel;
                    Button2Visible = true;
                    Button1Command = new RelayCommand<object>(_ => InvokeAndClearPrompt(pResultCallback, BBDialogResult.OK));
                    Button2Command = new RelayCommand<object>(_ => InvokeAndClearPrompt(pResultCallback, BBDialogResult.Cancel));
                    break;
                case AlertButtons.YesNo:
                case AlertButtons.YesNoCancel:
                    Button1Text = CoreLoc.Translated.StrYes;
                    Button2Text = CoreLoc.Translated.StrNo;
                    Button1Command = new RelayCommand<object>(_ => InvokeAndClearPrompt(pResultCallback, BBDialogResult.Yes));
                    Button2Command = new RelayCommand<object>(_ => InvokeAndClearPrompt(pResultCallback, BBDialogResult.No));
                    Button2Visible = true;
                    break;
                default:
                    break;
            }

            ShowPrompt = true;
        }

        void InvokeAndClearPrompt(Action<BBDialogResult> pResultCallback, BBDialogResult pResult)
        {
            // Every button property is reset so the next GeneratePrompt starts from a blank state.
            ShowPrompt = false;
            Button1Text = null;
            Button2Text = null;
            Button2Visible = false;
            Button1Command = null;
            Button2Command = null;

            pResultCallback?.Invoke(pResult); //invoke after clearing prompt in case callback opens another prompt
        }
    }
}
