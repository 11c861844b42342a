using Mirilix.Core.Utilities;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The interface for a button view model.
  /// </summary>
  public interface IButtonViewModel : IViewModel
  {
    /// <summary>
    /// The command invoked when the button is clicked.
    /// </summary>
    IBBCommand Command { get; }

    /// <summary>
    /// The text to display.
    /// </summary>
    string Text { get; }

    /// <summary>
    /// The icon to display. Relative path from the resource URI to the image file.
    /// </summary>
    string Icon { get; }

    /// <summary>
    /// The tool tip to display.
    /// </summary>
    string ToolTip { get; }
  }
}
