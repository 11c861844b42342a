/*
 * Base for dialog view models that close through events instead of touching a window. OK and
 * Cancel set Result and raise RequestedClose. A host calls OnWindowOpened, OnWindowClosing and
 * OnWindowClosed to update IsOpen and raise the matching events. RequestClose with a completion,
 * and RequestCloseAsync, listen to those events to report whether the close went through.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
	public class WindowViewModel : ViewModel, IWindowViewModel, IViewModel, INotifyPropertyChanged, IOkCancelViewModel
	{
		private bool _isOpen;

		private BBDialogResult _result;

		private IBBCommand _cancelCommand;

		private IBBCommand _okCommand;

		public virtual string Title => string.Empty;

		public virtual string Icon => null;

		public bool IsOpen
		{
			get
			{
				return _isOpen;
			}
			private set
			{
				if (_isOpen != value)
				{
					_isOpen = value;
					RaisePropertyChanged("IsOpen");
				}
			}
		}

		public BBDialogResult Result
		{
			get
			{
				return _result;
			}
			private set
			{
				if (_result != value)
				{
					_result = value;
					RaisePropertyChanged("Result");
				}
			}
		}

		public virtual IBBCommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new RelayCommand<object>(OnCancelExecute, OnCancelCanExecute);
				}
				return _cancelCommand;
			}
		}

		public virtual IBBCommand OkCommand
		{
			get
			{
				if (_okCommand == null)
				{
					_okCommand = new RelayCommand<object>(OnOkExecute, OnOkCanExecute);
				}
				return _okCommand;
			}
		}

		public event EventHandler<RequestedCloseEventArgs> RequestedClose;

		public event EventHandler WindowOpened;

		public event EventHandler<CancelEventArgs> WindowClosing;

		public event EventHandler WindowClosed;

		public WindowViewModel()
		{
			// A fresh dialog reports Cancel until OK or a RequestClose call sets another result.
			_result = BBDialogResult.Cancel;
		}

		protected void RaiseRequestedClose()
		{
			this.RequestedClose?.Invoke(this, new RequestedCloseEventArgs(Result));
		}

		protected void RaiseWindowOpened()
		{
			this.WindowOpened?.Invoke(this, System.EventArgs.Empty);
		}

		protected void RaiseWindowClosing(CancelEventArgs e)
		{
			this.WindowClosing?.Invoke(this, e);
		}

		protected void RaiseWindowClosed()
		{
			this.WindowClosed?.Invoke(this, System.EventArgs.Empty);
		}

		protected virtual bool OnCancelCanExecute(object arg)
		{
			return true;
		}

		protected virtual void OnCancelExecute(object arg)
		{
			RequestClose(BBDialogResult.Cancel);
		}

		protected virtual bool OnOkCanExecute(object arg)
		{
			return true;
		}

		protected virtual void OnOkExecute(object arg)
		{
			RequestClose(BBDialogResult.OK);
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

		public void ResetResult()
		{
			Result = BBDialogResult.Cancel;
		}

		public void ResetResult(BBDialogResult result)
		{
			Result = result;
		}

		public void RequestClose(BBDialogResult pResult)
		{
			Result = pResult;
			RaiseRequestedClose();
		}

		public void RequestClose(BBDialogResult pResult, Action<bool> pCompletion)
		{
			// Both handlers are declared first so each can unsubscribe the other. Whichever ends
			// the wait removes both, so the completion runs at most once per request.
			EventHandler<CancelEventArgs> closing = null;
			EventHandler closed = null;
			closing = delegate(object s, CancelEventArgs e)
			{
				// A closing pass that is not cancelled does nothing here, and the completion waits
				// for WindowClosed.
				if (e.Cancel)
				{
					pCompletion?.Invoke(obj: false);
					WindowClosing -= closing;
					WindowClosed -= closed;
				}
			};
			closed = delegate
			{
				pCompletion?.Invoke(obj: true);
				WindowClosing -= closing;
				WindowClosed -= closed;
			};
			WindowClosing += closing;
			WindowClosed += closed;
			// Handlers are attached before the request, so a host that closes synchronously inside
			// RequestedClose still reaches them.
			RequestClose(pResult);
		}

		public Task<bool> RequestCloseAsync(BBDialogResult pResult)
		{
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
			RequestClose(pResult, delegate(bool ok)
			{
				// Completes with true when the window closed and false when closing was cancelled.
				// If neither event fires, the task never completes.
				tcs.SetResult(ok);
			});
			return tcs.Task;
		}
	}
}
