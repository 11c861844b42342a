namespace Mirilix.Windows.Tabs.Studio.Views
{
    using Mirilix.Windows.Tabs.Studio.Controllers;

    /// <summary>
    /// A dialog that waits on one busy task and appears only if the task outlasts a delay.
    /// </summary>
    public interface IBusyTaskView : IView<IBusyTaskController>, IDelayedDialog
    {
    }
}
