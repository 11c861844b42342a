using System;
using System.Threading;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models;

/// <summary>
/// Base for long-running, cancellable work: subclasses implement Task, and Execute turns the
/// outcome into exactly one of the success, cancelled or failed events.
/// </summary>
public abstract class AbstractCancellableTask : IModel
{
   /// <summary>
   /// Starts unset; Execute resets it on entry and always sets it in finally, so waiters wake on
   /// success, cancellation or failure alike.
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
         // Reset first so a second Execute on the same instance does not leave waiters released by
         // the previous run.
         Signal.Reset();
         Task(cancelToken);
         RaiseSuccessfulEvent();
      }
      catch (OperationCanceledException ex)
      {
         // Cancellation is reported through CancelledEvent, not FailedEvent, but is still stored
         // so ThrowIfFailed rethrows it.
         RaiseCancelledEvent();
         _failedException = ex;
      }
      catch (Exception ex)
      {
         RaiseFailedEvent(ex);
         _failedException = ex;
      }
      finally
      {
         Signal.Set();
      }
   }

   /// <summary>
   /// Rethrows the stored exception with throw ex, so the original stack trace is replaced.
   /// _failedException is never cleared, so a later successful run still rethrows the old error.
   /// </summary>
   public void ThrowIfFailed()
   {
      if (_failedException != null)
      {
         throw _failedException;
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
