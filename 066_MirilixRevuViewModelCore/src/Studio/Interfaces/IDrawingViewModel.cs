/*
 * Exposes a drawing collection's sheets both as a bindable notify task and as a task that can be
 * awaited.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Mirilix.ComponentModel;

    public interface IDrawingViewModel : IDrawingCollectionViewModel
    {
        INotifyTask<IEnumerable<ISheetViewModel>> Sheets { get; }

        Task<IEnumerable<ISheetViewModel>> GetSheets();
    }
}
