/*
 * Defines the explorer column for a drawing's revision, keyed by ColumnKeys.Revision with a
 * localized header; sorting in both directions uses a DrawingItemRevisionComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Columns
{
    internal class RevisionColumnViewModel : ExplorerColumnViewModel
    {
        public RevisionColumnViewModel()
        {
            var comparer = new DrawingItemRevisionComparer();
            AscendingComparer = comparer;
            // Descending order reuses the ascending comparer inside a ReverseComparer, so both
            // directions follow one rule; the getter-only properties are set once here.
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.Revision;

        public override string Header => CoreLoc.Translated.StrRevision;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
