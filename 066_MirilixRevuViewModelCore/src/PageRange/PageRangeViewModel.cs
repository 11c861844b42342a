#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.ViewModel.Core.Interfaces;

#endregion

namespace Mirilix.Revu.ViewModel.Core.PageRange
{
    /// <summary>
    /// ViewModel for selecting what pages from the document an operation should be applied on
    /// </summary>
    public class PageRangeViewModel : ViewModel, IPageRangeViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Create options: All, current, selected and custom
        /// </summary>
        public const PageRangeFlags ALL_OPTIONS = PageRangeFlags.All | PageRangeFlags.Current | PageRangeFlags.Selection | PageRangeFlags.Custom;//15

        /// <summary>
        /// What sections to  show
        /// </summary>
        private PageRangeFlags _allowedRanges;

        /// <summary>
        /// What type of range operation to use
        /// </summary>
        private PageRangeFlags _rangeType;

        /// <summary>
        /// Custom range of pages to operate on
        /// </summary>
        private string _customRange;

        /// <summary>
        /// Is the custom range valid
        /// </summary>
        private bool _isValidRange;

        /// <summary>
        /// Maximum amount of pages
        /// </summary>
        private int _maxPages;

        /// <summary>
        /// Current Index
        /// </summary>
        private int _currentPageIndex;

        /// <summary>
        /// Collection of selected pages
        /// </summary>
        private IReadOnlyList<int> _selectedPages;

        private List<DropDownItem<PageRangeFlags>> _availableOptions;

        private string _selectedPageRange;

        /// <summary>
        /// Creates a new instance of the <see cref="PageRangeViewModel"/> class.
        /// Determines scale of the settings
        /// </summary>
        /// <param name="pMaxPages">Maximum Pages</param>
        /// <param name="pOptions">Allowed Ranges</param>
        public PageRangeViewModel(int pMaxPages = 0, PageRangeFlags pOptions = ALL_OPTIONS)
        {
            Init(pMaxPages, pOptions);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PageRangeViewModel"/> class.
        /// Determines scale of the settings
        /// </summary>
        /// <param name="pDocumentContextModel">Document Context with which we are preparing print</param>
        /// <param name="pOptions">Allowed Ranges</param>
        public PageRangeViewModel(IDocumentContextModel pDocumentContextModel, PageRangeFlags pOptions = ALL_OPTIONS)
        {
            // Init runs before the active page is known, so CurrentPageIndex is set afterwards;
            // its setter rebuilds the option list so the Current entry shows the real page.
            Init(pDocumentContextModel.DocumentModel.Pages.Count, pOptions);
            CurrentPageIndex = pDocumentContextModel.ActivePageIndex;
            // Without the Selected flag the selection is ignored and the dropdown starts on the
            // Current entry.
            if ((pOptions & PageRangeFlags.Selection) == 0)
            {
                SetSelectedPageRange(PageRangeFlags.Current);
                return;
            }

            if (pDocumentContextModel.SelectedPageIndexes == null ||
                pDocumentContextModel.SelectedPageIndexes.Count == 0)
            {
                SetSelectedPageRange(PageRangeFlags.Current);
                return;
            }

            // Indexes are zero-based and the label is one-based. For example, selected indexes
            // 0,1,2,5 give "1-3, 6".
            var selectedPagesOption = PageRangeHelper.ParsePageListToRanges(pDocumentContextModel.SelectedPageIndexes, null, null);

            if (!string.IsNullOrEmpty(selectedPagesOption))
            {
                selectedPagesOption = CoreLoc.Translated.StrSelected+ " (" + selectedPagesOption + ")";
                // SelectedPagesText must be set before SelectedPages, because the SelectedPages
                // setter rebuilds the options and the Selected entry is only added when this text
                // is non-empty.
                SelectedPagesText = selectedPagesOption;
            }

            // When more than one page is selected, this setter also switches RangeType to
            // Selected.
            SelectedPages = pDocumentContextModel.SelectedPageIndexes;
            SetSelectedPageRange(PageRangeFlags.Selection);
        }

        /// <summary>
        /// This sets the fields directly and raises no change notifications. The first allowed flag
        /// in the order All, Current, Selected, Custom becomes the starting range type.
        /// </summary>
        private void Init(int pMaxPages, PageRangeFlags pOptions)
        {
            _maxPages = pMaxPages;
            _allowedRanges = pOptions;

            if (pOptions.HasFlag(PageRangeFlags.All))
            {
                _rangeType = PageRangeFlags.All;
            }
            else if (pOptions.HasFlag(PageRangeFlags.Current))
            {
                _rangeType = PageRangeFlags.Current;
            }
            else if (pOptions.HasFlag(PageRangeFlags.Selection))
            {
                _rangeType = PageRangeFlags.Selection;
            }
            else if (pOptions.HasFlag(PageRangeFlags.Custom))
            {
                _rangeType = PageRangeFlags.Custom;
            }

            _customRange = string.Empty;
            _isValidRange = true;
            _selectedPages = new List<int>();
            // This is a placeholder. The document-context constructor overwrites it with the
            // active page index.
            _currentPageIndex = 1;

            // BuildOptions reads MaxPages and CurrentPageIndex, so it has to run after those
            // fields are assigned.
            _availableOptions = BuildOptions();
        }

        /// <summary>
        /// Backing field for the page range options
        /// </summary>
        public PageRangeFlags RangeOptionFlags => _allowedRanges;

        /// <summary>
        /// Localized string for the <see cref="PageRangeFlags.All"/> label
        /// </summary>
        public string AllLabel => CoreLoc.Translated.StrAll;

        /// <summary>
        /// Localized string for the <see cref="PageRangeFlags.Current"/> label
        /// </summary>
        public string CurrentLabel => CoreLoc.Translated.StrCurrent;

        /// <summary>
        /// Localized string for the <see cref="PageRangeFlags.Selection"/> label
        /// </summary>
        public string SelectedLabel => CoreLoc.Translated.StrSelected;

        /// <summary>
        /// Localized string for the <see cref="PageRangeFlags.Custom"/> label
        /// </summary>
        public string CustomLabel => CoreLoc.Translated.StrCustom;

        /// <summary>
        /// Type of page range to operate on
        /// This is bound to the UI.
        /// </summary>
        /// <remark>
        ///Ideally this would just be CustomRange = null but the UI binding doesn't work that way. This is because for
        ///the UI the CustomRange box is greyed out until you select the radio button. What this does is reattempt
        ///to run the SetSelectedPageRange to update CustomRange back to what it was in the course of the background.
        /// </remark>
        /// <example>
        /// <code>
        /// //This will put "1,2" back into custom because the UI binding will literally let you type in the custom box
        /// PageRangeViewModel.CustomRange ="1,2"
        /// PageRangeViewModel.RangeType = PageRangeFlags.All;
        /// PageRangeViewModel.RangeType = PageRangeFlags.Custom;
        /// </code>
        /// </example>
        public PageRangeFlags RangeType
        {
            get { return _rangeType; }
            set
            {
                if (_rangeType != value)
                {
                    // This method has an empty body, so a value with more than one bit set is
                    // accepted as it is.
                    AssertOnlyOneBitSet(value);
                    _rangeType = value;
                    RaisePropertyChanged("RangeType");

                    RaisePropertyChanged("SelectedPageRangeLabel");
                    RaisePropertyChanged("CustomRangeEnabled");
                    RaisePropertyChanged("IsCustomHidden");

                    if (_rangeType == PageRangeFlags.Custom)
                    {
                        // Returning to Custom validates the retained CustomRange text again, so
                        // text typed earlier is checked once more. Every other range type counts
                        // as valid.
                        OnCustomRangeChange();
                    }
                    else
                    {
                        IsValidRange = true;
                    }
                }
            }
        }

        private static void AssertOnlyOneBitSet(PageRangeFlags pFlags)
        {
        }

        /// <summary>
        /// Custom range of pages to perform the operation
        /// </summary>
        public string CustomRange
        {
            get { return _customRange ?? ""; }
            set
            {
                // Validation runs before the CustomRange change is raised, so listeners already
                // see the updated IsValidRange.
                if (_customRange != value)
                {
                    _customRange = value;
                    OnCustomRangeChange();
                    RaisePropertyChanged("CustomRange");
                }
            }
        }

        /// <summary>
        /// Is the range selected by user valid
        /// </summary>
        public bool IsValidRange
        {
            get { return _isValidRange; }
            private set
            {
                if (_isValidRange != value)
                {
                    _isValidRange = value;
                    RaisePropertyChanged("IsValidRange");
                }
            }
        }

        /// <summary>
        /// is custom range enabled
        /// </summary>
        public bool CustomRangeEnabled => RangeType == PageRangeFlags.Custom;

        public bool IsCustomHidden => !CustomRangeEnabled;

        /// <summary>
        /// Maximum pages number
        /// </summary>
        public int MaxPages
        {
            get { return _maxPages; }
            set
            {
                if (_maxPages != value)
                {
                    _maxPages = value;
                    RaisePropertyChanged("MaxPages");
                    // The All entry's label includes the page count, so the option list is
                    // rebuilt.
                    FormattedOptionList = BuildOptions();

                    if (RangeType == PageRangeFlags.All)
                    {
                        RaisePropertyChanged("SelectedPageRangeLabel");
                    }
                }
            }
        }

        /// <summary>
        /// What is the current page index
        /// </summary>
        public int CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set
            {
                // There is no equality check here, so every assignment rebuilds the option list
                // and raises notifications.
                _currentPageIndex = value;
                RaisePropertyChanged("CurrentPageIndex");
                FormattedOptionList = BuildOptions();

                if (RangeType == PageRangeFlags.Current)
                {
                    RaisePropertyChanged("SelectedPageRangeLabel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected pages.
        /// </summary>
        /// <remarks>
        /// Indexes of selected pages should start from 0 value
        /// </remarks>
        public IReadOnlyList<int> SelectedPages
        {
            get { return _selectedPages; }
            set
            {
                _selectedPages = value;
                FormattedOptionList = BuildOptions();
                // Assigning null throws here. A single selected page does not switch the range
                // type.
                if (_selectedPages.Count > 1)
                {
                    RangeType = PageRangeFlags.Selection;
                }

                RaisePropertyChanged("SelectedPages");
            }
        }

        /// <summary>
        /// Get current page index (non-zero)
        /// </summary>
        public int CurrentPage => CurrentPageIndex + 1;

        /// <summary>
        /// Returns the a string with selected page range
        /// </summary>
        public string SelectedPageRangeLabel
        {
            get
            {
                // A view model with no page count (MaxPages of 0) shows no label at all.
                if (MaxPages <= 0)
                {
                    return string.Empty;
                }

                if (RangeType == PageRangeFlags.All)
                {
                    // For example, MaxPages of 12 displays "1 - 12".
                    return string.Format("1 - {0}", MaxPages);
                }

                if (RangeType == PageRangeFlags.Current)
                {
                    return string.Format("{0}", CurrentPage);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Localized place holder text for the custom range 
        /// e.g. "1,2,4-19,21"
        /// </summary>
        public string CustomPlaceholder => CoreLoc.Translated.StrPageRangeCustomPlaceholder;

        /// <summary>
        /// Builds the list of options of the available ranges of pages
        /// that are allowed. This builds human readable strings for display purposes.
        /// </summary>
        /// <returns>List of available options</returns>
        private List<DropDownItem<PageRangeFlags>> BuildOptions()
        {
            List<DropDownItem<PageRangeFlags>> options = new List<DropDownItem<PageRangeFlags>>();
            // An empty option list means SetSelectedPageRange finds no match, and
            // SelectedPageRange ends up null.
            if (MaxPages <= 0)
            {
                return options;
            }

            if ((_allowedRanges & PageRangeFlags.All) == PageRangeFlags.All)
            {
                if (MaxPages > 0)
                {
                    options.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.All, CoreLoc.Translated.StrAllPages + " (1 - " + MaxPages + ")"));
                }
                else
                {
                    options.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.All, CoreLoc.Translated.StrAllPages));
                }
            }
            // A negative current index hides the Current option. The label is one-based, so index
            // 4 shows "(5)".
            if (CurrentPageIndex > -1 && (_allowedRanges & PageRangeFlags.Current) == PageRangeFlags.Current)
            {
                options.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Current, CoreLoc.Translated.StrCurrent + " (" + (CurrentPageIndex + 1) + ")"));
            }
            if (!String.IsNullOrEmpty(SelectedPagesText) && (_allowedRanges & PageRangeFlags.Selection) == PageRangeFlags.Selection)
            {
                options.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Selection, SelectedPagesText));
            }
            if ((_allowedRanges & PageRangeFlags.Custom) == PageRangeFlags.Custom)
            {
                options.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Custom, CoreLoc.Translated.StrCustomRange));
            }
            return options;
        }

        /// <summary>
        /// Attempts to parse the CustomRange to a list of pages indexes
        /// If range is bad or past max pages false is returned
        /// List index starts at 0
        /// <remarks>Old revu could also return true if no custom range was provided and the range type was set to custom</remarks>
        /// </summary>
        /// <param name="pPages">List of pages</param>
        /// <returns>True if list is valid (usuable) for this range</returns>
        public bool TryGetPageIndexList(out List<int> pPages)
        {
            pPages = new List<int>();
            // An empty custom range is rejected, not treated as an empty selection.
            if (CustomRange.Length == 0 && RangeType == PageRangeFlags.Custom)
            {
                return false; //Old revu would return index '0'
            }
            List<int> pageListTemp = new List<int>();
            switch (RangeType)
            {
                case PageRangeFlags.All:
                    for (int i = 0; i < MaxPages; i++)
                    {
                        pageListTemp.Add(i);
                    }
                    break;
                case PageRangeFlags.Custom:
                    // The custom text is one-based and user-facing. "2-4,7" becomes 2,3,4,7 and is
                    // then shifted to 1,2,3,6.
                    pageListTemp = ParsePageRange.GetListFromPageRange(CustomRange);
                    ParsePageRange.SortAndRemoveDups(ref pageListTemp);
                    for (int i = 0; i < pageListTemp.Count; i++)
                    {
                        pageListTemp[i] -= 1; //6.3 compatibility
                    }
                    break;
                case PageRangeFlags.Current:
                    pageListTemp.Add(CurrentPageIndex);
                    break;
                case PageRangeFlags.Selection:
                    pageListTemp.AddRange(SelectedPages);
                    break;
            }

            // Only the largest index is bounds-checked against MaxPages, and a single negative
            // index rejects the whole list.
            int maxPage = 0;
            foreach (var o in pageListTemp)
            {
                if( o < 0) //negative pages are bad
                {
                    return false;
                }

                if ( o >= maxPage)
                {
                    maxPage = o;
                }
            }
            //Still check if pageListTemp.Count >0 this can happen if the user clicks custom with
            // empty string but it shouldn't have happened due to earlier checked 
            if (pageListTemp.Count > 0 && maxPage < MaxPages)
            {
                pPages = pageListTemp;
                return true;
            }

            return false;
        }

        private void OnCustomRangeChange()
        {
            List<int> list;
            // The list must also be shorter than MaxPages unless All is an allowed option. Custom
            // "1-10" on a 10-page document without All is invalid.
            IsValidRange = this.TryGetPageIndexList(out list) && (list.Count < this.MaxPages || this.RangeOptionFlags.HasFlag(PageRangeFlags.All));
            // When RequireCurrentPage is set, the range must include the current page.
            if (this.IsValidRange && this.RequireCurrentPage && !list.Contains(this.CurrentPageIndex))
            {
                this.IsValidRange = false;
            }
        }
 

        public List<DropDownItem<PageRangeFlags>> FormattedOptionList
        {
            get => _availableOptions;
            private set
            {
                if (_availableOptions != value)
                {
                    _availableOptions = value;
                    RaisePropertyChanged("FormattedOptionList");
                }
            }
        }

        public void SetSelectedPageRange(PageRangeFlags pRangeType)
        {
            // The lookup compares by flag. If the flag has no entry, SelectedPageRange becomes
            // null, and that null falls through to Custom.
            var item = _availableOptions.FirstOrDefault(ao => ao.Value == pRangeType);
            SelectedPageRange = item?.DisplayValue;
        }

        public string SelectedPageRange
        {
            get => _selectedPageRange;
            set
            {
                if (_selectedPageRange != value)
                {
                    _selectedPageRange = value;
                    RaisePropertyChanged("SelectedPageRange");

                    // The option list is looked up by its display text. Any unmatched text is
                    // treated as a custom range and copied into CustomRange.
                    var item = _availableOptions.FirstOrDefault(ao => ao.DisplayValue == value);

                    RangeType = item?.Value ?? PageRangeFlags.Custom;
                    if (item == null)
                    {
                        CustomRange = value;
                    }
                }
            }
        }

        public string SelectedPagesText
        {
            get;
            set;
        }

        public bool RequireCurrentPage
        {
            get;
            set;
        }
    }
    public static class ParsePageRange
    {
        /// <summary>
        /// Parses a page range to get a list of page numbers
        /// As it implements a greedy algorithm so invalid characters are straight up ignored
        /// </summary>
        /// <param name="pPageRange">Page Range</param>
        /// <returns>List of Page Numbers</returns>
        public static List<int> GetListFromPageRange(string pPageRange)
        {
            // Each comma-separated part is parsed on its own, and parts that fail are dropped. For
            // example, "1,a3-5" gives 1,3,4,5.
            var pages = pPageRange.Split(',')
                              .SelectMany(c => { return GetRangeNumbers(c); })
                              .ToList();
            pages.Sort();
            return pages;
        }

        /// <summary>
        /// Assumes string structure of "(minValue-MaxValue)" and returns numbers from minValue to MaxValue
        /// </summary>
        /// <param name="pComponent"></param>
        /// <returns></returns>
        private static List<int> GetRangeNumbers(string pComponent)
        {
            List<int> range;
            try
            {
                // Non-digits are stripped from each side of a dash. A number too large for an int
                // throws, and that part yields nothing.
                range
                    = pComponent.Split('-')
                                .Select(c => PurgeString(c))
                                .Where(c => !string.IsNullOrWhiteSpace(c))
                                .Select(c => int.Parse(c))
                                .ToList();
            }
            catch (Exception)
            {
                return new List<int>();
            }

            // A single number passes through unchanged, but three or more dash-separated numbers
            // are all returned as separate pages.
            if (!range.Count.Equals(2))
            {
                return range;
            }

            // Reversed bounds are accepted. "5-3" yields 3,4,5.
            return Enumerable.Range(range.Min(), range.Max() - range.Min() + 1).ToList();
        }

        private static string PurgeString(string pString)
        {
            List<char> properDigits = new List<char>();
            foreach (char c in pString)
            {
                if (char.IsDigit(c))
                {
                    properDigits.Add(c);
                }
            }
            return new string(properDigits.ToArray());
        }

        /// <summary>
        /// Sorts and removes duplicates
        /// </summary>
        /// <param name="pList"></param>
        public static void SortAndRemoveDups(ref List<int> pList)
        {
            if (!(pList.Count > 0))
            {
                return;
            }
            List<int> filteredList = new List<int>();
            List<int> list = pList;
            // This sorts the caller's list in place before building the new list, so the original
            // list is reordered even though it is replaced.
            list.Sort();
            int connector = list[0];
            filteredList.Add(connector);
            for (int index = 1; index < list.Count; ++index)
            {
                int follower = list[index];
                if (follower != connector)
                {
                    filteredList.Add(follower);
                }
                connector = follower;
            }
            pList = filteredList;
        }

        /// <summary>
        /// Given a list of pages returns a string with their human readable range
        /// </summary>
        /// <param name="pPages">List of pages</param>
        /// <returns>A human readable page range i.e. "1-19,21"</returns>
        public static string GetPageRangeFromList(List<int> pPages)
        {
            // This runs before the null check, so a null list throws instead of returning "".
            SortAndRemoveDups(ref pPages);
            if (pPages == null || pPages.Count == 0)
            {
                return "";
            }
            if (pPages.Count == 1)
            {
                return pPages[0].ToString();
            }
            StringBuilder stringBuilder = new StringBuilder();
            int firstPage = pPages[0];
            stringBuilder.Append(firstPage);
            int previousPage = firstPage;
            int runLength = 1;
            for (int index = 1; index < pPages.Count; ++index)
            {
                int page = pPages[index];
                if (page - previousPage == 1)
                {
                    ++runLength;
                    // A run is written only when it ends the list or is broken by a gap. For
                    // example, 1,2,3,5 gives "1-3, 5".
                    if (index + 1 < pPages.Count)
                    {
                        previousPage = page;
                    }
                    else
                    {
                        stringBuilder.Append('-');
                        stringBuilder.Append(page);
                    }
                }
                else
                {
                    if (runLength > 1)
                    {
                        stringBuilder.Append('-');
                        stringBuilder.Append(previousPage);
                    }
                    stringBuilder.Append(", ");
                    stringBuilder.Append(page);
                    runLength = 1;
                    previousPage = page;
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Parses a list of zero-indexed pages into a human readable list of pages
        /// </summary>
        /// <param name="pPages">List of Pages</param>
        /// <param name="pPrefix">string to prefix with</param>
        /// <param name="pSuffix">string to suffix with</param>
        /// <returns>String of page ranges</returns>
        public static string ParsePageListToRanges(List<int> pPages, string pPrefix, string pSuffix)
        {
            // The input is copied but not sorted, so an unsorted or duplicate list yields separate
            // fragments.
            pPages = new List<int>(pPages); //pages
            StringBuilder stringBuilder = new StringBuilder();
            if (pPrefix != null)
            {
                stringBuilder.Append(pPrefix);
            }
            int rangeStart = -1;
            int rangeLength = 0;
            bool isFirst = true;
            foreach (int page in pPages)
            {
                if (rangeStart == -1)
                {
                    rangeStart = page;
                    rangeLength = 0;
                }
                else if (page == rangeStart + rangeLength + 1)
                {
                    ++rangeLength;
                }
                else
                {
                    if (!isFirst)
                    {
                        stringBuilder.Append(", ");
                    }
                    // The output is one-based. Indexes 0,1,2 become "1-3".
                    stringBuilder.Append(rangeStart + 1);
                    if (rangeLength > 0)
                    {
                        stringBuilder.Append('-');
                        stringBuilder.Append(rangeStart + rangeLength + 1);
                    }
                    rangeStart = page;
                    rangeLength = 0;
                    isFirst = false;
                }
            }
            // An empty list opened no range, so nothing is written for it.
            if (pPages.Count > 0)
            {
                if (!isFirst)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(rangeStart + 1);
                if (rangeLength > 0)
                {
                    stringBuilder.Append('-');
                    stringBuilder.Append(rangeStart + rangeLength + 1);
                }
            }
            if (pSuffix != null)
            {
                stringBuilder.Append(pSuffix);
            }
            return stringBuilder.ToString();
        }
    }
}
