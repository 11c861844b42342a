/*
 * Defines the public explorer column for a drawing's title, keyed by ColumnKeys.Title and headed
 * by the localized StrTitle3 string, with sorting from one DrawingItemTitleComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Columns
{
    public class TitleColumnViewModel : ExplorerColumnViewModel
    {
        public TitleColumnViewModel()
        {
            var comparer = new DrawingItemTitleComparer();
            AscendingComparer = comparer;
            // Wrapping the same comparer keeps descending order tied to the ascending rule; both
            // getter-only properties are assigned only in this constructor.
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.Title;

        public override string Header => CoreLoc.Translated.StrTitle3;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
