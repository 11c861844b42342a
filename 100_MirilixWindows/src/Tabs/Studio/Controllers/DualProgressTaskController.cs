using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    /// <summary>
    /// The progress task controller for tasks that report on a top and a bottom channel.
    /// </summary>
    public class DualProgressTaskController : ProgressTaskController, IDualProgressTaskController, ILoggableTaskController
    {
        public DualProgressTaskController(AbstractDualProgressTask model) : base(model)
        {
        }

        public new AbstractDualProgressTask Model => (AbstractDualProgressTask)base.Model;
    }
}
