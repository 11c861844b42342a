using System.Windows.Input;
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{

  /// <summary>
  /// The interface for the dialog that shows bookmark properties.
  /// </summary>
  public interface IBookmarkPropertiesViewModel : IWindowViewModel, IOkCancelViewModel
  {
    /// <summary>
    /// Command to apply the current settings as default.
    /// </summary>
    ICommand SetAsDefaultCommand { get; }

    /// <summary>
    /// Is color set
    /// </summary>
    bool IsColorSet { get; }
    /// <summary>
    /// Is title set
    /// </summary>
    bool IsTitleSet { get; }
    /// <summary>
    /// Is flags set
    /// </summary>
    bool AreFlagsSet { get; }

    /// <summary>
    /// Whether the current settings can be applied as default.
    /// </summary>
    bool CanSetAsDefault { get; }

    /// <summary>
    /// Whether the bookmark should be bold.
    /// </summary>
    bool IsBold { get; set; }

    /// <summary>
    /// Whether the bookmark should be italic.
    /// </summary>
    bool IsItalic { get; set; }

    /// <summary>
    /// The title of the bookmark.
    /// </summary>
    string BookmarkTitle { get; set; }

    /// <summary>
    /// The bookmark color.
    /// </summary>
    BBColor Color { get; set; }


  }
}
