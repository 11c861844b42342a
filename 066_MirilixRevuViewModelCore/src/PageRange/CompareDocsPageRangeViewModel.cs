/*
 * Backs a page range picker: choosing a file fills in the options All, Current and Custom, the
 * selected option sets a label with the page count or current page, and Custom reveals a text
 * field. Setters chain into change handlers, so assigning FileName cascades through the options,
 * the selection, the label and the custom field's visibility. A static parser turns range text
 * such as 1-3, 5 into sorted zero-based page indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.IO;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Properties;

namespace Mirilix.Revu.ViewModel.Core.PageRange
{
    public class CompareDocsPageRangeViewModel : ViewModel, ICompareDocsPageRangeViewModel
    {
        private const int DEFAULT_CURRENT_INDEX = 0;

        private ICompareDocsServiceAPI _serviceApi;
        /// <summary>
        /// Zero-based current page of the active document, used only when the chosen file is that
        /// document.
        /// </summary>
        private int _activeCurrentIndex;
        private string _activeDocumentName;

        private string _fileName;
        private int _currentPageIndex;
        private string[] _pageRangeOptions;
        private string _pageRangeSelected;
        private string _pageRangeLabel;
        private bool _customHidden;
        private string _customLabel;

        /// <summary>
        /// Options shown once a file is chosen; the first one, All, becomes the default selection.
        /// </summary>
        public readonly string[] SELECTED_OPTIONS = new string[] { Resources.StrAll, Resources.StrCurrent, Resources.StrCustom };
        /// <summary>
        /// A single empty entry, so clearing the file still leaves one option to select.
        /// </summary>
        public readonly string[] EMPTY_OPTIONS = new string[] { string.Empty };

        public CompareDocsPageRangeViewModel(ICompareDocsServiceAPI pServiceAPI, int pCurrentPage, string pActiveDocumentName)
        {
            _serviceApi = pServiceAPI;
            _activeCurrentIndex = pCurrentPage;
            _activeDocumentName = pActiveDocumentName;
            _pageRangeOptions = new string[] { Resources.StrAll, Resources.StrCurrent, Resources.StrCustom };
        }

        public string FileName
        {
            get { return _fileName ?? string.Empty; }
            // A non-empty name that the service can't open raises an alert and keeps the old name,
            // but PropertyChanged still fires so that a bound view reloads the kept value.
            set
            {
                string formattedValue = value ?? string.Empty;

                if (_fileName != formattedValue)
                {
                    if (formattedValue != string.Empty && _serviceApi.CanOpen(formattedValue) == false)
                    {
                        string errorString = $"Could not open file at {value}.";
                        DialogService.ShowAlert(null, errorString, Revu.ViewModel.Core.Interfaces.AlertButtons.Ok, Revu.ViewModel.Core.Interfaces.AlertIcons.Error);
                    }
                    else
                    {
                        _fileName = formattedValue;
                        FileNameChanged(_fileName);
                    }
                    RaisePropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Exposes the zero-based index as a one-based page number, so index 0 reads as page 1.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPageIndex + 1; }
            set { _currentPageIndex = value - 1; }
        }

        public int PageCount
        {
            get { return _serviceApi.GetPageCount(_fileName); }
        }

        public IEnumerable<string> PageRangeOptions
        {
            get { return _pageRangeOptions; }
            // For non-empty input ToArray makes a new array, so the reference check passes on each
            // such assignment and the selection resets to the first option every time.
            set
            {
                string[] formattedValue = value.ToArray();

                if (_pageRangeOptions != formattedValue)
                {
                    _pageRangeOptions = formattedValue;
                    PageRangeOptionsChanged(_pageRangeOptions);
                    RaisePropertyChanged("PageRangeOptions");
                }
            }
        }

        public string PageRangeSelected
        {
            get { return _pageRangeSelected ?? string.Empty; }
            set
            {
                string formattedValue = value ?? string.Empty;

                // Only a changed value runs the selection handler, so reselecting the same option
                // leaves the label as it was.
                if (_pageRangeSelected != formattedValue)
                {
                    _pageRangeSelected = formattedValue;
                    PageRangeSelectionChanged(_pageRangeSelected);
                    RaisePropertyChanged("PageRangeSelected");
                }
            }
        }

        public string PageRangeLabel
        {
            get { return _pageRangeLabel ?? string.Empty; }
            set
            {
                string formattedValue = value ?? string.Empty;

                if (_pageRangeLabel != formattedValue)
                {
                    _pageRangeLabel = formattedValue;
                    RaisePropertyChanged("PageRangeLabel");
                }
            }
        }

        public bool CustomHidden
        {
            get { return _customHidden; }
            // Every visibility change clears the custom text through CustomHiddenChanged.
            set
            {
                if (_customHidden != value)
                {
                    _customHidden = value;
                    CustomHiddenChanged(_customHidden);
                    RaisePropertyChanged("CustomHidden");
                }
            }
        }

        public string CustomLabel
        {
            get { return _customLabel ?? string.Empty; }
            set
            {
                string formattedValue = value ?? string.Empty;

                if (_customLabel != formattedValue)
                {
                    _customLabel = formattedValue;
                    RaisePropertyChanged("CustomLabel");
                }
            }
        }

        public string CustomPlaceholder
        {
            get
            {
                return Resources.StrPageRangeCustomDefault;
            }
        }

        /// <summary>
        /// Sets the label for the chosen option: All shows the file's page count, Current shows the
        /// one-based current page, and Custom clears the label and shows the text field. Any other
        /// value, such as the empty option, changes nothing.
        /// </summary>
        private void PageRangeSelectionChanged(string pInput)
        {
            if (pInput == Resources.StrAll)
            {
                int pageCount = _serviceApi.GetPageCount(FileName);
                PageRangeLabel = string.Format(Resources.StrAllFormat, pageCount);
                CustomHidden = true;
            }
            else if (pInput == Resources.StrCurrent)
            {
                PageRangeLabel = string.Format(Resources.StrCurrentFormat, CurrentPage);
                CustomHidden = true;
            }
            else if (pInput == Resources.StrCustom)
            {
                PageRangeLabel = string.Empty;
                CustomHidden = false;
            }
        }

        private void FileNameChanged( string pFileName)
        {
            // Clearing the file empties the label, swaps in the single empty option, hides the
            // custom field and resets to the first page.
            if (string.IsNullOrEmpty(pFileName))
            {
                PageRangeLabel = string.Empty;
                PageRangeOptions = EMPTY_OPTIONS;
                CustomHidden = true;
                _currentPageIndex = DEFAULT_CURRENT_INDEX;
            }
            else
            {
                // The current page is set before the options so that a Current label uses the
                // right page. If All was already selected, reselecting it is no change and the
                // selection handler doesn't run, so the check below recomputes the All label for
                // the new file.
                _currentPageIndex = pFileName == _activeDocumentName ? _activeCurrentIndex : DEFAULT_CURRENT_INDEX;
                PageRangeOptions = SELECTED_OPTIONS;
                if (_pageRangeSelected == Resources.StrAll)
                {
                    int pageCount = _serviceApi.GetPageCount(pFileName);
                    PageRangeLabel = string.Format(Resources.StrAllFormat, pageCount);
                    CustomHidden = true;
                }
                else if (_pageRangeSelected == Resources.StrCurrent)
                {
                    PageRangeLabel = string.Format(Resources.StrCurrentFormat, CurrentPage);
                    CustomHidden = true;
                }
            }
        }

        private void CustomHiddenChanged(bool pIsHidden)
        {
            // Clear the user input
            CustomLabel = string.Empty;
        }

        /// <summary>
        /// Selects the first option, which runs the selection handler only when that option differs
        /// from the current selection.
        /// </summary>
        private void PageRangeOptionsChanged(IEnumerable<string> pOptions)
        {
            // Use the first option by default
            var enumer = pOptions.GetEnumerator();
            enumer.MoveNext();
            PageRangeSelected = enumer.Current;
        }

        /// <summary>
        /// Sets the zero-based index directly, without notifying the view or refreshing the label.
        /// </summary>
        public void SetCurrentPageByIndex(int pPageIndex)
        {
            _currentPageIndex = pPageIndex;
        }
    }

    public static class CompareDocsParsePageRange
    {
        /// <summary>
        /// Splits on commas, expands each part into zero-based indices and sorts them ascending,
        /// keeping duplicates: 3-5, 1 gives 0, 2, 3, 4.
        /// </summary>
        public static List<int> GetListFromPageRange( string pPageRange )
        {
            string[] components = pPageRange.Split(',');

            List<int> result = components.SelectMany(c => GetRangeNumbers(c)).ToList(); // accounts for empty entries

            result.Sort();
            return result;
        }

        /// <summary>
        /// Returns a list of page indices based on the components.
        /// </summary>
        private static List<int> GetRangeNumbers(string pComponent)
        {
            List<int> ranges;
            try
            {
                // Non-digits are stripped from each dash-separated piece, blank pieces are dropped
                // and each number is made zero-based. A parse failure, such as an overflowing
                // number, yields an empty list, so that part is ignored.
                ranges = pComponent.Split('-').Select( c => PurgeString( c ) )
                                               .Where(x => !string.IsNullOrWhiteSpace(x))
                                               .Select(c => int.Parse(c) - 1).ToList();
            }
            catch (Exception)
            {
                return new List<int>();
            }


            // Exactly two numbers form an inclusive range in either order, so 5-3 gives indices 2,
            // 3, 4; a single number stays single, and three or more are kept as listed.
            return ranges.Count.Equals(2) ? Enumerable.Range(ranges.Min(), ranges.Max() - ranges.Min() + 1).ToList() : ranges;
        }


        /// <summary>
        /// Keeps only digits, so 2a4 becomes 24 and spaces vanish.
        /// </summary>
        private static string PurgeString( string pString )
        {
            var builder = new List<char>();
            foreach (char c in pString)
            {
                if (char.IsDigit( c ))
                {
                    builder.Add( c );
                }
            }
            return new string( builder.ToArray() );
        }
    }
}
