/*
 * Drives a progress window for a long task: callers push Progress, messages and flags, and read
 * CancellationToken to learn when the user has asked to stop. Cancelling, either from the cancel
 * command or by closing the window, can first ask for confirmation in a Yes/No message box. It
 * then signals the token, shows a canceling message and refreshes the cancel command's
 * availability. CloseProgress marks the work finished so that closing no longer cancels anything,
 * and OnWindowOpened repeats the close request when the work ended before the window appeared.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.CommandHelpers;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Mirilix.Core.Utilities.Exceptions;

namespace Mirilix.Revu.ViewModel.Core.Progress
{
    public class ProgressViewModel : WindowViewModel, IProgressViewModel
    {
        /// <summary>
        /// Progress runs from ProgressMinimum to this value, so Progress is a percentage and the
        /// bar text divides by it.
        /// </summary>
        public double ProgressMaximum { get; } = 100;

        private double _progress;
        private string _message;

        /// <summary>
        /// Created once per instance and never reset, so after the first cancel the token stays
        /// cancelled and OnCancelCanExecute keeps returning false.
        /// </summary>
        private readonly CancellationTokenSource _cancelSource;
        /// <summary>
        /// Set only by CloseProgress; once true, closing the window neither asks for confirmation
        /// nor cancels.
        /// </summary>
        private bool _progressFinished;
        private bool _activated;
        private bool _isIndeterminate;
        private bool _cancelConfirmationRequired;
        private bool _canMinimize;
        private string _cancelMsgHeader;
        private ProgressMessageTruncation _messageTruncation = ProgressMessageTruncation.Right;
        /// <summary>
        /// Percentage text shown on the bar; Progress rewrites it unless
        /// ApplicationSetsProgressMessage is true.
        /// </summary>
        private string _progressBarMessage = "";
        private ProgressMessageTruncation _secondaryMessageTruncation = ProgressMessageTruncation.Right;
        private string _secondaryMessage = "";
        private bool _canCancel = true;
        private string _cancelMsg = CoreLoc.Translated.StrAreYouSureYouWantToCancel;

        public ProgressViewModel(string title = "", bool cancelConfirmationRequired = false, bool isIndeterminateProgress = false)
        {
            _cancelSource = new CancellationTokenSource();
            Title = title;
            _cancelConfirmationRequired = cancelConfirmationRequired;
            IsIndeterminate = isIndeterminateProgress;
        }

        /// <summary>
        /// Get-only, so the constructor's assignment is the only place it is set.
        /// </summary>
        public override string Title { get; }
        public CancellationToken CancellationToken => _cancelSource.Token;

        public string Message
        {
            // Never returns null; an unset or null message reads as an empty string.
            get { return _message ?? string.Empty; }
            set { if (_message != value) { _message = value; RaisePropertyChanged(nameof(Message)); } }
        }
        public bool Activated
        {
            get { return _activated; }
            set { if (_activated != value) { _activated = value; RaisePropertyChanged(nameof(Activated)); } }
        }

        public ProgressMessageTruncation MessageTruncation
        {
            get { return _messageTruncation; }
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

        public double Progress
        {
            get { return _progress; }
            set
            {
                // Ignores steps of 0.05 or less and values outside 0 to 100 without raising an
                // error. Example: going from 42 to 42.04, or to 150, leaves Progress at 42 and
                // raises no change.
                if (Math.Abs(_progress - value) > 0.05
                    && value <= ProgressMaximum
                    && value >= ProgressMinimum)
                {
                    _progress = value;
                    RaisePropertyChanged(nameof(Progress));

                    if (!ApplicationSetsProgressMessage)
                    {
                        // Example: Progress 42 gives 0.42, which the P0 format shows as a whole
                        // percentage such as 42% in an English culture.
                        var fraction = _progress / ProgressMaximum;

                        ProgressBarMessage = fraction.ToString("P0", CultureInfo.CurrentUICulture);
                    }
                }
            }
        }

        /// <summary>
        /// Set to true when the caller writes ProgressBarMessage itself; Progress then leaves that
        /// text alone.
        /// </summary>
        public bool ApplicationSetsProgressMessage { get; set; }

        public  string ProgressBarMessage
        {
            get
            {
                return _progressBarMessage;
            }
            set
            {
                if (_progressBarMessage != value)
                {
                    _progressBarMessage = value;
                    RaisePropertyChanged(nameof(ProgressBarMessage));
                }
            }
        }

        public ProgressMessageTruncation SecondaryMessageTruncation
        {
            get { return _secondaryMessageTruncation; }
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
            get
            {
                return _secondaryMessage;
            }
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
            get { return _isIndeterminate; }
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
            get
            {
                return _canCancel;
            }
            set
            {
                if(_canCancel != value)
                {
                    _canCancel = value;
                    RaisePropertyChanged(nameof(CanCancel));
                }
            }
        }

        public bool CancelConfirmationRequired
        {
            get
            {
                return _cancelConfirmationRequired;
            }

            // No change notification is raised, so a bound view does not see updates to this flag.
            set
            {
                _cancelConfirmationRequired = value;
            }
        }

        protected override void OnCancelExecute(object arg)
        {
            // Declining the confirmation leaves the task running and the token untouched.
            if (_cancelConfirmationRequired && ShowConfirmCancel() != BBDialogResult.Yes)
            {
                return;
            }
            // Cleared so that the window close following a confirmed cancel does not ask a second
            // time.
            _cancelConfirmationRequired = false;
            base.OnCancelExecute(arg);
            Cancel();
        }

        /// <summary>
        /// Body text of the confirmation box; it defaults to a translated are-you-sure message.
        /// </summary>
        public string CustomCancelMessage
        {
            get { return _cancelMsg; }
            set { _cancelMsg = value; }
        }

        /// <summary>
        /// Header of the confirmation box; null unless a caller sets it.
        /// </summary>
        public string CustomCancelMessageHeader
        {
            get { return _cancelMsgHeader; }
            set { _cancelMsgHeader = value; }
        }

        public bool CanMinimize
        {
            get { return _canMinimize; }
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
            var vm = new MessageBoxViewModel(Title
                , CustomCancelMessageHeader
                , CustomCancelMessage
                , AlertButtons.YesNo
                , AlertIcons.None);

            return DialogService.ShowModal(vm);
        }

        /// <summary>
        /// Reports the cancel action as available only until the token has been cancelled.
        /// </summary>
        protected override bool OnCancelCanExecute(object arg)
        {
            return !_cancelSource.Token.IsCancellationRequested;
        }

        /// <summary>
        /// The token is signalled first, then the message changes, and then the command re-queries
        /// OnCancelCanExecute, which now returns false.
        /// </summary>
        private void Cancel()
        {
            _cancelSource.Cancel();
            Message = CoreLoc.Translated.StrCanceling;
            CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Three paths: finished work closes normally; a required confirmation not answered Yes
        /// sets e.Cancel to keep the window open; otherwise the task is cancelled and the window
        /// closes.
        /// </summary>
        public override void OnWindowClosing(CancelEventArgs e)
        {
            if (_progressFinished)
            {
                base.OnWindowClosing(e);
                return;
            }

            if (_cancelConfirmationRequired && ShowConfirmCancel() != BBDialogResult.Yes)
            {
                e.Cancel = true;
                base.OnWindowClosing(e);
                return;
            }

            Cancel();
            base.OnWindowClosing(e);
        }

        public void CloseProgress()
        {
            // Marking the work finished before the close request makes OnWindowClosing take its
            // first branch, so the token is not cancelled.
            _progressFinished = true;
            RequestClose(BBDialogResult.None);
        }

        public override void OnWindowOpened()
        {
            base.OnWindowOpened();
            // Covers CloseProgress being called before the window opened: the window is closed
            // straight after it appears.
            if (_progressFinished)
            {
                RequestClose(BBDialogResult.None);
            }
        }
    }
}
