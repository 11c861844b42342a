/*
 * Controller for a loggable task model that can be executed or cancelled.
 */
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Controllers.Abstractions
{
    public interface ILoggableTaskController : IController<AbstractLoggableTask>
    {
        void Execute();

        void Cancel();
    }
}
