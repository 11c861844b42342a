/*
 * Wraps another busy task so its work runs under the application's wait cursor. Task calls the
 * source's Task directly rather than its Execute, so this wrapper's own Signal and events report
 * the outcome. The message shown is still the source's.
 */
using Mirilix.Windows.Tabs.Studio.Extensions;

namespace Mirilix.Windows.Tabs.Studio.UIModels.Abstractions
{
  public class ForegroundBusyTask : Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractBusyTask
  {
    private readonly Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractBusyTask source;

    public ForegroundBusyTask(Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractBusyTask pSource)
    {
      source = pSource;
    }

    public override string DefaultMessage
    {
      get
      {
        return source.DefaultMessage;
      }
    }

    public override void Task()
    {
      // The cursor is reset even if source.Task throws.
      Revu.Application.WaitCursor();
      try
      {
        source.Task();
      }
      finally
      {
        Revu.Application.ResetCursorToDefault();
      }
    }
  }
}
