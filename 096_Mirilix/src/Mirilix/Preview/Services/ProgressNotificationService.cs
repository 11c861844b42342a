/*
 * Combines document load and draw progress events into one Progress value from 0 to 1 and raises a
 * change notification for it. Loading fills the first 20 percent and drawing the remaining 80. The
 * event handlers write into a hidden running value. A timer, armed when either phase reports zero,
 * copies that value into Progress after one second and then every 200 ms, so work that resets
 * within the first second shows no progress. A reset during loading is deferred; any other reset
 * stops the timer and zeroes Progress.
 */
using System;
using Mirilix.Core.Utilities.Events;

namespace Mirilix.Preview.Services
{
    public class ProgressNotificationService : PropertyChangedNotifier
    {
        /// <summary>
        /// RESET_AFTER_LOADING marks a reset that arrived during loading and has not yet been acted
        /// on.
        /// </summary>
        private enum ProgressStateEnum
        {
            LOADING,
            RESET_AFTER_LOADING,
            DRAWING,
            RESET_AFTER_DRAWING,
        }

        /// <summary>
        /// Milliseconds, used as the timer's first due time and then as its period.
        /// </summary>
        private const int   PROGRESS_DELAY_BEFORE_SHOWING = 1000;
        private const int   PROGRESS_REFRESH_INTERVAL     = 200;

        private ProgressStateEnum       _currentProgressState;

        private readonly float          _loadPercent;
        private readonly float          _drawPercent;

        private System.Threading.Timer   _delayNotificationTimer;
        private readonly object          _stateLock = new object();

        /// <summary>
        /// Latest scaled value from the handlers; only timer ticks copy it into Progress.
        /// </summary>
        private float   _internalProgress;
        private float   _progress;

        public ProgressNotificationService(PreviewHandlerViewModel pPreviewViewModel)
        {
            pPreviewViewModel.Documents.OnProgressDraw  += Documents_OnProgressDraw;
            pPreviewViewModel.Documents.OnProgressLoad  += Documents_OnProgressLoad;
            pPreviewViewModel.Documents.OnProgressReset += Documents_OnProgressReset;

            _loadPercent = 0.2f;
            _drawPercent = 1.0f - _loadPercent;


            _delayNotificationTimer = new System.Threading.Timer(DelayUpdateTimer, 
                                                                 null, 
                                                                 System.Threading.Timeout.Infinite, 
                                                                 System.Threading.Timeout.Infinite);
            // Because of this starting state, a draw event that comes without a load still arms
            // the timer.
            _currentProgressState   = ProgressStateEnum.RESET_AFTER_DRAWING;
            _progress               = 0.0f;
        }

        private void Documents_OnProgressReset(DradeZa.Document   pDocument, 
                                               float          pProgress, 
                                               int            pProgressID)
        {
            Reset();
        }

        private void Documents_OnProgressLoad(DradeZa.Page     pPage, 
                                              float                 pProgress, 
                                              int                   pProgressID)
        {
            // Only an exact 0.0 counts as the start of a load and arms the timer.
            if (pProgress == 0.0f)
            {
                StartLoading();
            }

            // Scales load progress into 0 to 0.2, so 0.5 becomes 0.1.
            _internalProgress = pProgress * _loadPercent;
        }

        private void Documents_OnProgressDraw(DradeZa.Page   pPage, 
                                              float               pProgress, 
                                              int                 pProgressID)
        {
            if (pProgress == 0.0f)
            {
                StartDrawing();
            }

            // Scales draw progress into 0.2 to 1, so 0.5 becomes 0.5 * 0.8 + 0.2 = 0.6.
            _internalProgress = pProgress * _drawPercent + _loadPercent;
        }

        private void Reset()
        {
            lock (_stateLock)
            {
                // A reset during loading only records itself and leaves the timer running, so a
                // draw that follows keeps the delay that began at load start.
                if (_currentProgressState == ProgressStateEnum.LOADING)
                {
                    _currentProgressState = ProgressStateEnum.RESET_AFTER_LOADING;
                }
                else
                {
                    _currentProgressState = ProgressStateEnum.RESET_AFTER_DRAWING;
                    _delayNotificationTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    _internalProgress = 0.0f;
                    Progress = 0.0f;
                }
            }
        }

        private void StartLoading()
        {
            lock (_stateLock)
            {
                _delayNotificationTimer.Change(PROGRESS_DELAY_BEFORE_SHOWING, 
                                               PROGRESS_REFRESH_INTERVAL);
                _currentProgressState = ProgressStateEnum.LOADING;
            }
        }

        private void StartDrawing()
        {
            lock (_stateLock)
            {
                // After a deferred load reset the timer is already counting, so it is not armed
                // again; otherwise drawing starts a new one-second delay.
                if (_currentProgressState != ProgressStateEnum.RESET_AFTER_LOADING)
                { 
                    _delayNotificationTimer.Change(PROGRESS_DELAY_BEFORE_SHOWING, 
                                                   PROGRESS_REFRESH_INTERVAL);
                }
                
                // This also clears any pending load reset, so later ticks publish draw progress.
                _currentProgressState = ProgressStateEnum.DRAWING;
            }
        }

        private void DelayUpdateTimer(object pObject)
        {
            lock (_stateLock)
            {
                // If no draw has followed a load reset, the tick completes it here. Reset then
                // sees this state rather than LOADING, so it stops the timer. The lock is
                // reentrant, so calling Reset while holding it does not block.
                if (_currentProgressState == ProgressStateEnum.RESET_AFTER_LOADING)
                {
                    Reset();
                }
                else
                {
                    // System.Threading.Timer callbacks run on thread pool threads, so Progress is
                    // set from there.
                    Progress = _internalProgress;
                }
            }
        }

        public float Progress
        {
            get { return _progress; }

            private set
            {
                // Repeated ticks with an unchanged value raise no notification.
                if (_progress != value)
                {
                    _progress = value;
                    NotifyPropertyChanged("Progress");
                }
            }
        }

    }
}
