/*
 * Extends the dual-progress task with TaskLoggedEvent, so a subclass can send log lines to a view
 * through RaiseTaskLoggedEvent.
 */
namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
  public abstract class AbstractLoggableTask : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractDualProgressTask
  {
    // Events
    public event System.Action<string> TaskLoggedEvent;

    // Methods
    protected void RaiseTaskLoggedEvent(string pLogMessage)
    {
      if (TaskLoggedEvent != null)
      {
        TaskLoggedEvent(pLogMessage);
      }
    }
  }
}
