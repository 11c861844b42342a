/*
 * Adds a second, task-level progress channel beside the operation-level one inherited from
 * AbstractSingleProgressTask, with a message, a fraction and a bar style. A view can then show
 * overall and per-step progress at once. Each Raise helper invokes its event only when a handler
 * is attached.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
  public abstract class AbstractDualProgressTask : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractSingleProgressTask
  {
    // Events
    public event System.Action<string> TaskMessageUpdatedEvent;

    public event System.Action<double> TaskProgressUpdatedEvent;

    public event System.Action<System.Windows.Forms.ProgressBarStyle> TaskProgressStyleUpdatedEvent;

    // Methods
    protected void RaiseTaskProgressStyleUpdatedEvent(System.Windows.Forms.ProgressBarStyle style)
    {
      if (TaskProgressStyleUpdatedEvent != null)
      {
        TaskProgressStyleUpdatedEvent(style);
      }
    }

    protected void RaiseTaskMessageUpdatedEvent(string message)
    {
      if (TaskMessageUpdatedEvent != null)
      {
        TaskMessageUpdatedEvent(message);
      }
    }

    protected void RaiseTaskMessageUpdatedEvent(string format, params object[] args)
    {
      // Formatting happens before the handler check, so a bad format string throws FormatException
      // even when no handler is attached.
      string message = string.Format(format, args);
      RaiseTaskMessageUpdatedEvent(message);
    }

    protected void RaiseTaskProgressUpdatedEvent(double progress)
    {
      if (TaskProgressUpdatedEvent != null)
      {
        TaskProgressUpdatedEvent(progress);
      }
    }
  }
}
