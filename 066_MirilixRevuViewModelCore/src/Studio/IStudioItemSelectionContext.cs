/*
 * Reports which studio items are selected through GetSelectedItems, with SelectionChanged telling
 * listeners to query the selection again.
 */
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public interface IStudioItemSelectionContext
    {
        event System.EventHandler SelectionChanged;
        IReadOnlyList<IStudioItemViewModel> GetSelectedItems();
    }
}
