using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// High-level abstracted view of a PageRange control.
    /// </summary>
    public interface IPageRangeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Max number of pages for this view
        /// </summary>
        int MaxPages { get; set; }

        /// <summary>
        /// Human-readable current page indicator
        /// </summary>
        int CurrentPage { get; }

        /// <summary>
        /// Programmatically set the current page index.
        /// </summary>
        int CurrentPageIndex { get; set; }

        /// <summary>
        /// Select pages using 0-based indexes
        /// </summary>
        IReadOnlyList<int> SelectedPages { get; set; }

        /// <summary>
        /// Attempt gets the selected pages
        /// </summary>
        bool TryGetPageIndexList(out List<int> pPages);

        /// <summary>
        /// Returns list of options
        /// </summary>
        List<DropDownItem<PageRangeFlags>> FormattedOptionList { get; }

        /// <summary>
        /// Type of page range currently selected
        /// </summary>
        PageRangeFlags RangeType { get; set; }

        /// <summary>
        /// Label of currently selected option
        /// </summary>
        string SelectedPageRangeLabel { get; }

        /// <summary>
        /// Indicates whether the custom control is visible
        /// </summary>
        bool IsCustomHidden { get; }

        /// <summary>
        /// Indicates whether the custom option is selectable and the control is editable
        /// </summary>
        bool CustomRangeEnabled { get; }

        /// <summary>
        /// The current custom range value
        /// </summary>
        string CustomRange { get; set; }

        /// <summary>
        /// Placeholder to show when editable version
        /// </summary>
        string CustomPlaceholder { get; }

        /// <summary>
        /// The option's label if used
        /// </summary>
        string AllLabel { get; }

        /// <summary>
        /// The option's label if used
        /// </summary>
        string CurrentLabel { get; }

        /// <summary>
        /// The option's label if used
        /// </summary>
        string SelectedLabel { get; }

        /// <summary>
        /// The option's label if used
        /// </summary>
        string CustomLabel { get; }
    }
}
