using System.Windows.Forms;

namespace Mirilix.Windows.View {
  /// <summary>
  /// Exposes which control should take focus for a view.
  /// </summary>
  public interface IViewContainer {
    /// <summary>
    /// Gets the main focus control.
    /// </summary>
    /// <value>
    /// The main focus control.
    /// </value>
    Control MainFocusControl {
      get;
    }
  }
}
