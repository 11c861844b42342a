/*
 * Builds WinForms views for view models and shows them, along with the standard save, open, folder
 * and message dialogs. A view model's runtime type, or the nearest registered base type, picks a
 * factory that builds a Control. A control that is not a Form is hosted inside a new blank Form.
 * Window view models are bound to their form so that the caption follows Title, the view model can
 * ask the form to close, and it hears of opening, closing and closing-done. The synchronous modal,
 * file, folder and alert calls do their UI work inside the injected invoker. Their Task variants
 * queue that synchronous call with BeginInvoke and complete a TaskCompletionSource, while
 * ShowAsync completes from the form's closed callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.UI.WinForms.Converters;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Mirilix.Windows.UI.Revu.DialogService
{
    /// <summary>
    /// An MVVM Dialog Service for Winforms
    /// </summary>
    public class FormsDialogService : IDialogService
    {
        /// <summary>
        /// Runs UI work on the main thread: synchronous dialogs go through Invoke, and the Task
        /// variants go through BeginInvoke.
        /// </summary>
        private readonly IMainThreadInvoker _invoker;
        /// <summary>
        /// Keys are exact view model types. CreateControl walks base types to find the nearest key,
        /// and Add throws if the same type is registered twice.
        /// </summary>
        private readonly Dictionary<Type, Func<IViewModel, Control>> _dictionary = new Dictionary<Type, Func<IViewModel, Control>>();
        /// <summary>
        /// Owner used whenever no parent is passed in; it may be null, in which case ShowAlert
        /// falls back to the owner-less MessageBox overload.
        /// </summary>
        private readonly IWin32Window _parentWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsDialogService"/> class. If not otherwise specified, all types must be registered for them to be shown here.
        /// </summary>
        /// <param name="invoker">The invoker used to perform actions on the main UI thread, preventing cross-thread issues</param>
        /// <example>In an extension, <code>this.MainThreadInvoker()</code></example>
        /// <param name="parentWindow">The owner all the dialogs will be set to</param>
        /// <example>
        /// In an extension, <code>this.ApplicationWindowHandle()</code>
        /// In a completely native setting, <code>new InteropWindow(NativeHelperMethods.GetActiveWindow())</code>
        /// In the WPF settings, use the <see cref="Windows.UI.WPF.Wpf32Window"/>
        /// </example>
        public FormsDialogService(IMainThreadInvoker invoker, IWin32Window parentWindow)
        {
            _invoker = invoker;
            _parentWindow = parentWindow;
        }

        #region Interface Methods
        /// <inheritdoc />
        public void Register<TViewModel>(Func<IViewModel, Control> factory) where TViewModel : IViewModel
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            // The factory receives the view model instance at show time. A second registration for
            // the same type throws from Dictionary.Add, so each type keeps exactly one factory.
            _dictionary.Add(typeof(TViewModel), factory);
        }

        /// <inheritdoc />
        public void Register(Type viewModel, Func<IViewModel, Control> factory)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            // The type is only known at runtime here, so the IViewModel requirement that the
            // generic overload gets from its constraint is checked by hand.
            if (!typeof(IViewModel).IsAssignableFrom(viewModel)) throw new ArgumentException($"{nameof(viewModel)} must implement the interface {nameof(IViewModel)}.");
            _dictionary.Add(viewModel, factory);
        }

        /// <inheritdoc />
        public bool IsRegistered(Type pType)
        {
            if (pType == null) { throw new ArgumentNullException(nameof(pType)); }

            // This is an exact-type check, so a view model whose base type alone is registered
            // gives false here; CompositeDialogService walks the base types itself.
            return _dictionary.ContainsKey(pType);
        }

        /// <inheritdoc />
        public BBDialogResult ShowModal(IViewModel pViewModel, object pParent = null)
        {
            // The cast is taken up front so that, after the form closes, the view model's Result
            // can be preferred over the form's DialogResult.
            var windowVm = pViewModel as IWindowViewModel;
            var response = DialogResult.None;
            // Creating the form, binding it and the blocking ShowDialog all happen inside Invoke;
            // response is assigned in the lambda and read after Invoke returns.
            _invoker.Invoke(() =>
            {
                var form = CreateForm(pViewModel);
                if (windowVm != null)
                {
                    Bind(form, windowVm);
                }
                
                // The owner is chosen as follows: a WPF Window is wrapped in Wpf32Window, any
                // other IWin32Window is used as is, and anything else, including null, falls back
                // to the constructor's parent window.
                response = form.ShowDialog(pParent is Window w ? new Windows.UI.WPF.Wpf32Window(w) : pParent as IWin32Window ?? GetParentWindow());
                // ShowDialog does not dispose a form when it closes, so disposal happens here once
                // the dialog returns.
                form.Dispose();
            });

            // For a window view model, its Result is returned, falling back only if that yields
            // null. For any other view model, the form's DialogResult is converted with ToBB.
            return windowVm?.Result ?? response.ToBB();
        }

        /// <inheritdoc />
        public Task<BBDialogResult> ShowModalAsync(IViewModel pViewModel, object pParent = null)
        {
            var tcs = new TaskCompletionSource<BBDialogResult>();
            // BeginInvoke queues the work instead of holding the caller, and the queued ShowModal
            // then issues its own Invoke. Only SetResult is called, so the task completes when
            // ShowModal returns normally.
            _invoker.BeginInvoke(() =>
            {
                var response = ShowModal(pViewModel, pParent);
                tcs.SetResult(response);
            });

            return tcs.Task;
        }

        /// <inheritdoc />
        public void Show(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion, object pParent = null)
        {
            // This non-modal path runs on the calling thread rather than through the invoker, so
            // it expects to be called on the UI thread.
            var form = CreateForm(pViewModel);
            
            var pWindowVM = pViewModel as IWindowViewModel;
            if (pWindowVM != null)
            {
                Bind(form, pWindowVM);
            }

            // Closing reports the view model's Result, else the form's DialogResult, and the form is
            // disposed before the completion runs.
            form.FormClosed += (s, e) =>
            {
                var result = pWindowVM?.Result ?? form.DialogResult.ToBB();
                form.Dispose();
                // pCompletion may be null; the null-conditional call then skips it.
                pCompletion?.Invoke(new ClosedEventArgs(pViewModel, result));
            };
            
            // Show returns at once and the result arrives only through FormClosed; the owner is
            // chosen the same way as in ShowModal.
            form.Show(pParent is Window w ? new Windows.UI.WPF.Wpf32Window(w) : pParent as IWin32Window ?? GetParentWindow());
        }

        /// <inheritdoc />
        public Task<ClosedEventArgs> ShowAsync(IViewModel pViewModel, object pParent = null)
        {
            var tcs = new TaskCompletionSource<ClosedEventArgs>();
            // Passing tcs.SetResult as the completion means the task completes when the form
            // closes, on the thread that raises FormClosed.
            Show(pViewModel, tcs.SetResult, pParent);
            return tcs.Task;
        }
        #endregion



        #region Interface Methods (Dialogs)

        /// <inheritdoc />
        public SaveFileClosedEventArgs ShowSaveFile(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            SaveFileClosedEventArgs toReturn = null;
            _invoker.Invoke(() =>
            {
                using (var dialog = new SaveFileDialog())
                {
                    // Populate the dialog with the fields and wait until close
                    if (pTitle != null)
                    {
                        dialog.Title = pTitle;
                    }

                    if (pPath != null)
                    {
                        // pPath is split into folder and name: C:\Docs\report.pdf starts in
                        // C:\Docs with report.pdf prefilled. Unlike ShowOpenFile, the folder is
                        // not checked for existence here.
                        dialog.InitialDirectory = System.IO.Path.GetDirectoryName(pPath);
                        dialog.FileName = System.IO.Path.GetFileName(pPath);
                    }

                    if (pFilters != null)
                    {
                        // Extensions are joined with ";*" behind a leading "*". A filter named
                        // Text with .txt gives "Text (*.txt)|*.txt", and one with .xls and .xlsx
                        // gives "(*.xls;*.xlsx)|*.xls;*.xlsx".
                        dialog.Filter = FormsDialogHelper.CreateFileFilter(pFilters);
                    }

                    var response = dialog.ShowDialog(GetParentWindow());
                    // The file name is read back whatever the user chose, so it is returned
                    // alongside a cancel result as well.
                    var filename = dialog.FileName;

                    // Handle when the form closes
                    var inner_result = response.ToBB();
                    toReturn = new SaveFileClosedEventArgs(inner_result, filename);
                }
            });
            return toReturn;
        }


        /// <inheritdoc />
        public Task<SaveFileClosedEventArgs> ShowSaveFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            var tcs = new TaskCompletionSource<SaveFileClosedEventArgs>();
            _invoker.BeginInvoke(() =>
            {
                var toReturn = ShowSaveFile(pTitle, pPath, pFilters);
                tcs.SetResult(toReturn);
            });
            return tcs.Task;
        }

        /// <inheritdoc />
        public OpenFileClosedEventArgs ShowOpenFile(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            OpenFileClosedEventArgs toReturn = null;
            _invoker.Invoke(() =>
            {
                using (var dialog = new OpenFileDialog())
                {
                    // Populate the dialog with the fields and wait until close
                    if (pTitle != null)
                    {
                        dialog.Title = pTitle;
                    }
                      

                    if (pPath != null)
                    {
                        var dirPath = System.IO.Path.GetDirectoryName(pPath);
                        // InitialDirectory is set only when the folder exists; otherwise it is
                        // left to the dialog's default, while the file name is still prefilled.
                        dialog.InitialDirectory = System.IO.Directory.Exists(dirPath) ? dirPath : null;
                        dialog.FileName = System.IO.Path.GetFileName(pPath);
                    }

                    if (pFilters != null)
                    {
                        dialog.Filter = FormsDialogHelper.CreateFileFilter(pFilters);
                    }

                    // With Multiselect on, FileNames holds every chosen path; otherwise it holds
                    // at most one.
                    dialog.Multiselect = pIsMultiSelect;


                    // Handle when the form closes
                    var response = dialog.ShowDialog(GetParentWindow());
                    var files = dialog.FileNames;
                    var inner_result = response.ToBB();

                    toReturn = new OpenFileClosedEventArgs(inner_result, files);
                }
            });
            return toReturn;
        }


        /// <inheritdoc />

        public Task<OpenFileClosedEventArgs> ShowOpenFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            var tcs = new TaskCompletionSource<OpenFileClosedEventArgs>();
            _invoker.BeginInvoke(() =>
            {
                var toReturn = ShowOpenFile(pTitle, pPath, pFilters, pIsMultiSelect);
                tcs.SetResult(toReturn);
            });

            return tcs.Task;
        }



        /// <inheritdoc />
        public OpenFolderClosedEventArgs ShowOpenFolder(string pTitle, string pPath, bool pIsMultiSelect)
        {
            OpenFolderClosedEventArgs toReturn = null;
            _invoker.Invoke(() =>
            {
                using (var dialog = new BBFolderBrowserDialog())
                {
                    // Populate the dialog with the fields and wait until close
                    if (pTitle != null)
                    {
                        // The folder dialog has no Title, so the title goes into Description.
                        dialog.Description = pTitle;
                    }


                    if (pPath != null)
                    {
                        // An existing folder path is selected as is; otherwise the folder dialog
                        // starts at the folder containing pPath.
                        dialog.SelectedPath = System.IO.Directory.Exists(pPath) ? pPath : System.IO.Path.GetDirectoryName(pPath);
                    }

                    // The selection is read back by ExtractFolderArgs, which may show this same
                    // dialog again.
                    dialog.AllowMultiselect = pIsMultiSelect;
                    dialog.ShowNewFolderButton = true;

                    // Handle when the form closes
                    var response = dialog.ShowDialog(GetParentWindow());

                    toReturn = ExtractFolderArgs(dialog, response, pPath);
                }
            });
            return toReturn;
        }

        /// <summary>
        /// Reads the chosen folders and re-prompts until the read succeeds or the user cancels.
        /// Reading SelectedPaths can throw; each failure shows an error alert and reopens the
        /// dialog. A cancel on any try, first or later, returns the cancel result with one
        /// empty-string entry rather than an empty array.
        /// </summary>
        private OpenFolderClosedEventArgs ExtractFolderArgs(BBFolderBrowserDialog dialog, DialogResult response,
            string path)
        {
            while (response != DialogResult.Cancel)
            {
                try
                {
                    var files = dialog.SelectedPaths;
                    // Any result other than Cancel, such as OK, returns here with whatever
                    // SelectedPaths reports.
                    return new OpenFolderClosedEventArgs(response.ToBB(), files);
                }
                catch (Exception)
                {
                    // This alert runs from inside the outer Invoke and is owned by the same parent
                    // window as the folder dialog.
                    ShowAlert(CoreLoc.Translated.StrSelectFolder, CoreLoc.Translated.WarnStrTheSelectedFolderCantBeUsed, AlertButtons.Ok, AlertIcons.Error);
                    // Each retry starts again from the original path as ShowOpenFolder chose it.
                    dialog.SelectedPath = System.IO.Directory.Exists(path) ? path : System.IO.Path.GetDirectoryName(path);
                    response = dialog.ShowDialog(GetParentWindow());
                }
            }

            return new OpenFolderClosedEventArgs(response.ToBB(), new[] { string.Empty });
        }

        /// <inheritdoc />
        public Task<OpenFolderClosedEventArgs> ShowOpenFolderAsync(string pTitle, string pPath,
            bool pIsMultiSelect)
        {
            var tcs = new TaskCompletionSource<OpenFolderClosedEventArgs>();
            _invoker.BeginInvoke(() =>
            {
                var toReturn = ShowOpenFolder(pTitle, pPath, pIsMultiSelect);
                tcs.SetResult(toReturn);
            });

            return tcs.Task;
        }


        /// <inheritdoc />
        public BBDialogResult ShowAlert(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            var result = BBDialogResult.None;
            // The owner-less MessageBox overload is used when there is no parent window. An
            // AlertButtons or AlertIcons value that FormsDialogHelper cannot map throws
            // ArgumentException before the box shows.
            _invoker.Invoke(() =>
            {
                // Show the form
                var dialogResult = GetParentWindow() == null
                    ? MessageBox.Show(pMessage, pTitle, FormsDialogHelper.GetMessageBoxButtons(pButtons), FormsDialogHelper.GetMessageBoxIcon(pIcon))
                    : MessageBox.Show(GetParentWindow(), pMessage, pTitle, FormsDialogHelper.GetMessageBoxButtons(pButtons), FormsDialogHelper.GetMessageBoxIcon(pIcon));


                // Handle when the form closes
                result = dialogResult.ToBB();
            });
            return result;
        }

        /// <inheritdoc />
        public Task<BBDialogResult> ShowAlertAsync(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            var tcs = new TaskCompletionSource<BBDialogResult>();
            // Like the other Task variants, the task completes only when the queued ShowAlert
            // returns.
            _invoker.BeginInvoke(() =>
            {
                var toReturn = ShowAlert(pTitle, pMessage, pButtons, pIcon);
                tcs.SetResult(toReturn);
            });

            return tcs.Task;
        }
        #endregion

        #region Private Methods


        private Control CreateControl(IViewModel pViewModel)
        {
            Func<IViewModel, Control> factory = null;
            // The search follows BaseType from the runtime type upward, so the most derived
            // registered type wins. With Base registered and Derived : Base not registered, a
            // Derived instance uses Base's factory.
            for (var type = pViewModel.GetType(); type != null; type = type.BaseType)
            {
                if (_dictionary.TryGetValue(type, out factory))
                {
                    break;
                }
            }

            if (factory != null)
            {
                return factory(pViewModel);
            }

            // When no type in the chain is registered, this throws. Interfaces are never looked
            // up, since only BaseType is followed.
            throw new NotImplementedException();
        }

        /// <summary>
        /// A factory may return a Form, which is used directly, or any other Control, which is
        /// added to a new default Form with no size or docking set here.
        /// </summary>
        private Form CreateForm(IViewModel pViewModel)
        {
            var control = CreateControl(pViewModel);
            var w = control as Form;
            if (w == null)
            {
                w = new Form();
                w.Controls.Add(control);
            }

            return w;
        }

        /// <summary>
        /// Returns the currently instantiated main window as an <see cref="IWin32Window"/>
        /// </summary>
        /// <returns>The current window wrapped as an <see cref="IWin32Window"/></returns>
        private IWin32Window GetParentWindow()
        {
            // Returns the constructor's parent as given, which may be null.
            return _parentWindow;
        }

        /// <summary>
        /// Form.Text follows Title through ConverterBinding. The lifecycle handlers added here stay
        /// on the form, and only the RequestedClose subscription is undone, on FormClosed.
        /// </summary>
        private void Bind(Form pView, IWindowViewModel pViewModel)
        {
            pView.DataBindings.Add(new ConverterBinding("Text", pViewModel, nameof(IWindowViewModel.Title)));

            var lazyOnRequestedClose = new EventHandler<RequestedCloseEventArgs>((s, e) =>
            {
                // Close is marshalled through the invoker, so the view model may raise
                // RequestedClose from any thread.
                _invoker.Invoke(() =>
                {
                    pView.Close();
                });
            });

            pView.Load += (s, e) =>
            {
                // The IsOpen check keeps a view model that is already open from subscribing a
                // second time or being told again that it opened.
                if (!pViewModel.IsOpen)
                {
                    pViewModel.RequestedClose += lazyOnRequestedClose;
                    pViewModel.OnWindowOpened();
                }
            };

            pView.FormClosing += (s, e) =>
            {
                // The FormClosing arguments are passed through, so the view model can set Cancel
                // to keep the form open.
                pViewModel.OnWindowClosing(e);
            };

            pView.FormClosed += (s, e) =>
            {
                pViewModel.OnWindowClosed();
                // This removes the handler added in Load, so the view model holds no closure over
                // the closed, disposed form.
                pViewModel.RequestedClose -= lazyOnRequestedClose;
            };
        }
        #endregion
    }
}
