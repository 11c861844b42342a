/*
 * Exposes a long run of string values as read-only instance properties of the sealed partial class
 * Translated, each one forwarding to the member of the same name on Resources, which the using
 * directive inside the namespace brings in from Mirilix.Plugin.Localization.Properties.Translated.
 * Every getter is an expression body with no backing field, so the class keeps no state and caches
 * nothing, and each read goes straight to Resources. Callers reach these values through an
 * instance of Translated rather than through Resources directly. No property depends on another,
 * and no order of access is required.
 */
namespace Mirilix.Plugin.Localization
{
    using Mirilix.Plugin.Localization.Properties.Translated;

    public sealed partial class Translated
    {
        /// <summary>
        /// Every property below follows the same pattern: the getter runs on each access and
        /// returns whatever Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff
        /// yields at that moment. If that value changes between two reads, the second read sees the
        /// new one, because nothing is stored here. The property name and the Resources member name
        /// must match exactly, and renaming a member on Resources breaks the build here until this
        /// forwarder is renamed too.
        /// </summary>
        public string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff => Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff;
        public string StrPDFFilter => Resources.StrPDFFilter;
        public string StrPleaseDescribeYourProblemBelow => Resources.StrPleaseDescribeYourProblemBelow;
        public string StrPowerPointPresentationFilter => Resources.StrPowerPointPresentationFilter;
        public string StrPowerPointShowFilter => Resources.StrPowerPointShowFilter;
        public string StrPowerPointTemplateFilter => Resources.StrPowerPointTemplateFilter;
        public string StrPreparingElements => Resources.StrPreparingElements;
        public string StrProcessing => Resources.StrProcessing;
        public string StrProcessingElement => Resources.StrProcessingElement;
        /// <summary>
        /// StrProcessingElement2 is a separate key from StrProcessingElement on the line above and
        /// reads its own Resources member, so the two can return different text. Changing one of
        /// them leaves the other untouched.
        /// </summary>
        public string StrProcessingElement2 => Resources.StrProcessingElement2;
        public string StrProcessingSingleElement => Resources.StrProcessingSingleElement;
        /// <summary>
        /// The value is handed back exactly as Resources returns it. If the text holds
        /// placeholders, the caller has to fill them in, for example with string.Format, because
        /// this getter does no formatting.
        /// </summary>
        public string StrProcessingXofY => Resources.StrProcessingXofY;
        public string StrProduct => Resources.StrProduct;
        public string StrProgressInitializing => Resources.StrProgressInitializing;
        public string StrRebuildMedia => Resources.StrRebuildMedia;
        public string StrRename => Resources.StrRename;
        public string StrRTFFilter => Resources.StrRTFFilter;
        public string StrSaveJobBeforeExiting => Resources.StrSaveJobBeforeExiting;
        public string StrSavePDFFile => Resources.StrSavePDFFile;
        public string StrSaveToClipboard => Resources.StrSaveToClipboard;
        public string StrSaveU3DFile => Resources.StrSaveU3DFile;
        public string StrSecureFileError => Resources.StrSecureFileError;
        public string StrSecureSingleFileError => Resources.StrSecureSingleFileError;
        public string StrSend => Resources.StrSend;
        public string StrShortcutDescRevu => Resources.StrShortcutDescRevu;
        public string StrShortcutDescStapler => Resources.StrShortcutDescStapler;
        public string StrShortcutNamePrinter => Resources.StrShortcutNamePrinter;
        public string StrShortcutNameStapler => Resources.StrShortcutNameStapler;
        public string StrShortcutSendToPrinter => Resources.StrShortcutSendToPrinter;
        public string StrShortcutSendToStapler => Resources.StrShortcutSendToStapler;
        /// <summary>
        /// A getter adds no check of its own. If the Resources member returns null or an empty
        /// string, the caller gets that same value unchanged, because no fallback text is applied
        /// here.
        /// </summary>
        public string StrSkip => Resources.StrSkip;
        public string StrSolidWorksFilesFilter => Resources.StrSolidWorksFilesFilter;
        public string StrStartPortMonitor => Resources.StrStartPortMonitor;
        public string StrSuccess => Resources.StrSuccess;
        public string StrTitleConfigureJob => Resources.StrTitleConfigureJob;
        public string StrTitleConfirmOverwrite => Resources.StrTitleConfirmOverwrite;
        public string StrU3DFilter => Resources.StrU3DFilter;
        public string StrU3DProgress => Resources.StrU3DProgress;
        public string StrUntitledJob => Resources.StrUntitledJob;
        public string StrVersion => Resources.StrVersion;
        public string StrWarning => Resources.StrWarning;
        public string StrWarnStaplerWizardOverwrite => Resources.StrWarnStaplerWizardOverwrite;
        public string StrWinTenSetDefaultViewer => Resources.StrWinTenSetDefaultViewer;
        public string StrWordDocumentFilter => Resources.StrWordDocumentFilter;
        public string StrWordTemplateFilter => Resources.StrWordTemplateFilter;
        public string StrWorksheetScale => Resources.StrWorksheetScale;
        public string StrXFAFileError => Resources.StrXFAFileError;
        public string StrXMLFilter => Resources.StrXMLFilter;
        public string StrZero => Resources.StrZero;
        /// <summary>
        /// SuperTip-prefixed properties form their own group but work the same way as the Str ones:
        /// a direct read of the matching Resources member on every call.
        /// </summary>
        public string SuperTipAbout => Resources.SuperTipAbout;
        public string SuperTipBatch => Resources.SuperTipBatch;
        public string SuperTipChangeSettings => Resources.SuperTipChangeSettings;
        public string SuperTipCreatePDF => Resources.SuperTipCreatePDF;
        public string SuperTipExpress => Resources.SuperTipExpress;
        public string SuperTipHelp => Resources.SuperTipHelp;
        public string SuperTipShowLog => Resources.SuperTipShowLog;
        /// <summary>
        /// The upper-case, underscore-separated names such as SW_AUTOMATION_ERROR are kept exactly
        /// as written because they must equal the Resources member names. Changing their casing
        /// here to match the PascalCase properties would no longer compile against Resources.
        /// </summary>
        public string SW_AUTOMATION_ERROR => Resources.SW_AUTOMATION_ERROR;
        public string SW_FILE_PROPERTIES_BLANK_NAME_ERROR => Resources.SW_FILE_PROPERTIES_BLANK_NAME_ERROR;
        public string SW_FILE_PROPERTIES_FILE_EXISTS => Resources.SW_FILE_PROPERTIES_FILE_EXISTS;
        public string SW_FILE_PROPERTIES_IMPORT_WARNING => Resources.SW_FILE_PROPERTIES_IMPORT_WARNING;
        public string SW_FILE_PROPERTIES_INVALID_FILENAME => Resources.SW_FILE_PROPERTIES_INVALID_FILENAME;
        public string SW_FILE_PROPERTIES_REQUIRED_FIELDS => Resources.SW_FILE_PROPERTIES_REQUIRED_FIELDS;
        public string SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR => Resources.SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR;
        public string SW_PAGE_SETUP_INVALID_LINEWEIGHTS => Resources.SW_PAGE_SETUP_INVALID_LINEWEIGHTS;
        /// <summary>
        /// Tab, TextBox and Toolbar entries take their prefixes from the Resources member names
        /// they forward to, and nothing else ties them to any control. The link is by name only.
        /// </summary>
        public string TabPageNetConfig => Resources.TabPageNetConfig;
        public string TabPagePageSizes => Resources.TabPagePageSizes;
        public string TabPagePlugin => Resources.TabPagePlugin;
        public string TabPagePrinter => Resources.TabPagePrinter;
        public string TEMP_FILE_DELETION => Resources.TEMP_FILE_DELETION;
        public string TextBoxNetPrinterDriverToolTip => Resources.TextBoxNetPrinterDriverToolTip;
        public string TextBoxOffsetFromCornerY => Resources.TextBoxOffsetFromCornerY;
        public string TextBoxPC3FolderToolTip => Resources.TextBoxPC3FolderToolTip;
        public string TextBoxPDFDir => Resources.TextBoxPDFDir;
        public string TextBoxPDFFile => Resources.TextBoxPDFFile;
        public string ToolbarBatch => Resources.ToolbarBatch;
        public string ToolbarBatchPDFToolTip => Resources.ToolbarBatchPDFToolTip;
        /// <summary>
        /// The numbered ToolBarButtonN and ToolBarButtonNTag properties come in separate pairs,
        /// each reading its own Resources member. A Tag entry does not derive its value from the
        /// plain entry with the same number.
        /// </summary>
        public string ToolBarButton1 => Resources.ToolBarButton1;
        public string ToolBarButton1Tag => Resources.ToolBarButton1Tag;
        public string ToolBarButton2 => Resources.ToolBarButton2;
        public string ToolBarButton2Tag => Resources.ToolBarButton2Tag;
        public string ToolBarButton3 => Resources.ToolBarButton3;
        public string ToolBarButton3Tag => Resources.ToolBarButton3Tag;
        public string ToolBarButton4 => Resources.ToolBarButton4;
        public string ToolBarButton4Tag => Resources.ToolBarButton4Tag;
        /// <summary>
        /// Each property in this run is independent, so adding or removing one affects no other
        /// forwarder in the class.
        /// </summary>
        public string ToolBarButton5Tag => Resources.ToolBarButton5Tag;
        public string ToolBarButton6 => Resources.ToolBarButton6;
        public string ToolBarButton6Tag => Resources.ToolBarButton6Tag;
        public string ToolBarButton7 => Resources.ToolBarButton7;
        public string ToolBarButton7Tag => Resources.ToolBarButton7Tag;
        public string ToolBarButton8 => Resources.ToolBarButton8;
        public string ToolBarButton8Tag => Resources.ToolBarButton8Tag;
        public string ToolBarButtonAddDrawingToolTipText => Resources.ToolBarButtonAddDrawingToolTipText;
        public string ToolBarButtonBookmarks => Resources.ToolBarButtonBookmarks;
        public string ToolBarButtonBookmarksToolTipText => Resources.ToolBarButtonBookmarksToolTipText;
        /// <summary>
        /// The _FormCustomizeFileProperties suffix is part of the Resources member name. It keeps
        /// these entries apart from similarly named ones, such as
        /// ToolBarButtonOrgDeleteToolTipText, which read different Resources members.
        /// </summary>
        public string ToolBarButtonDeleteToolTipText_FormCustomizeFileProperties => Resources.ToolBarButtonDeleteToolTipText_FormCustomizeFileProperties;
        public string ToolBarButtonDownToolTipText_FormCustomizeFileProperties => Resources.ToolBarButtonDownToolTipText_FormCustomizeFileProperties;
        public string ToolBarButtonLayouts => Resources.ToolBarButtonLayouts;
        public string ToolBarButtonLayoutsToolTipText => Resources.ToolBarButtonLayoutsToolTipText;
        public string ToolBarButtonLogging => Resources.ToolBarButtonLogging;
        public string ToolBarButtonLoggingToolTipText => Resources.ToolBarButtonLoggingToolTipText;
        public string ToolBarButtonOrgDelete => Resources.ToolBarButtonOrgDelete;
        public string ToolBarButtonOrgDeleteToolTipText => Resources.ToolBarButtonOrgDeleteToolTipText;
        public string ToolBarButtonOrgDownToolTipText => Resources.ToolBarButtonOrgDownToolTipText;
        public string ToolBarButtonOrgUp => Resources.ToolBarButtonOrgUp;
        public string ToolBarButtonOrgUpToolTipText => Resources.ToolBarButtonOrgUpToolTipText;
        public string ToolBarButtonPageSetup => Resources.ToolBarButtonPageSetup;
        public string ToolBarButtonPageSetupToolTipText => Resources.ToolBarButtonPageSetupToolTipText;
        public string ToolBarButtonPlotFileName => Resources.ToolBarButtonPlotFileName;
        public string ToolBarButtonPlotFileNameToolTipText => Resources.ToolBarButtonPlotFileNameToolTipText;
        public string ToolBarButtonPrintPDFBatch => Resources.ToolBarButtonPrintPDFBatch;
        public string ToolBarButtonPrintPDFBatchToolTipText => Resources.ToolBarButtonPrintPDFBatchToolTipText;
        public string ToolBarButtonSaveList => Resources.ToolBarButtonSaveList;
        public string ToolBarButtonSaveListToolTipText => Resources.ToolBarButtonSaveListToolTipText;
        public string ToolBarButtonSortToolTipText => Resources.ToolBarButtonSortToolTipText;
        public string ToolBarButtonUpToolTipText_FormCustomizeFileProperties => Resources.ToolBarButtonUpToolTipText_FormCustomizeFileProperties;
        public string ToolbarChangeSettings => Resources.ToolbarChangeSettings;
        public string ToolbarChangeSettingsToolTip => Resources.ToolbarChangeSettingsToolTip;
        public string ToolbarCreatePDF => Resources.ToolbarCreatePDF;
        public string ToolbarSelectFolders => Resources.ToolbarSelectFolders;
        public string ToolbarSharePDF => Resources.ToolbarSharePDF;
        /// <summary>
        /// ToolStrip-prefixed entries are kept separate from the ToolBar-prefixed ones above, and
        /// ToolStripButton3 reads a different Resources member than ToolBarButton3.
        /// </summary>
        public string ToolStripButton3 => Resources.ToolStripButton3;
        public string ToolStripButton3ToolTipText => Resources.ToolStripButton3ToolTipText;
        public string ToolStripButton5 => Resources.ToolStripButton5;
        public string ToolStripButton5ToolTipText => Resources.ToolStripButton5ToolTipText;
        public string ToolStripButtonAddFile => Resources.ToolStripButtonAddFile;
        public string ToolStripButtonDelete => Resources.ToolStripButtonDelete;
        public string ToolStripButtonNewJob => Resources.ToolStripButtonNewJob;
        public string ToolStripButtonOpenJob => Resources.ToolStripButtonOpenJob;
        public string ToolStripButtonSaveJob => Resources.ToolStripButtonSaveJob;
        public string ToolStripButtonStaple => Resources.ToolStripButtonStaple;
        public string ToolStripMenuItemClearStatus => Resources.ToolStripMenuItemClearStatus;
        public string ToolTipField => Resources.ToolTipField;
        public string UnableToOverwrite => Resources.UnableToOverwrite;
        public string UnitHandlingUpDownTop => Resources.UnitHandlingUpDownTop;
        public string UnknownConversionError => Resources.UnknownConversionError;
        public string UnknownPostprocessingError => Resources.UnknownPostprocessingError;
        public string UnsupportedFunctionality => Resources.UnsupportedFunctionality;
        /// <summary>
        /// The unit names come back as plain text, so no conversion between inches, millimetres or
        /// pixels happens in this class.
        /// </summary>
        public string UtilMsgUnitsInches => Resources.UtilMsgUnitsInches;
        public string UtilMsgUnitsMM => Resources.UtilMsgUnitsMM;
        public string UtilMsgUnitsPixels => Resources.UtilMsgUnitsPixels;
        public string ViewLogFolderToolStripMenuItem => Resources.ViewLogFolderToolStripMenuItem;
        public string ViewLogToolStripMenuItem => Resources.ViewLogToolStripMenuItem;
        public string ViewTheLogQuery => Resources.ViewTheLogQuery;
        /// <summary>
        /// The Vt-prefixed run is a sequence of independent forwarders like the rest.
        /// VtPresureLossReport is spelled as it stands, matching its Resources member, and
        /// correcting the spelling here alone would break the binding to Resources.
        /// </summary>
        public string VtAreaPlan => Resources.VtAreaPlan;
        public string VtCeilingPlan => Resources.VtCeilingPlan;
        public string VtColumnSchedule => Resources.VtColumnSchedule;
        public string VtCostReport => Resources.VtCostReport;
        public string VtDetail => Resources.VtDetail;
        public string VtDraftingView => Resources.VtDraftingView;
        public string VtDrawingSheet => Resources.VtDrawingSheet;
        public string VtElevation => Resources.VtElevation;
        public string VtEngineeringPlan => Resources.VtEngineeringPlan;
        public string VtFloorPlan => Resources.VtFloorPlan;
        public string VtLegend => Resources.VtLegend;
        public string VtLoadsReport => Resources.VtLoadsReport;
        public string VtPanelSchedule => Resources.VtPanelSchedule;
        public string VtPresureLossReport => Resources.VtPresureLossReport;
        public string VtRendering => Resources.VtRendering;
        public string VtReport => Resources.VtReport;
        public string VtSchedule => Resources.VtSchedule;
        public string VtSection => Resources.VtSection;
        public string VtThreeD => Resources.VtThreeD;
        public string VtWalkthrough => Resources.VtWalkthrough;
        public string Width => Resources.Width;
        public string WizardToolStripMenuItem => Resources.WizardToolStripMenuItem;
        public string WORD_PAGE_SETUP_INVALID_MARGINS => Resources.WORD_PAGE_SETUP_INVALID_MARGINS;
        /// <summary>
        /// From DisplayedSortOptions onward, the entries start a second alphabetical run instead of
        /// continuing the first. Before adding a key, search both runs to avoid declaring a
        /// property with the same name twice, which would fail to compile.
        /// </summary>
        public string DisplayedSortOptions => Resources.DisplayedSortOptions;
        public string ErrConversionFailedWordWasBusy => Resources.ErrConversionFailedWordWasBusy;
        public string ErrorUnknown => Resources.ErrorUnknown;
        public string ErrorValidValues => Resources.ErrorValidValues;
        public string ErrStrPathTooLong => Resources.ErrStrPathTooLong;
        public string ErrStrStaplerSignIntoRevu => Resources.ErrStrStaplerSignIntoRevu;
        public string ErrTitleFileNameLength => Resources.ErrTitleFileNameLength;
        public string MsgComplete => Resources.MsgComplete;
        public string MsgPluginLoadText => Resources.MsgPluginLoadText;
        public string MsgProcessNotResponding => Resources.MsgProcessNotResponding;
        public string MsgProcessNotRunning => Resources.MsgProcessNotRunning;
        public string MsgProcessResponding => Resources.MsgProcessResponding;
        /// <summary>
        /// MsgProcessTermunated keeps the exact spelling of its Resources member, because the two
        /// names have to match character for character for the forwarder to compile.
        /// </summary>
        public string MsgProcessTermunated => Resources.MsgProcessTermunated;
        public string MsgReinstallPrinter => Resources.MsgReinstallPrinter;
        public string MsgResetDefaults => Resources.MsgResetDefaults;
        public string MsgSelectBBPC3Files => Resources.MsgSelectBBPC3Files;
        public string MsgSelectFolderEmail => Resources.MsgSelectFolderEmail;
        public string MsgSelectFolderNetConfig => Resources.MsgSelectFolderNetConfig;
        public string MsgSelectFolderPageSetup => Resources.MsgSelectFolderPageSetup;
        /// <summary>
        /// NA is a two-letter name used as it stands, and like the others it simply returns
        /// Resources.NA on each read.
        /// </summary>
        public string NA => Resources.NA;
        /// <summary>
        /// PleaseUpgradeStapler is the last forwarder in the class. A new entry can be added
        /// anywhere in the class body, as long as a Resources member with the same name exists.
        /// </summary>
        public string PleaseUpgradeStapler => Resources.PleaseUpgradeStapler;
    }
}
