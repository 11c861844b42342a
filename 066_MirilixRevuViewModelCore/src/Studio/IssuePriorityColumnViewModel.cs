using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// View model representing the issue "Priority" column.
    /// </summary>
    public class IssuePriorityColumnViewModel : ExplorerColumnViewModel
    {
        /// <inheritdoc />
        public override ColumnKeys Key { get; } = ColumnKeys.IssuePriority;

        /// <inheritdoc />
        public override string Header => Mirilix.Core.Localization.CoreLoc.Translated.StrPriority;

        /// <inheritdoc />
        protected override System.Collections.Generic.IComparer<IStudioItemViewModel> AscendingComparer { get; }
            = new IssuePriorityComparer();

        /// <inheritdoc />
        protected override System.Collections.Generic.IComparer<IStudioItemViewModel> DescendingComparer { get; } 
            = new ReverseComparer<IStudioItemViewModel>(new IssuePriorityComparer());
    }
}
