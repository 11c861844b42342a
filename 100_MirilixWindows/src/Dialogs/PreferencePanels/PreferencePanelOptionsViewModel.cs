/*
 * Loads preference values from the registry and the preference stores into bindable properties,
 * lets the panel edit them, and writes them back. The constructor takes the DMS manager, optional
 * analytics and an entitlement service, then calls LoadSettings, which snapshots the theme,
 * analytics flag and language so later changes can be detected. OpenOnStartupBrowseCommand fills
 * OpenOnStartupPath from a DMS dialog or a local file dialog. ValidateSettings checks that startup
 * path. UpdateSettings stores every value and applies theme, analytics and language side effects
 * only when they differ from the loaded snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.Themes;
using WinPreferences = Mirilix.Framework.Dependencies.WinPreferences;
using BBRegistry = Mirilix.Core.Utilities.BBRegistry;
using APreferences = DradeZa.APreferences;
using Mirilix.Windows.DMS;
using Mirilix.Core.Localization;
using LocalizationUtil = Mirilix.Core.Utilities.LocalizationUtil;
using Mirilix.Windows.User.LanguagePreferences;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Analytics;
using ADMSDocument = Mirilix.Framework.DMS.ADMSDocument;
using DMSFileFilterType = Mirilix.Framework.DMS.DMSFileFilterType;
using TabTruncationEnum = Mirilix.Framework.TabTruncationEnum;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    ///     ViewModel for the Dialog that allows for changing
    ///     Preferences in the settings dialog
    /// </summary>
    public class PreferencePanelOptionsViewModel : WindowViewModel
    {
        #region fields

        /// <summary>
        /// UI brightness values stored for the light and dark themes.
        /// Brightness values up to DarkThemeValue map to the dark theme; higher values map to the light theme.
        /// </summary>
        public static readonly float LightThemeValue = 1;
        /// <summary>
        /// Both LoadSettings and GetThemeForBrightness split at this value, with equality counting
        /// as dark: 0.5 and 0.3 give dark, 0.75 gives light.
        /// </summary>
        public static readonly float DarkThemeValue = 0.5f;

        private readonly FileDialogFilter[] OPEN_FILE_FILTERS = new[]
        {
            new FileDialogFilter(CoreLoc.Translated.StrPDFFiles,
                CoreLoc.Regional.StrPDFSuffix)
        };

        private string _openOnStartupPath;
        /// <summary>
        /// These backing fields serve properties that raise PropertyChanged only when the new value
        /// differs from the stored one.
        /// </summary>
        private bool _resetHiddenMessagesOn;
        private bool _reopenFilesFromLastSessionOnStartup;
        private bool _openHomePageInWebTabOnStartup;
        private bool _showRecentFilesOnStartup;
        /// <summary>
        /// This is the analytics flag as read at load time. UpdateSettings compares against it, so
        /// the registry write, preference tracking and Stop happen only on an actual change.
        /// </summary>
        private bool _previousAnalyticsEnabled;
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// The helper is built with a machine-wide and a per-user registry root. Its
        /// AnalyticsEnabled is read in LoadSettings and written in UpdateSettings.
        /// </summary>
        private WinAnalyticsRegistryHelper _analyticsRegHelper =
            new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());

        /// <summary>
        /// Each enum value appears once, so the SingleOrDefault lookup in LoadSettings finds at
        /// most one item. A stored value not in this list yields null.
        /// </summary>
        private readonly IEnumerable<DropDownItem<TabTruncationEnum>> _tabTruncation = new List<DropDownItem<TabTruncationEnum>>()
        {
            new DropDownItem<TabTruncationEnum>(TabTruncationEnum.Start, CoreLoc.Translated.StrStart),
            new DropDownItem<TabTruncationEnum>(TabTruncationEnum.End, CoreLoc.Translated.StrEnd)
        };

        /// <summary>
        /// This list is the source of both DefaultBBTheme and SelectedBBTheme, so an unchanged
        /// choice leaves them holding the same item.
        /// </summary>
        private readonly IEnumerable<DropDownItem<AvailableThemesEnum>> _bbThemes = new List<DropDownItem<AvailableThemesEnum>>()
        {
            new DropDownItem<AvailableThemesEnum>(AvailableThemesEnum.DarkTheme, CoreLoc.Translated.StrDark),
            new DropDownItem<AvailableThemesEnum>(AvailableThemesEnum.LightTheme, CoreLoc.Translated.StrLight)
        };
        protected readonly Core.Utilities.Interfaces.IAnalytics _analytics;
        private readonly IEntitlementService _entitlementService;
        /// <summary>
        /// This is the UI language short code captured at load. UpdateSettings compares the
        /// selected language against it to decide whether a change must be saved and announced.
        /// </summary>
        private string previouslySelectedLanguage;

        #endregion

        #region constructor

        public bool AnalyticsEnabled { get; set; }

        /// <summary>
        /// The field initializers (theme and truncation lists, registry helper) have already run
        /// when this body starts. LoadSettings must come after the entitlement service is assigned,
        /// because it queries a feature flag. When no worker exists, _analytics stays null; every
        /// analytics call is therefore null-conditional, and entitlements fall back to a null
        /// service.
        /// </summary>
        public PreferencePanelOptionsViewModel(IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _analytics = UtilitiesFactory.Worker?.GetAnalytics();
            _entitlementService = UtilitiesFactory.Worker?.GetEntitlementService() ?? new NullEntitlementService();

            OpenOnStartupBrowseCommand = new RelayCommand<object>((o) => OpenOnStartup());

            LoadSettings();
        }

        #endregion

        #region register commands

        /// <summary>
        /// This predicate keeps the reset command enabled only while hidden messages exist.
        /// </summary>
        private bool CanResetHiddenMessages(object arg)
        {
            return ResetHiddenMessagesOn;
        }

        /// <summary>
        /// The manager clears all suppressed dialogs, then the flag is lowered so
        /// CanResetHiddenMessages returns false and the panel reflects that nothing is left to
        /// reset.
        /// </summary>
        private void ResetHiddenMessagesCommand(object arg)
        {
            Redline.Core.DialogShowAgainManager.Reset();
            ResetHiddenMessagesOn = false;
        }

        #endregion

        #region properties

        public DropDownItem<string> SelectedLanguage { get; set; }

        private static readonly List<DropDownItem<string>> _languageList;

        /// <summary>
        /// The static constructor runs once per type, so every instance shares one list. Each
        /// item's value is a language short code and its text is the display name, which lets
        /// LoadSettings and UpdateSettings compare by short code.
        /// </summary>
        static PreferencePanelOptionsViewModel()
        {
            _languageList = new List<DropDownItem<string>>();

            foreach (var language in Core.Utilities.LocalizationUtilCore.SupportedLanguages.Values)
            {
                _languageList.Add(new DropDownItem<string>(language.ShortCode, language.Name));
            }
        }

        public IEnumerable<DropDownItem<string>> Languages
        {
            get
            {
                return _languageList;
            }
        }

        #endregion

        #region UI stuff

        /// <summary>
        ///     Load up the registry keys we care about.
        /// </summary>
        private void LoadSettings()
        {
            // Brightness selects the initial theme. For example, 0.5 hits the equality branch and
            // gives dark, 1 is above the split and gives light, and 0.2 falls through to the final
            // branch and also gives dark.
            DefaultBBTheme = WinPreferences.Keg.UIBrightness == DarkThemeValue
                ? BBThemes.SingleOrDefault(x => x.Value == AvailableThemesEnum.DarkTheme)
                : WinPreferences.Keg.UIBrightness > DarkThemeValue
                    ? BBThemes.SingleOrDefault(x => x.Value == AvailableThemesEnum.LightTheme)
                    : BBThemes.SingleOrDefault(x => x.Value == AvailableThemesEnum.DarkTheme);

            // Starting the selection equal to the default makes UpdateSettings see themeChanged as
            // false unless the user picks the other theme.
            SelectedBBTheme = DefaultBBTheme;

            // The command is created after the flag is set, so its first CanExecute evaluation
            // sees the real hidden-message state.
            ResetHiddenMessagesOn = Redline.Core.DialogShowAgainManager.HasHiddenMessages;
            ResetHiddenMessages = new RelayCommand<object>(ResetHiddenMessagesCommand, CanResetHiddenMessages);

            CurrentUserName = APreferences.Keg.UserName;
            ShowFullScreenCrosshair = APreferences.Keg.MouseCrosshairs;
            SaveLanguageIntoDocuments = APreferences.Keg.SaveLocale;
            SyncLanguageWithMirilixID = APreferences.Keg.SyncLanguage;

            SelectedTabTruncation = TabTruncation.SingleOrDefault(x => x.Value == WinPreferences.Keg.TabTruncation);

            OpenOnStartupPath = APreferences.Keg.StartupOpenOnStartupPath;
            ReopenFilesFromLastSessionOnStartup = APreferences.Keg.StartupReopenFilesFromLastSession;

            OpenHomePageInWebTabOnStartup = APreferences.Keg.StartupHomePages;
            ShowRecentFilesOnStartup = APreferences.Keg.StartupShowRecentFilesOnOpen;
            AnalyticsEnabled = _analyticsRegHelper.AnalyticsEnabled;
            _previousAnalyticsEnabled = this.AnalyticsEnabled;
            this.previouslySelectedLanguage = LocalizationUtil.CurrentLanguage.ShortCode;
            // This is null if the current language's short code is not among the supported
            // languages.
            SelectedLanguage = Languages.SingleOrDefault(x => x.Value.Equals(this.previouslySelectedLanguage));

            // Start mode is shown only when the markup-mode entitlement is enabled and the
            // registry value does not disable startup mode. It is computed once and not refreshed.
            IsRevuStartModeVisible = _entitlementService.IsFeatureEnabled("Application.MarkupMode")
                                     && !GenericRegistryValues.DisableStartupMode;
        }

        /// <summary>
        /// The DMS dialog is tried first. OK takes the remote paths, Retry falls back to the local
        /// file dialog, and any other result leaves the path unchanged.
        /// </summary>
        private void OpenOnStartup()
        {
            string[] fileNames = null;

            // Retry is the result that triggers the local-dialog fallback below. The DMS call
            // overwrites it before any test.
            var userCancelled = DialogResult.Retry;
            List<ADMSDocument> remoteDocs = null;
            userCancelled = _dmsManager.OpenFilesDialog(null, false, true, false, false,
                    DMSFileFilterType.PDF, out remoteDocs);
            if (userCancelled == DialogResult.OK)
            {
                // For remote documents, the remote file paths stand in for local file names.
                fileNames = new string[remoteDocs.Count];
                for (int i = 0; i < remoteDocs.Count; ++i)
                {
                    fileNames[i] = remoteDocs[i].RemoteFilePath;
                }
            }
            else
            {
                if (userCancelled == DialogResult.Retry)
                {
                    // The remembered open directory seeds the local dialog, but only when it is
                    // not a DMS location, since the local dialog cannot browse one.
                    string fname = APreferences.Keg.InitialOpenDirectory;
                    // The application's shared dialog is reused. Its filter is saved here and
                    // restored in finally, so other callers keep their filter even if ShowDialog
                    // throws.
                    OpenFileDialog dlg = Revu.Application.OpenFileDialog;
                    dlg.FileName = string.Empty;
                    string saveFilter = dlg.Filter;
                    try
                    {
                        // The filter takes the form "description|*suffix" with a single entry,
                        // which is why FilterIndex is 1.
                        dlg.Filter = CoreLoc.Translated.StrPDFFiles + "|*" + CoreLoc.Regional.StrPDFSuffix;
                        dlg.FilterIndex = 1;
                        if (!_dmsManager.IsADMS(fname))
                        {
                            dlg.InitialDirectory = fname;
                        }

                        if (dlg.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK)
                        {
                            // The chosen folder is remembered for the next open dialog.
                            APreferences.Keg.InitialOpenDirectory = Path.GetDirectoryName(dlg.FileName);
                            fileNames = (string[])dlg.FileNames.Clone();
                        }
                    }
                    finally
                    {
                        dlg.Filter = saveFilter;
                    }
                }
            }

            // Only the first selected file becomes the startup path. When both dialogs are
            // cancelled, fileNames stays null and the existing path is kept.
            if (fileNames != null)
            {
                OpenOnStartupPath = fileNames[0];
            }
        }

        public bool ShowFullScreenCrosshair
        {
            get;

            set;
        }
        public bool SaveLanguageIntoDocuments
        {
            get;
            set;
        }
        public bool SyncLanguageWithMirilixID
        {
            get;
            set;
        }
        /// <summary>
        /// This flag drives CanResetHiddenMessages. The change notification fires only on a real
        /// transition.
        /// </summary>
        public bool ResetHiddenMessagesOn
        {
            get
            {
                return _resetHiddenMessagesOn;
            }
            set
            {
                if (_resetHiddenMessagesOn != value)
                {
                    _resetHiddenMessagesOn = value;
                    RaisePropertyChanged("ResetHiddenMessagesOn");
                }
            }
        }
        public bool ReopenFilesFromLastSessionOnStartup
        {
            get
            {
                return _reopenFilesFromLastSessionOnStartup;
            }
            set
            {
                if (_reopenFilesFromLastSessionOnStartup != value)
                {
                    _reopenFilesFromLastSessionOnStartup = value;
                    RaisePropertyChanged("ReopenFilesFromLastSessionOnStartup");
                }
            }
        }
        public bool OpenHomePageInWebTabOnStartup
        {
            get
            {
                return _openHomePageInWebTabOnStartup;
            }
            set
            {
                if (_openHomePageInWebTabOnStartup != value)
                {
                    _openHomePageInWebTabOnStartup = value;
                    RaisePropertyChanged("OpenHomePageInWebTabOnStartup");
                }
            }
        }
        public bool ShowRecentFilesOnStartup
        {
            get
            {
                return _showRecentFilesOnStartup;
            }
            set
            {
                if (_showRecentFilesOnStartup != value)
                {
                    _showRecentFilesOnStartup = value;
                    RaisePropertyChanged("ShowRecentFilesOnStartup");
                }
            }
        }

        /// <summary>
        /// Any string can be set here. Checking that it is a PDF or a DMS document is left to
        /// ValidateSettings.
        /// </summary>
        public string OpenOnStartupPath
        {
            get
            {
                return _openOnStartupPath;
            }
            set
            {
                if (_openOnStartupPath != value)
                {
                    _openOnStartupPath = value;
                    RaisePropertyChanged("OpenOnStartupPath");
                }
            }
        }

        public string CurrentUserName { get; set; }
        public DropDownItem<AvailableThemesEnum> DefaultBBTheme { get; set; }
        public DropDownItem<AvailableThemesEnum> SelectedBBTheme { get; set; }
        public DropDownItem<TabTruncationEnum> SelectedTabTruncation { get; set; }

        public IEnumerable<DropDownItem<AvailableThemesEnum>> BBThemes
        {
            get { return _bbThemes; }
        }
        public IEnumerable<DropDownItem<TabTruncationEnum>> TabTruncation
        {
            get { return _tabTruncation; }
        }

        /// <summary>
        /// This command is assigned in LoadSettings, not the constructor, so it is null until
        /// LoadSettings has run.
        /// </summary>
        public IBBCommand ResetHiddenMessages { get; private set; }

        /// <summary>
        /// The value is set once in LoadSettings from the entitlement and the registry.
        /// </summary>
        public bool IsRevuStartModeVisible { get; private set; }

        public RelayCommand<object> OpenOnStartupBrowseCommand { get; }

        #endregion

        #region Save

        /// <summary>
        /// Every preference write happens synchronously before the single await near the end.
        /// Callers therefore see all values stored by the time the method first returns, while the
        /// identity update finishes later.
        /// </summary>
        public async void UpdateSettings()
        {
            // Both items come from BBThemes, so an unchanged selection compares equal to the
            // default.
            bool themeChanged = !DefaultBBTheme.Equals(SelectedBBTheme);

            // The theme is applied, and the brightness stored, only when it changed. For example,
            // loading at 0.5 (dark) and picking Light sets the light theme, writes 1 and tracks
            // "ThemeLight".
            switch (SelectedBBTheme.Value)
            {
                case AvailableThemesEnum.DarkTheme:
                    if (themeChanged)
                    {
                        Revu.Application.Theme = BBTheme.DarkTheme;
                        WinPreferences.Keg.UIBrightness = DarkThemeValue;
                        _analytics?.EventTrack(AnalyticsCategory.Application, "ThemeDark");
                    }
                    break;
                case AvailableThemesEnum.LightTheme:
                    if (themeChanged)
                    {
                        Revu.Application.Theme = BBTheme.LightTheme;
                        WinPreferences.Keg.UIBrightness = LightThemeValue;
                        _analytics?.EventTrack(AnalyticsCategory.Application, "ThemeLight");
                    }
                    break;
                default:
                    break;
            }

            // Save user name into the registry
            APreferences.Keg.UserName = CurrentUserName;

            // The stored flag is read before it is overwritten, so the event fires only when
            // crosshairs go from off to on.
            if (!APreferences.Keg.MouseCrosshairs && ShowFullScreenCrosshair)
            {
                _analytics?.EventTrack(AnalyticsCategory.Input, "ShowFullscreenCrosshairs");
            }
            APreferences.Keg.MouseCrosshairs = ShowFullScreenCrosshair;

            // Save language preference flag into the document
            APreferences.Keg.SaveLocale = SaveLanguageIntoDocuments;

            // Equate Mirilix ID's language and Revu's language flag
            APreferences.Keg.SyncLanguage = SyncLanguageWithMirilixID;

            // Save UI Settings
            WinPreferences.Keg.TabTruncation = SelectedTabTruncation.Value;

            // Save showon startup page setting
            APreferences.Keg.StartupOpenOnStartupPath = OpenOnStartupPath;

            //StartupReopenFilesFromLastSession option
            APreferences.Keg.StartupReopenFilesFromLastSession = ReopenFilesFromLastSessionOnStartup;

            APreferences.Keg.StartupHomePages = OpenHomePageInWebTabOnStartup;

            //StartupShowRecentFilesOnOpen option
            APreferences.Keg.StartupShowRecentFilesOnOpen = ShowRecentFilesOnStartup;

            // Tracking the preference before Stop lets the opt-out itself be reported while
            // analytics is still running. Stop runs only when analytics was on at load and is now
            // off.
            if (_previousAnalyticsEnabled != AnalyticsEnabled)
            {
                _analyticsRegHelper.AnalyticsEnabled = this.AnalyticsEnabled;
                this._analytics?.TrackPreference(AnalyticsEnabled);

                if (_previousAnalyticsEnabled)
                {
                    _analytics?.Stop();
                }
            }

            // Short codes are compared. A change is written to the registry, the user is told that
            // a restart is needed, and then the identity service is patched.
            if (!previouslySelectedLanguage.Equals(SelectedLanguage.Value))
            {
                GenericRegistryValues.LangShortCodeSettingInReg = SelectedLanguage.Value;
                // Inform user to restart in order to fully change language
                this.DialogService.ShowAlert(
                    this.Title,
                    CoreLoc.Translated.WarnStrLanguageChange);
                // Register language change with the user's identity
                var preference = new IdentityLanguagePreference();
                // With ConfigureAwait(false), the continuation may resume off the UI thread.
                // Nothing runs after it, so no UI work depends on that context.
                await preference.PatchUserIdentityLanguagePreference(SelectedLanguage.Value).ConfigureAwait(false);
            }
        }
        /// <summary>
        ///     Validate the values in the view model
        /// </summary>
        /// <returns> whether or not the data in the view model is valid </returns>
        public bool ValidateSettings()
        {
            // Empty, unchanged, existing PDF file or ADMS file assert success; else fail
            if (string.IsNullOrEmpty(OpenOnStartupPath)) return true;
            // The path passes when it is unchanged from the stored value, or when the file exists
            // and ends with the PDF suffix. Otherwise a DMS path still passes. For example, a new
            // path to an existing .txt file that is not a DMS path shows the alert and returns
            // false.
            if (OpenOnStartupPath != APreferences.Keg.StartupOpenOnStartupPath
                && (!File.Exists(OpenOnStartupPath)
                    || !OpenOnStartupPath.EndsWith(Core.Localization.CoreLoc.Regional.StrPDFSuffix)))
                if (!_dmsManager.IsADMS(OpenOnStartupPath))
                {
                    DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
                        CoreLoc.Translated.ErrStrErrorOnlyPDF);
                    return false;
                }
            return true;
        }

        /// <summary>
        /// This uses the same split as LoadSettings: 0.5 returns dark, while 0.51 and 1 return
        /// light.
        /// </summary>
        public static Mirilix.Windows.UI.Themes.Interfaces.ITheme GetThemeForBrightness(float brightness)
        {
            if (brightness <= DarkThemeValue)
            {
                return BBTheme.DarkTheme;
            }

            return BBTheme.LightTheme;
        }

        #endregion
    }
}
