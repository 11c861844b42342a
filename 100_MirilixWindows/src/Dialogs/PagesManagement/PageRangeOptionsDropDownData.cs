using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The page-range options offered for one document and the one chosen first.
    /// </summary>
    public class PageRangeOptionsDropDownData
    {
        public PageRangeOptionsDropDownData(ObservableCollection<DropDownItem<PageRangeFlags>> pOptions, DropDownItem<PageRangeFlags> pInitialOption)
        {
            PageRangeDropDownOptions = pOptions;
            InitialPageRangeOption = pInitialOption;
        }

        public ObservableCollection<DropDownItem<PageRangeFlags>> PageRangeDropDownOptions { get; }

        public DropDownItem<PageRangeFlags> InitialPageRangeOption { get; }

        /// <summary>
        /// The options without those that only apply to the document open in the active view
        /// (its current page, its page selection and its current view).
        /// </summary>
        public ObservableCollection<DropDownItem<PageRangeFlags>> PageRangeDropDownOptionsExcludingActiveDocOptions
        {
            get
            {
                return new ObservableCollection<DropDownItem<PageRangeFlags>>(PageRangeDropDownOptions.Where(e =>
                    e.Value != PageRangeFlags.Current &&
                    e.Value != PageRangeFlags.Selection &&
                    e.Value != PageRangeFlags.CurrentView));
            }
        }
    }
}
