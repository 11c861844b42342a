/*
 * Drives a sign-in web dialog where the user picks a region and then sees that region's sign-in
 * page. The constructor wraps the caller's frame-loaded callback, builds one RegionConfigViewModel
 * per config and selects a starting region. Selecting a region sets LoadingPage, fetches that
 * region's sign-in URL asynchronously and assigns it to the base class's Url. The wrapped callback
 * clears LoadingPage when a frame load is reported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Web;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
    public class DialogSignInWebViewModel : ModalWebViewModel
    {
        #region Constructor

        public DialogSignInWebViewModel(List<IRegionConfig> regionConfigList, string initialUrl, Func<FrameRequestEventArgs, bool> frameRequest, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt)
            : base(string.Empty, string.Empty, frameRequest, frameLoaded, userAgent, noPrompt, false)
        {
			_callBackFrameLoaded = frameLoaded;
            // Replaces the callback the base constructor just stored, so the base's
            // FrameLoadedCommand runs FrameLoadedIntercept, which forwards to the saved original.
            _frameLoaded = FrameLoadedIntercept;
            _loadingPage = false;
			_regionConfigViewModels = new ObservableCollection<RegionConfigViewModel>();
			_selectedRegion = null;
			// Set before any region is selected; a selected region's URL replaces it once that
			// region's fetch succeeds.
			Url = initialUrl;

			if (regionConfigList != null)
			{
				foreach (var config in regionConfigList)
				{
					RegionConfigViewModel viewmodel = new RegionConfigViewModel(config, null, config.DefaultRegion);
					_regionConfigViewModels.Add(viewmodel);
					if (config.DefaultRegion)
					{
						// If two configs are flagged as default, the later one ends up selected,
						// and each assignment starts its own URL fetch.
						SelectedRegion = viewmodel;
					}
				}
			}
			// default not set
			if (SelectedRegion == null && _regionConfigViewModels.Count > 0)
			{
				SelectedRegion = _regionConfigViewModels[0];
			}
		}

        #endregion //Constructor

        #region methods
        /// <summary>
        /// Clears LoadingPage before the original callback runs; the callback's result decides
        /// whether the base closes the window.
        /// </summary>
        private async Task<bool> FrameLoadedIntercept(FrameLoadedEventArgs e)
        {
            LoadingPage = false;
            return await _callBackFrameLoaded(e);
        }
        #endregion //methods

        #region Properties

        #region Public Properties

        /// <summary>
        /// The setter starts SetSelectedRegion without awaiting it: the field and the change
        /// notification update at once, while Url changes later.
        /// </summary>
        public RegionConfigViewModel SelectedRegion { get { return _selectedRegion; } set { SetSelectedRegion(value); } }

		private async Task SetSelectedRegion(RegionConfigViewModel region)
		{
			if (!object.Equals(_selectedRegion, region))
			{
				_selectedRegion = region;
				RaisePropertyChanged(nameof(SelectedRegion));
				if (region == null)
				{
					LoadingPage = false;
					return;
				}
                // Set before the URL fetch and cleared by FrameLoadedIntercept when the new page
                // finishes loading, or when the fetch fails.
                LoadingPage = true;
				try
				{
					var url = await region.RegionConfig.GetSignInURL();
					// Drops late replies: if the user switches from region A to B while A's URL is
					// loading, A's result is ignored and B's fetch sets Url.
					if (object.Equals(_selectedRegion, region))
					{
						Url = url;
					}
				}
				catch (Exception ex)
				{
					UtilitiesFactory.Worker?.GetLogger()?.Debug("DialogSignInWebViewModel.SetSelectedRegion", "could not load sign-in URL: " + ex.Message);
					// Only a failure for the still-selected region clears the flag, so a failed
					// stale fetch leaves the newer selection's loading state alone.
					if (object.Equals(_selectedRegion, region))
					{
						LoadingPage = false;
					}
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
        #endregion //Public Properties

        #endregion //Properties
        
        #region FIELDS

        private ObservableCollection<RegionConfigViewModel> _regionConfigViewModels;
		private RegionConfigViewModel _selectedRegion;
        private Func<FrameLoadedEventArgs, Task<bool>> _callBackFrameLoaded;
        private bool _loadingPage;

		#endregion //FIELDS
	}
}
