/*
 * Describes a drawing item that is a sheet, giving its discipline and the sheet version it wraps.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    using Mirilix.Studio.Client.SDK.Drawings;

    public interface ISheetViewModel : IDrawingItemViewModel
    {
        string Discipline { get; }

        IDrawingSheetVersion DrawingSheetVersion { get; }
    }
}
