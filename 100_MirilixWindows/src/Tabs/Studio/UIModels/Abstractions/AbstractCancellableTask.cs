/*
 * Base for cancellable work. Execute runs the subclass's Task with a token and sorts the outcome
 * into three events: success, cancellation on OperationCanceledException, or failure on any other
 * exception. Signal is a ManualResetEvent set in the outer finally, so every waiter resumes, and
 * it stays set until the next run resets it. The caught exception, including a cancellation, is
 * kept for ThrowIfFailed. Subclasses supply CancelTitle and CancelQuestion as prompt text.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
  public abstract class AbstractCancellableTask : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.IModel
  {
    // Fields
    public readonly System.Threading.ManualResetEvent Signal = new System.Threading.ManualResetEvent(false);
    private System.Exception failure;

    // Events
    public event System.Action<string> ErrorEvent;

    public event System.Action<System.Exception> OperationFailedEvent;

    public event System.Action OperationSuccessfulEvent;

    public event System.Action OperationCancelledEvent;

    // Properties
    public abstract string CancelTitle { get; }

    public abstract string CancelQuestion { get; }

    // Methods
    public void Execute(System.Threading.CancellationToken cancelToken)
    {
      try
      {
        // The outer try/finally also covers both catch blocks, so Signal is set even when a cancel
        // or failure handler throws.
        try
        {
          Signal.Reset();
          failure = null;
          Task(cancelToken);
          RaiseOperationSuccessfulEvent();
        }
        catch (System.OperationCanceledException cancelled)
        {
          // The cancellation is kept so that ThrowIfFailed rethrows it to a caller that waited on
          // Signal.
          failure = cancelled;
          RaiseOperationCancelledEvent();
        }
        catch (System.Exception ex)
        {
          failure = ex;
          RaiseOperationFailedEvent(ex);
        }
      }
      finally
      {
        Signal.Set();
      }
    }

    /// <summary>
    /// Rethrows the stored exception with its original stack trace. A failure from an earlier run
    /// is cleared when the next run starts.
    /// </summary>
    public void ThrowIfFailed()
    {
      if (failure != null)
      {
        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
      }
    }

    protected abstract void Task(System.Threading.CancellationToken cancelToken);

    protected void RaiseOperationSuccessfulEvent()
    {
      if (OperationSuccessfulEvent != null)
      {
        OperationSuccessfulEvent();
      }
    }

    protected void RaiseOperationCancelledEvent()
    {
      if (OperationCancelledEvent != null)
      {
        OperationCancelledEvent();
      }
    }

    protected void RaiseErrorEvent(string message)
    {
      if (ErrorEvent != null)
      {
        ErrorEvent(message);
      }
    }

    protected void RaiseOperationFailedEvent(System.Exception e)
    {
      if (OperationFailedEvent != null)
      {
        OperationFailedEvent(e);
      }
    }
  }
}
