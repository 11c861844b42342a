using Mirilix.Core.Utilities.GUI;
using static Mirilix.Core.Utilities.Utilities;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using System;
using System.Threading.Tasks;
using ClosedEventArgs = Mirilix.Revu.ViewModel.Core.EventArgs.ClosedEventArgs;


namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The dialog service interface.
  /// </summary>
  public interface IDialogService
  {
    /// <summary>
    /// Show a window modally.
    /// </summary>
    /// <param name="pViewModel"></param>
    /// <param name="pParent"></param>
    /// <returns></returns>
    BBDialogResult ShowModal(IViewModel pViewModel, object pParent = null);

    /// <summary>
    /// Show a window modally, asynchronously.
    /// </summary>
    /// <param name="pViewModel"></param>
    /// <param name="pParent"></param>
    /// <returns></returns>
    Task<BBDialogResult> ShowModalAsync(IViewModel pViewModel, object pParent = null);

    /// <summary>
    /// Show a window modelessly.
    /// </summary>
    /// <param name="pViewModel"></param>
    /// <param name="pParent"></param>
    /// <param name="pCompletion"></param>
    void Show(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion = null, object pParent = null);

    /// <summary>
    /// Show a window modelessly, asynchronously.
    /// </summary>
    /// <param name="pViewModel"></param>
    /// <param name="pParent"></param>
    /// <returns></returns>
    Task<ClosedEventArgs> ShowAsync(IViewModel pViewModel, object pParent = null);

    /// <summary>
    /// Shows the save file dialog
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pPath"></param>
    /// <param name="pFilters"></param>
    SaveFileClosedEventArgs ShowSaveFile(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null);

    /// <summary>
    /// Shows the save file dialog
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pPath"></param>
    /// <param name="pFilters"></param>
    Task<SaveFileClosedEventArgs> ShowSaveFileAsync(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null);

    /// <summary>
    /// Shows the open file dialog
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pPath"></param>
    /// <param name="pFilters"></param>
    /// <param name="pIsMultiSelect"></param>
    OpenFileClosedEventArgs ShowOpenFile(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null, bool pIsMultiSelect = false);

    /// <summary>
    /// Show the open file dialog
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pPath"></param>
    /// <param name="pFilters"></param>
    /// <param name="pIsMultiSelect"></param>
    Task<OpenFileClosedEventArgs> ShowOpenFileAsync(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null, bool pIsMultiSelect = false);

    /// <summary>
    /// Show the open folder dialog
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pPath"></param>
    /// <param name="pIsMultiSelect"></param>
    OpenFolderClosedEventArgs ShowOpenFolder(string pTitle = null, string pPath = null, bool pIsMultiSelect = false);

    /// <summary>
    /// Show the open folder dialog
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pPath"></param>
    /// <param name="pIsMultiSelect"></param>
    Task<OpenFolderClosedEventArgs> ShowOpenFolderAsync(string pTitle = null, string pPath = null, bool pIsMultiSelect = false);

    /// <summary>
    /// Show an alert.
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pMessage"></param>
    /// <param name="pButtons"></param>
    /// <param name="pIcon"></param>
    /// <returns></returns>
    BBDialogResult ShowAlert(string pTitle = null, string pMessage = null, AlertButtons pButtons = AlertButtons.Ok, AlertIcons pIcon = AlertIcons.Information);

    /// <summary>
    /// Show an alert, asynchronously.
    /// </summary>
    /// <param name="pTitle"></param>
    /// <param name="pMessage"></param>
    /// <param name="pButtons"></param>
    /// <param name="pIcon"></param>
    /// <returns></returns>
    Task<BBDialogResult> ShowAlertAsync(string pTitle = null, string pMessage = null, AlertButtons pButtons = AlertButtons.Ok, AlertIcons pIcon = AlertIcons.Information);
  }
}
