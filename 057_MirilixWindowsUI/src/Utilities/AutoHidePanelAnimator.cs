/*
 * Drives an auto-hiding panel through Open, an idle countdown, Closing, hidden (None) and Opening,
 * using two synchronous timers and a stopwatch from the injected factory. The idle timer adds up
 * unsuspended ticks and starts the close animation once the idle duration is reached. The
 * animation timer reads the stopwatch and reports progress through AnimationTick until the state
 * settles. Lock halts the countdown and reopens a hidden panel, and Unlock restarts the countdown
 * from zero.
 */
using System;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.UI.Utilities
{
   /// <summary>
   /// This class takes care of the timing and animating logic of auto hiding panels
   /// </summary>
   public class AutoHidePanelAnimator
   {
      private const int _AUX_ANIMATION_TIME  = ANIMATION_TIMESTEP * 9;
      public const  int ANIMATION_TIME       = 330;
      public const  int TIME_TO_AUTO_HIDE    = 830;
      private       bool _isLocked;

      /// <summary>
      /// Starts as Open, so the countdown begun in the constructor can close the panel without an
      /// open animation first.
      /// </summary>
      private State _currentState = State.Open;

      private readonly ISynchronousTimer _animationTimer;
      private readonly ISynchronousTimer _idleTimer;
      /// <summary>
      /// Milliseconds counted toward IDLE_DURATION; set back to zero when the countdown restarts or
      /// a handler suspends idle.
      /// </summary>
      private          int               _idleElapsedTime;

      private readonly IStopwatch _animationStopwatch;

      public           AutoHidePanelAnimator(ITimeFactory timerFactory)
      {
         _animationTimer = timerFactory.CreateSynchronousTimer();
         _animationTimer.Interval = ANIMATION_TIMESTEP;
         _animationTimer.Tick += AnimationTimerOnTick;

         _animationStopwatch = timerFactory.CreateStopwatch();

         _idleTimer = timerFactory.CreateSynchronousTimer();
         _idleTimer.Interval = IDLE_TIMESTEP;
         _idleTimer.Tick += IdleTimerOnTick;

         StartIdleTimer();
      }

      /// <summary>
      /// Use this event to hook up animating logic.
      /// The float argument which is passed is a value between 0.0 and 1.0
      /// representing the overall animation status.
      /// </summary>
      public event Action<float> AnimationTick;

      public event Action<object, IdleTickEventArgs> IdleTick;

      public event Action OpenAnimationStarted;
      public event Action Locked;
      public event Action Unlocked;

      public State CurrentState { get { return _currentState; } }

      public const int ANIMATION_DURATION = 300;       // Duration of open/close animation
      /// <summary>
      /// Integer division gives 33 ms, about 30 animation ticks per second.
      /// </summary>
      public const int ANIMATION_TIMESTEP = 1000 / 30; // Duration between animation steps
      public const int IDLE_DURATION      = 500;        // Duration before collapsing the panel
      public const int IDLE_TIMESTEP      = 100;        // Duration between idle checks

      public enum State
      {
         None,
         Opening,
         Closing,
         Open
      }

      /// <summary>
      /// Only a hidden panel reacts; calling this while Opening, Closing or Open changes nothing.
      /// </summary>
      public void Activate()
      {
         // We cannot activate a panel while it hides
         if (_currentState == State.None)
         {
            // So we re-open it
            Open();
         }
      }

      private void Open()
      {
         _currentState = State.Opening;

         _animationStopwatch.Start();
         _animationTimer.Start();

         OpenAnimationStarted?.Invoke();
      }

      private void Close()
      {
         _currentState = State.Closing;

         _animationStopwatch.Start();
         _animationTimer.Start();
      }

      /// <summary>
      /// With the idle timer stopped, nothing closes the panel until Unlock; a hidden panel is
      /// reopened, but a close already under way runs to completion.
      /// </summary>
      public void Lock()
      {
         if (!_isLocked)
         {
            _isLocked = true;
            _idleTimer.Stop();

            if (_currentState == State.None)
            {
               Open();
            }

            Locked?.Invoke();
         }
      }

      public void Unlock()
      {
         if (_isLocked)
         {
            _isLocked = false;
            StartIdleTimer();

            Unlocked?.Invoke();
         }
      }

      private void StartIdleTimer()
      {
         // A locked panel never restarts the countdown, so Lock holds until Unlock.
         if (_isLocked)
         {
            return;
         }

         _idleElapsedTime = 0;
         _idleTimer.Stop();
         _idleTimer.Start();
      }

      private void IdleTimerOnTick(object sender, EventArgs eventArgs)
      {
         var idleArgs = new IdleTickEventArgs();
         IdleTick?.Invoke(this, idleArgs);

         // if idle suspended then reset the elapsed time else bump it
         if (idleArgs.SuspendIdle)
            _idleElapsedTime = 0;
         else
            _idleElapsedTime += IDLE_TIMESTEP;

         // With 100 ms steps and a 500 ms duration, five unsuspended ticks in a row close the
         // panel; any suspended tick starts the count over.
         if (_idleElapsedTime >= IDLE_DURATION)
         {
            _idleTimer.Stop();
            Close();
         }
      }

      private void AnimationTimerOnTick(object sender, EventArgs eventArgs)
      {
         // Progress is measured from the stopwatch, not from the number of ticks; 150 ms elapsed
         // gives 0.5.
         var percentage = (float)_animationStopwatch.ElapsedMilliseconds / ANIMATION_DURATION;

         if (percentage >= 1.0f)
         {
            percentage = 1.0f;

            _animationStopwatch.Stop();
            _animationStopwatch.Reset();

            _animationTimer.Stop();

            // The stopwatch was reset above, so the next Open or Close measures from zero;
            // finishing an open restarts the idle countdown.
            switch (_currentState)
            {
               case State.Opening:
                  _currentState = State.Open;
                  StartIdleTimer();
                  break;
               case State.Closing:
                  _currentState = State.None;
                  break;
            }
         }

         // A close reports values from 1 down to 0. None is included so the final closing tick
         // reports 0 rather than 1; 90 ms into a close gives 0.3, reported as 0.7.
         if (_currentState == State.Closing || _currentState == State.None)
         {
            percentage = 1.0f - percentage;
         }

         AnimationTick?.Invoke(percentage);
      }

      public class IdleTickEventArgs : EventArgs
      {
         /// <summary>
         /// An IdleTick handler sets this to true to reset the idle countdown on that tick.
         /// </summary>
         public bool SuspendIdle;
      }
   }
}
