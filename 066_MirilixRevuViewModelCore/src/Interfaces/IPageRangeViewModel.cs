using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Interface for allowing UI selection of page ranges.
    /// </summary>
    public interface IPageRangeViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Maximum pages to allow selection and to use for the All option.
        /// </summary>
        int MaxPages { get; set; }

        /// <summary>
        /// Currently selected page (1-based) for the Current option. (eg, 1 is the first page)
        /// </summary>
        int CurrentPage { get; }

        /// <summary>
        /// Currently selected page (0-based) for the Current option. (eg, 0 is the first page)
        /// </summary>
        int CurrentPageIndex { get; set; }

        /// <summary>
        /// List of currently selected pages (0 based)
        /// </summary>
        IReadOnlyList<int> SelectedPages { get; set; }

        /// <summary>
        /// Retrieve the list of pages inside of a list.  This is the customized form of GetPageRange().
        /// </summary>
        /// <param name="pPages"></param>
        /// <returns></returns>
        bool TryGetPageIndexList(out List<int> pPages);

        /// <summary>
        /// List of viewable options for dropdown
        /// </summary>
        List<DropDownItem<PageRangeFlags>> FormattedOptionList { get; }

        /// <summary>
        /// Selected range type currently displaying
        /// </summary>
        PageRangeFlags RangeType { get; set; }
        
        /// <summary>
        /// Labels and placeholder text are exposed as properties so the view binds to them instead
        /// of holding its own strings.
        /// </summary>
        string SelectedPageRangeLabel { get; }
        bool IsCustomHidden { get; }
        /// <summary>
        /// Bound to whether the custom range text box accepts input; CustomRange only matters when
        /// the Custom option is chosen.
        /// </summary>
        bool CustomRangeEnabled { get; }
        /// <summary>
        /// Free-text range typed by the user; it is parsed into zero-based indices by
        /// TryGetPageIndexList, which returns false rather than throwing on bad input.
        /// </summary>
        string CustomRange { get; set; }
        string CustomPlaceholder { get; }
        string AllLabel { get; }
        string CurrentLabel { get; }
        string SelectedLabel { get; }
        string CustomLabel { get; }

    }
}
