/*
 * Defines the public explorer column for a drawing's version, keyed by ColumnKeys.Version with a
 * localized header, with both sort directions derived from one DrawingItemVersionComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Columns
{
    public class VersionColumnViewModel : ExplorerColumnViewModel
    {
        public VersionColumnViewModel()
        {
            var comparer = new DrawingItemVersionComparer();
            AscendingComparer = comparer;
            // The descending comparer wraps the ascending instance, so any change to version
            // ordering applies to both directions; neither property is set after construction.
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.Version;

        public override string Header => CoreLoc.Translated.StrVersion;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
