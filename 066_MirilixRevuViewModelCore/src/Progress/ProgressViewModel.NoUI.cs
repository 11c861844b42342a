/*
 * Backs a progress window: bindable messages, a percentage and flags, plus a CancellationToken the
 * running work can watch. Cancellation comes either from the cancel command or from closing the
 * window; both can first ask a yes/no confirmation, and a confirmed cancel signals the token,
 * swaps the message for a localized canceling text and disables the command. CloseProgress marks
 * the work finished so closing no longer cancels, and OnWindowOpened repeats the close request
 * when the work ended before the window appeared. Each accepted progress update regenerates a
 * percent text unless the application supplies its own.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Web;
using Mirilix.Revu.ViewModel.Core.Interfaces;

using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace Mirilix.Revu.ViewModel.Core.Progress
{
	public class ProgressViewModel : WindowViewModel, IProgressViewModel, IProgressNoUIViewModel
	{
		/// <summary>
		/// Title is get-only, so the constructor is the only place it is set.
		/// </summary>
		public ProgressViewModel(string title = "", bool cancelConfirmationRequired=false, bool isIndeterminateProgress=false)
		{
			_cancelSource = new CancellationTokenSource();
			Title = title;
			_cancelConfirmationRequired = cancelConfirmationRequired;
			IsIndeterminate = isIndeterminateProgress;
		}


		public override string Title { get; }

		public CancellationToken CancellationToken => _cancelSource.Token;

		public string Message
		{
			get => _message ?? string.Empty;
			set
			{
				if (_message != value)
				{
					_message = value;
					RaisePropertyChanged(nameof(Message));
				}
			}
		}

		public bool Activated
		{
			get => _activated;
			set
			{
				if (_activated != value)
				{
					_activated = value;
					RaisePropertyChanged(nameof(Activated));
				}
			}
		}

		public ProgressMessageTruncation MessageTruncation
		{
			get => _messageTruncation;
			set
			{
				if (value != _messageTruncation)
				{
					_messageTruncation = value;
					RaisePropertyChanged(nameof(MessageTruncation));
				}
			}
		}

		public double ProgressMinimum { get; } = 0;
		public double ProgressMaximum { get; } = 100;

		public double Progress
		{
			get => _progress;
			set
			{
				// Updates that move less than 0.05 or fall outside 0 to 100 are dropped, not
				// clamped: from 42.0, setting 42.03 or 150 leaves the value and text unchanged.
				if (Math.Abs(_progress - value) > 0.05
					&& value <= ProgressMaximum
					&& value >= ProgressMinimum)
				{
					_progress = value;

					RaisePropertyChanged(nameof(Progress));

					if (!ApplicationSetsProgressMessage)
					{
						// P0 multiplies by 100 and rounds to whole percent, so 42 becomes 0.42 and
						// then "42%" in the current UI culture's format.
						var percentCompleted = _progress / ProgressMaximum;
						ProgressBarMessage = percentCompleted.ToString("P0", CultureInfo.CurrentUICulture);
					}
				}
			}
		}

		/// <summary>
		/// Use to enable or disable UI-based text setting for progress
		/// </summary>
		public bool ApplicationSetsProgressMessage { get; set; }

		public string ProgressBarMessage
		{
			get => _progressBarMessage;
			set
			{
				if (_progressBarMessage != value)
				{
					_progressBarMessage = value;
					RaisePropertyChanged(nameof(ProgressBarMessage));
				}
			}
		}

		private string _progressBarMessage = "";

		public ProgressMessageTruncation SecondaryMessageTruncation
		{
			get => _secondaryMessageTruncation;
			set
			{
				if (value != _secondaryMessageTruncation)
				{
					_secondaryMessageTruncation = value;
					RaisePropertyChanged(nameof(SecondaryMessageTruncation));
				}
			}
		}

		public string SecondaryMessage
		{
			get => _secondaryMessage;
			set
			{
				if (_secondaryMessage != value)
				{
					_secondaryMessage = value;
					RaisePropertyChanged(nameof(SecondaryMessage));
				}
			}
		}

		public bool IsIndeterminate
		{
			get => _isIndeterminate;
			set
			{
				if (_isIndeterminate != value)
				{
					_isIndeterminate = value;
					RaisePropertyChanged(nameof(IsIndeterminate));
				}
			}
		}
		public bool CanCancel
		{
			get => _canCancel;
			set
			{
				if (_canCancel != value)
				{
					_canCancel = value;
					RaisePropertyChanged(nameof(CanCancel));
				}
			}
		}

		/// <summary>
		/// Plain flag with no notification; it is cleared after a confirmed cancel so closing the
		/// window afterwards does not ask again.
		/// </summary>
		public bool CancelConfirmationRequired
		{
			get => _cancelConfirmationRequired;
			set => _cancelConfirmationRequired = value;
		}
		 
		protected override void OnCancelExecute(object arg)
		{
			// A declined confirmation leaves the work running and the token untouched.
			if(_cancelConfirmationRequired &&
				ShowConfirmCancel()!= BBDialogResult.Yes)
			{
				return;
			}

			_cancelConfirmationRequired = false;
			base.OnCancelExecute(arg);
			Cancel();
		}
		public string CustomCancelMessage
		{
			get => _cancelMsg;
			set => _cancelMsg = value;
		}

		public string CustomCancelMessageHeader
		{
			get => _cancelMsgHeader;
			set => _cancelMsgHeader = value;
		}

		public bool CanMinimize
		{
			get => _canMinimize;
			set
			{
				if (_canMinimize != value)
				{
					_canMinimize = value;
					RaisePropertyChanged(nameof(CanMinimize));
				}
			}
		}

		private BBDialogResult ShowConfirmCancel()
		{
			// Callers only proceed on a Yes result; any other result keeps the work running.
			var alertVM = new MessageBoxViewModel(Title, CustomCancelMessageHeader, CustomCancelMessage, AlertButtons.YesNo, AlertIcons.None, default, default, BBDialogResult.Cancel);

			return DialogService.ShowModal(alertVM);

		}



		/// <summary>
		/// Cancel stays available until cancellation is requested; Cancel raises CanExecuteChanged
		/// so the button updates.
		/// </summary>
		protected override bool OnCancelCanExecute(object arg)
			=> CancellationToken.CanBeCanceled
			&& !CancellationToken.IsCancellationRequested;

		/// <summary>
		/// Order matters: the token is signalled first so the work can stop, then the message and
		/// the command state follow.
		/// </summary>
		private void Cancel()
		{
			_cancelSource.Cancel();
			Message = CoreLoc.Translated.StrCanceling;
			CancelCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Finished work closes normally; unfinished work either keeps the window open when
		/// confirmation is refused or is cancelled as the window closes.
		/// </summary>
		public override void OnWindowClosing(CancelEventArgs e)
		{
			// if the progress is finished, close the window
			if (_progressFinished)
			{
				base.OnWindowClosing(e);
				return;
			}

			if (_cancelConfirmationRequired && ShowConfirmCancel() != BBDialogResult.Yes)
			{
				// Setting Cancel on the event args keeps the window open and the work running.
				e.Cancel = true;
				base.OnWindowClosing(e);
				return;
			}

			Cancel();
			base.OnWindowClosing(e);
		}

		public void CloseProgress()
		{
			// The flag is set before the close request so OnWindowClosing treats the close as
			// finished work and does not cancel the token.
			_progressFinished = true;
			RequestClose(BBDialogResult.OK);
		}

		public override void OnWindowOpened()
		{
			base.OnWindowOpened();

			// Recheck if progress ended before we were added to the UI.
			// Otherwise the progress window may block the main thread waiting for user input
			if (_progressFinished)
			{
				RequestClose(BBDialogResult.OK);
			}
		}

		private readonly CancellationTokenSource _cancelSource;
		/// <summary>
		/// Default confirmation text is localized; the header stays null unless a caller sets one.
		/// </summary>
		private string _cancelMsg = CoreLoc.Translated.StrAreYouSureYouWantToCancel;
		private string _message;
		private bool _progressFinished;
		private bool _activated;
		private double _progress;
		private bool _isIndeterminate;
		private bool _cancelConfirmationRequired;
		private ProgressMessageTruncation _messageTruncation = ProgressMessageTruncation.Right;
		private bool _canCancel = true;
		private string _cancelMsgHeader;
        private string _secondaryMessage = "";

		/// <summary>
		/// The truncation setting for SecondaryMessage.
		/// </summary>
		private ProgressMessageTruncation _secondaryMessageTruncation = ProgressMessageTruncation.Right;
		private bool _canMinimize;
	}
}
