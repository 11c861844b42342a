/*
 * Base dialog view model that tracks whether its window is open and which result it closes with.
 * The OK and Cancel commands store a result and raise RequestedClose. The window's host reports
 * back through OnWindowOpened, OnWindowClosing and OnWindowClosed, which update IsOpen and
 * re-raise events. RequestClose with a completion callback, and RequestCloseAsync, build on those
 * events to learn whether the close went through.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
	public class WindowViewModel : ViewModel, IWindowViewModel
	{
		private bool _isOpen;
		private BBDialogResult _result;
		private IBBCommand _cancelCommand;
		private IBBCommand _okCommand;

		public WindowViewModel() : base()
		{
			// Starts as Cancel, so the result stays Cancel until RequestClose or ResetResult
			// changes it.
			_result = BBDialogResult.Cancel;
		}

		public virtual string Title
		{
			get { return string.Empty; }
		}

		public virtual string Icon { get { return null; } }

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

		protected void RaiseRequestedClose()
		{
			RequestedClose?.Invoke(this, new RequestedCloseEventArgs(Result));
		}

		protected void RaiseWindowOpened()
		{
			WindowOpened?.Invoke(this, System.EventArgs.Empty);
		}

		protected void RaiseWindowClosing(CancelEventArgs e)
		{
			WindowClosing?.Invoke(this, e);
		}

		protected void RaiseWindowClosed()
		{
			WindowClosed?.Invoke(this, System.EventArgs.Empty);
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
			// Result is set first because RequestedCloseEventArgs carries the current Result.
			Result = pResult;
			RaiseRequestedClose();
		}

		public void RequestClose(BBDialogResult pResult, Action<bool> pCompletion)
		{
			EventHandler<CancelEventArgs> closing = null;
			EventHandler closed = null;

			// Acts only on a cancelled closing: it reports false and detaches both handlers, so a
			// later close does not report to this caller again.
			closing = (s, e) =>
			{
				if (e.Cancel)
				{
					pCompletion?.Invoke(false);
					WindowClosing -= closing;
					WindowClosed -= closed;
				}
			};
			
			// Reports true and detaches both handlers, so each completion fires once.
			closed = (s, e) =>
			{
				pCompletion?.Invoke(true);
				WindowClosing -= closing;
				WindowClosed -= closed;
			};

			// Subscribed before requesting the close, so events the host raises synchronously in
			// response are not missed.
			WindowClosing += closing;
			WindowClosed += closed;

			RequestClose(pResult);
		}

		public Task<bool> RequestCloseAsync(BBDialogResult pResult)
		{
			var tcs = new TaskCompletionSource<bool>();
			// The task finishes only when the window reports a cancelled closing or a close; until
			// then it stays pending.
			RequestClose(pResult, ok => tcs.SetResult(ok));
			return tcs.Task;
		}
	}
}
