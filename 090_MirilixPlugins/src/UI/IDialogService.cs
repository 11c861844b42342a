namespace Mirilix.Plugins.UI
{
    using System;
    using System.Threading.Tasks;
    using Mirilix.Core.Utilities.GUI;

    /// <summary>
    /// Shows windows, file and folder pickers and alerts for view models, each in a blocking and an
    /// awaitable form.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Presents a modal window for the given view model.
        /// </summary>
        /// <param name="pViewModel">The view model to show</param>
        /// <param name="pParent">The parent object. This may be a window or other
        /// object that the view model's window should be considered as a child of.</param>
        /// <returns>The dialog result.</returns>
        BBDialogResult ShowModal(IViewModel pViewModel, object pParent = null);

        /// <summary>
        /// Asynchronously presents a modal window for the given view model.
        /// </summary>
        /// <param name="pViewModel">The view model to show.</param>
        /// <param name="pParent">The parent object. This may be a window or other
        /// object that the view model's window should be considered as a child of.</param>
        /// <returns>An awaitable task with the return results.</returns>
        Task<BBDialogResult> ShowModalAsync(IViewModel pViewModel, object pParent = null);

        /// <summary>
        /// Presents a non-modal window for the given view model.
        /// </summary>
        /// <param name="pViewModel">The view model to show</param>
        /// <param name="pCompletion">The action to complete after the view model is closed.</param>
        /// <param name="pParent">The parent object. This may be a window or other
        /// object that the view model's window should be considered as a child of.</param>
        void Show(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion = null, object pParent = null);

        /// <summary>
        /// Presents a non-modal window for the given view model.
        /// </summary>
        /// <param name="pViewModel">The view model to show.</param>
        /// <param name="pParent">The parent object. This may be a window or other
        /// object that the view model's window should be considered as a child of.</param>
        /// <returns>An awaitable task with the closing event args of the view model.</returns>
        Task<ClosedEventArgs> ShowAsync(IViewModel pViewModel, object pParent = null);

        /// <summary>
        /// Every parameter is optional; null title, path or filters leave the defaults to the
        /// implementation.
        /// </summary>
        SaveFileClosedEventArgs ShowSaveFile(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null);
        Task<SaveFileClosedEventArgs> ShowSaveFileAsync(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null);
        /// <summary>
        /// With pIsMultiSelect false a single file is picked; true allows several.
        /// </summary>
        OpenFileClosedEventArgs ShowOpenFile(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null, bool pIsMultiSelect = false);
        Task<OpenFileClosedEventArgs> ShowOpenFileAsync(string pTitle = null, string pPath = null, FileDialogFilter[] pFilters = null, bool pIsMultiSelect = false);
        OpenFolderClosedEventArgs ShowOpenFolder(string pTitle = null, string pPath = null, bool pIsMultiSelect = false);
        Task<OpenFolderClosedEventArgs> ShowOpenFolderAsync(string pTitle = null, string pPath = null, bool pIsMultiSelect = false);
        /// <summary>
        /// Defaults give an Ok-only information alert, and the returned result reports which button
        /// closed it.
        /// </summary>
        BBDialogResult ShowAlert(string pTitle = null, string pMessage = null, AlertButtons pButtons = AlertButtons.Ok, AlertIcons pIcon = AlertIcons.Information);
        Task<BBDialogResult> ShowAlertAsync(string pTitle = null, string pMessage = null, AlertButtons pButtons = AlertButtons.Ok, AlertIcons pIcon = AlertIcons.Information);
    }
}
