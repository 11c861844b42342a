/*
 * Defines the issue ID column of the explorer, which can't be hidden and sorts items by Name
 * through IssueIdComparer.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// View model for the ID column in the project dashboard drawings/issues
    /// explorer view.
    /// </summary>
    public class IssueIdColumnViewModel : ExplorerColumnViewModel
    {
        public IssueIdColumnViewModel() : base()
        {
            AscendingComparer = new IssueIdComparer();
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(AscendingComparer);
        }

        public override ColumnKeys Key => ColumnKeys.IssueId;

        public override string Header => Mirilix.Core.Localization.Properties.Resources.StrID;

        /// <summary>
        /// This matches the issues explorer, which puts this column back into the visible columns
        /// when it is missing.
        /// </summary>
        public override bool CanHide => false;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
