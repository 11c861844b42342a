/*
 * Shows WPF windows for view models and shows standard file, folder and alert dialogs. View model
 * types are mapped to view factories through Register, and these mappings must exist before a
 * window is shown for that type. CreateWindow resolves the factory by walking the view model's
 * type hierarchy. Bind ties an IWindowViewModel's open, close-request and closing hooks to the
 * window's lifetime, and SetWindowOwner picks an owner from the given parent or from the active
 * window. The blocking methods run on the UI thread through the main-thread invoker. Each async
 * variant queues its blocking counterpart with BeginInvoke and completes a TaskCompletionSource
 * with that counterpart's result.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.UI.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Extensions;
using Microsoft.Win32;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.UI.Revu.DialogService
{
    /// <summary>
    /// Handles creation and management of WPF windows.
    /// </summary>
    public class WpfDialogService : IDialogService
    {
        //// Fields
        #region Fields

        private readonly IMainThreadInvoker _invoker;
        /// <summary>
        /// Last-resort owner, used by SetWindowOwner and GetTopWin32Window when no WPF window is
        /// active.
        /// </summary>
        private readonly IWin32Window _parentForm;
        /// <summary>
        /// Maps a view model type to its view factory. A null factory is allowed, and its entry
        /// still stops the base-type search in CreateElement, so the view model itself becomes the
        /// window content.
        /// </summary>
        private readonly Dictionary<Type, Func<FrameworkElement>> _dictionary = new Dictionary<Type, Func<FrameworkElement>>();

        #endregion

        //// Constructors
        #region Constructors

        /// <summary>
        /// Create a new WPF dialog service.
        /// </summary>
        /// <param name="invoker">The <see cref="IMainThreadInvoker"/> responsible for checking access and dispatching calls to the UI thread dispatcher.</param>
        /// <param name="parentForm"></param>
        public WpfDialogService(IMainThreadInvoker invoker, IWin32Window parentForm)
        {
            // The invoker may be null. ShowModal, ShowModalAsync and the close-request handler in
            // Bind then run inline, while the file, folder and ShowAlertAsync methods always
            // dispatch through it and so require one.
            _invoker = invoker;
            _parentForm = parentForm;
        }

        #endregion

        //// IDialogService
        #region IDialogService

        /// <inheritdoc cref="IDialogService"/>
        public void Register<TViewModel>(Func<FrameworkElement> factory = null)
            where TViewModel : IViewModel
        {
            // Dictionary.Add throws ArgumentException if the type is already registered. The
            // generic constraint enforces what the non-generic overload checks at runtime.
            _dictionary.Add(typeof(TViewModel), factory);
        }

        /// <inheritdoc cref="IDialogService"/>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="viewModel"/> null.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="viewModel"/> does not inherit from <see cref="IViewModel"/>.</exception>
        public void Register(Type viewModel, Func<FrameworkElement> factory = null)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            if (!typeof(IViewModel).IsAssignableFrom(viewModel))
            {
                throw new ArgumentException($"{nameof(viewModel)} must implement the interface {nameof(IViewModel)}.");
            }

            _dictionary.Add(viewModel, factory);
        }

        /// <inheritdoc cref="IDialogService"/>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="pType"/> null.</exception>
        public bool IsRegistered(Type pType)
        {
            if (pType == null)
            {
                throw new ArgumentNullException(nameof(pType));
            }

            // Checks only the exact type, while CreateElement also matches base classes, so a
            // derived view model can still get a registered view when this returns false.
            return _dictionary.ContainsKey(pType);
        }

        /// <inheritdoc cref="IDialogService"/>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="pViewModel"/> null.</exception>
        public BBDialogResult ShowModal(IViewModel pViewModel, object pParent = null)
        {
            bool? response = null;
            var view = pViewModel as IWindowViewModel;

            // The window is created inside the action so that it is built on the thread the
            // invoker dispatches to.
            Action showWindow = () =>
            {
                Window window = CreateWindow(pViewModel);
                if (view != null)
                {
                    Bind(window, view);
                }

                SetWindowOwner(window, pParent);
                response = window.ShowDialog();
            };

            if (_invoker != null)
            {
                _invoker.Invoke(showWindow);
            }
            else
            {
                showWindow();
            }

            // A window view model's non-null Result takes precedence. Otherwise ShowDialog's true
            // maps to OK, and false or null maps to Cancel.
            return view?.Result ?? WpfDialogHelper.GetBBDialogResult(response);
        }

        /// <inheritdoc cref="IDialogService"/>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="pViewModel"/> null.</exception>
        public Task<BBDialogResult> ShowModalAsync(IViewModel pViewModel, object pParent = null)
        {
            // Exceptions from ShowModal fault the task instead of escaping. With no invoker the
            // action runs inline, so the returned task is already complete.
            var tcs = new TaskCompletionSource<BBDialogResult>();
            Action showModal = () =>
            {
                try
                {
                    BBDialogResult result = ShowModal(pViewModel, pParent);
                    tcs.SetResult(result);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            };

            if (_invoker != null)
            {
                _invoker.BeginInvoke(showModal);
            }
            else
            {
                showModal();
            }

            return tcs.Task;
        }

        /// <inheritdoc cref="IDialogService"/>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="pViewModel"/> null.</exception>
        public void Show(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion, object pParent = null)
        {
            // Unlike ShowModal, this creates and shows the window on the calling thread without
            // the invoker, so WPF needs that thread to be a UI thread.
            Window window = CreateWindow(pViewModel);
            var viewModel = pViewModel as IWindowViewModel;
            if (viewModel != null)
            {
                Bind(window, viewModel);
            }

            EventHandler onClosed = null;
            // Removes itself on the first Closed. The completion reports the window view model's
            // Result, or Cancel when there is none.
            onClosed = (s, e) =>
            {
                window.Closed -= onClosed;
                pCompletion?.Invoke(new ClosedEventArgs(pViewModel, viewModel?.Result ?? BBDialogResult.Cancel));
            };

            window.Closed += onClosed;
            SetWindowOwner(window, pParent);
            // Returns as soon as the window appears, and the result arrives later through the
            // Closed handler above.
            window.Show();
        }

        /// <inheritdoc cref="IDialogService"/>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="pViewModel"/> null.</exception>
        public Task<ClosedEventArgs> ShowAsync(IViewModel pViewModel, object pParent = null)
        {
            var tcs = new TaskCompletionSource<ClosedEventArgs>();
            // The task completes only when the window closes. Its result is Cancel unless a window
            // view model set Result.
            Show(pViewModel, e => tcs.SetResult(e), pParent);
            return tcs.Task;
        }

        /// <inheritdoc cref="IDialogService"/>
        public SaveFileClosedEventArgs ShowSaveFile(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            SaveFileClosedEventArgs toReturn = null;
            // The dialog is built and shown inside the invoker callback, and toReturn is read
            // after Invoke returns.
            _invoker.Invoke(() =>
            {
                var dialog = new Microsoft.Win32.SaveFileDialog();

                if (pTitle != null)
                {
                    dialog.Title = pTitle;
                }

                if (!string.IsNullOrEmpty(pPath))
                {
                    // For example, "C:\Docs\a.pdf" starts in "C:\Docs" with "a.pdf" prefilled.
                    // Unlike ShowOpenFile, the directory's existence is not checked.
                    dialog.InitialDirectory = Path.GetDirectoryName(pPath);
                    dialog.FileName = Path.GetFileName(pPath);
                }

                if (pFilters != null)
                {
                    dialog.Filter = WpfDialogHelper.CreateFileFilter(pFilters);
                }

                // Owned by the active WPF window, or unowned when none is active.
                var result = dialog.ShowDialog(GetParentWindow());
                var fileName = dialog.FileName;

                // The file name is read whatever the result, so a cancelled dialog still reports
                // the prefilled or last typed name alongside Cancel.
                var res = WpfDialogHelper.GetBBDialogResult(result);
                toReturn = new SaveFileClosedEventArgs(res, fileName);

            });

            return toReturn;
        }

        /// <inheritdoc cref="IDialogService"/>
        public Task<SaveFileClosedEventArgs> ShowSaveFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters)
        {
            var tcs = new TaskCompletionSource<SaveFileClosedEventArgs>();
            // Returns before the dialog appears, and the task completes with exactly what
            // ShowSaveFile returns.
            _invoker.BeginInvoke(() =>
            {
                SaveFileClosedEventArgs args = ShowSaveFile(pTitle, pPath, pFilters);
                tcs.SetResult(args);
            });

            return tcs.Task;
        }

        /// <inheritdoc cref="IDialogService"/>
        public OpenFileClosedEventArgs ShowOpenFile(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            OpenFileClosedEventArgs toReturn = null;

            _invoker.Invoke(() =>
            {
                var dialog = new Microsoft.Win32.OpenFileDialog();

                if (pTitle != null)
                {
                    dialog.Title = pTitle;
                }

                if (!string.IsNullOrEmpty(pPath))
                {
                    // An existing directory is used as is, and otherwise its parent is used. A
                    // parent that doesn't exist falls back to an empty initial directory.
                    var initialDir = (Directory.Exists(pPath)) ? pPath : Path.GetDirectoryName(pPath);
                    initialDir = (Directory.Exists(initialDir)) ? initialDir : string.Empty;
                    dialog.InitialDirectory = initialDir;

                    // The ordinal comparison means a path that was itself the directory prefills
                    // no file name. For example, an existing "C:\Docs" gives directory "C:\Docs"
                    // and an empty name, while "C:\Docs\a.pdf" gives "C:\Docs" and "a.pdf".
                    var initialFileName = string.Equals(pPath, initialDir) ? string.Empty : Path.GetFileName(pPath);
                    dialog.FileName = initialFileName;
                }

                if (pFilters != null)
                {
                    dialog.Filter = WpfDialogHelper.CreateFileFilter(pFilters);
                }

                dialog.Multiselect = pIsMultiSelect;

                var result = dialog.ShowDialog(GetParentWindow());

                // FileNames is used even for single selection, so callers always receive an array.
                var fileName = dialog.FileNames;

                var res = WpfDialogHelper.GetBBDialogResult(result);
                toReturn = new OpenFileClosedEventArgs(res, fileName);
            });
            return toReturn;
        }

        /// <inheritdoc cref="IDialogService"/>
        public Task<OpenFileClosedEventArgs> ShowOpenFileAsync(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect)
        {
            var tcs = new TaskCompletionSource<OpenFileClosedEventArgs>();
            _invoker.BeginInvoke(() =>
            {
                OpenFileClosedEventArgs args = ShowOpenFile(pTitle, pPath, pFilters, pIsMultiSelect);
                tcs.SetResult(args);
            });

            return tcs.Task;
        }

        /// <inheritdoc cref="IDialogService"/>
        public OpenFolderClosedEventArgs ShowOpenFolder(string pTitle, string pPath, bool pIsMultiSelect)
        {
            OpenFolderClosedEventArgs toReturn = null;
            _invoker.Invoke(() =>
            {
                var dialog = new BBFolderBrowserDialog();

                if (pTitle != null)
                {
                    dialog.Description = pTitle;
                }

                if (!string.IsNullOrEmpty(pPath))
                {
                    // An existing folder path is selected as is; otherwise this starts at the
                    // parent of pPath. For example, "C:\Docs\a.pdf" selects "C:\Docs".
                    dialog.SelectedPath = Directory.Exists(pPath) ? pPath : Path.GetDirectoryName(pPath);
                }

                dialog.AllowMultiselect = pIsMultiSelect;

                dialog.ShowNewFolderButton = true;
                // The owner is the active WPF window's handle, or _parentForm when no WPF window
                // is active.
                var response = dialog.ShowDialog(GetTopWin32Window());

                toReturn = ExtractFolderArgs(dialog, response, pPath);

                // Disposed only after ExtractFolderArgs, because that method may reopen the same
                // dialog.
                dialog.Dispose();
            });
            return toReturn;
        }

        /// <summary>
        /// Reading SelectedPaths may throw for a folder that can't be used. In that case this shows
        /// an error alert, resets the selection and reopens the dialog, repeating until a readable
        /// selection or Cancel.
        /// </summary>
        private OpenFolderClosedEventArgs ExtractFolderArgs(BBFolderBrowserDialog dialog, DialogResult response, string path)
        {
            while (response != DialogResult.Cancel)
            {
                try
                {
                    var paths = dialog.SelectedPaths;
                    return new OpenFolderClosedEventArgs(response.ToBB(), paths);
                }
                catch(Exception)
                {
                    // ShowAlert goes through ShowModal, so the alert is dismissed before the
                    // folder dialog reopens.
                    ShowAlert(CoreLoc.Translated.StrSelectFolder, CoreLoc.Translated.WarnStrTheSelectedFolderCantBeUsed, AlertButtons.Ok, AlertIcons.Error);
                    // This reopens at the original path as ShowOpenFolder chose it, not at the
                    // rejected folder.
                    dialog.SelectedPath = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
                    response = dialog.ShowDialog(GetTopWin32Window());
                }
            } 
            // Reached only on Cancel, and reports a one-element array holding an empty string, not
            // an empty array.
            return new OpenFolderClosedEventArgs(response.ToBB(), new []{string.Empty});
        }

        /// <inheritdoc cref="IDialogService"/>
        public Task<OpenFolderClosedEventArgs> ShowOpenFolderAsync(string pTitle, string pPath, bool pIsMultiSelect)
        {
            var tcs = new TaskCompletionSource<OpenFolderClosedEventArgs>();
            _invoker.BeginInvoke(() =>
            {
                OpenFolderClosedEventArgs args = ShowOpenFolder(pTitle, pPath, pIsMultiSelect);
                tcs.SetResult(args);
            });

            return tcs.Task;
        }

        /// <inheritdoc cref="IDialogService"/>
        public BBDialogResult ShowAlert(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            // Shown through ShowModal, so it uses whatever view is registered for
            // MessageBoxViewModel or one of its base types, or the view model itself as content.
            var viewModel = new MessageBoxViewModel(pTitle, pMessage, pButtons, pIcon);

            return ShowModal(viewModel);
        }

        /// <inheritdoc cref="IDialogService"/>
        public Task<BBDialogResult> ShowAlertAsync(string pTitle, string pMessage, AlertButtons pButtons, AlertIcons pIcon)
        {
            var tcs = new TaskCompletionSource<BBDialogResult>();
            _invoker.BeginInvoke(() =>
            {
                BBDialogResult args = ShowAlert(pTitle, pMessage, pButtons, pIcon);
                tcs.SetResult(args);
            });

            return tcs.Task;
        }

        #endregion

        //// Private
        #region Private

        private FrameworkElement CreateElement(IViewModel pViewModel)
        {
            Func<FrameworkElement> func = null;
            // Walks from the runtime type up to object, and the first registered type wins. For
            // example, with only Base registered, showing a Derived misses on Derived and hits on
            // Base, and a registration for Derived would take precedence.
            for (Type type = pViewModel.GetType(); type != null; type = type.BaseType)
            {
                if (_dictionary.TryGetValue(type, out func))
                {
                    break;
                }
            }

            if (func != null)
            {
                FrameworkElement element = func();
                // Bind later sets the window's DataContext to the same view model when it is an
                // IWindowViewModel.
                element.DataContext = pViewModel;
                return element;
            }

            return null;
        }

        private Window CreateWindow(IViewModel pViewModel)
        {
            FrameworkElement element = CreateElement(pViewModel);

            // Needed in case we've registered a plain UserControl and not a "view"
            if (element is Window window)
            {
                return window;
            }

            // Both branches use a BBWindow styled with the "DialogWindow" resource, which stays at
            // the default style when that resource isn't found. With no view, the view model
            // itself is the content, so WPF renders it through data templates.
            return element != null ? new BBWindow
                                     {
                                         Style = System.Windows.Application.Current.TryFindResource("DialogWindow") as Style,
                                         Content = element
                                     } : new BBWindow
                                         {
                                             Style = System.Windows.Application.Current.TryFindResource("DialogWindow") as Style,
                                             Content = pViewModel // Set vm as content if view not defined
                                         };
        }

        /// <summary>
        /// Owner precedence is a WPF Window parent, then a Win32 parent, then the loaded window
        /// whose DataContext is the parent view model, then the active WPF window, then
        /// _parentForm. If none applies, the window stays unowned.
        /// </summary>
        private void SetWindowOwner(Window pWindow, object pParent=null)
        {
            // If we have a WPF parent window, use it
            var parentWindow = pParent as Window;
            if (parentWindow != null)
            {
                pWindow.Owner = parentWindow;
                return;
            }

            // if we have a win32 parent window use it
            var parentWin32 = pParent as IWin32Window;
            if (parentWin32 != null)
            {
                if (pParent is System.Windows.Forms.Control formControl)
                {
                    // A disposing or disposed control returns at once, so the later fallbacks are
                    // not tried.
                    if (formControl.Disposing || formControl.IsDisposed)
                    {
                        return;
                    }
                }

                pWindow.SetOwner(parentWin32.Handle);
                return;
            }

            // If we have a view model to use try & find parent
            var parentVM = pParent as IWindowViewModel;
            if (parentVM != null)
            {
                // SingleOrDefault throws if several loaded windows share this DataContext. Without
                // a WPF Application this yields null and falls through to the next fallback.
                parentWindow = System.Windows.Application.Current?.Windows.OfType<Window>().SingleOrDefault(x => x.IsLoaded && x.DataContext == parentVM);
                if (parentWindow != null)
                {
                    pWindow.Owner = parentWindow;
                    return;
                }
            }

            // try to guess the window parent
            parentWindow = GetParentWindow();
            if (parentWindow != null)
            {
                pWindow.Owner = parentWindow;
                return;
            }

            // if we couldn't guess the parent window then try the form
            IWin32Window parentForm = GetParentForm();
            if (parentForm == null)
            {
                return;
            }

            if (parentForm is System.Windows.Forms.Control formControlGuess)
            {
                if (formControlGuess.Disposing || formControlGuess.IsDisposed)
                {
                    return;
                }
            }

            pWindow.SetOwner(parentForm.Handle);
        }

        /// <summary>
        /// Returns the application's active WPF window, or null when none is active or there is no
        /// WPF Application.
        /// </summary>
        private Window GetParentWindow()
            => System.Windows.Application.Current?.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);

        private IWin32Window GetParentForm() => _parentForm;

        private IWin32Window GetTopWin32Window()
        {
            // First try to find an active window
            var activeWpfWindow = GetParentWindow();

            if (activeWpfWindow != null)
            {
                // Wraps the active WPF window's HWND so that a WinForms dialog can take it as
                // owner.
                return new WinWrapper(new System.Windows.Interop.WindowInteropHelper(activeWpfWindow).Handle);
            }

            // Try to find a parent form
            return GetParentForm();
        }

        /// <summary>
        /// Sets the window's DataContext and binds its title to the view model's Title. Loaded
        /// attaches the close request and calls OnWindowOpened. Closing lets the view model cancel
        /// the close, and Closed detaches every handler and calls OnWindowClosed.
        /// </summary>
        private void Bind(Window pView, IWindowViewModel pViewModel)
        {
            pView.DataContext = pViewModel;
            pView.SetBinding(Window.TitleProperty, "Title");

            EventHandler<RequestedCloseEventArgs> onRequestedClose =
                (s, e) =>
                {
                    void HandleRequestedClose()
                    {
                        pView.Close();
                    }

                    // RequestedClose can be raised on any thread, so Close is marshalled through
                    // the invoker when one exists.
                    if (_invoker != null)
                    {
                        _invoker.Invoke(HandleRequestedClose);
                    }
                    else
                    {
                        HandleRequestedClose();
                    }
                };

            RoutedEventHandler onLoaded = null;
            onLoaded = (s, e) =>
            {
                pView.Loaded -= onLoaded;
                // A view model that is already open, such as one shown in another window, is
                // neither subscribed nor reopened, so its close requests won't close this window.
                if (!pViewModel.IsOpen)
                {
                    pViewModel.RequestedClose += onRequestedClose;
                    pViewModel.OnWindowOpened();
                }
            };

            // Setting e.Cancel in the view model keeps the window open, and Closed then isn't
            // raised.
            CancelEventHandler onClosing = (s, e) => pViewModel.OnWindowClosing(e);
            EventHandler onClosed = null;
            onClosed = (s, e) =>
            {
                pView.Loaded -= onLoaded;
                pView.Closing -= onClosing;
                pView.Closed -= onClosed;
                // Removing a handler that was never added is a no-op, so this is safe even when
                // Loaded skipped the subscription.
                pViewModel.RequestedClose -= onRequestedClose;
                pViewModel.OnWindowClosed();
            };

            pView.Loaded += onLoaded;
            pView.Closing += onClosing;
            pView.Closed += onClosed;
        }

        #endregion
    }
}
