/*
 * Backs an options preferences panel: the constructor resolves the analytics and entitlement
 * services, then LoadSettings copies current values from the preference stores, the analytics
 * registry helper and localization into bindable properties. The panel edits those properties, and
 * OpenOnStartup lets the user pick a startup PDF through the DMS manager's dialog or, failing
 * that, a standard file dialog. ValidateSettings checks a changed startup path, and UpdateSettings
 * writes the values back. Theme, analytics and language are only acted on when they differ from
 * snapshots taken at load. The theme, tab truncation and language lists are static and shared by
 * every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dependencies;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
	using Redline = Mirilix.Framework.Redline;

	public class PreferencePanelOptionsViewModel : WindowViewModel
	{
		public bool ShowFullScreenCrosshair { get; set; }

		public bool SaveLanguageIntoDocuments { get; set; }

		/// <summary>
		/// Backing field that also serves as the CanExecute result of the ResetHiddenMessages
		/// command.
		/// </summary>
		private bool _resetHiddenMessagesOn;
		public bool ResetHiddenMessagesOn
		{
			get => _resetHiddenMessagesOn;
			set
			{
				if (_resetHiddenMessagesOn != value)
				{
					_resetHiddenMessagesOn = value;
					RaisePropertyChanged(nameof(ResetHiddenMessagesOn));
				}
			}
		}

		private readonly FileDialogFilter[] OPEN_FILE_FILTERS = new[]
		{
			new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, CoreLoc.Regional.StrPDFSuffix)
		};

		private bool _reopenFilesFromLastSessionOnStartup;
		public bool ReopenFilesFromLastSessionOnStartup
		{
			get => _reopenFilesFromLastSessionOnStartup;
			set
			{
				if (_reopenFilesFromLastSessionOnStartup != value)
				{
					_reopenFilesFromLastSessionOnStartup = value;
					RaisePropertyChanged(nameof(ReopenFilesFromLastSessionOnStartup));
				}
			}
		}

		private bool _openHomePageInWebTabOnStartup;
		public bool OpenHomePageInWebTabOnStartup
		{
			get => _openHomePageInWebTabOnStartup;
			set
			{
				if (_openHomePageInWebTabOnStartup != value)
				{
					_openHomePageInWebTabOnStartup = value;
					RaisePropertyChanged(nameof(OpenHomePageInWebTabOnStartup));
				}
			}
		}

		private bool _showRecentFilesOnStartup;
		public bool ShowRecentFilesOnStartup
		{
			get => _showRecentFilesOnStartup;
			set
			{
				if (_showRecentFilesOnStartup != value)
				{
					_showRecentFilesOnStartup = value;
					RaisePropertyChanged(nameof(ShowRecentFilesOnStartup));
				}
			}
		}

		private string _openOnStartupPath;
		public string OpenOnStartupPath
		{
			get => _openOnStartupPath;
			set
			{
				if (_openOnStartupPath != value)
				{
					_openOnStartupPath = value;
					RaisePropertyChanged(nameof(OpenOnStartupPath));
				}
			}
		}

		public string CurrentUserName { get; set; }

		/// <summary>
		/// Snapshot of the theme at load time; UpdateSettings compares SelectedBBTheme against it
		/// to decide whether the theme changed.
		/// </summary>
		public DropDownItem<AvailableThemesEnum> DefaultBBTheme { get; set; }
		public DropDownItem<AvailableThemesEnum> SelectedBBTheme { get; set; }
        public DropDownItem<TabTruncationEnum> SelectedTabTruncation { get; set; }

        public bool AnalyticsEnabled { get; set; }

		/// <summary>
		/// Used both to show the document-management open dialog and to recognise ADMS paths during
		/// browsing and validation.
		/// </summary>
		private readonly IWinDMSManager _dmsManager;

		/// <summary>
		/// Brightness values written to UIBrightness; reading maps 0.5 or less to dark and anything
		/// above to light, so 0.75 reads as light.
		/// </summary>
		public static readonly float LightThemeValue = 1;

		public static readonly float DarkThemeValue = 0.50f;
		/// <summary>
		/// Analytics flag as read at load; UpdateSettings touches the registry and analytics only
		/// when the current value differs.
		/// </summary>
		private bool _previousAnalyticsEnabled;

		/// <summary>
		/// Reads and writes the analytics opt-in flag through registry roots for the machine and
		/// the current user.
		/// </summary>
		private WinAnalyticsRegistryHelper _analyticsRegHelper = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());

		private static readonly IEnumerable<DropDownItem<TabTruncationEnum>> _tabTruncation = new[]
		{
			new DropDownItem<TabTruncationEnum>(TabTruncationEnum.Start, CoreLoc.Translated.StrStart),
			new DropDownItem<TabTruncationEnum>(TabTruncationEnum.End, CoreLoc.Translated.StrEnd)
		};

		private static readonly IEnumerable<DropDownItem<AvailableThemesEnum>> _bbThemes = new[]
		{
			new DropDownItem<AvailableThemesEnum>(AvailableThemesEnum.DarkTheme, CoreLoc.Translated.StrDark),
			new DropDownItem<AvailableThemesEnum>(AvailableThemesEnum.LightTheme, CoreLoc.Translated.StrLight),
		};

		public IBBCommand ResetHiddenMessages { get; private set; }

		public bool IsRevuStartModeVisible { get; private set; }

		protected readonly IAnalytics _analytics;
		private readonly IEntitlementService _entitlementService;
		/// <summary>
		/// Short code of the language active at load, compared in UpdateSettings to detect a
		/// language change.
		/// </summary>
		private string previouslySelectedLanguage;

		private bool CanResetHiddenMessages(object arg)
		{
			return ResetHiddenMessagesOn;
		}

		/// <summary>
		/// Clears the show-again state, then turns the flag off so the command reports it cannot
		/// run again until settings are reloaded.
		/// </summary>
		private void ResetHiddenMessagesCommand(object arg)
		{
			Redline.Core.DialogShowAgainManager.Reset();
			ResetHiddenMessagesOn = false;
		}

		/// <summary>
		/// Filled once by the static constructor and shared by all instances; each entry pairs a
		/// language short code (value) with its display name.
		/// </summary>
		private static readonly List<DropDownItem<string>> _languageList = new List<DropDownItem<string>>();
		public DropDownItem<string> SelectedLanguage { get; set; }
		public IEnumerable<DropDownItem<string>> Languages => _languageList;

		static PreferencePanelOptionsViewModel()
		{
			foreach (LanguageItem language in LocalizationUtilCore.SupportedLanguages.Values)
			{
				_languageList.Add(new DropDownItem<string>(language.ShortCode, language.Name));
			}
		}

		private void LoadSettings()
		{
			// Maps stored brightness to a theme: exactly 0.5 gives dark, above 0.5 gives light,
			// below 0.5 falls through to dark, the same split as GetThemeForBrightness.
			DefaultBBTheme = Mirilix.Framework.Dependencies.WinPreferences.Keg.UIBrightness == DarkThemeValue ? BBThemes.SingleOrDefault(x => x.Value == AvailableThemesEnum.DarkTheme) :
							 Mirilix.Framework.Dependencies.WinPreferences.Keg.UIBrightness > DarkThemeValue ? BBThemes.SingleOrDefault(x => x.Value == AvailableThemesEnum.LightTheme) :
							 BBThemes.SingleOrDefault(x => x.Value == AvailableThemesEnum.DarkTheme);

			SelectedBBTheme = DefaultBBTheme;
			
			// Enables the reset command only if some messages are currently hidden.
			ResetHiddenMessagesOn = Redline.Core.DialogShowAgainManager.HasHiddenMessages;
			ResetHiddenMessages = new RelayCommand<object>(ResetHiddenMessagesCommand, CanResetHiddenMessages);
			CurrentUserName = APreferences.Keg.UserName;
			ShowFullScreenCrosshair = APreferences.Keg.MouseCrosshairs;
			SaveLanguageIntoDocuments = APreferences.Keg.SaveLocale;
            SelectedTabTruncation = TabTruncation.SingleOrDefault(x => x.Value == Mirilix.Framework.Dependencies.WinPreferences.Keg.TabTruncation);
            OpenOnStartupPath = APreferences.Keg.StartupOpenOnStartupPath;
            ReopenFilesFromLastSessionOnStartup = APreferences.Keg.StartupReopenFilesFromLastSession;
            OpenHomePageInWebTabOnStartup = APreferences.Keg.StartupHomePages;
            ShowRecentFilesOnStartup = APreferences.Keg.StartupShowRecentFilesOnOpen;
            // The current analytics and language values are copied into snapshots right away, so
            // later edits can be detected against them.
            AnalyticsEnabled = _analyticsRegHelper.AnalyticsEnabled;
			_previousAnalyticsEnabled = AnalyticsEnabled;
			previouslySelectedLanguage = LocalizationUtil.CurrentLanguage.ShortCode;
			// Matches the current language to the static list by short code.
			SelectedLanguage = Languages.SingleOrDefault(x => x.Value.Equals(previouslySelectedLanguage));
			// The start-mode option shows only when the markup-mode feature is entitled and
			// startup mode is not disabled in the registry.
			IsRevuStartModeVisible = _entitlementService.IsFeatureEnabled("Application.MarkupMode") && !GenericRegistryValues.DisableStartupMode;
		}

		public RelayCommand<object> OpenOnStartupBrowseCommand { get; }

		private void OpenOnStartup()
		{
			string[] filenames = null;
			DialogResult result = DialogResult.Retry;
			List<ADMSDocument> docList = null;
			DMSFileFilterType filter = DMSFileFilterType.PDF;

			string alternateInitialDirectory = null;
			// The DMS manager's dialog is tried first. OK takes the documents' remote paths, Retry
			// falls back to the standard file dialog, and any other result leaves
			// OpenOnStartupPath unchanged.
			result = _dmsManager.OpenFilesDialog(null, false, true, false, false, filter, out docList, string.Empty);

			if (result == DialogResult.OK)
			{
				filenames = new string[docList.Count];
				for (int i = 0; i < docList.Count; i++)
				{
					filenames[i] = docList[i].RemoteFilePath;
				}
			}
			else if (result == DialogResult.Retry)
			{
				alternateInitialDirectory = APreferences.Keg.InitialOpenDirectory;
				OpenFileDialog dialog = Revu.Application.OpenFileDialog;
				dialog.FileName = string.Empty;
				// The dialog comes from the application object, so its existing filter is saved
				// and restored in the finally block even if ShowDialog throws.
				string dialogFilter = dialog.Filter;
				try
				{
					// A single description|pattern pair, so FilterIndex 1 selects it.
					dialog.Filter = CoreLoc.Translated.StrPDFFiles + "|*" + CoreLoc.Regional.StrPDFSuffix;
					dialog.FilterIndex = 1;

					// The remembered directory is used as the starting folder only when it is not
					// an ADMS location.
					if (!_dmsManager.IsADMS(alternateInitialDirectory))
					{
						dialog.InitialDirectory = alternateInitialDirectory;
					}
					result = dialog.ShowDialog(Revu.Application.ParentWindow);
				}
				finally
				{
					dialog.Filter = dialogFilter;
				}
				if (result == DialogResult.OK)
				{
					// Remembers the folder of the chosen file for the next open dialog.
					APreferences.Keg.InitialOpenDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
					filenames = (string[])dialog.FileNames.Clone();
				}
			}

			if (filenames != null)
			{
				// Only the first selected file becomes the startup path, even if several were
				// chosen.
				OpenOnStartupPath = filenames[0];
			}
		}
		
		/// <summary>
		/// The entitlement service falls back to a null implementation when no factory is
		/// available. Analytics can be null in that case, and UpdateSettings skips its calls
		/// then.
		/// </summary>
		public PreferencePanelOptionsViewModel(IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			// Without a factory worker this stays null; UpdateSettings uses null-conditional calls
			// on it throughout.
			_analytics = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics();
			_entitlementService = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetEntitlementService() ?? new NullEntitlementService();

			OpenOnStartupBrowseCommand = new RelayCommand<object>((object a) =>
			{
				OpenOnStartup();
			}, null);

			// Runs last because LoadSettings reads _entitlementService, which must already be
			// assigned.
			LoadSettings();
		}

		public void UpdateSettings()
		{
			// If the selection still equals the load-time snapshot, neither theme case below
			// writes the theme, the brightness or an analytics event.
			bool isUpdatingTheme = !DefaultBBTheme.Equals(SelectedBBTheme);
			
			switch (SelectedBBTheme.Value)
			{
				case AvailableThemesEnum.DarkTheme:
					if (isUpdatingTheme)
					{
						Revu.Application.Theme = BBTheme.DarkTheme;
                        WinPreferences.Keg.UIBrightness = DarkThemeValue;
						_analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Wpf, "ThemeDark");
                    }
                    break;
				case AvailableThemesEnum.LightTheme:
					if (isUpdatingTheme)
					{
						Revu.Application.Theme = BBTheme.LightTheme;
						WinPreferences.Keg.UIBrightness = LightThemeValue;
						_analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Wpf, "ThemeLight");
					}
					break;
			}

			APreferences.Keg.UserName = CurrentUserName;

			// The event is tracked only on an off-to-on change, checked before the new value
			// overwrites the stored one.
			if (!APreferences.Keg.MouseCrosshairs && ShowFullScreenCrosshair)
			{
				_analytics?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.RevuUI, "ShowFullscreenCrosshairs");
			}

			APreferences.Keg.MouseCrosshairs = ShowFullScreenCrosshair;
			APreferences.Keg.SaveLocale = SaveLanguageIntoDocuments;
            WinPreferences.Keg.TabTruncation = SelectedTabTruncation.Value;
			APreferences.Keg.StartupOpenOnStartupPath = OpenOnStartupPath;
			APreferences.Keg.StartupReopenFilesFromLastSession = ReopenFilesFromLastSessionOnStartup;
            APreferences.Keg.StartupHomePages = OpenHomePageInWebTabOnStartup;
            APreferences.Keg.StartupShowRecentFilesOnOpen = ShowRecentFilesOnStartup;
			// On a change the registry flag is written and the new preference tracked; analytics
			// is stopped only when it was on before and is now off.
			if (_previousAnalyticsEnabled != AnalyticsEnabled)
			{
				_analyticsRegHelper.AnalyticsEnabled = AnalyticsEnabled;
				_analytics?.TrackPreference(AnalyticsEnabled);
				if (_previousAnalyticsEnabled)
				{
					_analytics?.Stop();
				}
			}
			// A changed language is only written to the registry here, and the user is warned with
			// an alert instead of the language being switched immediately.
			if (!previouslySelectedLanguage.Equals(SelectedLanguage.Value))
			{
				//save language to registry
				GenericRegistryValues.LangShortCodeSettingInReg = SelectedLanguage.Value;
				DialogService.ShowAlert(Title,
					CoreLoc.Translated.WarnStrLanguageChange,
					AlertButtons.Ok,
					AlertIcons.Warning);
			}
        }

		public bool ValidateSettings()
		{
			// An empty or null path means nothing opens on startup, so there is nothing to check.
			if (String.IsNullOrEmpty(OpenOnStartupPath))
			{
				//  No onStartupPath; no need to validate
				return true;
			}

			// An unchanged path is accepted without rechecking, even if the file no longer exists.
			if (OpenOnStartupPath != APreferences.Keg.StartupOpenOnStartupPath)
			{
				//  The OnStartupPath has been changed.  This value must be validated.
				if (!(System.IO.File.Exists(OpenOnStartupPath) && OpenOnStartupPath.EndsWith(CoreLoc.Regional.StrPDFSuffix)) &&
					!_dmsManager.IsADMS(OpenOnStartupPath))
				{
					//  This was not an ADMS path, because we tried to match it with the ADMS DMS earlier.
					DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
					CoreLoc.Translated.ErrStrErrorOnlyPDF,
					AlertButtons.Ok,
					AlertIcons.Warning);
					// Returning false after the alert tells the caller not to accept the settings.
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Brightness at or below 0.5 maps to dark, for example 0.5 gives dark while 0.51 and 1
		/// give light.
		/// </summary>
		public static ITheme GetThemeForBrightness(float brightness)
		{
			if (brightness <= DarkThemeValue)
				return BBTheme.DarkTheme;

			return BBTheme.LightTheme;
		}

		/// <summary>
		/// Both lists expose the static arrays, so every panel binds to the same item instances.
		/// </summary>
		public IEnumerable<DropDownItem<AvailableThemesEnum>> BBThemes => _bbThemes;
        
        public IEnumerable<DropDownItem<TabTruncationEnum>> TabTruncation => _tabTruncation;
    }
}
