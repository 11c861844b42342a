/*
 * Base view model for a dialog window that tracks whether its view is open and which result it
 * closes with. The OK and Cancel commands call RequestClose, which stores the result and raises
 * RequestedClose for the view to act on. The view then reports back through OnWindowOpened,
 * OnWindowClosing and OnWindowClosed, which update IsOpen and re-raise the matching events. The
 * completion and async RequestClose overloads listen to those events to learn whether the close
 * went through.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Plugins.UI
{
    public class WindowViewModel : ViewModel, IWindowViewModel, IOkCancelViewModel
    {
        private bool _isOpen;
        /// <summary>
        /// Cancel is the starting result, so a window that closes before any other result is set
        /// reports Cancel.
        /// </summary>
        private BBDialogResult _result = BBDialogResult.Cancel;
        private IBBCommand _cancelCommand;
        private IBBCommand _okCommand;

        public WindowViewModel()
        {
        }

        #region span Properties

        public virtual string Title => string.Empty;

        public virtual string Icon => null;

        /// <summary>
        /// This only should be set by the view dialog.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            private set
            {
                if (_isOpen != value)
                {
                    _isOpen = value;
                    RaisePropertyChanged(nameof(IsOpen));
                }
            }
        }

        public BBDialogResult Result
        {
            get { return _result; }
            private set
            {
                if (_result != value)
                {
                    _result = value;
                    RaisePropertyChanged(nameof(Result));
                }
            }
        }


        public virtual IBBCommand CancelCommand
        {
            // The command is built on first access and then cached, so every binding gets the same
            // instance.
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand<object>(this.OnCancelExecute, OnCancelCanExecute)); }
        }

        public virtual IBBCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand<object>(this.OnOkExecute, OnOkCanExecute)); }
        }
        #endregion Properties

        #region Span Events

        public event EventHandler<RequestedCloseEventArgs> RequestedClose;

        public event EventHandler WindowOpened;

        public event EventHandler<CancelEventArgs> WindowClosing;

        public event EventHandler WindowClosed;

        #endregion Events

        #region Span Event Handlers

        protected void RaiseRequestedClose()
        {
            // The event carries Result as it stands at raise time, so RequestClose must set Result
            // before raising it.
            RequestedClose?.Invoke(this, new RequestedCloseEventArgs(Result));
        }

        protected void RaiseWindowOpened()
        {
            WindowOpened?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseWindowClosing(CancelEventArgs e)
        {
            WindowClosing?.Invoke(this, e);
        }

        protected void RaiseWindowClosed()
        {
            WindowClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual bool OnCancelCanExecute(object arg)
        {
            return true;
        }

        protected virtual void OnCancelExecute(object arg)
        {
            this.RequestClose(BBDialogResult.Cancel);
        }

        protected virtual bool OnOkCanExecute(object arg)
        {
            return true;
        }

        protected virtual void OnOkExecute(object arg)
        {
            this.RequestClose(BBDialogResult.OK);
        }


        public virtual void OnWindowOpened()
        {
            IsOpen = true;
            RaiseWindowOpened();
        }

        public virtual void OnWindowClosing(CancelEventArgs e)
        {
            RaiseWindowClosing(e);
        }

        public virtual void OnWindowClosed()
        {
            IsOpen = false;
            RaiseWindowClosed();
        }
        #endregion Event Handlers

        /// <summary>
        /// Sets the current result to Cancel. To be used to support showing the dialog repeatedly
        /// </summary>
        public void ResetResult()
        {
            // Calling this before showing the dialog again keeps an earlier OK from being reported
            // when the next showing ends without an explicit result.
            Result = BBDialogResult.Cancel;
        }

        public void RequestClose(BBDialogResult pResult)
        {
            Result = pResult;
            RaiseRequestedClose();
        }

        public void RequestClose(BBDialogResult pResult, Action<bool> pCompletion)
        {
            EventHandler<CancelEventArgs> closing = null;
            EventHandler closed = null;

            // This handler is added after any existing subscribers, so it sees a Cancel set by
            // them; if closing is not cancelled, it stays attached and waits for the closed event.
            closing = (s, e) =>
            {
                if (e.Cancel)
                {
                    pCompletion?.Invoke(false);
                    this.WindowClosing -= closing;
                    this.WindowClosed -= closed;
                }
            };

            closed = (s, e) =>
            {
                pCompletion?.Invoke(true);
                this.WindowClosing -= closing;
                this.WindowClosed -= closed;
            };

            // Handlers are attached before RequestClose so that a view which closes synchronously
            // inside RequestedClose is still observed; the completion runs only when the view
            // calls OnWindowClosing with Cancel set, or calls OnWindowClosed.
            this.WindowClosing += closing;
            this.WindowClosed += closed;

            this.RequestClose(pResult);
        }

        public Task<bool> RequestCloseAsync(BBDialogResult pResult)
        {
            var tcs = new TaskCompletionSource<bool>();

            // Each handler detaches both handlers once it reports, so SetResult runs at most once
            // per request: true when the window closed, false when closing was cancelled.
            this.RequestClose(pResult, (ok) => tcs.SetResult(ok));

            return tcs.Task;
        }
    }
}
