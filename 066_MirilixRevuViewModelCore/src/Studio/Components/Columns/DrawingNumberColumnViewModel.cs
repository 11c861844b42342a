/*
 * Defines the explorer column for drawing numbers, keyed by ColumnKeys.DrawingNumber with a
 * localized header; both sort orders derive from one DrawingNumberComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components.Columns
{
    internal class DrawingNumberColumnViewModel : ExplorerColumnViewModel
    {
        public DrawingNumberColumnViewModel()
        {
            var comparer = new DrawingNumberComparer();
            AscendingComparer = comparer;
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.DrawingNumber;

        public override string Header => CoreLoc.Translated.StrDrawingNumber;

        /// <summary>
        /// CanHide is overridden to return false, so this column, unlike the others defined
        /// alongside it, does not report itself as one that can be hidden.
        /// </summary>
        public override bool CanHide => false;

        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }

        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }
}
