/*
 * Builds the view model for a preferences dialog. Settings panels are grouped into nine panel
 * groups, each shown as a set of tabs, and a search box can jump to any panel. The constructor
 * restores the last active group, wires the OK, import and export commands, creates the panel view
 * models that need arguments and fills the search list with labels tied to panels. Selecting a
 * group swaps the visible panel list and moves to the first tab, while SetActivePanel maps a
 * single panel back to its group and tab index. OK validates a few panels, has the panel view
 * models write their settings, notifies Keg and records the active group; importing replaces the
 * panel view models, and closing the window disposes the servers panel view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Framework.Support.Preferences;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Dialogs.Preferences
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Overrides Title, OkCommand and OnWindowClosed of WindowViewModel. Selection state lives in
    /// three linked properties: SelectedPanelGroup, SelectedPanels and SelectedTab. The group
    /// setter drives the other two, so code that changes the group must go through the
    /// SelectedPanelGroup property and not the _selectedGroup field, or the panel list and tab
    /// index fall out of step with it.
    /// </summary>
    public class DialogPreferencesViewModel : WindowViewModel
    {
        #region Fields
        /// <summary>
        /// Default file name passed to ShowSaveFile when exporting.
        /// </summary>
        private const string REVU_PREFERENCES_FILENAME = "RevuPreferences.xml";
        /// <summary>
        /// A single filter for XML preferences files and their extension. The open dialog in
        /// ImportFile and the save dialog in ExportFile both use it, so they offer the same file
        /// type.
        /// </summary>
        private static readonly FileDialogFilter[] OPEN_FILE_FILTERS = new[]{
                                                                                new FileDialogFilter(CoreLoc.Translated.StrPreferencesXML, new[] { CoreLoc.Regional.StrXMLExtension }),
                                                                            };
        #endregion Fields

        #region Enumerations

        /// <summary>
        /// Top-level groups of the dialog. Undefined (-1) means that no group is selected yet. It
        /// is the starting value of _selectedGroup, it is filtered out of PanelGroups and it has no
        /// entry in PanelGroupPreferencePanels. The real groups run from General = 0 to Admin = 8.
        /// Their names are what SaveSettings stores and what DefaultSelectTab parses back.
        /// </summary>
        public enum PreferencePanelGroup
        {
            /// <summary>
            /// Must stay out of PanelGroupPreferencePanels. If the selection changed to this value
            /// from a real group, UpdateSelectedPanels would look it up and throw
            /// KeyNotFoundException.
            /// </summary>
            Undefined = -1,
            /// <summary>
            /// Fallback group used by DefaultSelectTab when the stored name is missing or unknown.
            /// </summary>
            General,
            Interface,
            Tools,
            /// <summary>
            /// Always listed in PanelGroups and always present in the panel dictionary. Studio
            /// access only decides whether the Studio search entries are added in the constructor.
            /// </summary>
            Studio,
            Window,
            Sets,
            Export,
            Advanced,
            /// <summary>
            /// Last group. A group added after it also needs an entry in
            /// PanelGroupPreferencePanels, or selecting it throws KeyNotFoundException in
            /// UpdateSelectedPanels.
            /// </summary>
            Admin
        }

        /// <summary>
        /// Individual panels, numbered in declaration order from Options = 0. Each value must
        /// appear in exactly one list of PanelGroupPreferencePanels, because SetActivePanel finds
        /// its group with Single. The inline comments mark which group each run of values belongs
        /// to.
        /// </summary>
        public enum PreferencePanel
        {
            //General panel
            Options,
            Document,
            Navigation,
            GridSnap,
            Spelling,
            // Interface panel
            FileAccess,
            MarkupsList,
            Layers,
            // Tools panel
            Markup,
            Measurments,
            SketchTools,
            Forms,
            Signature,
            // Studio panel
            StudioOptions,
            Servers,
            // Window panel
            Tablet,
            Presentation,
            WebTab,
            // Sets panel,
            SetOptions,
            Sorting,
            Categories,
            Tags,
            // Export panel
            ExportOptions,
            Word,
            Excel,
            PowerPoint,
            Images,
            // Advanced panel
            Rendering2D,
            Rendering3D,
            JavaScript,
            PDFA,
            // Admin panel
            AdminOptions,
            AdminNetConfig,
            /// <summary>
            /// Last panel, at index 2 in the Admin list. A panel added after it must also be placed
            /// in one group list, and it needs search entries in the constructor if it should be
            /// reachable from the search box.
            /// </summary>
            AdminMipConfig
        }

        /// <summary>
        /// Points SelectedPanels at the collection stored for the current group in
        /// PanelGroupPreferencePanels. This is the same instance, not a copy. It then moves the tab
        /// back to the first panel. The group setter calls this only when the group actually
        /// changes, and SetActivePanel depends on the reset happening before it sets its own tab
        /// index.
        /// </summary>
        private void UpdateSelectedPanels()
        {
            // The indexer throws KeyNotFoundException for Undefined, the only group value without
            // an entry.
            SelectedPanels = PanelGroupPreferencePanels[SelectedPanelGroup];
            // Resetting to 0 stops a tab index from the previous group from pointing past the new
            // list. For example, tab 4 in General is Spelling, but Studio has only two panels, so
            // index 4 would match nothing there. If SelectedTab is already 0, its setter raises no
            // notification.
            SelectedTab = 0;
        }
        #endregion Enumerations

        /// <summary>
        /// Holds every PreferencePanelGroup except Undefined, in declaration order from General
        /// through Admin, nine groups in all. It is built once per instance and handed out as-is by
        /// PanelGroups.
        /// </summary>
        private List<PreferencePanelGroup> _panelGroups = new List<PreferencePanelGroup>(
            Enum.GetValues(typeof(PreferencePanelGroup)).Cast<PreferencePanelGroup>().Where(
                pg => (pg != PreferencePanelGroup.Undefined)));
        /// <summary>
        /// Starts at Undefined so that the first real assignment in DefaultSelectTab counts as a
        /// change and fills SelectedPanels. If the restored group were also Undefined, the setter
        /// would skip its work and SelectedPanels would stay the empty collection below.
        /// </summary>
        private PreferencePanelGroup _selectedGroup = PreferencePanelGroup.Undefined;
        /// <summary>
        /// Empty placeholder until the first group is selected. After that, it holds one of the
        /// collections owned by PanelGroupPreferencePanels.
        /// </summary>
        private ObservableCollection<PreferencePanel> _selectedPanels = new ObservableCollection<PreferencePanel>();
        /// <summary>
        /// Maps each group to its ordered panels. A panel's position in its list is the tab index
        /// used by SelectedTab and SetActivePanel; for example, Sorting is at index 1 of Sets, so
        /// SetActivePanel(Sorting) selects Sets and tab 1. Together the lists hold all 34
        /// PreferencePanel values, each exactly once, which keeps the Single lookup in
        /// SetActivePanel from throwing. Because these collections are what SelectedPanels exposes,
        /// any edit to them shows up in the tab list.
        /// </summary>
        private Dictionary<PreferencePanelGroup, ObservableCollection<PreferencePanel>> PanelGroupPreferencePanels = new Dictionary<PreferencePanelGroup, ObservableCollection<PreferencePanel>>
                                                  {
                                                      {
                                                          PreferencePanelGroup.General, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.Options,
                                                              PreferencePanel.Document,
                                                              PreferencePanel.Navigation,
                                                              PreferencePanel.GridSnap,
                                                              PreferencePanel.Spelling,
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Interface, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.FileAccess,
                                                              PreferencePanel.MarkupsList,
                                                              PreferencePanel.Layers,
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Tools, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.Markup,
                                                              PreferencePanel.Measurments,
                                                              PreferencePanel.SketchTools,
                                                              PreferencePanel.Forms,
                                                              PreferencePanel.Signature,
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Studio, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.StudioOptions,
                                                              PreferencePanel.Servers
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Window, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.Tablet,
                                                              PreferencePanel.Presentation,
                                                              PreferencePanel.WebTab
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Sets, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.SetOptions,
                                                              PreferencePanel.Sorting,
                                                              PreferencePanel.Categories,
                                                              PreferencePanel.Tags
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Export, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.ExportOptions,
                                                              PreferencePanel.Word,
                                                              PreferencePanel.Excel,
                                                              PreferencePanel.PowerPoint,
                                                              PreferencePanel.Images
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Advanced, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.Rendering2D,
                                                              PreferencePanel.Rendering3D,
                                                              PreferencePanel.JavaScript,
                                                              PreferencePanel.PDFA
                                                          }
                                                      },
                                                      {
                                                          PreferencePanelGroup.Admin, new ObservableCollection<PreferencePanel> {
                                                              PreferencePanel.AdminOptions,
                                                              PreferencePanel.AdminNetConfig,
                                                              PreferencePanel.AdminMipConfig
                                                          }
                                                      },
                                                  };

        /// <summary>
        /// Index of the visible panel within SelectedPanels. It goes back to 0 on every group
        /// change.
        /// </summary>
        private int _selectedTab;

        /// <summary>
        /// Injected manager passed to the options, file manager, studio options and studio servers
        /// panel view models. It is used both in the constructor and again in ReloadSettings, so
        /// all generations of those panels share one manager.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// This field has no initializer because it needs a constructor argument; the constructor
        /// creates it after the commands. The same holds for the file manager, studio options,
        /// studio servers and sets categories view models.
        /// </summary>
        private PreferencePanelOptionsViewModel _generalOptionsViewModel;
        private PreferencePanelFileManagerViewModel _fileManagerViewModel;
        /// <summary>
        /// Panel view models without dependencies are created by field initializers, which run
        /// before the constructor body. ReloadSettings later replaces each of them through its
        /// property.
        /// </summary>
        private PreferencePanelNavigationViewModel _navigationViewModel = new PreferencePanelNavigationViewModel();
        private PreferencePanelDocumentViewModel _documentViewModel = new PreferencePanelDocumentViewModel();
        private PreferencePanelGridSnapViewModel _gridSnapViewModel = new PreferencePanelGridSnapViewModel();
        private PreferencePanelSpellingViewModel _spellingViewModel = new PreferencePanelSpellingViewModel();
        private PreferencePanelMarkupsTabViewModel _markupsTabViewModel = new PreferencePanelMarkupsTabViewModel();
        private PreferencePanelLayersViewModel _layersViewModel = new PreferencePanelLayersViewModel();
        private PreferencePanelMarkupViewModel _markupViewModel = new PreferencePanelMarkupViewModel();
        private PreferencePanelSignatureViewModel _signatureViewModel = new PreferencePanelSignatureViewModel();
        private PreferencePanelMeasureViewModel _measureViewModel = new PreferencePanelMeasureViewModel();
        private PreferencePanelSketchViewModel _sketchViewModel = new PreferencePanelSketchViewModel();
        private PreferencePanelFormsViewModel _formsViewModel = new PreferencePanelFormsViewModel();
        /// <summary>
        /// Created in the constructor from the DMS manager.
        /// </summary>
        private PreferencePanelStudioOptionsViewModel _studioOptionsViewModel;
        /// <summary>
        /// Receives this dialog view model and the DMS manager. It is disposable: an instance is
        /// disposed in ReloadSettings when it is replaced, or in Cleanup when the window closes.
        /// </summary>
        private PreferencePanelStudioServersViewModel _studioServersViewModel;
        private PreferencePanelTabletViewModel _tabletViewModel = new PreferencePanelTabletViewModel();
        private PreferencePanelPresentationViewModel _presentationViewModel = new PreferencePanelPresentationViewModel();
        private PreferencePanelWebTabViewModel _webTabViewModel = new PreferencePanelWebTabViewModel();
        private PreferencePanelSetsOptionsViewModel _setsOptionsViewModel = new PreferencePanelSetsOptionsViewModel();
        private PreferencePanelSetsSortingViewModel _setsSortingViewModel = new PreferencePanelSetsSortingViewModel();
        /// <summary>
        /// Built on top of the sets options view model, so it has to be created after that instance
        /// exists and rebuilt whenever SetsOptionsViewModel is replaced, as ReloadSettings does.
        /// </summary>
        private PreferencePanelSetsCategoriesViewModel _setsCategoriesViewModel;
        private PreferencePanelSetsTagsViewModel _setsTagsViewModel = new PreferencePanelSetsTagsViewModel();
        private PreferencePanelExportOptionsViewModel _exportOptionsViewModel = new PreferencePanelExportOptionsViewModel();
        private PreferencePanelExportWordViewModel _exportWordViewModel = new PreferencePanelExportWordViewModel();
        private PreferencePanelExportExcelViewModel _exportExcelViewModel = new PreferencePanelExportExcelViewModel();
        private PreferencePanelExportPowerPointViewModel _exportPowerPointViewModel = new PreferencePanelExportPowerPointViewModel();
        private PreferencePanelExportImagesViewModel _exportImagesViewModel = new PreferencePanelExportImagesViewModel();
        private PreferencePanelRendering2DViewModel _rendering2DViewModel = new PreferencePanelRendering2DViewModel();
        private PreferencePanelRendering3DViewModel _rendering3DViewModel = new PreferencePanelRendering3DViewModel();
        private PreferencePanelJavaScriptViewModel _javaScriptViewModel = new PreferencePanelJavaScriptViewModel();
        private PreferencePanelPDFArchiveViewModel _pdfArchiveViewModel = new PreferencePanelPDFArchiveViewModel();
        private PreferencePanelAdminOptionsViewModel _adminOptionsViewModel = new PreferencePanelAdminOptionsViewModel();
        private PreferencePanelNetConfigViewModel _netConfigViewModel = new PreferencePanelNetConfigViewModel();
        /// <summary>
        /// Backs the AdminMipConfig panel. ReloadSettings replaces it along with the others.
        /// </summary>
        private PreferencePanelMipConfigViewModel _mipConfigViewModel = new PreferencePanelMipConfigViewModel();

        /// <summary>
        /// The DMS manager must be available before any panel view model that uses it is built. The
        /// body runs in this order: store the manager, restore the last group, create the commands,
        /// create the dependent panel view models, build the search list, and finally subscribe to
        /// its selection event.
        /// </summary>
        public DialogPreferencesViewModel(IWinDMSManager dmsManager)
        {
            // Assigned first, because the panel view models created below read this field and not
            // the parameter. The group restore that follows only touches the panel dictionary,
            // which the field initializers have already filled.
            _dmsManager = dmsManager;

            //Default
            DefaultSelectTab();

            // Import and export ignore the command parameter. A successful import replaces the
            // panel view models; see ReloadSettings.
            ImportCommand = new RelayCommand<object>((a) => ImportFile());
            ExportCommand = new RelayCommand<object>((a) => ExportFile());
            // OK saves and closes only when ValidateSettings passes. If it fails, nothing is
            // written and the dialog stays open with the current edits still in its panel view
            // models.
            OkCommand = new RelayCommand<object>((a) =>
            {
                if (ValidateSettings())
                {
                    // Saving runs before RequestClose, so the dialog closes only after the panel
                    // values and the active group name have been stored.
                    SaveSettings();
                    // Closes with an OK result. This is never reached when validation fails.
                    RequestClose(BBDialogResult.OK);
                }
            });

            // These run after DefaultSelectTab. That order is fine because selecting a group
            // touches only the dictionary and the selection fields, never the panel view models.
            _generalOptionsViewModel = new PreferencePanelOptionsViewModel(_dmsManager);
            _fileManagerViewModel = new PreferencePanelFileManagerViewModel(_dmsManager);
            // Besides the DMS manager, the servers panel gets a reference back to this dialog view
            // model.
            _studioServersViewModel = new PreferencePanelStudioServersViewModel(this, dmsManager);
            _studioOptionsViewModel = new PreferencePanelStudioOptionsViewModel(dmsManager);
            // Takes the sets options instance created by its field initializer, so categories and
            // set options work on the same object from the start.
            _setsCategoriesViewModel = new PreferencePanelSetsCategoriesViewModel(_setsOptionsViewModel);

            // Search entries each pair a PreferencePanel, given as the first argument, with a
            // localized label. SearchItemSelected, subscribed at the end of the constructor, turns
            // a chosen entry into a panel switch. Labels that several panels share get a section
            // name appended so the entries differ: the sensitivity label exists for Navigation,
            // GridSnap and Tablet, the options label for General, Export and Admin, the rendering
            // engine label for 2D and 3D, and the PDF preview label for FileAccess and SetOptions.
            // The list is created as a List so that more entries can be appended below.
            SearchBoxWithDropDownViewModel tmpSearchBoxWithDropDownViewModel = new SearchBoxWithDropDownViewModel
            {
                AllItems = new List<AutoCompleteDropdownItem<object>>
                    {
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrOptions + " " + CoreLoc.Translated.StrGeneral, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrUserColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrLanguageColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrThemeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrTabTruncationColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrFeatureToggleCrosshair, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrOpenOnStartupColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrBrowse, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrReopenFilesFromLastSessionOnStartup, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrOpenHomePageInWebTabOnStartup, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrShowRecentFilesOnStartup, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrHelpMirilixImproveByAutomaticallySendingUsageData, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrResetHiddenMessages, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrSyncLanguageWithMirilixID, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Options, CoreLoc.Translated.StrSaveLanguageSettingIntoDocuments, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrDocument, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrEnableDocumentRecovery, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrSaveModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrPageLayoutColon1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrSingleDisplayColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrContinuousDisplayColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrMaximumZoomColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrRotateAllPagesByDefault1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrAutomaticallyReorderBookmarks, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrRedirectLinksBookmarksSlipSheet, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrPromptUserIfFileIsLocked1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrFindHyperlinksInPDFContent, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Document, CoreLoc.Translated.StrRememberLastPage, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrFeatureNavigation, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrSinglePageModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrContinuousModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrReverseMouseWheelWhenZooming, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrSensitivityColon + " " + CoreLoc.Translated.StrFeatureNavigation, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrEnableHorizontalScrollbar, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrEnableHorizontalMouseWheel, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrEnableVerticalScrollbar, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrShowVerticalScrollbarOnLeft, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrLockPanningInFitWidth, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrFeatureToggleSync, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrSynchronizationModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrEnable3DMouse, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Navigation, CoreLoc.Translated.StrEnableAccessMenusViaKeyboardAccelerators, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrPreferencePanelGridAndSnap, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrUnitsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrFeatureShowGrid, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrFeatureSnapToGrid, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrGridSpacingColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrFeatureSnapToContent, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrFeatureSnapToMarkup, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapToLines, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapToCurves, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapToMidPoints, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapToEndPoints, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapToIntersections, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapToPageBoundaries, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrIgnoreTinyLineSegments, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSensitivityColon + " " + CoreLoc.Translated.StrPreferencePanelGridAndSnap, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.GridSnap, CoreLoc.Translated.StrSnapColorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrPreferencePanelSpelling, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrEnableAutoComplete, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrEnableSpellCheck, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrIncludeUpperCaseWords, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrSpellCheckColorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrActiveDictionaryColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Spelling, CoreLoc.Translated.StrCustomWords, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Regional.StrFileAccess, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrEnableRecentFiles, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrItemsInRecentColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrShowPreviewOfPDF + " " + CoreLoc.Regional.StrFileAccess, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrRecentHistoryLimitColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrToolbarIntegrationOnly1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrAlwaysShowSelectionDialog1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrEnableBatchCheckinWhenClosingSets1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrSharePointOptionsEllipsis, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrDMSType, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrLocation, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.FileAccess, CoreLoc.Translated.StrStatus, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrPreferencePanelMarkupsList, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrZoomFitMarkupsWhenSelected, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrShowMeasurementValueForDominantMarkupOnly, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrUseRichTextForComments, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrWrapCommentText, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrExcludeFilteredMarkupsOnExport, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.MarkupsList, CoreLoc.Translated.StrFilteredAnnotationDimColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Layers, CoreLoc.Translated.StrLayers, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Layers, CoreLoc.Translated.StrHideChildLayersWhenHidingParentLayers, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Layers, CoreLoc.Translated.StrShowLayersOnPageOnly, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Layers, CoreLoc.Translated.StrDialColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrMarkup, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrDynamicallySetAsDefaultProperties, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrReuseTools, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrAutosizeTextBoxAndCalloutMarkups, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrScaleAppearancePropertiesForGroupedMarkups, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrRetainLayerInformationWhenCopyingMarkups, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrFeatureAlwaysShowReplyIndicators, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrEmbedFonts, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrShowAuthorAndDateInPopUps, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrPrintPopUps, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrPopUpOpacityColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrCopySelectedTextIntoTextMarkups, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrDefaultImageEncodingColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrDragBehaviorForShapesColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrSnapshotResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrTakeVectorSnapshots, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrIncludeMarkupsInSnapshots, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Markup, CoreLoc.Translated.StrIncludeMarkupsInSnapshotsFromSpaces, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrMeasure, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrAutomaticallySplitCountMeasurementsBySpace1, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrDynamicFillInputColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrMomentarilyHideMarkups, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrFillSizeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrFillSpeedColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrFillColorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrBoundarySizeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrBoundaryColorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrEdgeSensitivityColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Measurments, CoreLoc.Translated.StrUseLegacyPersistBehavior, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SketchTools, CoreLoc.Translated.StrToolStripSketch, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SketchTools, CoreLoc.Translated.StrRotationInputColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SketchTools, CoreLoc.Translated.StrEllipseModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Forms, CoreLoc.Translated.StrFeatureForms, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Forms, CoreLoc.Translated.StrHighlightColorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Forms, CoreLoc.Translated.StrHighlightOpacityColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Forms, CoreLoc.Translated.StrEnableSingleKeyShortcuts, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrAcroformSignatureName, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrPasswordTimeoutColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrMinutes, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrDigitalIDsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrTrustedIdentitiesColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrAlgorithmColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Signature, CoreLoc.Translated.StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrPreferencePanelTablet, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrEnableTabletZoomFeature, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrPenAndHighlightCursorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrEnableTextHighlighting, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrPenCommitmentIntervalColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrCopyInkForCompatibilityWithOtherTabletPCApplications, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrEnableRightClickLassoWhileInking, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrScaleEraserWithZoom, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrAutoRecognizeText, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrSensitivityColon + " " + CoreLoc.Translated.StrPreferencePanelTablet, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrTouchInputColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrPreferencePanelPresentation, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrLoopAfterLastPage, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrAutoAdvance, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrAutoAdvanceEvery, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrPageTransitionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrDirectionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrBackgroundColorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Presentation, CoreLoc.Translated.StrMouseCursorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Regional.StrPreferencePanelWebTab, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrUseGpu, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrAutomaticallySwitchtoNewWebTabsUponCreation, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrOpenPDFHyperlinksInWebTabs, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrOpenWebPDFsInSplitview, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrShowScriptErrors, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrUseStandardizedFavoritesColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.WebTab, CoreLoc.Translated.StrEditWebFavoritesEllipsis, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrSetOptions, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrOpenDocumentsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrOpenEditedDocumentsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrUseRelativePaths, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrShowFilePaths, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrShowColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrShowPreviewOfPDF + " " + CoreLoc.Translated.StrSetOptions, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrCategoriesColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrDefaultTemplateColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.SetOptions, CoreLoc.Translated.StrAlwaysPromptForTemplateSelection, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrSorting, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrSortByColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrSortTaggedPagesBySheetNumber, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrSortOrderColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrStackMultiPageDocuments, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrRevisionFilterColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrStackRevisionsByColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrWildcardSyntaxColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrPreviousRevisionsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrCurrentRevisionsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrCopyMarkupsFromPreviousToCurrent, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrUnflattenMarkupsPriorToCopy, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrFlattenMarkupsAfterCopy, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Sorting, CoreLoc.Translated.StrStampPreviousRevisionsAsSuperseded, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Categories, CoreLoc.Translated.StrCategories, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Categories, CoreLoc.Translated.StrTemplateColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Categories, CoreLoc.Translated.StrAssignToCategoriesByColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Categories, CoreLoc.Translated.StrCategory, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Categories, CoreLoc.Translated.StrFilter, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Translated.StrTags, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Regional.StrAutoMark, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Translated.StrTagName, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Translated.StrType, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Translated.StrAutoTagRevisionNumberBasedOnSheetNumber, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Translated.StrAutoTagDisciplineBasedOnSheetNumber, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Tags, CoreLoc.Translated.StrAutoTagSheetTypeBasedOnSheetNumber, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.ExportOptions, CoreLoc.Translated.StrOptions + " " + CoreLoc.Translated.StrPreferencePanelImportExport, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.ExportOptions, CoreLoc.Translated.StrTextContentRecovery, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.ExportOptions, CoreLoc.Translated.StrOpenFileAfterExport, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Word, CoreLoc.Regional.StrWordProduct, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Word, CoreLoc.Translated.StrReconstructionModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Word, CoreLoc.Translated.StrHeadersAndFootersColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Word, CoreLoc.Translated.StrDetectListsAndTables + " " + CoreLoc.Regional.StrWordProduct, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Word, CoreLoc.Translated.StrIncludeMarkups, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Regional.StrExcel, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Translated.StrWorkbookSettingsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Translated.StrIncludeNonTableContent, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Translated.StrCombineTables, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Translated.StrAutomaticallyDetectNumbers, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Translated.StrThousandsSeparatorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Excel, CoreLoc.Translated.StrDecimalSymbolColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PowerPoint, CoreLoc.Regional.StrPowerPoint, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PowerPoint, CoreLoc.Translated.StrDetectListsAndTables + " " + CoreLoc.Regional.StrPowerPoint, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrImages, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrPhotoResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrVideoResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrPortraitCameraRotationColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrImageResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrImageDragDropBehaviorColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrImageImportColorspaceColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrImageImportResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrScannedColorImagesAsJPEG, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrColorspaceColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrExportPDFAsImageResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrTIFFCompressionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrCreateMultiPageTIFFs, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Images, CoreLoc.Translated.StrPageNumberColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrPreferencePanelRendering, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrRenderingEngineColon + " " + CoreLoc.Translated.StrPreferencePanelRendering, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrRenderingModeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrEnableRenderPreviewWhenPanning, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrEnhanceThinLines, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrFeatureDisableLineWeights, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrFillAntiAliasing, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrBlendModes, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrCMYKColorCalibration, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrDimmerAmountColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrMaximumPrintDPIColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrResolutionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering2D, CoreLoc.Translated.StrFeatureDarkMode, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrPreferencePanel3DRendering, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrRenderingEngineColon + " " + CoreLoc.Translated.StrPreferencePanel3DRendering, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrEnableDoubleSidedRendering, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrEnableBacksideLighting, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrAutohideSelectionOcclusions, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrFitPartOnSelection, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrShow3DHoverBar, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrShow3DOrientationAxis, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrShow3DRotationCenter, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrDefaultModelNavigationColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrMarkupIndicatorSizeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrAnimationFrameRateColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrViewTransitionsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrRotateRevolutionTimeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.Rendering3D, CoreLoc.Translated.StrCycleViewsDelayTimeColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.JavaScript, CoreLoc.Regional.StrJavaScript, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.JavaScript, CoreLoc.Translated.StrEnableJavaScript, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.JavaScript, CoreLoc.Translated.StrTrustCertifiedDocuments, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.JavaScript, CoreLoc.Translated.StrJSAlwaysImportResponses, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.JavaScript, CoreLoc.Translated.StrJSAlwaysSaveResponses, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.JavaScript, CoreLoc.Translated.StrIgnoreDefaultStylesForFieldsCreatedByJavascript, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PDFA, CoreLoc.Translated.StrFeaturePDFArchive, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PDFA, CoreLoc.Translated.StrOpenPDFADocumentsAsLocked, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PDFA, CoreLoc.Translated.StrUnsupportedAnnotationsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PDFA, CoreLoc.Translated.Str3DContentColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PDFA, CoreLoc.Translated.StrTransparencyColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.PDFA, CoreLoc.Translated.StrEmbeddedFilesColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrOptions + " " + CoreLoc.Translated.StrAdmin, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrDefaultPDFViewerColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrOpenDefaultPrograms, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrSupportColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrExploreLogFolder, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrBrowserRuntime, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrExtendedDebugging, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrSettingsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrReset, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrBackup, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminOptions, CoreLoc.Translated.StrRestore, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminNetConfig, CoreLoc.Translated.StrNetConfig, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminNetConfig, CoreLoc.Translated.StrStampsColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminNetConfig, CoreLoc.Translated.StrEmailTemplatesColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminMipConfig, CoreLoc.Translated.StrMipConfig, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminMipConfig, CoreLoc.Translated.StrIsMultiTenant, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminMipConfig, CoreLoc.Translated.StrApplicationNameColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminMipConfig, CoreLoc.Translated.StrApplicationVersionColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminMipConfig, CoreLoc.Translated.StrClientIdColon, null),
                        new AutoCompleteDropdownItem<object>(PreferencePanel.AdminMipConfig, CoreLoc.Translated.StrTenantIdColon, null)
                    }
            };
            // Studio and Servers entries are added only when the token cache reports
            // StudioAccessType.Enabled. Because of the null-conditional operator, a null cache
            // makes the comparison false and nothing is added. The Studio group and its panels
            // stay in the dialog either way; only the search entries depend on this check.
            if (Revu.Application.NamedUserTokenCache?.StudioAccess == StudioAccessType.Enabled)
            {
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrOptions + " " + CoreLoc.Regional.StrPreferencePanelStudio, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrAttemptToCheckOutFilesOnOpen, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrEnableFlashingEffectOnStudioAlerts, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrToolbarIntegrationOnly, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrForceProxyUse, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrCloseProjectDocWithProjectTab, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.StudioOptions, CoreLoc.Translated.StrOpenProjectDocSplitView, null));

                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Servers, CoreLoc.Translated.StrServers, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Servers, CoreLoc.Translated.StrCurrentServerColon, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Servers, CoreLoc.Translated.StrDisplayNameColon, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Servers, CoreLoc.Translated.StrNotificationPreferences, null));
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Servers, CoreLoc.Translated.StrOfflineAccess, null));
                // The label is chosen once, when the view model is built: the sign-out text if
                // StudioViewModel reports a login at that moment, otherwise the sign-in text.
                // Either label leads to the Servers panel.
                string signInOrSignOut = StudioManager.Instance.StudioViewModel.IsLoggedIn ? CoreLoc.Translated.StrSignOut : CoreLoc.Translated.StrStudioSignIn;
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Servers, signInOrSignOut, null));
            }
            // Tablet entries depend on the machine's tablet capabilities. Each Add casts AllItems
            // back to List, which works only while its getter returns the list assigned in the
            // initializer above; otherwise the cast throws InvalidCastException.
            if (TabletUtil.HAS_TABLET)
            {
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrUseIntegratedTIPTabletInputPanel, null));
            }
            // Checked separately from HAS_TABLET, so the pressure entry depends only on
            // SUPPORTS_PRESSURE and the input panel entry only on HAS_TABLET.
            if (TabletUtil.SUPPORTS_PRESSURE)
            {
                ((List<AutoCompleteDropdownItem<object>>)tmpSearchBoxWithDropDownViewModel.AllItems).Add(new AutoCompleteDropdownItem<object>(PreferencePanel.Tablet, CoreLoc.Translated.StrEnablePressureSensitivity, null));
            }

            // Stored on the property before subscribing, because the handler reads the selection
            // through SearchBoxWithDropDownVM and not through this local variable.
            SearchBoxWithDropDownVM = tmpSearchBoxWithDropDownViewModel;
            // Subscribed last, once every conditional entry has been added to the list.
            tmpSearchBoxWithDropDownViewModel.OnSearchItemSelected += SearchItemSelected;
        }

        /// <summary>
        /// Search box model exposed to the view. The constructor sets it once, at its end.
        /// </summary>
        private ITextBoxAutocomplete _searchBoxWithDropDownVM;
        /// <summary>
        /// Plain property with no change notification. The constructor is the only code here that
        /// assigns it.
        /// </summary>
        public ITextBoxAutocomplete SearchBoxWithDropDownVM
        {
            get { return _searchBoxWithDropDownVM; }
            set { _searchBoxWithDropDownVM = value; }
        }


        /// <summary>
        /// Handles a selection in the search box. It does nothing when nothing is selected, when
        /// the selected entry has no value, or when the value is not a PreferencePanel. Otherwise
        /// it switches the dialog to that panel through SetActivePanel, which selects both the
        /// group and the tab.
        /// </summary>
        private void SearchItemSelected()
        {
            // The item is tested before its Val is read, so a missing selection does not throw
            // NullReferenceException.
            if (SearchBoxWithDropDownVM.SelectedItem != null && SearchBoxWithDropDownVM.SelectedItem.Val != null)
            {
                PreferencePanel pref;
                object item = SearchBoxWithDropDownVM.SelectedItem.Val;
                // The type test guards the unboxing cast below. A value of any other type is
                // ignored instead of throwing InvalidCastException.
                if (item is PreferencePanel)
                {
                    pref = (PreferencePanel)item;
                    SetActivePanel(pref);
                }
            }
        }

        /// <summary>
        /// Shows a given panel by selecting its group and then its tab. For example, Excel sits at
        /// index 2 of the Export list, so the group becomes Export and SelectedTab becomes 2.
        /// </summary>
        public void SetActivePanel(PreferencePanel pPanel)
        {
            // Single finds the one group whose list contains the panel. It throws
            // InvalidOperationException if no list holds it or more than one does, which is why
            // every panel must sit in exactly one group list.
            KeyValuePair<PreferencePanelGroup, ObservableCollection<PreferencePanel>> kvp = PanelGroupPreferencePanels.Single(pg => pg.Value.Any(p => p == pPanel));
            // IndexOf searches the same list Single just matched, so it cannot return -1 here.
            int panelTabIndex = kvp.Value.IndexOf(pPanel);
            // The group is set first because changing it resets SelectedTab to 0 through
            // UpdateSelectedPanels, which would overwrite a tab set earlier. When the group is
            // already current, nothing resets and only the tab moves.
            SelectedPanelGroup = kvp.Key;
            SelectedTab = panelTabIndex;
        }

        /// <summary>
        /// Asks four panel view models to validate: sets categories, signature, studio servers and
        /// general options. Each result is the left operand of &amp;&amp; with ret on the right, so
        /// every validator is still called after an earlier one fails. For example, if categories
        /// returns false, ret becomes false, the signature, servers and options validators still
        /// run, and the method returns false.
        /// </summary>
        private bool ValidateSettings()
        {
            bool ret = true;
            // The order of the operands matters: written as ret && X, X would be skipped once ret
            // turned false.
            ret = SetsCategoriesViewModel.ValidateSettings() && ret;
            ret = SignatureViewModel.ValidateSettings() && ret;
            ret = StudioServersViewModel.ValidateSettings() && ret;
            ret = GeneralSettingsViewModel.ValidateSettings() && ret;
            return ret;
        }

        /// <summary>
        /// Reports any group as enabled, whatever value is passed in.
        /// </summary>
        public static bool IsPanelGroupEnabled(PreferencePanelGroup panelGroup)
        {
            bool isEnabled = true;
            return isEnabled;
        }

        #region Overrides of WindowViewModel

        /// <summary>
        /// Localized dialog title, read from CoreLoc on each get.
        /// </summary>
        public override string Title
        {
            get { return CoreLoc.Translated.StrDialogPreferences; }
        }

        #endregion

        /// <summary>
        /// Commits the dialog. It asks each panel view model listed here to write its values, then
        /// raises Keg's preferences-updated call and remembers the current group. OK calls it after
        /// validation succeeds, and ExportFile calls it before writing a file.
        /// </summary>
        private void SaveSettings()
        {
            // Settings are written in the order of these calls. Sets categories is saved after the
            // sets options instance it was built on.
            GeneralSettingsViewModel.UpdateSettings();
            NavigationViewModel.UpdateSettings();
            DocumentViewModel.UpdateSettings();
            GridSnapViewModel.UpdateSettings();
            SpellingViewModel.UpdateSettings();
            FileManagerViewModel.UpdateSettings();
            MarkupsTabViewModel.UpdateSettings();
            LayersViewModel.UpdateSettings();
            MarkupViewModel.UpdateSettings();
            SignatureViewModel.UpdateSettings();
            MeasureViewModel.UpdateSettings();
            SketchViewModel.UpdateSettings();
            FormsViewModel.UpdateSettings();
            // Studio options and servers are saved unconditionally; Studio access only affects the
            // search entries.
            StudioOptionsViewModel.UpdateSettings();
            StudioServersViewModel.UpdateSettings();
            TabletViewModel.UpdateSettings();
            PresentationViewModel.UpdateSettings();
            WebTabViewModel.UpdateSettings();
            SetsOptionsViewModel.UpdateSettings();
            SetsSortingViewModel.UpdateSettings();
            SetsCategoriesViewModel.UpdateSettings();
            SetsTagsViewModel.UpdateSettings();
            ExportOptionsViewModel.UpdateSettings();
            ExportWordViewModel.UpdateSettings();
            ExportExcelViewModel.UpdateSettings();
            ExportPowerPointViewModel.UpdateSettings();
            ExportImagesViewModel.UpdateSettings();
            Rendering2DViewModel.UpdateSettings();
            Rendering3DViewModel.UpdateSettings();
            PDFArchiveViewModel.UpdateSettings();
            JavaScriptViewModel.UpdateSettings();
            AdminOptionsViewModel.UpdateSettings();
            NetConfigViewModel.UpdateSettings();

            // Follows all the UpdateSettings calls, so it is raised once per save and not once per
            // panel.
            Keg.DoPreferencesUpdated();
            // Stores the group name, for example "Sets". DefaultSelectTab parses it back the next
            // time a dialog view model is created, so the dialog reopens on the same group.
            Redline.Core.PreferenceKegManager.ActivePanel = SelectedPanelGroup.ToString();
        }

        /// <summary>
        /// Replaces the panel view models with fresh instances after a successful import. Each
        /// assignment goes through its property, so PropertyChanged is raised for every one that
        /// differs and bound views switch to the new objects. The dependencies match the
        /// constructor: the DMS manager for options, file manager, studio options and servers, and
        /// the new sets options instance for categories. The selected group and tab are left
        /// unchanged.
        /// </summary>
        private void ReloadSettings()
        {
            GeneralSettingsViewModel = new PreferencePanelOptionsViewModel(_dmsManager);
            NavigationViewModel = new PreferencePanelNavigationViewModel();
            DocumentViewModel = new PreferencePanelDocumentViewModel();
            GridSnapViewModel = new PreferencePanelGridSnapViewModel();
            SpellingViewModel = new PreferencePanelSpellingViewModel();
            FileManagerViewModel = new PreferencePanelFileManagerViewModel(_dmsManager);
            MarkupsTabViewModel = new PreferencePanelMarkupsTabViewModel();
            LayersViewModel = new PreferencePanelLayersViewModel();
            MarkupViewModel = new PreferencePanelMarkupViewModel();
            SignatureViewModel = new PreferencePanelSignatureViewModel();
            MeasureViewModel = new PreferencePanelMeasureViewModel();
            SketchViewModel = new PreferencePanelSketchViewModel();
            FormsViewModel = new PreferencePanelFormsViewModel();
            StudioOptionsViewModel = new PreferencePanelStudioOptionsViewModel(_dmsManager);
            // The old servers instance is set aside, the replacement assigned, and only then is
            // the old one disposed. The property therefore never exposes a disposed object during
            // the swap.
            PreferencePanelStudioServersViewModel previousStudioServersViewModel = StudioServersViewModel;
            StudioServersViewModel = new PreferencePanelStudioServersViewModel(this, _dmsManager);
            previousStudioServersViewModel.Dispose();
            TabletViewModel = new PreferencePanelTabletViewModel();
            PresentationViewModel = new PreferencePanelPresentationViewModel();
            WebTabViewModel = new PreferencePanelWebTabViewModel();
            SetsOptionsViewModel = new PreferencePanelSetsOptionsViewModel();
            SetsSortingViewModel = new PreferencePanelSetsSortingViewModel();
            // Must come after the SetsOptionsViewModel assignment, so categories is built on the
            // new options instance and not on the one just replaced.
            SetsCategoriesViewModel = new PreferencePanelSetsCategoriesViewModel(SetsOptionsViewModel);
            SetsTagsViewModel = new PreferencePanelSetsTagsViewModel();
            ExportOptionsViewModel = new PreferencePanelExportOptionsViewModel();
            ExportWordViewModel = new PreferencePanelExportWordViewModel();
            ExportExcelViewModel = new PreferencePanelExportExcelViewModel();
            ExportPowerPointViewModel = new PreferencePanelExportPowerPointViewModel();
            ExportImagesViewModel = new PreferencePanelExportImagesViewModel();
            Rendering2DViewModel = new PreferencePanelRendering2DViewModel();
            Rendering3DViewModel = new PreferencePanelRendering3DViewModel();
            PDFArchiveViewModel = new PreferencePanelPDFArchiveViewModel();
            JavaScriptViewModel = new PreferencePanelJavaScriptViewModel();
            AdminOptionsViewModel = new PreferencePanelAdminOptionsViewModel();
            NetConfigViewModel = new PreferencePanelNetConfigViewModel();
            // Replaced like the other panels, so the AdminMipConfig tab also picks up a new
            // instance.
            MipConfigViewModel = new PreferencePanelMipConfigViewModel();
        }

        /// <summary>
        /// Asks for one preferences file and hands its path to Keg.Import. Only a Success result
        /// triggers ReloadSettings. The two error results each show an error alert, and any other
        /// result leaves the dialog as it was.
        /// </summary>
        private void ImportFile()
        {
            // The last argument disables multi-selection, so First below takes the single chosen
            // path.
            var file = this.DialogService.ShowOpenFile(null, null, OPEN_FILE_FILTERS, false);
            // A cancelled dialog returns without importing or reloading anything.
            if (file.Result == BBDialogResult.OK)
            {
                PreferenceImportResultEnu result = Keg.Import(file.Paths.First());
                // There is no default branch, so a result not listed here is ignored.
                switch (result)
                {
                    case PreferenceImportResultEnu.Success:
                        // Rebuilds the panel view models after the import, without touching the
                        // current group or tab.
                        ReloadSettings();
                        break;
                    // A version mismatch and an exception during import each get their own
                    // localized message, with the product's short formal name as the alert title.
                    case PreferenceImportResultEnu.ErrorNewVersion:
                        this.DialogService.ShowAlert(UtilitiesFactory.Worker.GetBrand().ProductNameShortFormal, CoreLoc.Translated.ErrStrErrorImportingPreferencesWrongVersion, AlertButtons.Ok,
                                                     AlertIcons.Error);
                        break;
                    case PreferenceImportResultEnu.ErrorException:
                        this.DialogService.ShowAlert(UtilitiesFactory.Worker.GetBrand().ProductNameShortFormal, CoreLoc.Translated.ErrStrExceptionImportingPreferences, AlertButtons.Ok,
                                                     AlertIcons.Error);
                        break;
                }

            }
        }

        /// <summary>
        /// Commits the current dialog values with SaveSettings and then has Keg write the
        /// preferences to the chosen file. If the save dialog is cancelled, nothing is saved or
        /// written.
        /// </summary>
        private void ExportFile()
        {
            // Suggests the default file name and limits the dialog to XML preferences files.
            var file = this.DialogService.ShowSaveFile(null, REVU_PREFERENCES_FILENAME, OPEN_FILE_FILTERS);
            if (file.Result == BBDialogResult.OK)
            {
                // Saving first means edits made in this dialog session are stored before
                // Keg.Export runs.
                SaveSettings();
                // Keg.Export reports failure through its return value. The alert that follows uses
                // the error text as its title, passes no message and shows the announce icon.
                if (!Keg.Export(file.Path))
                {
                    this.DialogService.ShowAlert(CoreLoc.Translated.ErrStrExceptionExportingPreferences, null, AlertButtons.Ok, AlertIcons.Announce);
                }
            }
        }

        /// <summary>
        /// Restores the group name stored by SaveSettings and falls back to General. Enum.IsDefined
        /// with a string compares enum names exactly, so a missing name, a name in a different
        /// case, or a numeric string such as "3" all lead to General.
        /// </summary>
        private void DefaultSelectTab()
        {
            // Parse runs only after IsDefined has confirmed the exact name, so it does not throw
            // here.
            PreferencePanelGroup panelGroup = Enum.IsDefined(typeof(PreferencePanelGroup), Redline.Core.PreferenceKegManager.ActivePanel)
                ? ((PreferencePanelGroup)Enum.Parse(typeof(PreferencePanelGroup), Redline.Core.PreferenceKegManager.ActivePanel))
                : PreferencePanelGroup.General;
            // Assigning through the property fills SelectedPanels and resets the tab. A stored
            // "Undefined" also parses, but then the setter sees no change and the panel list stays
            // empty.
            SelectedPanelGroup = panelGroup;
        }

        /// <summary>
        /// Created once in the constructor; both properties are get-only.
        /// </summary>
        public RelayCommand<object> ImportCommand { get; }
        public RelayCommand<object> ExportCommand { get; }
        /// <summary>
        /// Overrides the base command with the validate, save and close sequence built in the
        /// constructor.
        /// </summary>
        public override IBBCommand OkCommand { get; }

        /// <summary>
        /// The nine selectable groups. Callers receive the field's own list instance.
        /// </summary>
        public List<PreferencePanelGroup> PanelGroups
        {
            get { return _panelGroups; }
        }

        /// <summary>
        /// The setter compares references, so it notifies only when a different collection object
        /// is assigned. Each group owns its own collection, so every real group change produces a
        /// notification.
        /// </summary>
        public ObservableCollection<PreferencePanel> SelectedPanels
        {
            get { return _selectedPanels; }
            set
            {
                if (_selectedPanels != value)
                {
                    _selectedPanels = value;
                    RaisePropertyChanged("SelectedPanels");
                }
            }
        }
        /// <summary>
        /// Index into SelectedPanels. It notifies only on a real change, so assigning 0 while the
        /// value is already 0 raises nothing.
        /// </summary>
        public int SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (_selectedTab != value)
                {
                    _selectedTab = value;
                    RaisePropertyChanged("SelectedTab");
                }
            }
        }

        /// <summary>
        /// The current group. A change updates SelectedPanels and resets SelectedTab before this
        /// property's own notification is raised. Assigning the value it already holds does nothing
        /// at all.
        /// </summary>
        public PreferencePanelGroup SelectedPanelGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                if (_selectedGroup != value)
                {
                    _selectedGroup = value;
                    // Runs before RaisePropertyChanged, so listeners reacting to the group change
                    // already see the new panel list and tab 0.
                    UpdateSelectedPanels();
                    RaisePropertyChanged("SelectedPanelGroup");
                }
            }
        }

        /// <summary>
        /// Options panel of General. It is built with the DMS manager, checked by ValidateSettings,
        /// saved first in SaveSettings and replaced after an import. Like every panel property
        /// here, it notifies only when a different instance is assigned.
        /// </summary>
        public PreferencePanelOptionsViewModel GeneralSettingsViewModel
        {
            get { return _generalOptionsViewModel; }
            set
            {
                if (_generalOptionsViewModel != value)
                {
                    _generalOptionsViewModel = value;
                    RaisePropertyChanged("GeneralSettingsViewModel");
                }
            }
        }

        /// <summary>
        /// Navigation panel, index 2 of General. It starts from its field initializer and is
        /// replaced after an import.
        /// </summary>
        public PreferencePanelNavigationViewModel NavigationViewModel
        {
            get { return _navigationViewModel; }
            set
            {
                if (_navigationViewModel != value)
                {
                    _navigationViewModel = value;
                    RaisePropertyChanged("NavigationViewModel");
                }
            }
        }

        /// <summary>
        /// Document panel, index 1 of General.
        /// </summary>
        public PreferencePanelDocumentViewModel DocumentViewModel
        {
            get { return _documentViewModel; }
            set
            {
                if (_documentViewModel != value)
                {
                    _documentViewModel = value;
                    RaisePropertyChanged("DocumentViewModel");
                }
            }
        }

        /// <summary>
        /// GridSnap panel, index 3 of General.
        /// </summary>
        public PreferencePanelGridSnapViewModel GridSnapViewModel
        {
            get { return _gridSnapViewModel; }
            set
            {
                if (_gridSnapViewModel != value)
                {
                    _gridSnapViewModel = value;
                    RaisePropertyChanged("GridSnapViewModel");
                }
            }
        }
        /// <summary>
        /// Spelling panel, the last tab of General at index 4.
        /// </summary>
        public PreferencePanelSpellingViewModel SpellingViewModel
        {
            get { return _spellingViewModel; }
            set
            {
                if (_spellingViewModel != value)
                {
                    _spellingViewModel = value;
                    RaisePropertyChanged("SpellingViewModel");
                }
            }
        }

        /// <summary>
        /// Backs the FileAccess panel, index 0 of Interface. It is built with the DMS manager in
        /// both the constructor and ReloadSettings.
        /// </summary>
        public PreferencePanelFileManagerViewModel FileManagerViewModel
        {
            get { return _fileManagerViewModel; }
            set
            {
                if (_fileManagerViewModel != value)
                {
                    _fileManagerViewModel = value;
                    RaisePropertyChanged("FileManagerViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the MarkupsList panel, index 1 of Interface.
        /// </summary>
        public PreferencePanelMarkupsTabViewModel MarkupsTabViewModel
        {
            get { return _markupsTabViewModel; }
            set
            {
                if (_markupsTabViewModel != value)
                {
                    _markupsTabViewModel = value;
                    RaisePropertyChanged("MarkupsTabViewModel");
                }
            }
        }
        /// <summary>
        /// Layers panel, the last tab of Interface.
        /// </summary>
        public PreferencePanelLayersViewModel LayersViewModel
        {
            get { return _layersViewModel; }
            set
            {
                if (_layersViewModel != value)
                {
                    _layersViewModel = value;
                    RaisePropertyChanged("LayersViewModel");
                }
            }
        }
        /// <summary>
        /// Markup panel, the first tab of Tools.
        /// </summary>
        public PreferencePanelMarkupViewModel MarkupViewModel
        {
            get { return _markupViewModel; }
            set
            {
                if (_markupViewModel != value)
                {
                    _markupViewModel = value;
                    RaisePropertyChanged("MarkupViewModel");
                }
            }
        }
        /// <summary>
        /// Signature panel, index 4 of Tools. It is one of the four view models checked by
        /// ValidateSettings.
        /// </summary>
        public PreferencePanelSignatureViewModel SignatureViewModel
        {
            get { return _signatureViewModel; }
            set
            {
                if (_signatureViewModel != value)
                {
                    _signatureViewModel = value;
                    RaisePropertyChanged("SignatureViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the Measurments panel, index 1 of Tools.
        /// </summary>
        public PreferencePanelMeasureViewModel MeasureViewModel
        {
            get { return _measureViewModel; }
            set
            {
                if (_measureViewModel != value)
                {
                    _measureViewModel = value;
                    RaisePropertyChanged("MeasureViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the SketchTools panel, index 2 of Tools.
        /// </summary>
        public PreferencePanelSketchViewModel SketchViewModel
        {
            get { return _sketchViewModel; }
            set
            {
                if (_sketchViewModel != value)
                {
                    _sketchViewModel = value;
                    RaisePropertyChanged("SketchViewModel");
                }
            }
        }
        /// <summary>
        /// Forms panel, index 3 of Tools.
        /// </summary>
        public PreferencePanelFormsViewModel FormsViewModel
        {
            get { return _formsViewModel; }
            set
            {
                if (_formsViewModel != value)
                {
                    _formsViewModel = value;
                    RaisePropertyChanged("FormsViewModel");
                }
            }
        }
        /// <summary>
        /// First tab of the Studio group. It is built with the DMS manager and saved whether or not
        /// Studio access is enabled.
        /// </summary>
        public PreferencePanelStudioOptionsViewModel StudioOptionsViewModel
        {
            get { return _studioOptionsViewModel; }
            set
            {
                if (_studioOptionsViewModel != value)
                {
                    _studioOptionsViewModel = value;
                    RaisePropertyChanged("StudioOptionsViewModel");
                }
            }
        }

        /// <summary>
        /// Servers tab of Studio, validated before OK saves. The setter does not dispose the
        /// instance it replaces; ReloadSettings disposes the old one itself after assigning the new
        /// one.
        /// </summary>
        public PreferencePanelStudioServersViewModel StudioServersViewModel
        {
            get { return _studioServersViewModel; }
            set
            {
                if (_studioServersViewModel != value)
                {
                    _studioServersViewModel = value;
                    RaisePropertyChanged("StudioServersViewModel");
                }
            }
        }
        /// <summary>
        /// First tab of the Window group. Some of its search entries depend on TabletUtil.
        /// </summary>
        public PreferencePanelTabletViewModel TabletViewModel
        {
            get { return _tabletViewModel; }
            set
            {
                if (_tabletViewModel != value)
                {
                    _tabletViewModel = value;
                    RaisePropertyChanged("TabletViewModel");
                }
            }
        }
        /// <summary>
        /// Presentation panel, index 1 of Window.
        /// </summary>
        public PreferencePanelPresentationViewModel PresentationViewModel
        {
            get { return _presentationViewModel; }
            set
            {
                if (_presentationViewModel != value)
                {
                    _presentationViewModel = value;
                    RaisePropertyChanged("PresentationViewModel");
                }
            }
        }
        /// <summary>
        /// WebTab panel, the last tab of Window.
        /// </summary>
        public PreferencePanelWebTabViewModel WebTabViewModel
        {
            get { return _webTabViewModel; }
            set
            {
                if (_webTabViewModel != value)
                {
                    _webTabViewModel = value;
                    RaisePropertyChanged("WebTabViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the SetOptions panel. The categories view model is built on whichever instance
        /// this holds at the time, so replacing only this property leaves categories on the
        /// previous instance.
        /// </summary>
        public PreferencePanelSetsOptionsViewModel SetsOptionsViewModel
        {
            get { return _setsOptionsViewModel; }
            set
            {
                if (_setsOptionsViewModel != value)
                {
                    _setsOptionsViewModel = value;
                    RaisePropertyChanged("SetsOptionsViewModel");
                }
            }
        }
        /// <summary>
        /// Sorting panel, index 1 of Sets.
        /// </summary>
        public PreferencePanelSetsSortingViewModel SetsSortingViewModel
        {
            get { return _setsSortingViewModel; }
            set
            {
                if (_setsSortingViewModel != value)
                {
                    _setsSortingViewModel = value;
                    RaisePropertyChanged("SetsSortingViewModel");
                }
            }
        }
        /// <summary>
        /// Categories panel, index 2 of Sets. It is the first view model ValidateSettings checks.
        /// </summary>
        public PreferencePanelSetsCategoriesViewModel SetsCategoriesViewModel
        {
            get { return _setsCategoriesViewModel; }
            set
            {
                if (_setsCategoriesViewModel != value)
                {
                    _setsCategoriesViewModel = value;
                    RaisePropertyChanged("SetsCategoriesViewModel");
                }
            }
        }
        /// <summary>
        /// Tags panel, the last tab of Sets.
        /// </summary>
        public PreferencePanelSetsTagsViewModel SetsTagsViewModel
        {
            get { return _setsTagsViewModel; }
            set
            {
                if (_setsTagsViewModel != value)
                {
                    _setsTagsViewModel = value;
                    RaisePropertyChanged("SetsTagsViewModel");
                }
            }
        }
        /// <summary>
        /// First tab of the Export group.
        /// </summary>
        public PreferencePanelExportOptionsViewModel ExportOptionsViewModel
        {
            get { return _exportOptionsViewModel; }
            set
            {
                if (_exportOptionsViewModel != value)
                {
                    _exportOptionsViewModel = value;
                    RaisePropertyChanged("ExportOptionsViewModel");
                }
            }
        }
        /// <summary>
        /// Word panel, index 1 of Export.
        /// </summary>
        public PreferencePanelExportWordViewModel ExportWordViewModel
        {
            get { return _exportWordViewModel; }
            set
            {
                if (_exportWordViewModel != value)
                {
                    _exportWordViewModel = value;
                    RaisePropertyChanged("ExportWordViewModel");
                }
            }
        }
        /// <summary>
        /// Excel panel, index 2 of Export.
        /// </summary>
        public PreferencePanelExportExcelViewModel ExportExcelViewModel
        {
            get { return _exportExcelViewModel; }
            set
            {
                if (_exportExcelViewModel != value)
                {
                    _exportExcelViewModel = value;
                    RaisePropertyChanged("ExportExcelViewModel");
                }
            }
        }
        /// <summary>
        /// PowerPoint panel, index 3 of Export.
        /// </summary>
        public PreferencePanelExportPowerPointViewModel ExportPowerPointViewModel
        {
            get { return _exportPowerPointViewModel; }
            set
            {
                if (_exportPowerPointViewModel != value)
                {
                    _exportPowerPointViewModel = value;
                    RaisePropertyChanged("ExportPowerPointViewModel");
                }
            }
        }
        /// <summary>
        /// Images panel, the last tab of Export.
        /// </summary>
        public PreferencePanelExportImagesViewModel ExportImagesViewModel
        {
            get { return _exportImagesViewModel; }
            set
            {
                if (_exportImagesViewModel != value)
                {
                    _exportImagesViewModel = value;
                    RaisePropertyChanged("ExportImagesViewModel");
                }
            }
        }
        /// <summary>
        /// First tab of the Advanced group.
        /// </summary>
        public PreferencePanelRendering2DViewModel Rendering2DViewModel
        {
            get { return _rendering2DViewModel; }
            set
            {
                if (_rendering2DViewModel != value)
                {
                    _rendering2DViewModel = value;
                    RaisePropertyChanged("Rendering2DViewModel");
                }
            }
        }
        /// <summary>
        /// Rendering3D panel, index 1 of Advanced.
        /// </summary>
        public PreferencePanelRendering3DViewModel Rendering3DViewModel
        {
            get { return _rendering3DViewModel; }
            set
            {
                if (_rendering3DViewModel != value)
                {
                    _rendering3DViewModel = value;
                    RaisePropertyChanged("Rendering3DViewModel");
                }
            }
        }
        /// <summary>
        /// JavaScript panel, index 2 of Advanced.
        /// </summary>
        public PreferencePanelJavaScriptViewModel JavaScriptViewModel
        {
            get { return _javaScriptViewModel; }
            set
            {
                if (_javaScriptViewModel != value)
                {
                    _javaScriptViewModel = value;
                    RaisePropertyChanged("JavaScriptViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the PDFA panel, the last tab of Advanced.
        /// </summary>
        public PreferencePanelPDFArchiveViewModel PDFArchiveViewModel
        {
            get { return _pdfArchiveViewModel; }
            set
            {
                if (_pdfArchiveViewModel != value)
                {
                    _pdfArchiveViewModel = value;
                    RaisePropertyChanged("PDFArchiveViewModel");
                }
            }
        }
        /// <summary>
        /// First tab of the Admin group.
        /// </summary>
        public PreferencePanelAdminOptionsViewModel AdminOptionsViewModel
        {
            get { return _adminOptionsViewModel; }
            set
            {
                if (_adminOptionsViewModel != value)
                {
                    _adminOptionsViewModel = value;
                    RaisePropertyChanged("AdminOptionsViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the AdminNetConfig panel, index 1 of Admin.
        /// </summary>
        public PreferencePanelNetConfigViewModel NetConfigViewModel
        {
            get { return _netConfigViewModel; }
            set
            {
                if (_netConfigViewModel != value)
                {
                    _netConfigViewModel = value;
                    RaisePropertyChanged("NetConfigViewModel");
                }
            }
        }
        /// <summary>
        /// Backs the AdminMipConfig panel, the last tab of Admin.
        /// </summary>
        public PreferencePanelMipConfigViewModel MipConfigViewModel
        {
            get { return _mipConfigViewModel; }
            set
            {
                if (_mipConfigViewModel != value)
                {
                    _mipConfigViewModel = value;
                    RaisePropertyChanged("MipConfigViewModel");
                }
            }
        }

        /// <summary>
        /// Releases the servers view model before the base class runs its own close handling.
        /// </summary>
        public override void OnWindowClosed()
        {
            Cleanup();
            base.OnWindowClosed();
        }

        /// <summary>
        /// Disposes whichever servers view model is current. An instance replaced by ReloadSettings
        /// was already disposed there, so it is not disposed again here.
        /// </summary>
        private void Cleanup()
        {
            _studioServersViewModel.Dispose();
        }
    }

}
