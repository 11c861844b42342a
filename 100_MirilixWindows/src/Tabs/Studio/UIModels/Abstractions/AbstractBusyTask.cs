/*
 * Base for parameterless work. Execute runs the subclass's Task, then reports the outcome through
 * SuccessfulEvent or FailedEvent, and its finally block sets Signal so a waiting thread can
 * resume. The failure is kept so that thread can call ThrowIfFailed after Signal fires. Task can
 * push status text through RaiseUpdateMessageEvent.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
  public abstract class AbstractBusyTask : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.IModel
  {
    // Fields
    public readonly System.Threading.AutoResetEvent Signal = new System.Threading.AutoResetEvent(false);
    private System.Exception failure;

    // Events
    public event System.Action<string> UpdateMessageEvent;

    public event System.Action SuccessfulEvent;

    public event System.Action<System.Exception> FailedEvent;

    // Properties
    public abstract string DefaultMessage { get; }

    // Methods
    public void Execute()
    {
      try
      {
        // Signal is an AutoResetEvent, so a Set releases one waiter and then clears itself; this
        // Reset drops a Set left over from an earlier run that nobody waited on.
        Signal.Reset();
        failure = null;
        Task();
        // This call sits inside the try, so an exception thrown by a success handler is stored and
        // reported through FailedEvent as well.
        RaiseSuccessfulEvent();
      }
      catch (System.Exception ex)
      {
        failure = ex;
        RaiseFailedEvent(ex);
      }
      finally
      {
        Signal.Set();
      }
    }

    /// <summary>
    /// Rethrows the last failure with its original stack trace. It is cleared when a new run
    /// starts.
    /// </summary>
    public void ThrowIfFailed()
    {
      if (failure != null)
      {
        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
      }
    }

    protected void RaiseUpdateMessageEvent(string message)
    {
      if (UpdateMessageEvent != null)
      {
        UpdateMessageEvent(message);
      }
    }

    private void RaiseSuccessfulEvent()
    {
      if (SuccessfulEvent != null)
      {
        SuccessfulEvent();
      }
    }

    private void RaiseFailedEvent(System.Exception ex)
    {
      if (FailedEvent != null)
      {
        FailedEvent(ex);
      }
    }

    public abstract void Task();
  }
}
