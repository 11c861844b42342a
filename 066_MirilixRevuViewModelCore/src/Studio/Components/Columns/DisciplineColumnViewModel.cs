/*
 * Defines the explorer column for a drawing's discipline, identified by ColumnKeys.Discipline and
 * headed by a localized string; both sort directions come from a single
 * DrawingItemDisciplineComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Columns
{
    internal class DisciplineColumnViewModel : ExplorerColumnViewModel
    {
        public DisciplineColumnViewModel()
        {
            var comparer = new DrawingItemDisciplineComparer();
            AscendingComparer = comparer;
            // The descending comparer wraps the ascending one rather than being a second comparer,
            // so changing the discipline ordering changes both directions.
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.Discipline;

        public override string Header => CoreLoc.Translated.StrDiscipline;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
