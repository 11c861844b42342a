/*
 * Drives a step-by-step configuration wizard for building deployment packages and scripts, and
 * records usage analytics. The constructor opens a disk log, builds the analytics pipeline from
 * registry settings, and puts this view model at index 0 of the page list as the menu page. Each
 * menu command swaps in a fresh model and appends lazily built pages that share it. The
 * CurrentPage setter keeps the index, button labels, visibility flags and page list in step. Next
 * and Previous move through the list, and Create writes the generated files and script into the
 * chosen deployment folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Mirilix.Core.Analytics;
using Mirilix.Core.Client;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Deployment.Localization.Properties;
using Mirilix.Windows.Deployment.Models;

namespace Mirilix.Windows.Deployment.ViewModels
{
    public class MainViewModel : ErrorNotifiableViewModel
    {
        /// <summary>
        /// Index 0 always holds this view model, which is the menu page. Entries after it belong to
        /// the flow chosen from the menu, and the CurrentPage setter drops them whenever a menu
        /// page is shown again.
        /// </summary>
        private readonly List<Lazy<ErrorNotifiableViewModel>> _pages;
        private ErrorNotifiableViewModel _currentPage;
        /// <summary>
        /// Position of the current page in _pages. The CurrentPage setter recomputes it, and the
        /// navigation methods step it with ++ or -- before reading the next entry.
        /// </summary>
        private int _currentIndex;
        private const string CHECK_LICENSES_URL = "https://www.vendor.example/reglookup";
        private const string DEPLOYMENT_GUIDE_URL = "https://support.vendor.example/articles/deployment-guide-version-2020/";
        /// <summary>
        /// Replaced by each menu command, so every flow starts from an empty model shared by all of
        /// that flow's pages.
        /// </summary>
        private IBaseDeploymentModel _model;
        private readonly ILogger _logger;
        private readonly IAnalytics _analytics;
        private readonly IWinAnalyticsRegistryHelper _registryHelper;
        private readonly IAnalyticsWriter _analyticsWriter;
        /// <summary>
        /// Gates every EventTrack and SendAnalytics call. It is seeded from the registry and
        /// written back through UseAnalytics.
        /// </summary>
        private bool _isTrackingEnabled;

        public ICommand NewDeploymentCommand { get; set; }
        public ICommand PatchDeploymentCommand { get; set; }
        public ICommand DeployExtensionsCommand { get; set; }
        public ICommand OpenLinkCommand { get; set; }
        public ICommand OpenDeploymentGuideCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        public ICommand NextCommand { get; set; }
        public ICommand CreateCommand { get; set; }

        /// <summary>
        /// Model Validation object to refer to
        /// </summary>
        public IBaseDeploymentModel Model
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// Despite its name, this flag is cleared while Create runs and set again afterwards. It
        /// also follows whether a deployment folder has been entered.
        /// </summary>
        private bool _isProgressSpinnerEnabled = true;

        /// <summary>
        /// The order matters: the logger is opened first, then the menu page is set up, and only
        /// then is the analytics pipeline built. Upload of the active log is attempted at the very
        /// end.
        /// </summary>
        public MainViewModel()
        {
            // Create the logger before the model
            var brand = UtilitiesFactory.Worker.GetBrand();
            // The log goes under the user's local application data folder, in a fixed subfolder,
            // and takes its file name from a resource string.
            var logPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix\\Revu\\20"), "Logs\\" + Resources.StrMirilixRevuConfigurationEditor + ".log");
            _logger = new DiskLogger();
            _logger.Open(logPath, brand.CompanyName, brand.CopyrightYear, brand.ProductName, brand.BuildVersion, null, true);
            IsFirstPage = true;
            IsMenuPage = true;
            PreviousCommand = new RelayCommand<object>(SetCurrentToPreviousView);
            NextCommand = new RelayCommandAsync<object>(SetCurrentToNextView, CanExecuteNext);
            CreateCommand = new RelayCommandAsync<object>(CreateScript);
            NewDeploymentCommand = new RelayCommand<object>(SetCurrentToNewView);
            PatchDeploymentCommand = new RelayCommand<object>(SetCurrentToPatchView);
            DeployExtensionsCommand = new RelayCommand<object>(SetCurrentToDeployExtensionsView);
            OpenLinkCommand = new RelayCommand<string>(Utilities.OpenLinkInBrowser);
            OpenDeploymentGuideCommand = new RelayCommand<string>(OpenDeploymentGuide);

            // The menu entry wraps this, so evaluating it never builds a new page.
            _pages = new List<Lazy<ErrorNotifiableViewModel>>
            {
                new Lazy<ErrorNotifiableViewModel>(() => this)
            };

            // On this first assignment _isCreateVisible is already false, so the IsCreateVisible
            // setter returns without reading the still-null CurrentPage.
            CurrentPage = _pages[0].Value;

            // Takes one machine-wide and one per-user registry root. The enabled flag, user id,
            // salt and session id below are all read through this helper.
            _registryHelper = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\",
                        "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());
            _isTrackingEnabled = _registryHelper.AnalyticsEnabled;

            var analyticsPath = LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion);
            var dirFactory = new DirectorySourceFactory();
            var analyticsPathProvider = new WinAnalyticsPathProvider(dirFactory.Create(analyticsPath), new FileSourceFactory());
            _analyticsWriter = new AnalyticsWriter(analyticsPathProvider, null);

            // The user agent is built from the four brand version parts, for example
            // "Mirilix-Deployment/20.1.0.1234".
            var userAgent = $"Mirilix-Deployment/{brand.MajorVersion}.{brand.MinorVersion}.{brand.PatchNumber}.{brand.BuildNumber}";
            var clientFactory = new HttpClientFactory();
            var globalDiscoveryClientFactory = new GlobalDiscoveryClientFactory(clientFactory, userAgent, "https://gds.vendor.example");
            // Discovery is chained: the global discovery service feeds the discovery client
            // factory. Discovery results are cached in "discovery.json" inside the analytics
            // folder, and the upload client factory is built on top of that.
            var globalDiscoveryService = new GlobalDiscoveryService(globalDiscoveryClientFactory, analyticsPath, null);
            var discoveryClientFactory = new DiscoveryClientFactory(clientFactory, userAgent, globalDiscoveryService, System.Globalization.CultureInfo.InstalledUICulture.Name);
            var discoveryService = new DiscoveryService(
                    discoveryClientFactory,
                    Path.Combine(analyticsPath, "discovery.json"),
                    null);

            var splunkFactory = new SplunkClientFactory(clientFactory, discoveryService, "YOUR-SPLUNK-APP-ID");

            var splunkStrategy = new SplunkAnalyticsUploader(
                                    analyticsPathProvider,
                                    splunkFactory,
                                    null);

            var envInfo = new WindowsEnvironmentInfo();
            // These parameters travel with every tracked event. "sessId" calls
            // AnalyticsIncrementSessionId, so each construction of this view model advances the
            // stored session id once.
            var paramsList = new[]
                {
                    new KeyValuePair<string,string>("appVer", envInfo.GetApplicationVersion()),
                    new KeyValuePair<string,string>("uT", _registryHelper.IsAnalyticsInternalUser ? "1" : "0"),
                    new KeyValuePair<string,string>("uid", _registryHelper.AnalyticsUserId.ToString()),
                    new KeyValuePair<string,string>("sessId", _registryHelper.AnalyticsIncrementSessionId().ToString()),
                };
            var defaultUploadParams = new KeyValuePair<string, string>[] { };
            // Hashing is salted with a per-machine value from the registry.
            var analyticsHasher = new AnalyticsHasher(_registryHelper.AnalyticsMachineUniqueSalt);

            _analytics = new Analytics(_analyticsWriter, splunkStrategy, paramsList, defaultUploadParams, analyticsHasher);

            // CreateLog runs before GetActiveLogFilename is read, so the upload is given the log
            // opened for this session.
            _analyticsWriter.CreateLog();
            splunkStrategy.TryUploadData(_analyticsWriter.GetActiveLogFilename());
        }

        public string CheckLicensesUrl
        {
            get
            {
                return CHECK_LICENSES_URL;
            }
        }

        public string DeploymentGuideUrl
        {
            get
            {
                return DEPLOYMENT_GUIDE_URL;
            }
        }

        public IList<Lazy<ErrorNotifiableViewModel>> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Changing the value also writes it to the registry, so the choice outlasts the session.
        /// Setting the same value does nothing.
        /// </summary>
        public bool UseAnalytics
        {
            get { return _isTrackingEnabled; }
            set
            {
                if (_isTrackingEnabled != value)
                {
                    _isTrackingEnabled = value;
                    _registryHelper.AnalyticsEnabled = value;
                    NotifyPropertyChanged(nameof(UseAnalytics));
                }
            }
        }

        public ErrorNotifiableViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (_currentPage != value)
                {
                    // FirstOrDefault reads each Lazy's Value in list order until it finds a match.
                    // This builds any pages up to the target that were not built yet, but none
                    // after it.
                    _currentIndex = Pages.IndexOf(Pages.FirstOrDefault(x => x.Value == value));
                    // The last page labels the button Done. For example, with the menu plus six
                    // pages, index 6 shows Done.
                    NextButtonContent = (_currentIndex == _pages.Count - 1) ? Resources.StrDone : Resources.StrNext;
                    // Entering a script page clears any earlier script and unlocks its settings.
                    // Create is enabled only when the model already has a deployment folder path.
                    var vm = value as CreateScriptViewModel;
                    if (vm != null)
                    {
                        vm.Script = null;
                        vm.CanChangeSettings = true;
                        IsProgressSpinnerEnabled = !string.IsNullOrEmpty(_model.DeploymentFolderPath);
                        IsCreateVisible = true;
                    }
                    else
                    {
                        IsCreateVisible = false;
                    }

                    // Showing a menu page discards every page after it. A later menu choice then
                    // appends a fresh flow instead of stacking onto the old one.
                    if (value.IsMenuPage)
                    {
                        RemovePageViewModels(_currentIndex + 1);
                    }

                    value.OnPageEnter();
                    // NextIsVisible is recomputed here because the IsCreateVisible setter above
                    // read IsMenuPage from the page being left, since _currentPage is assigned
                    // only afterwards.
                    NextIsVisible = !IsCreateVisible && !value.IsMenuPage;
                    _currentPage = value;
                    NotifyPropertyChanged(nameof(CurrentPage));
                    // HasErrors is raised together with CurrentPage because it depends on the page
                    // that was just entered.
                    NotifyPropertyChanged(nameof(HasErrors));
                }
            }
        }


        private string _nextButtonContent;

        public string NextButtonContent
        {
            // Falls back to the Next label until something is assigned.
            get { return _nextButtonContent ?? (_nextButtonContent = Resources.StrNext); }
            set
            {
                _nextButtonContent = value;
                NotifyPropertyChanged(nameof(NextButtonContent));
            }
        }

        private bool _nextIsVisible;

        public bool NextIsVisible
        {
            get { return _nextIsVisible; }
            set
            {
                if (_nextIsVisible != value)
                {
                    _nextIsVisible = value;
                    NotifyPropertyChanged(nameof(NextIsVisible));
                }
            }
        }

        private bool _previousIsVisible;

        public bool PreviousIsVisible
        {
            get { return _previousIsVisible; }
            set
            {
                if (_previousIsVisible != value)
                {
                    _previousIsVisible = value;
                    NotifyPropertyChanged(nameof(PreviousIsVisible));
                }
            }
        }

        public bool IsProgressSpinnerEnabled
        {
            get { return _isProgressSpinnerEnabled; }
            set
            {
                if (_isProgressSpinnerEnabled != value)
                {
                    _isProgressSpinnerEnabled = value;
                    NotifyPropertyChanged(nameof(IsProgressSpinnerEnabled));
                }
            }
        }

        private bool _isCreateVisible;

        /// <summary>
        /// Showing Create hides Next. Hiding Create shows Next again unless the current page is a
        /// menu page.
        /// </summary>
        public bool IsCreateVisible
        {
            get { return _isCreateVisible; }
            set
            {
                if (_isCreateVisible != value)
                {
                    if (value)
                    {
                        NextIsVisible = false;
                    }
                    else
                    {
                        if (!CurrentPage.IsMenuPage)
                        {
                            NextIsVisible = true;
                        }
                    }

                    _isCreateVisible = value;
                    NotifyPropertyChanged(nameof(IsCreateVisible));
                }
            }
        }

        private bool _isCreationInProgress;

        public bool IsCreationInProgress
        {
            get { return _isCreationInProgress; }
            set
            {
                if (_isCreationInProgress != value)
                {
                    _isCreationInProgress = value;
                    NotifyPropertyChanged(nameof(IsCreationInProgress));
                }
            }
        }

        /// <summary>
        /// Next stays disabled while the current page reports validation errors.
        /// </summary>
        private bool CanExecuteNext(object sender)
        {
            return !CurrentPage.HasErrors;
        }

        private void SetCurrentToNewView(object obj)
        {
            // Passing 7 yields six step lists, one for each page added below.
            var steps = InitializeProgressIndicator(7);
            int i = 0;
            _model = new DeploymentModel();
            // The shared counter i is read only when a Lazy is first evaluated. Pages are built in
            // list order as navigation moves forward, so the n-th page gets steps[n-1].
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new NewDeploymentLocationViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new LicenseInformationViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new DeploymentConfigViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new RevuFeaturesViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new MirilixPluginsViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new CreatePackageViewModel(_model, steps[i++])));

            // Moves from the menu at index 0 to the first flow page.
            CurrentPage = _pages[++_currentIndex].Value;
        }

        /// <summary>
        /// Returns pageCount-1 lists of pageCount-2 items each. In list i, items numbered below i
        /// get the first flag set, item i gets the second flag, and later items get neither. For
        /// example, pageCount 7 and i 2 give "1"(true,false), "2"(false,true), and "3" to
        /// "5"(false,false). The last list has every item flagged as done.
        /// </summary>
        private List<List<ProgressItem>> InitializeProgressIndicator(int pageCount)
        {
            var steps = new List<List<ProgressItem>>();
            for (int i = 1; i < pageCount; i++)
            {
                var lst = new List<ProgressItem>();
                for (int j = 1; j < pageCount - 1; j++)
                {
                    if (i < j)
                    {
                        lst.Add(new ProgressItem(j.ToString(), false, false));
                    }
                    else if (i == j)
                    {
                        lst.Add(new ProgressItem(j.ToString(), false, true));
                    }
                    else
                    {
                        lst.Add(new ProgressItem(j.ToString(), true, false));
                    }
                }
                steps.Add(lst);
            }
            return steps;
        }

        private void SetCurrentToPatchView(object obj)
        {
            _model = new DeploymentModel();
            // Passing 6 yields five step lists for the five patch pages.
            var steps = InitializeProgressIndicator(6);
            int i = 0;
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new PatchDeploymentLocationViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new DeploymentConfigViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new RevuFeaturesViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new MirilixPluginsViewModel(_model, steps[i++])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new CreatePackageViewModel(_model, steps[i++])));

            CurrentPage = _pages[++_currentIndex].Value;
        }

        private void SetCurrentToDeployExtensionsView(object obj)
        {
            _model = new AssetModel(_logger);
            // Passing 4 yields three step lists of two items each. They are indexed directly here
            // instead of through a shared counter.
            var steps = InitializeProgressIndicator(4);
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new DeployProfilesViewModel(_model, steps[0])));
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => new DeployToolSetsViewModel(_model, steps[1])));
            // Built eagerly rather than inside the Lazy so the handler can be attached now. The
            // Lazy only hands back this instance.
            var customAssetVm = new CreateCustomAssetsScriptViewModel(_model, steps[2]);
            customAssetVm.PropertyChanged += ViewModelOnPropertyChanged;
            _pages.Add(new Lazy<ErrorNotifiableViewModel>(() => customAssetVm));

            CurrentPage = _pages[++_currentIndex].Value;
        }

        /// <summary>
        /// Keeps Create enabled only while the custom-asset page is current and has a deployment
        /// folder.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CreateCustomAssetsScriptViewModel.DeploymentFolder))
            {
                if (_currentPage is CreateCustomAssetsScriptViewModel currentPage)
                {
                    IsProgressSpinnerEnabled = !string.IsNullOrEmpty(currentPage.DeploymentFolder);
                }
            }
        }

        private void SetCurrentToPreviousView(object obj)
        {
            // If this lands on the menu page, the CurrentPage setter removes the flow pages.
            CurrentPage = _pages[--_currentIndex].Value;
            if (_isTrackingEnabled)
            {
                _analytics.EventTrack(AnalyticsCategory.ConfigurationEditor, "PreviousClicked");
            }
        }

        /// <summary>
        /// Create is disabled and the in-progress flag is raised for the whole run. Create is
        /// re-enabled only when a script path was chosen or generating the files failed.
        /// </summary>
        private async Task CreateScript(object obj)
        {
            // Both flags are set before any work, so Create cannot be triggered twice while this
            // run is awaiting.
            IsProgressSpinnerEnabled = false;
            IsCreationInProgress = true;
            if (_isTrackingEnabled)
            {
                // Both the model's own analytics and the click event are sent before any files are
                // written.
                _model.SendAnalytics(_analytics);
                _analytics.EventTrack(AnalyticsCategory.ConfigurationEditor, "CreateClicked");
            }

            string scriptFile = null;
            if (_currentPage is CreatePackageViewModel createPackageVm)
            {
                // The script text is shown before the deployment files are generated.
                createPackageVm.Script = _model.GenerateScript();
                // Package pages are only added by the new and patch flows, which both use
                // DeploymentModel.
                var model = (IDeploymentModel) _model;
                try
                {
                    // Generating the files runs on a worker thread, so the UI stays responsive
                    // during the await.
                    await Task.Run(() => model.GenerateDeploymentFiles());
                }
                catch
                {
                    // Any exception ends the run with a warning. The return skips writing the
                    // script file.
                    MessageBox.Show(Resources.StrUnableToWriteFileToFolder, Resources.StrMirilixRevuConfigurationEditor, MessageBoxButton.OK, MessageBoxImage.Warning);
                    IsProgressSpinnerEnabled = true;
                    IsCreationInProgress = false;
                    return;
                }
                scriptFile = Path.Combine(_model.DeploymentFolderPath, Resources.StrConfigurationEditorScript + ".txt");
                createPackageVm.Instructions = Resources.StrYourCustomizedDeploymentPackageIsReady + " " + Resources.StrDeploymentScriptIsGeneratedBelow;

            }
            else if (_currentPage is CreateCustomAssetsScriptViewModel customAssetsVm)
            {
                // Settings are locked for the custom-asset flow before the script is generated.
                customAssetsVm.CanChangeSettings = false;
                customAssetsVm.Script = _model.GenerateScript();
                scriptFile = Path.Combine(_model.DeploymentFolderPath, Resources.StrCustomAssetScript + ".txt");
            }

            if (!string.IsNullOrEmpty(scriptFile))
            {
                try
                {
                    // The text saved is the model's Script property, not the value assigned to the
                    // page. A successful write hides Create, and through its setter shows Next.
                    File.WriteAllText(scriptFile, _model.Script);
                    IsCreateVisible = false;
                }
                catch
                {
                    MessageBox.Show(Resources.StrUnableToWriteFileToFolder, Resources.StrMirilixRevuConfigurationEditor, MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                // Create is enabled again whether or not the write succeeded.
                IsProgressSpinnerEnabled = true;
            }
            IsCreationInProgress = false;
        }

        private async Task SetCurrentToNextView(object obj)
        {
            // The flag is raised while the page's leave check runs, then cleared. When the new
            // page is a script page, the CurrentPage setter below sets it again from the folder
            // path.
            IsProgressSpinnerEnabled = true;
            var result = await CurrentPage.OnPageLeave();
            IsProgressSpinnerEnabled = false;
            // A page that rejects leaving keeps the wizard where it is.
            if (!result)
            {
                return;
            }
            // Leaving the last page finishes the flow: it returns to the menu, which drops the
            // flow pages, and opens the deployment folder.
            if (_currentIndex == _pages.Count - 1)
            {
                CurrentPage = _pages[0].Value;
                _currentIndex = 0;
                //BackupStrings: needed to open folder in explorer
                Process.Start(_model.DeploymentFolderPath);
            }
            else
            {
                CurrentPage = _pages[++_currentIndex].Value;
            }

            if (CurrentPage is CreatePackageViewModel createPackageVm)
            {
                // Re-entering the package page resets its text to the "ready to be created"
                // wording, replacing the message shown after a completed Create.
                createPackageVm.Instructions = Resources.StrPackageIsReadyToBeCreated + " " + Resources.StrScriptWillBeGeneratedBelow;
            }
        }

        /// <summary>
        /// Removes every entry from startIndex to the end. For example, with 7 pages and startIndex
        /// 1, six are removed. Nothing happens when startIndex is at or past the count.
        /// </summary>
        private void RemovePageViewModels(int startIndex = 1)
        {
            if (startIndex < _pages.Count)
            {
                _pages.RemoveRange(startIndex, _pages.Count - startIndex);
            }
        }

        private void OpenDeploymentGuide(string url)
        {
            Utilities.OpenLinkInBrowser(url);
            // The event name ends with the current page's type name, for example
            // "OpenedDeploymentGuideLicenseInformationViewModel". The link opens even when
            // tracking is off.
            var action = "OpenedDeploymentGuide" + _currentPage.GetType().Name;
            if (_isTrackingEnabled)
            {
                _analytics.EventTrack(AnalyticsCategory.ConfigurationEditor, action);
            }

        }
    }
}
