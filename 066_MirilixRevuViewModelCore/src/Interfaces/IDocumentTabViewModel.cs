namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The interface for the view model that handles an open tab.
  /// </summary>
  public interface IDocumentTabViewModel : IViewModel
  {
    /// <summary>
    /// The tab header.
    /// </summary>
    string Header { get; }

    /// <summary>
    /// The tab tool tip.
    /// </summary>
    string ToolTip { get; }

    /// <summary>
    /// The tab icon.
    /// </summary>
    string Icon { get; }

    /// <summary>
    /// Called after a tab is opened.
    /// </summary>
    void OnTabOpened();

    /// <summary>
    /// Called after a tab is closed.
    /// </summary>
    void OnTabClosed();
  }
}
