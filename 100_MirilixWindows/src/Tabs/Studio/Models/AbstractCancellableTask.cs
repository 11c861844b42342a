/*
 * Runs a subclass's cancellable work once per Execute call and reports how it ended. Execute
 * clears Signal and the stored exception, runs the abstract Task, then raises the successful,
 * cancelled or failed event. Signal is set last in every case, so a thread waiting on it wakes
 * only after the event handlers have returned. The caught exception stays available to
 * ThrowIfFailed until the next Execute.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models;

public abstract class AbstractCancellableTask : IModel
{
   /// <summary>
   /// Starts unset; other threads can wait on it to learn that the current run has finished,
   /// whatever its outcome.
   /// </summary>
   public readonly ManualResetEvent Signal = new ManualResetEvent(initialState: false);

   private Exception _failedException;

   public event EventHandler<FailedEventArgs> FailedEvent;
   public event EventHandler<EventArgs> SuccessfulEvent;
   public event EventHandler<EventArgs> CancelledEvent;

   public abstract string CancelTitle { get; }

   public abstract string CancelQuestion { get; }

   public void Execute(CancellationToken cancelToken)
   {
      try
      {
         Signal.Reset();
         _failedException = null;
         Task(cancelToken);
         RaiseSuccessfulEvent();
      }
      catch (OperationCanceledException ex)
      {
         // A cancellation is stored too, so ThrowIfFailed rethrows it as well.
         _failedException = ex;
         RaiseCancelledEvent();
      }
      catch (Exception ex)
      {
         _failedException = ex;
         RaiseFailedEvent(ex);
      }
      finally
      {
         // Set in finally so waiters are released even when an event handler throws.
         Signal.Set();
      }
   }

   /// <summary>
   /// Rethrows the stored exception, keeping its original stack trace.
   /// _failedException is cleared at the start of each Execute, so only the latest run counts.
   /// </summary>
   public void ThrowIfFailed()
   {
      if (_failedException != null)
      {
         ExceptionDispatchInfo.Capture(_failedException).Throw();
      }
   }

   protected abstract void Task(CancellationToken cancelToken);

   protected virtual void RaiseFailedEvent(Exception e)
   {
      if (FailedEvent != null)
      {
         FailedEvent(this, new FailedEventArgs(e));
      }
   }

   protected virtual void RaiseSuccessfulEvent()
   {
      if (SuccessfulEvent != null)
      {
         SuccessfulEvent(this, EventArgs.Empty);
      }
   }

   protected virtual void RaiseCancelledEvent()
   {
      if (CancelledEvent != null)
      {
         CancelledEvent(this, EventArgs.Empty);
      }
   }
}
