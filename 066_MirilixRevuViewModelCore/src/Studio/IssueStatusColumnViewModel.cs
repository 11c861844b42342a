using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// View model representing the issue "Status" column.
    /// </summary>
    public class IssueStatusColumnViewModel : ExplorerColumnViewModel
    {
        /// <inheritdoc />
        public override ColumnKeys Key { get; } = ColumnKeys.IssueStatus;

        /// <inheritdoc />
        public override string Header => Mirilix.Core.Localization.CoreLoc.Translated.StrStatus;

        /// <inheritdoc />
        protected override System.Collections.Generic.IComparer<IStudioItemViewModel> AscendingComparer { get; }
            = new IssueStatusComparer();

        /// <inheritdoc />
        protected override System.Collections.Generic.IComparer<IStudioItemViewModel> DescendingComparer { get; } 
            = new ReverseComparer<IStudioItemViewModel>(new IssueStatusComparer());
    }
}
