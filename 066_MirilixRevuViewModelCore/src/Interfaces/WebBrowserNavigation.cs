using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Bundles two settable flags and three settable delegates, one returning a Task of bool for a
    /// Uri; the class adds no behavior of its own.
    /// </summary>
    public class WebBrowserNavigation
    {
        public bool CloseWindow { get; set; }
        public bool LoggedIn { get; set; }
        public Func<string, BrowserNavigationResult> NavFunc { get; set; }
        public Func<Uri, Task<bool>> AttemptLogin { get; set; }
        public Action<string, string, TimeSpan?, Uri> LogIn { get; set; }
    }
}
