namespace Mirilix.Windows.View.Input.Get {
  /// <summary>
  /// Enumeration describing the state of a get information process.
  /// </summary>
  public enum GetStatusEnu {
    /// <summary>
    /// The get process is still running, neither finished nor cancelled.
    /// </summary>
    InProgress,
    Complete,
    Cancelled,
  }
}
