using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Manages the auto-complete sources.
  /// </summary>
  public interface IAutoCompleteManager
  {
    /// <summary>
    /// Raised when the auto-complete data is updated.
    /// </summary>
    event EventHandler<AutoCompleteManagerEventArgs> AutoCompleteUpdated;

    /// <summary>
    /// Whether auto-complete is enabled.
    /// </summary>
    bool AutoCompleteEnabled { get; }

    /// <summary>
    /// Gets the auto-complete source for the given key.
    /// </summary>
    /// <param name="pKey">The key of the source.</param>
    IAutoCompleteSource GetAutoCompleteSource(string pKey);
  }
}
