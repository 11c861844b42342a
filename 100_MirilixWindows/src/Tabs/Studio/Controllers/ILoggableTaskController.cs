namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    using Mirilix.Windows.Tabs.Studio.Models;

    /// <summary>
    /// Provides capabilities and scaffolding for a Model-View-Controller (MVC) architecture.
    /// </summary>
    public interface ILoggableTaskController : IController<AbstractDualProgressTask>
    {
        #region Instance Methods

        /// <summary>
        /// Informs the <see cref="Model"/> to execute its underlying <see cref="StudioProgress{TProgress}"/> instances.
        /// </summary>
        void Execute();

        /// <summary>
        /// Informs the <see cref="Model"/> to cancel its underlying <see cref="StudioProgress{TProgress}"/> instances.
        /// </summary>
        void Cancel();

        #endregion Instance Methods
    }
}
