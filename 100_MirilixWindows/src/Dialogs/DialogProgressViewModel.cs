using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs
{
	/// <summary>
	/// View model of the progress dialog. RunProgressTask runs the OnProgressProcess handlers on a
	/// worker thread and returns when they end; the handlers report through Progress, Message and
	/// SecondaryMessage and watch UserCanceled. Cancel raises OnProgressCancel.
	/// </summary>
	public class DialogProgressViewModel : WindowViewModel
	{
		/// <summary>
		/// One delegate serves the process, cancel and close events; it receives the dialog.
		/// </summary>
		public delegate void ProgressProcess(DialogProgressViewModel pDialogProgress);

		/// <summary>The work, run on a worker thread by RunProgressTask.</summary>
		public event ProgressProcess OnProgressProcess;

		/// <summary>Raised when the user cancels.</summary>
		public event ProgressProcess OnProgressCancel;

		/// <summary>Raised when the work has ended and the dialog closes.</summary>
		public event ProgressProcess OnProgressClose;

		private readonly string _title;
		private string _message = string.Empty;
		private string _secondaryMessage = string.Empty;
		private double _progress;
		private bool _isInProgress;
		private bool _userCanceled;
		private bool _progressOnly;

		public DialogProgressViewModel(string pTitle, bool topMost, double pMinimum = 0.0, double pMaximum = 100.0)
		{
			_title = pTitle;
			TopMost = topMost;
			Minimum = pMinimum;
			Maximum = pMaximum;
		}

		/// <summary>
		/// A progress dialog that is not kept above other windows, from 0 to 100.
		/// </summary>
		public DialogProgressViewModel(string pTitle)
			: this(pTitle, false)
		{
		}

		public override string Title => _title;

		public bool TopMost { get; }

		public double Minimum { get; }

		public double Maximum { get; }

		/// <summary>Any value the caller keeps with the dialog for its handlers.</summary>
		public object Tag { get; set; }

		/// <summary>
		/// The window the dialog belongs to: as the owner of a modal dialog, it takes no input
		/// while RunProgressTask runs the work.
		/// </summary>
		public IWin32Window Owner { get; set; }

		public string SessionID { get; set; }

		public bool IsOnProgressProcessAssigned => OnProgressProcess != null;

		public string Message
		{
			get { return _message; }
			set
			{
				_message = value;
				RaisePropertyChanged();
			}
		}

		public string SecondaryMessage
		{
			get { return _secondaryMessage; }
			set
			{
				_secondaryMessage = value;
				RaisePropertyChanged();
			}
		}

		public double Progress
		{
			get { return _progress; }
			set
			{
				_progress = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>Whether the dialog shows the progress bar alone, without the messages.</summary>
		public bool ProgressOnly
		{
			get { return _progressOnly; }
			private set
			{
				_progressOnly = value;
				RaisePropertyChanged();
			}
		}

		public bool IsInProgress
		{
			get { return _isInProgress; }
			private set
			{
				_isInProgress = value;
				RaisePropertyChanged();
			}
		}

		public bool UserCanceled
		{
			get { return _userCanceled; }
			private set
			{
				_userCanceled = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Runs the OnProgressProcess handlers on a worker thread and waits for them, keeping the
		/// calling window thread's messages flowing. Returns Cancel when the user cancelled,
		/// the result a handler asked for through RequestClose, or OK.
		/// </summary>
		public BBDialogResult RunProgressTask(bool progressOnly = false)
		{
			ProgressOnly = progressOnly;
			UserCanceled = false;
			ResetResult(BBDialogResult.OK);
			IsInProgress = true;
			Exception failure = null;
			Thread worker = new Thread(() =>
			{
				try
				{
					OnProgressProcess?.Invoke(this);
				}
				catch (Exception ex)
				{
					failure = ex;
				}
			});
			worker.IsBackground = true;
			worker.SetApartmentState(ApartmentState.STA);
			worker.Start();
			bool pump = SynchronizationContext.Current is WindowsFormsSynchronizationContext;
			Control owner = Owner != null ? Control.FromHandle(Owner.Handle) : null;
			bool disableOwner = owner != null && owner.Enabled;
			if (disableOwner)
			{
				owner.Enabled = false;
			}
			try
			{
				while (!worker.Join(pump ? 20 : Timeout.Infinite))
				{
					Application.DoEvents();
				}
			}
			finally
			{
				if (disableOwner)
				{
					owner.Enabled = true;
				}
			}
			IsInProgress = false;
			OnProgressClose?.Invoke(this);
			if (failure != null)
			{
				throw new AggregateException(failure);
			}
			return UserCanceled ? BBDialogResult.Cancel : Result;
		}

		/// <summary>
		/// Shows progress while the given work runs and completes when it ends, with Cancel when
		/// the user cancelled, else the result a handler asked for through RequestClose, or OK.
		/// </summary>
		public async Task<BBDialogResult> RunProgressTaskAsync(Task pWork)
		{
			UserCanceled = false;
			ResetResult(BBDialogResult.OK);
			IsInProgress = true;
			try
			{
				await pWork;
			}
			finally
			{
				IsInProgress = false;
				OnProgressClose?.Invoke(this);
			}
			return UserCanceled ? BBDialogResult.Cancel : Result;
		}

		/// <summary>
		/// Hides the dialog while the work waits on the user: the view shows the dialog while
		/// IsInProgress is set. The work goes on; RunProgressTaskAsync shows the dialog again.
		/// </summary>
		public Task Hide()
		{
			IsInProgress = false;
			return Task.CompletedTask;
		}

		/// <summary>Cancels the work: the handlers see UserCanceled and OnProgressCancel is raised.</summary>
		public void Cancel()
		{
			UserCanceled = true;
			OnProgressCancel?.Invoke(this);
		}

		protected override void OnCancelExecute(object arg)
		{
			Cancel();
			base.OnCancelExecute(arg);
		}
	}
}
