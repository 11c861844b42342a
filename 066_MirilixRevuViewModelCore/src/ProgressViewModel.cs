/*
 * Drives a cancellable progress window: workers read CancellationToken, and the view binds to
 * Progress and DisplayText. The cancel command and any attempt to close the window both request
 * cancellation. The window refuses to close until CloseProgress marks the work finished and closes
 * it with OK.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
    public class ProgressViewModel : WindowViewModel, IProgressViewModel
    {
        private double _progress;
        private string _displayText;

        private CancellationTokenSource _cancelSource;
        private bool _progressFinished;

        public ProgressViewModel()
        {
            _cancelSource = new CancellationTokenSource();
        }

        public CancellationToken CancellationToken
        {
            get { return _cancelSource.Token; }
        }

        public string DisplayText
        {
            get { return _displayText ?? string.Empty; }
            set
            {
                if (_displayText != value )    
                {
                    _displayText = value;
                    RaisePropertyChanged("DisplayText");
                }
            }
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged("Progress");
                }
            }
        }

        protected override void OnCancelExecute(object arg)
        {
            base.OnCancelExecute(arg);
            Cancel();
        }

        /// <summary>
        /// Disables the cancel command once cancellation has been requested.
        /// </summary>
        protected override bool OnCancelCanExecute(object arg)
        {
            return _cancelSource.Token.IsCancellationRequested == false;
        }

        /// <summary>
        /// Raising CanExecuteChanged makes the view re-query OnCancelCanExecute, which now disables
        /// cancelling.
        /// </summary>
        private void Cancel()
        {
            _cancelSource.Cancel();
            DisplayText = "Cancelling";
            CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Until CloseProgress runs, a close is refused and turned into a cancel request, so the
        /// window stays open until its owner closes it.
        /// </summary>
        public override void OnWindowClosing( CancelEventArgs e )
        {
            e.Cancel = _progressFinished == false;
            if (_progressFinished == false)
            {
                Cancel();
            }
            base.OnWindowClosing( e );
        }

        public void CloseProgress()
        {
            _progressFinished = true;
            RequestClose( BBDialogResult.OK );
        }
    }
}
