namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    using Mirilix.Windows.Tabs.Studio.Models;
    using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

    /// <summary>
    /// Provides capabilities and scaffolding for a Model-View-Controller (MVC) architecture.
    /// </summary>
    /// <typeparam name="TModel">Indicates a context-specific <see cref="IModel"/> interface.</typeparam>
    public interface IController<TModel> : IController
        where TModel : IModel
    {
        #region Instance Properties

        /// <summary>
        /// Gets an instance of <typeparamref name="TModel"/> containing domain-specific business logic.
        /// </summary>
        TModel Model { get; }

        #endregion Instance Properties
    }
}
