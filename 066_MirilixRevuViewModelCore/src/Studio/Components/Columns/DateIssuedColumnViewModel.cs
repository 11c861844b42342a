/*
 * Defines the explorer column for a drawing's issued date, keyed by ColumnKeys.DateIssued with a
 * localized header; both sort directions come from a single DrawingItemDateIssuedComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Columns
{
    internal class DateIssuedColumnViewModel : ExplorerColumnViewModel
    {
        public DateIssuedColumnViewModel()
        {
            // One comparer instance backs both properties, so ascending and descending orders
            // follow the same comparison rule and cannot drift apart.
            var comparer = new DrawingItemDateIssuedComparer();
            AscendingComparer = comparer;
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.DateIssued;

        public override string Header => CoreLoc.Translated.StrIssuedDate;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
