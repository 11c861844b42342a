/*
 * Adds operation-level progress reporting to the cancellable task: a message, a progress value, a
 * WinForms bar style and a separate note line. Subclasses call the protected Raise helpers from
 * Task. Each helper forwards to its event only when a handler is attached, so raising with no
 * subscriber does nothing. The check-in models pass progress as a fraction between 0 and 1.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
  public abstract class AbstractSingleProgressTask : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractCancellableTask
  {
    // Events
    public event System.Action<string> OperationMessageUpdatedEvent;

    public event System.Action<double> OperationProgressUpdatedEvent;

    public event System.Action<System.Windows.Forms.ProgressBarStyle> OperationProgressStyleUpdatedEvent;

    public event System.Action<string> NoteMessageUpdatedEvent;

    // Methods
    protected void RaiseOperationProgressStyleUpdatedEvent(System.Windows.Forms.ProgressBarStyle style)
    {
      if (OperationProgressStyleUpdatedEvent != null)
      {
        OperationProgressStyleUpdatedEvent(style);
      }
    }

    protected void RaiseOperationMessageUpdatedEvent(string message)
    {
      if (OperationMessageUpdatedEvent != null)
      {
        OperationMessageUpdatedEvent(message);
      }
    }

    protected void RaiseOperationMessageUpdatedEvent(string format, params object[] args)
    {
      // string.Format runs even with no subscriber, so format errors surface either way.
      string message = string.Format(format, args);
      RaiseOperationMessageUpdatedEvent(message);
    }

    protected void RaiseOperationProgressUpdatedEvent(double progress)
    {
      if (OperationProgressUpdatedEvent != null)
      {
        OperationProgressUpdatedEvent(progress);
      }
    }

    protected void RaiseNoteMessageUpdatedEvent(string message)
    {
      if (NoteMessageUpdatedEvent != null)
      {
        NoteMessageUpdatedEvent(message);
      }
    }
  }
}
