/*
 * Presents a batch match as two index-aligned page columns, current and revised, plus two lists of
 * unmatched pages, and lets the user edit both before writing the result back to the manager. The
 * constructor copies the manager's pairs and unmatched pages into observable collections.
 * Collection-change handlers keep the tab-header counts current and keep a selection in only one
 * matched column at a time. Removing pages from a column shifts the pairing of every later row,
 * while matching two unmatched pages inserts a new pair at the top. CommitPageChangesToManager
 * must run last; it rebuilds the manager's lists from these collections, unloads current documents
 * that lost every pair, and checks out the matched ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using System.Collections.Specialized;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Edits the page pairing for one batch match; the manager is shared and is changed only by
    /// CommitPageChangesToManager.
    /// </summary>
    public class MatchPagesViewModel : ViewModel
    {
        /// <summary>
        /// Handlers are attached before the collections are filled, so the later AddRange calls on
        /// the unmatched lists already refresh the unmatched header.
        /// </summary>
        public MatchPagesViewModel(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pSetsMode)
        {
            _batchMatchManager = pBatchMatchManager;
            _matchType = pMatchType;
            _changingMatchSelection = false;
            ShowMatchedAndUnmatched = !pSetsMode;

            CurrentMatchedPageItems = new RangeObservableCollection<BatchSinglePageItem>();
            RevisedMatchedPageItems = new RangeObservableCollection<BatchSinglePageItem>();
            SelectedCurrentMatchedPageItems = new RangeObservableCollection<BatchSinglePageItem>();
            SelectedRevisedMatchedPageItems = new RangeObservableCollection<BatchSinglePageItem>();

            CurrentSinglePageItems = new RangeObservableCollection<BatchSinglePageItem>();
            RevisedSinglePageItems = new RangeObservableCollection<BatchSinglePageItem>();     

            CurrentMatchedPageItems.CollectionChanged += MatchedPageItems_CollectionChanged;
            RevisedMatchedPageItems.CollectionChanged += MatchedPageItems_CollectionChanged;

            SelectedCurrentMatchedPageItems.CollectionChanged += SelectedCurrentMatchedPageItems_CollectionChanged;
            SelectedRevisedMatchedPageItems.CollectionChanged += SelectedRevisedMatchedPageItems_CollectionChanged;

            CurrentSinglePageItems.CollectionChanged += SinglePageItems_CollectionChanged;
            RevisedSinglePageItems.CollectionChanged += SinglePageItems_CollectionChanged;

            // Notifications are suspended while the pairs are copied one page at a time, and the
            // headers are set explicitly afterwards anyway.
            CurrentMatchedPageItems.SuspendNotification();
            RevisedMatchedPageItems.SuspendNotification();
            // Row i of the current column and row i of the revised column form the manager's i-th
            // pair, and this index alignment is what the commit later relies on.
            foreach (var pageMatch in _batchMatchManager.PageMatchList)
            {
                CurrentMatchedPageItems.Add(pageMatch.CurrentRevPageItem);
                RevisedMatchedPageItems.Add(pageMatch.NewRevPageItem);
            }
            CurrentMatchedPageItems.ResumeNotification();
            RevisedMatchedPageItems.ResumeNotification();

            CurrentSinglePageItems.AddRange(_batchMatchManager.UnmatchedCurrentRevisionPages);
            RevisedSinglePageItems.AddRange(_batchMatchManager.UnmatchedNewRevisionPages);

            RemoveCommand = new RelayCommand<object>(DoRemove, CanDoRemove);
            MatchPagesCommand = new RelayCommand<object>(DoMatchPages, CanDoMatchPages);

            SetMatchedTabHeader();
            SetUnmatchedTabHeader();

            //if we don't have any match pairs, we start on the unmatched pages
            this.StartOnUnmatched = !pSetsMode && (CurrentMatchedPageItems.Count == 0) && (RevisedMatchedPageItems.Count == 0);
        }

        public IBBCommand RemoveCommand { get; private set; }
        public IBBCommand MatchPagesCommand { get; private set; }

        /// <summary>
        /// False in sets mode, where only the matched pairs are offered.
        /// </summary>
        public bool ShowMatchedAndUnmatched { get; }

        /// <summary>
        /// Chooses the column heading from the match type: page region for region matches, page
        /// label for every other type.
        /// </summary>
        public string DisplayLabelHeader => _matchType == BatchMatchTypeEnu.PageRegion ? CoreLoc.Translated.StrPageRegion : CoreLoc.Translated.StrPageLabel; 

        public bool StartOnUnmatched
        {
            get
            { return this._startOnUnmatched; }
            set
            {
                if (this._startOnUnmatched != value)
                {
                    this._startOnUnmatched = value;
                    RaisePropertyChanged("StartOnUnmatched");
                }
            }
        }

        public string MatchedTabHeader
        {
            get => _matchedTabHeader;
            private set
            {
                if (_matchedTabHeader != value)
                {
                    _matchedTabHeader = value;
                    RaisePropertyChanged("MatchedTabHeader");
                }
            }
        }

        public string UnmatchedTabHeader
        {
            get => _unmatchedTabHeader;
            private set
            {
                if (_unmatchedTabHeader != value)
                {
                    _unmatchedTabHeader = value;
                    RaisePropertyChanged("UnmatchedTabHeader");
                }
            }
        }

        /// <summary>
        /// These two columns are paired by position, not by reference, so they may hold different
        /// counts after a removal; the extra rows at the end of the longer column become unmatched
        /// on commit.
        /// </summary>
        public RangeObservableCollection<BatchSinglePageItem> CurrentMatchedPageItems { get; private set; }
        public RangeObservableCollection<BatchSinglePageItem> RevisedMatchedPageItems { get; private set; }

        /// <summary>
        /// Holds the rows selected in each matched column; the handlers keep at most one of the two
        /// non-empty.
        /// </summary>
        public RangeObservableCollection<BatchSinglePageItem> SelectedCurrentMatchedPageItems { get; private set; }
        public RangeObservableCollection<BatchSinglePageItem> SelectedRevisedMatchedPageItems { get; private set; }

        /// <summary>
        /// Pages with no partner on each side; one page from each is combined by MatchPagesCommand.
        /// </summary>
        public RangeObservableCollection<BatchSinglePageItem> CurrentSinglePageItems { get; private set; }
        public RangeObservableCollection<BatchSinglePageItem> RevisedSinglePageItems { get; private set; }
        
        public BatchSinglePageItem SelectedMatchedItem
        {
            get { return this._selectedMatchedItem; }
            set
            {
                if (this._selectedMatchedItem != value)
                {
                    this._selectedMatchedItem = value;
                    RaisePropertyChanged("SelectedMatchedItem");
                    RemoveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Changing either single selection re-evaluates MatchPagesCommand, which needs both sides
        /// chosen.
        /// </summary>
        public BatchSinglePageItem SelectedSingleCurrentPageItem
        {
            get { return this._selectedSingleCurrentPageItem; }
            set
            {
                if (this._selectedSingleCurrentPageItem != value)
                {
                    this._selectedSingleCurrentPageItem = value;
                    RaisePropertyChanged("SelectedSingleCurrentPageItem");
                    MatchPagesCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public BatchSinglePageItem SelectedSingleRevisedPageItem
        {
            get { return this._selectedSingleRevisedPageItem; }
            set
            {
                if (this._selectedSingleRevisedPageItem != value)
                {
                    this._selectedSingleRevisedPageItem = value;
                    RaisePropertyChanged("SelectedSingleRevisedPageItem");
                    MatchPagesCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Only Add, Remove and Reset can change a count, so a Move or Replace leaves the header as
        /// it is.
        /// </summary>
        private void MatchedPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add ||
              e.Action == NotifyCollectionChangedAction.Remove ||
              e.Action == NotifyCollectionChangedAction.Reset)
                SetMatchedTabHeader();
        }

        /// <summary>
        /// Selecting in the current column clears the revised column's selection, so a remove acts
        /// on one side only.
        /// </summary>
        private void SelectedCurrentMatchedPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_changingMatchSelection)
            {
                try
                {
                    // The flag stops the Clear on the other collection from re-entering its own
                    // handler and clearing this selection in turn.
                    _changingMatchSelection = true;
                    if (SelectedCurrentMatchedPageItems.Count > 0)
                        SelectedRevisedMatchedPageItems.Clear();
                    RemoveCommand.RaiseCanExecuteChanged();
                }
                finally
                {
                    _changingMatchSelection = false;
                }
            }
        }

        private void SelectedRevisedMatchedPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_changingMatchSelection)
            {
                try
                {
                    _changingMatchSelection = true;
                    if (SelectedRevisedMatchedPageItems.Count > 0)
                        SelectedCurrentMatchedPageItems.Clear();
                    RemoveCommand.RaiseCanExecuteChanged();
                }
                finally
                {
                    _changingMatchSelection = false;
                }
            }
        }

        private void SinglePageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add ||
              e.Action == NotifyCollectionChangedAction.Remove ||
              e.Action == NotifyCollectionChangedAction.Reset)
                SetUnmatchedTabHeader();
        }

        /// <summary>
        /// The count is pages, not pairs: three pairs give 3 + 3 = 6, and after removing one
        /// current row it shows 2 + 3 = 5.
        /// </summary>
        private void SetMatchedTabHeader()
        {
            MatchedTabHeader = String.Format(CoreLoc.Translated.StrMatchedPages, CurrentMatchedPageItems.Count + RevisedMatchedPageItems.Count);
        }

        private void SetUnmatchedTabHeader()
        {
            UnmatchedTabHeader = String.Format(CoreLoc.Translated.StrUnmatchedPages, CurrentSinglePageItems.Count + RevisedSinglePageItems.Count);
        }

        /// <summary>
        /// Removes the selected rows from one column only, without moving them to the unmatched
        /// lists; later rows then move up a position and pair with different partners. Example:
        /// current [A,B,C] and revised [X,Y,Z] with B removed become pairs A-X and C-Y, and Z is
        /// left over.
        /// </summary>
        private void DoRemove(object obj)
        {
            // Only one branch can apply, because the selection handlers keep the two selections
            // mutually exclusive.
            if (SelectedCurrentMatchedPageItems?.Count > 0)
            {
                // The selection is copied first so that the loop does not walk a collection that
                // may change as rows are removed.
                var selected = SelectedCurrentMatchedPageItems.ToList();

                CurrentMatchedPageItems.SuspendNotification();
                foreach(var item in selected)
                {
                    CurrentMatchedPageItems.Remove(item);
                }
                CurrentMatchedPageItems.ResumeNotification();
            }
            else if (SelectedRevisedMatchedPageItems?.Count > 0)
            {
                var selected = SelectedRevisedMatchedPageItems.ToList();

                RevisedMatchedPageItems.SuspendNotification();
                foreach (var item in selected)
                {
                    RevisedMatchedPageItems.Remove(item);
                }
                RevisedMatchedPageItems.ResumeNotification();
            }

            SetMatchedTabHeader();
        }
        /// <summary>
        /// Depends only on the selected collections, which is why their handlers re-raise
        /// CanExecuteChanged.
        /// </summary>
        private bool CanDoRemove(object obj)
        {
            return SelectedCurrentMatchedPageItems?.Count > 0 || SelectedRevisedMatchedPageItems?.Count > 0;
        }

        /// <summary>
        /// Moves the two chosen unmatched pages into the matched columns as one new pair.
        /// </summary>
        private void DoMatchPages(object obj)
        {
            // Inserting at index 0 in both columns keeps the new pages aligned as a pair even when
            // the columns have different lengths, where appending would misalign them.
            CurrentMatchedPageItems.Insert(0, SelectedSingleCurrentPageItem);
            RevisedMatchedPageItems.Insert(0, SelectedSingleRevisedPageItem);

            CurrentSinglePageItems.Remove(SelectedSingleCurrentPageItem);
            RevisedSinglePageItems.Remove(SelectedSingleRevisedPageItem);

            SetMatchedTabHeader();
            SetUnmatchedTabHeader();
        }
        /// <summary>
        /// Both sides must be chosen; a single page cannot be matched on its own.
        /// </summary>
        private bool CanDoMatchPages(object obj)
        {
            return SelectedSingleCurrentPageItem != null && SelectedSingleRevisedPageItem != null;
        }

        /// <summary>
        /// Rebuilds the manager's five lists from this view model's collections, unloads
        /// current-side documents that no longer have a paired page, and then checks out the
        /// documents that are still matched.
        /// </summary>
        public void CommitPageChangesToManager()
        {
            // All lists are cleared before refilling, so the manager ends up holding only what the
            // user left here.
            _batchMatchManager.UnmatchedCurrentRevisionPages.Clear();
            _batchMatchManager.UnmatchedNewRevisionPages.Clear();
            _batchMatchManager.CurrentRevisionPages.Clear();
            _batchMatchManager.NewRevisionPages.Clear();
            _batchMatchManager.PageMatchList.Clear();

            _batchMatchManager.UnmatchedCurrentRevisionPages.AddRange(CurrentSinglePageItems);
            _batchMatchManager.UnmatchedNewRevisionPages.AddRange(RevisedSinglePageItems);

            int currCount = CurrentMatchedPageItems.Count;
            int newCount = RevisedMatchedPageItems.Count;
            // Only the first min(currCount, newCount) rows are real pairs. With 4 current and 3
            // revised rows, numPairs is 3 and current row 3 is treated as unmatched.
            int numPairs = Math.Min(currCount, newCount);

            //unload the Current documents of any pages that were just thrown into the unmatched pages
            if (_batchMatchManager.UnmatchedCurrentRevisionPages.Count > 0 || currCount > numPairs)
            {
                // Gathers the documents behind every current page that will end up unmatched,
                // whether it is in the unmatched list or past the last pair; Distinct keeps one
                // entry per document.
                var unmatchedDMSDocuments = CurrentSinglePageItems.Concat(CurrentMatchedPageItems.Skip(numPairs)).Select(page => page.Doc.DMSDocument).Distinct();

                // A DMS document is unloaded and its checkout undone only when none of its pages
                // is still paired in the current matched column. A document with one page left
                // unmatched and another page still paired stays loaded.
                foreach(var unmatchedDMSDocument in unmatchedDMSDocuments.Where(unmatchedDMSDocument => unmatchedDMSDocument != null && !CurrentMatchedPageItems.Take(numPairs).Any(x => x.Doc.DMSDocument == unmatchedDMSDocument)))
                {
                    unmatchedDMSDocument.Document.Unload();
                    unmatchedDMSDocument.UndoCheckOut();
                }
            }

            // Loops over the longer column so that its extra rows are reached. On a tie the
            // revised column is chosen, its count equals numPairs, and every row becomes a pair.
            RangeObservableCollection<BatchSinglePageItem> unmatchedPageList = (currCount > newCount ? CurrentMatchedPageItems : RevisedMatchedPageItems);
            for (int i = 0; i < unmatchedPageList.Count; i++)
            {
                // Rows below numPairs exist in both columns, so both can be indexed safely here.
                if (i < numPairs)
                {
                    BatchSinglePageItem leftItem = CurrentMatchedPageItems[i];
                    BatchSinglePageItem rightItem = RevisedMatchedPageItems[i];

                    _batchMatchManager.CurrentRevisionPages.Add(leftItem);
                    _batchMatchManager.NewRevisionPages.Add(rightItem);

                    _batchMatchManager.PageMatchList.Add(new BatchPageMatchItem(leftItem, rightItem, _matchType));
                }
                else
                {
                    // Past numPairs only the longer column has rows, and each of them goes to that
                    // side's unmatched list.
                    BatchSinglePageItem item = unmatchedPageList[i];

                    if (unmatchedPageList == CurrentMatchedPageItems)
                    {
                        _batchMatchManager.UnmatchedCurrentRevisionPages.Add(item);
                    }
                    else
                    {
                        _batchMatchManager.UnmatchedNewRevisionPages.Add(item);
                    }
                }
            }

            // Runs after every list is rebuilt, so the counts and checkouts reflect the final
            // pairing.
            _batchMatchManager.ResetCurrentDocPageCounts(null);
            _batchMatchManager.ResetNewDocPageCounts(null);
            _batchMatchManager.CheckoutMatchedDocuments();
        }

        #region Fields
        private BatchMatchManager _batchMatchManager;
        private BatchMatchTypeEnu _matchType;

        /// <summary>
        /// Re-entrancy guard shared by both selection handlers; the try/finally blocks reset it
        /// even if a handler throws.
        /// </summary>
        private bool _changingMatchSelection;

        bool _startOnUnmatched;

        private string _matchedTabHeader;
        private string _unmatchedTabHeader;

        private BatchSinglePageItem _selectedMatchedItem;
        private BatchSinglePageItem _selectedSingleCurrentPageItem;
        private BatchSinglePageItem _selectedSingleRevisedPageItem;
        #endregion Fields
    }
}
