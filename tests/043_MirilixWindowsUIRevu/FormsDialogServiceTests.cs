using System;
using DradeZa.Dependencies;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.Revu.DialogService;
using Xunit;

namespace Mirilix.Tests.WindowsUIRevu
{
    // 043's WinForms dialog service: each view model type is registered with a factory for its control before it can
    // be shown. (Showing itself is not run here: ShowModal/Show name WPF's Window for a WPF parent, and WPF's
    // PresentationFramework does not load under Mono.)
    public class FormsDialogServiceTests
    {
        [Fact]
        public void Registration_is_by_exact_type_once_and_rejects_non_view_models_and_nulls()
        {
            var service = new FormsDialogService(new MainThreadInvokerDefault(), null);
            service.Register<WindowViewModel>(vm => null);
            service.Register(typeof(InputBoxViewModel), vm => null);

            Assert.True(service.IsRegistered(typeof(WindowViewModel)));
            Assert.True(service.IsRegistered(typeof(InputBoxViewModel)));
            Assert.False(service.IsRegistered(typeof(ViewModel))); // a base type is not covered by a subclass's factory

            Assert.Throws<ArgumentException>(() => service.Register<InputBoxViewModel>(vm => null));
            Assert.Throws<ArgumentException>(() => service.Register(typeof(string), vm => null));
            Assert.Throws<ArgumentNullException>(() => service.Register<ViewModel>(null));
            Assert.Throws<ArgumentNullException>(() => service.IsRegistered(null));
        }
    }
}
