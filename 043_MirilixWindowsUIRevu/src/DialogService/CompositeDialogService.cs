using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.UI.WinForms.Converters;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.UI.Revu.DialogService
{
    /// <summary>
    /// Dialog service based on <see cref="FormsDialogService"/> combined with <see cref="WpfDialogService"/>
    /// </summary>
    /// <remarks>When registering new types to IViewModel, remember to register them with the specific service</remarks>
    public class CompositeDialogService : IDialogService
    {
        /// <summary>
        /// Creates <see cref="CompositeDialogService"/> object.
        /// </summary>
        /// <param name="invoker">Invoker for the UI thread. Usually, <code>_Session.MainThreadInvoker</code></param>
        /// <param name="parentForm">The parent window is set in all the MessageBox dialogs</param>
        public CompositeDialogService(IMainThreadInvoker invoker, IWin32Window parentForm)
        {
            // Both services share one invoker and one owner window, so every dialog they show goes
            // to the same thread and parent.
            Forms = new FormsDialogService(invoker, parentForm);
            Wpf = new WpfDialogService(invoker, parentForm);
            // Anything not registered with either service, and every picker and alert, goes to the
            // WPF service.
            Default = Wpf;
        }

        /// <summary>
        /// For registering the the forms service
        /// </summary>
        /// <example>
        /// DialogService.Forms.Register<SimpleVM>(vm => new MyControl {DataContext = vm}); // Control
        /// DialogService.Forms.Register<OtherVM>(vm => new MyForm {DataContext = vm}); // Form
        /// </example>
        public FormsDialogService Forms { get; }
        /// <summary>
        /// For registering the the WPF service
        /// </summary>
        /// <example>
        /// DialogService.Wpf.Register<SimpleVM>(() => new MyView()); // UserControl
        /// DialogService.Wpf.Register<OtherVM>(() => new MyWindow()); // Window
        /// </example>
        public WpfDialogService Wpf { get; }
        /// <summary>
        /// Default service to use if the ViewModel was not registered.
        /// </summary>
        public IDialogService Default { get; }

        /// <summary>
        /// Gets the registered <see cref="IDialogService"/> for <paramref name="pViewModel"/>.
        /// </summary>
        /// <param name="pViewModel"> The <see cref="IViewModel"/> instance </param>
        /// <returns> The <see cref="IDialogService"/> registered for the type. <see cref="Default"/> otherwise.</returns>
        public IDialogService GetDialogService(IViewModel pViewModel)
        {
            if (pViewModel == null) { throw new ArgumentNullException(nameof(pViewModel)); }

            // Walks up the base types so a registration for a base view model also covers its
            // subclasses; the most derived registered type wins.
            for (var type = pViewModel.GetType(); type != null; type = type.BaseType)
            {
                // WPF is checked before Forms at each level, so a type registered with both is
                // always shown by the WPF service.
                if (Wpf.IsRegistered(type))
                {
                    return Wpf;
                }

                if (Forms.IsRegistered(type))
                {
                    return Forms;
                }
            }

            // No registration anywhere in the chain falls back to Default rather than throwing.
            return Default;
        }

        /// <inheritdoc />
        public BBDialogResult ShowModal(IViewModel pViewModel, object pParent = null)
        {
            return GetDialogService(pViewModel).ShowModal(pViewModel, pParent);
        }

        /// <inheritdoc />
        public Task<BBDialogResult> ShowModalAsync(IViewModel pViewModel, object pParent = null)
        {
            return GetDialogService(pViewModel).ShowModalAsync(pViewModel, pParent);
        }

        /// <inheritdoc />
        public void Show(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion, object pParent = null)
        {
            GetDialogService(pViewModel).Show(pViewModel, pCompletion, pParent);
        }

        /// <inheritdoc />
        public Task<ClosedEventArgs> ShowAsync(IViewModel pViewModel, object pParent = null)
        {
            return GetDialogService(pViewModel).ShowAsync(pViewModel, pParent);
        }

        /// <inheritdoc />
        public SaveFileClosedEventArgs ShowSaveFile(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            // File, folder and alert dialogs ignore the registrations and always use Default.
            return Default.ShowSaveFile(pTitle, pPath, pFilters);
        }

        /// <inheritdoc />
        public Task<SaveFileClosedEventArgs> ShowSaveFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            return Default.ShowSaveFileAsync(pTitle, pPath, pFilters);
        }

        /// <inheritdoc />
        public OpenFileClosedEventArgs ShowOpenFile(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            return Default.ShowOpenFile(pTitle, pPath, pFilters, pIsMultiSelect);
        }

        /// <inheritdoc />
        public Task<OpenFileClosedEventArgs> ShowOpenFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            return Default.ShowOpenFileAsync(pTitle, pPath, pFilters, pIsMultiSelect);
        }

        /// <inheritdoc />
        public OpenFolderClosedEventArgs ShowOpenFolder(string pTitle, string pPath, bool pIsMultiSelect)
        {
            return Default.ShowOpenFolder(pTitle, pPath, pIsMultiSelect);
        }

        /// <inheritdoc />
        public Task<OpenFolderClosedEventArgs> ShowOpenFolderAsync(string pTitle, string pPath, bool pIsMultiSelect)
        {
            return Default.ShowOpenFolderAsync(pTitle, pPath, pIsMultiSelect);
        }

        /// <inheritdoc />
        public BBDialogResult ShowAlert(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            return Default.ShowAlert(pTitle, pMessage, pButtons, pIcon);
        }

        /// <inheritdoc />
        public Task<BBDialogResult> ShowAlertAsync(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            return Default.ShowAlertAsync(pTitle, pMessage, pButtons, pIcon);
        }
    }
}
