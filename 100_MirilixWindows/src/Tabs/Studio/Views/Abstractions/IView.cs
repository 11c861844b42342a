/*
 * Extends the non-generic IView with a typed Controller property whose type is constrained to
 * IController.
 */
using Mirilix.Windows.Tabs.Studio.Controllers.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface IView<TController> : IView where TController : IController
    {
        TController Controller { get; }
    }
}
