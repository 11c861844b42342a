using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The interface for the view model that displays an Ok and Cancel button.
  /// </summary>
  public interface IOkCancelViewModel : IViewModel
  {
    /// <summary>
    /// Command that closes the window if the results exist and parses the results.
    /// </summary>
    IBBCommand OkCommand { get; }

    /// <summary>
    /// Command that closes the window and indicates the results are invalid.
    /// </summary>
    IBBCommand CancelCommand { get; }
  }
}
