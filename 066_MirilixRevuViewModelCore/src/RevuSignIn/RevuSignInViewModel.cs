/*
 * Sign-in view model for a hosted web page that can choose among regional sign-in endpoints. The
 * constructor wraps each region config and selects the default one, or else the first. Each new
 * selection asynchronously fetches that region's sign-in URL into Url while LoadingPage is true.
 * Frame-loaded events pass through FrameLoadedIntercept, which clears LoadingPage before
 * forwarding to the caller's callback. The web control's host reports its outcome through
 * ReportSuccess or ReportFailure, and IsSuccess combines the two.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Core.Utilities.Authenticators;
using System.Threading.Tasks;
using System;
using System.Linq;
using Mirilix.Core.Utilities.Web;
using System.Collections.ObjectModel;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.ViewModel.Core.RevuSignIn
{
    public class RevuSignInViewModel : ModalWebViewModel
    {
        #region Private Fields

        private ObservableCollection<RegionConfigViewModel> _regionConfigViewModels;
        private RegionConfigViewModel _selectedRegion;

        /// <summary>
        /// The caller's frame-loaded handler, kept so the intercept can forward to it after
        /// clearing LoadingPage.
        /// </summary>
        private readonly Func<FrameLoadedEventArgs, Task<bool>> _callBackFrameLoaded;
        private bool _loadingPage;
        /// <summary>
        /// Latches on the first ReportFailure, so later failures are neither recorded nor tracked
        /// again.
        /// </summary>
        private bool _controlLoadFailed;
        private bool _controlLoaded;

        #endregion

        #region Constructor

        public RevuSignInViewModel(List<IRegionConfig> regionConfigList, string initialUrl, Func<FrameRequestEventArgs, bool> frameRequest, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt)
            : base("", "", frameRequest, frameLoaded, userAgent, noPrompt)
        {
            _callBackFrameLoaded = frameLoaded;
            // Points _frameLoaded at the intercept instead of the caller's handler; without this,
            // LoadingPage would not be cleared when a page loads.
            _frameLoaded = FrameLoadedIntercept;

            _loadingPage = false;

            _regionConfigViewModels = new ObservableCollection<RegionConfigViewModel>();
            _selectedRegion = null;
            if (regionConfigList != null)
            {
                foreach (var rc in regionConfigList)
                {
                    var rcvm = new RegionConfigViewModel(rc, null, rc.DefaultRegion);
                    _regionConfigViewModels.Add(rcvm);
                    if (rc.DefaultRegion)
                    {
                        // Goes through the setter, so each default region starts a sign-in URL
                        // fetch; with several defaults, the last one stays selected.
                        SelectedRegion = rcvm;
                    }
                }
            }
            else
            {
                // The initial URL is used only when no region list is given; an empty list leaves
                // Url unset and no region selected.
                Url = initialUrl;
            }

            //If no default region was specified, assign first one for metrics.
            if (SelectedRegion == null && _regionConfigViewModels.Count > 0)
            {
                // Also goes through the setter, so the first region's sign-in URL is fetched.
                SelectedRegion = _regionConfigViewModels[0];
            }
        }

        #endregion


        public void ReportSuccess()
        {
            _controlLoaded = true;
        }

        public void ReportFailure(string pWebViewRuntime, Exception pException = null, string pReason = null, int pExitCode = -1)
        {
            //don't let us be called multiple times with double failures.
            if (_controlLoadFailed)
            {
                return;
            }

            _controlLoadFailed = true;

            // Stays "none" only when there are no regions; otherwise it becomes the selected
            // region's TokenRegion, or null when no entry equals SelectedRegion.
            string curRegion = "none";
            if (RegionConfigViewModels.Count > 0)
            {
                curRegion = RegionConfigViewModels.FirstOrDefault(x => Equals(x, SelectedRegion))?.TokenRegion;
            }

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("SignIn", "fail"),
                new KeyValuePair<string, string>("webview", pWebViewRuntime),
                new KeyValuePair<string, string>("region", curRegion)
            };

            if (pException != null)
            {
                list.Add(new KeyValuePair<string, string>("exception", pException.GetType().Name));
            }

            // The reason and exit code are sent as a pair; the code is -1 unless the caller gives
            // one.
            if (pReason != null)
            {
                list.Add(new KeyValuePair<string, string>("reason", pReason));
                list.Add(new KeyValuePair<string, string>("code", pExitCode.ToString()));
            }

            UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.WebViewState, list);
        }

        #region Public Properties

        public bool IsSuccess
        {
            get
            {
                // A failure reported after a success still makes this false.
                return _controlLoaded && !_controlLoadFailed;
            }
        }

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
                    RaisePropertyChanged(nameof(LoadingPage));
                }
            }
        }


        public ObservableCollection<RegionConfigViewModel> RegionConfigViewModels
        {
            get
            {
                return _regionConfigViewModels;
            }
            private set
            {
                if (_regionConfigViewModels != value)
                {
                    _regionConfigViewModels = value;
                    RaisePropertyChanged(nameof(RegionConfigViewModels));
                }
            }
        }

        public RegionConfigViewModel SelectedRegion
        {
            get
            {
                return _selectedRegion;
            }
            set
            {
                // The returned task is not awaited, so the selection and the LoadingPage change
                // happen at once, and Url is set later when the fetch completes.
                SetSelectedRegion(value);
            }
        }

        #endregion


        #region Private Methods


        private async Task<bool> FrameLoadedIntercept(FrameLoadedEventArgs e)
        {
            // Cleared before the caller's callback runs, so the callback sees the page as no
            // longer loading.
            LoadingPage = false;
            return await _callBackFrameLoaded(e);
        }

        private async Task SetSelectedRegion(RegionConfigViewModel region)
        {
            // Reselecting the current region does nothing, so no second fetch starts.
            if (!Equals(_selectedRegion, region))
            {
                UtilitiesFactory.Worker.GetLogger().Debug("RevuSignInViewModel.SetSelectedRegion", "switching from " + _selectedRegion?.TokenRegion + " to " + region?.TokenRegion);
                _selectedRegion = region;
                RaisePropertyChanged(nameof(SelectedRegion));
                // Stays true after a successful fetch until a frame load clears it in
                // FrameLoadedIntercept.
                LoadingPage = true;
                try
                {
                    Url = await _selectedRegion.RegionConfig.GetSignInURL();
                }
                catch (Exception ex)
                {
                    // A failed fetch leaves Url unchanged and clears the loading state. This
                    // includes selecting null, whose RegionConfig access fails inside the try.
                    LoadingPage = false;
                    UtilitiesFactory.Worker.GetLogger().Debug("RevuSignInViewModel.SetSelectedRegion", "could not load sign-in URL: " + ex.Message);
                }
            }
        }

        #endregion
    }
}
