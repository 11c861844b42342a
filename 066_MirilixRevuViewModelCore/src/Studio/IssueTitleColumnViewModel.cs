using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// View model representing the issue "Title" column.
    /// </summary>
    public class IssueTitleColumnViewModel : ExplorerColumnViewModel
    {
        /// <inheritdoc />
        public override ColumnKeys Key { get; } = ColumnKeys.Title;

        /// <inheritdoc />
        public override string Header => Mirilix.Core.Localization.CoreLoc.Translated.StrTitle3;

        /// <inheritdoc />
        protected override System.Collections.Generic.IComparer<IStudioItemViewModel> AscendingComparer { get; }
            = new IssueTitleComparer();

        /// <inheritdoc />
        protected override System.Collections.Generic.IComparer<IStudioItemViewModel> DescendingComparer { get; } 
            = new ReverseComparer<IStudioItemViewModel>(new IssueTitleComparer());
    }
}
