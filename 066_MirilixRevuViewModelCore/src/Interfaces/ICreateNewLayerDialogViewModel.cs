namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Interface for the create and new layer dialog.
  /// </summary>
  public interface ICreateNewLayerDialogViewModel : IWindowViewModel
  { 
    /// <summary>
    /// The name of the new layer.
    /// </summary>
    string LayerName { get; }
  }
}
