using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Interface Service to control the state of the ShowAgain checkbox on dialogs
  /// </summary>
  public interface IManageDialogShowState
  {
    /// <summary>
    /// Returns the saved state of the "Show Again" checkbox for the specified Show Again Key
    /// </summary>
    /// <param name="pKey">The Show Again Key specifying the state will be retrieved</param>
    /// <param name="pShowAgainState">The outputted value of the saved state</param>
    /// <returns>Whether or not the retrieving the saved state was successfull</returns>
    bool TryGetSavedDialogCheckState(String pKey, out bool pShowAgainState);

    /// <summary>
    /// Sets the the show again state for the specified ShowAgain Key
    /// </summary>
    /// <param name="pKey">The Show Again Key specifying what the state will be set for</param>
    /// <param name="pShowAgain">The value the Show Again state will be set to</param>
    void SetShowAgainState(String pKey, bool pShowAgain);
  }
}
