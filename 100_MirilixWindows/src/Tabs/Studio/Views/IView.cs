namespace Mirilix.Windows.Tabs.Studio.Views
{
    using Mirilix.Windows.Tabs.Studio.Controllers;

    /// <summary>
    /// Defines the shape a user interface must take within the Model-View-Controller (MVC) archetype, not strictly an interface.
    /// </summary>
    /// <typeparam name="TController">Indicates a context-specific <see cref="IController{TModel}"/> interface.</typeparam>
    public interface IView<TController> : IView
        where TController : IController
    {
        #region Instance Properties

        /// <summary>
        /// Gets the <see cref="IController{TModel}"/> attached to the <see cref="IView{TController}"/>.
        /// </summary>
        TController Controller { get; }

        #endregion Instance Properties
    }
}
