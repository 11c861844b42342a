/*
 * Controller over an AbstractBusyTask model that adds a single Execute call.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    public interface IBusyTaskController : IController<AbstractBusyTask>
    {
        void Execute();
    }
}
