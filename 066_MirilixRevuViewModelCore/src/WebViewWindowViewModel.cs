/*
 * Web view dialog model that tracks page loading and whether the browser control started. Frame
 * loads pass through an intercept that clears LoadingPage before calling the caller's callback.
 * IsSuccess is true only after ReportSuccess with no failure reported. The first failure sends one
 * sign-in analytics event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Web;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;

namespace Mirilix.Revu.ViewModel.Core
{
	public class WebViewWindowViewModel : ModalWebViewModel
	{
		private bool _controlLoadFailed;

		private bool _controlLoaded;

		private readonly Func<FrameLoadedEventArgs, Task<bool>> _callBackFrameLoaded;

		private bool _loadingPage;

		public bool LoadingPage
		{
			get
			{
				return _loadingPage;
			}
			set
			{
				if (value != _loadingPage)
				{
					_loadingPage = value;
					RaisePropertyChanged("LoadingPage");
				}
			}
		}

		public bool IsSuccess
		{
			get
			{
				if (_controlLoaded)
				{
					return !_controlLoadFailed;
				}
				return false;
			}
		}

		public WebViewWindowViewModel(string title, string url, Func<FrameRequestEventArgs, bool> frameRequest, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt, bool clearToken)
			: base(title, url, frameRequest, frameLoaded, userAgent, noPrompt, clearToken)
		{
			_callBackFrameLoaded = frameLoaded;
			// Overwrites the base field so frame loads go through the intercept. The caller's
			// callback is kept in _callBackFrameLoaded.
			_frameLoaded = FrameLoadedIntercept;
			// Set through the field, so no notification fires during construction.
			_loadingPage = true;
		}

		private async Task<bool> FrameLoadedIntercept(FrameLoadedEventArgs e)
		{
			LoadingPage = false;
			return await _callBackFrameLoaded(e);
		}

		public void ReportSuccess()
		{
			_controlLoaded = true;
		}

		public void ReportFailure(string pWebViewRuntime, Exception pException = null, string pReason = null, int pExitCode = -1)
		{
			// Only the first failure is recorded, and later reports are ignored.
			if (!_controlLoadFailed)
			{
				_controlLoadFailed = true;
				List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("SignIn", "fail"),
					new KeyValuePair<string, string>("webview", pWebViewRuntime)
				};
				if (pException != null)
				{
					list.Add(new KeyValuePair<string, string>("exception", pException.GetType().Name));
				}
				// The code is sent only with a reason, so its default of -1 goes out when no code
				// was given.
				if (pReason != null)
				{
					list.Add(new KeyValuePair<string, string>("reason", pReason));
					list.Add(new KeyValuePair<string, string>("code", pExitCode.ToString()));
				}
				UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.SignInTiming, list);
			}
		}
	}
}
