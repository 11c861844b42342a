/*
 * Adapts a web browser utility to a modal window. The constructor pushes the start URL and user
 * agent into the utility and evaluates the title callback once. The two browser event handlers
 * attach the caller's navigation and login callbacks to each navigation object before delegating
 * to the utility. The utility does the actual handling; this class supplies the callbacks and
 * exposes the utility's navigate command.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
	public class ModalBrowserViewModel : WindowViewModel
	{
		private readonly Func<string, BrowserNavigationResult> _onNavigated;
		private readonly Func<string, BrowserNavigationResult> _onNavigating;
		private readonly Func<Uri, Task<bool>> _attemptLogin;
		private readonly Action<string, string, TimeSpan?, Uri> _logIn;
		private readonly IWebBrowserUtility _utility;

		public ModalBrowserViewModel(string url, Func<string> getBrowserDialogTitle,
			Func<string, BrowserNavigationResult> onNavigated,
			Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin,
			Action<string, string, TimeSpan?, Uri> logIn, IWebBrowserUtility utility, string userAgent, bool noPrompt)
		{
			_onNavigated = onNavigated;
			_onNavigating = onNavigating;
			_attemptLogin = attemptLogin;
			_logIn = logIn;
			_utility = utility;

			_utility.Url = url;
			_utility.UserAgent = userAgent;
			// Called only here, so later changes in what the callback returns do not update Title.
			Title = getBrowserDialogTitle();
			BrowserNavigateCommand = _utility.BrowserNavigateCommand;
			NoPrompt = noPrompt;
		}

		public override string Title { get; }

		public bool NoPrompt { get; set; }

        public Mirilix.Core.Utilities.IBBCommand BrowserNavigateCommand { get; set; }

		public void BrowserNavigated(object browser, WebBrowserNavigation wbn, Uri url)
		{
			wbn.NavFunc = _onNavigated;
			wbn.AttemptLogin = _attemptLogin;
			wbn.LogIn = _logIn;
			_utility.BrowserNavigated(browser, wbn, url);
		}

		public void BrowserNavigating(object browser, WebBrowserNavigation wbn, Uri url)
		{
			// Navigating sets the navigating callback and LogIn but not AttemptLogin, which is set
			// only in BrowserNavigated.
			wbn.NavFunc = _onNavigating;
			wbn.LogIn = _logIn;
			_utility.BrowserNavigating(browser, wbn, url);
		}
	}
}
