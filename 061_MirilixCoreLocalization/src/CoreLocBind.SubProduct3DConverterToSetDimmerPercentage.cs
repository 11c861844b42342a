/*
 * Exposes a block of localized text entries as read-only string properties on the partial class
 * CoreLocBind. Each property returns the member of the same or a closely related name on
 * Resources, from the imported Properties namespace. No field, cache or logic sits between the
 * caller and Resources. Every read evaluates the matching Resources member again, so the caller
 * sees whatever that member yields at that moment. The properties do not depend on one another and
 * need no call order, and they share one member namespace with any other part of CoreLocBind.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each entry in this part follows one pattern: an expression-bodied getter with no setter,
        /// forwarding to Resources. To add an entry, add the member to Resources and a line here.
        /// If the property name is already declared in any part of CoreLocBind, the build fails. It
        /// also fails if the named Resources member does not exist or cannot be converted to
        /// string.
        /// </summary>
        public string SubProduct3DConverter => Resources.SubProduct3DConverter;

        /// <summary>
        /// No instance state is read, but the entries are instance properties, so a caller needs a
        /// CoreLocBind object to reach them. Making them static would break every caller that
        /// reaches them through an instance, because C# does not allow static members to be
        /// accessed that way.
        /// </summary>
        public string SubProductCopyConverter => Resources.SubProductCopyConverter;

        public string SubProductDWFConverter => Resources.SubProductDWFConverter;

        public string SubProductExcel => Resources.SubProductExcel;

        public string SubProductFTP => Resources.SubProductFTP;

        public string SubProductImageConverter => Resources.SubProductImageConverter;

        public string SubProductInventor => Resources.SubProductInventor;

        public string SubProductMIMEConverter => Resources.SubProductMIMEConverter;

        public string SubProductNavisworksPlugin => Resources.SubProductNavisworksPlugin;

        public string SubProductOutlook => Resources.SubProductOutlook;

        public string SubProductPDFLibrary => Resources.SubProductPDFLibrary;

        public string SubProductPlugin => Resources.SubProductPlugin;

        public string SubProductPowerPoint => Resources.SubProductPowerPoint;

        public string SubProductPSEngine => Resources.SubProductPSEngine;

        public string SubProductRevitPlugin => Resources.SubProductRevitPlugin;

        public string SubProductScriptEngine => Resources.SubProductScriptEngine;

        public string SubProductSketchup => Resources.SubProductSketchup;

        public string SubProductStampEditor => Resources.SubProductStampEditor;

        public string SubProductWord => Resources.SubProductWord;

        /// <summary>
        /// The SuperTip group returns text exactly as Resources supplies it. This class does not
        /// trim, format or check it.
        /// </summary>
        public string SuperTipAbout => Resources.SuperTipAbout;

        public string SuperTipBatch => Resources.SuperTipBatch;

        public string SuperTipChangeSettings => Resources.SuperTipChangeSettings;

        public string SuperTipCreatePDF => Resources.SuperTipCreatePDF;

        public string SuperTipExpress => Resources.SuperTipExpress;

        public string SuperTipHelp => Resources.SuperTipHelp;

        public string SuperTipShowLog => Resources.SuperTipShowLog;

        /// <summary>
        /// The value comes wholly from Resources. Nothing here checks that it is well formed before
        /// a caller shows or uses it.
        /// </summary>
        public string SupportEmail => Resources.SupportEmail;

        /// <summary>
        /// Upper-case entries keep the exact spelling of their Resources member, underscores
        /// included, because the property body names that member directly.
        /// </summary>
        public string SW_AUTOMATION_ERROR => Resources.SW_AUTOMATION_ERROR;

        public string SW_FILE_ATTACH_INVALID_SELECTION => Resources.SW_FILE_ATTACH_INVALID_SELECTION;

        public string SW_FILE_ATTACH_NO_DEPENDANCIES => Resources.SW_FILE_ATTACH_NO_DEPENDANCIES;

        public string SW_FILE_PROPERTIES_BLANK_NAME_ERROR => Resources.SW_FILE_PROPERTIES_BLANK_NAME_ERROR;

        public string SW_FILE_PROPERTIES_FILE_EXISTS => Resources.SW_FILE_PROPERTIES_FILE_EXISTS;

        public string SW_FILE_PROPERTIES_IMPORT_WARNING => Resources.SW_FILE_PROPERTIES_IMPORT_WARNING;

        public string SW_FILE_PROPERTIES_INVALID_FILENAME => Resources.SW_FILE_PROPERTIES_INVALID_FILENAME;

        public string SW_FILE_PROPERTIES_REQUIRED_FIELDS => Resources.SW_FILE_PROPERTIES_REQUIRED_FIELDS;

        public string SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR => Resources.SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR;

        public string SW_PAGE_SETUP_INVALID_LINEWEIGHTS => Resources.SW_PAGE_SETUP_INVALID_LINEWEIGHTS;

        public string TEXT_STAMP_EX_NO_STAMP_SELECTED => Resources.TEXT_STAMP_EX_NO_STAMP_SELECTED;

        public string TEXT_STAMP_EX_STAMP_NOT_FOUND => Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND;

        public string TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT => Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT;

        public string ToolbarBatch => Resources.ToolbarBatch;

        public string ToolbarChangeSettings => Resources.ToolbarChangeSettings;

        public string ToolbarSharePDF => Resources.ToolbarSharePDF;

        /// <summary>
        /// The trailing underscores belong to both the property name and the Resources member name.
        /// Renaming either side alone breaks the build or the callers.
        /// </summary>
        public string ToolTipFileCheckedOutTo__ => Resources.ToolTipFileCheckedOutTo__;

        public string ToolTipFileCheckedOutToYou => Resources.ToolTipFileCheckedOutToYou;

        public string ToolTipStamp => Resources.ToolTipStamp;

        public string UnableToOverwrite => Resources.UnableToOverwrite;

        public string UNCPathAccessDeniedMessage => Resources.UNCPathAccessDeniedMessage;

        /// <summary>
        /// The Units group returns display text only. Reading these properties performs no
        /// conversion between units.
        /// </summary>
        public string UnitsAcre => Resources.UnitsAcre;

        public string UnitsFt => Resources.UnitsFt;

        public string UnitsFtFraction => Resources.UnitsFtFraction;

        public string UnitsFtIn => Resources.UnitsFtIn;

        public string UnitsHectare => Resources.UnitsHectare;

        public string UnitsInFraction => Resources.UnitsInFraction;

        public string UnitsKm => Resources.UnitsKm;

        public string UnitsM => Resources.UnitsM;

        public string UnitsMi => Resources.UnitsMi;

        public string UnitsTsubo => Resources.UnitsTsubo;

        public string UnitsTsuboKanji => Resources.UnitsTsuboKanji;

        public string UnitsYd => Resources.UnitsYd;

        public string UnknownConversionError => Resources.UnknownConversionError;

        public string UnknownPostprocessingError => Resources.UnknownPostprocessingError;

        public string UnsupportedFunctionality => Resources.UnsupportedFunctionality;

        /// <summary>
        /// Like every entry here, this URL string is returned as stored, with no check that it
        /// forms a usable address.
        /// </summary>
        public string URLAboutStudio => Resources.URLAboutStudio;

        public string URLProductResources => Resources.URLProductResources;

        public string URLProductUpdates => Resources.URLProductUpdates;

        public string UtilMsgUnitsPixels => Resources.UtilMsgUnitsPixels;

        public string ViewTheLogQuery => Resources.ViewTheLogQuery;

        /// <summary>
        /// The vt group follows the same forwarding pattern. Each getter is independent, so the
        /// order of lines within the group has no effect on behaviour.
        /// </summary>
        public string vtAreaPlan => Resources.vtAreaPlan;

        public string vtCeilingPlan => Resources.vtCeilingPlan;

        public string vtColumnSchedule => Resources.vtColumnSchedule;

        public string vtCostReport => Resources.vtCostReport;

        public string vtDraftingView => Resources.vtDraftingView;

        public string vtElevation => Resources.vtElevation;

        public string vtEngineeringPlan => Resources.vtEngineeringPlan;

        public string vtFloorPlan => Resources.vtFloorPlan;

        public string vtLoadsReport => Resources.vtLoadsReport;

        public string vtPanelSchedule => Resources.vtPanelSchedule;

        /// <summary>
        /// The name must match the Resources member letter for letter. Changing it on only one side
        /// breaks the build, and changing the property name also breaks every caller that uses it.
        /// </summary>
        public string vtPresureLossReport => Resources.vtPresureLossReport;

        public string vtSchedule => Resources.vtSchedule;

        public string vtSection => Resources.vtSection;

        public string vtWalkthrough => Resources.vtWalkthrough;

        public string WARN_ADD_DUPLICATE => Resources.WARN_ADD_DUPLICATE;

        public string WarnAlignPoints => Resources.WarnAlignPoints;

        public string WarnBetaIsOver => Resources.WarnBetaIsOver;

        public string WarnCompareOpenInRevu => Resources.WarnCompareOpenInRevu;

        public string WarnCompareSaveReadOnly => Resources.WarnCompareSaveReadOnly;

        public string WarnCompareSelectTwoDocs => Resources.WarnCompareSelectTwoDocs;

        public string WarnFileCheckedOutOnDifferentMachine => Resources.WarnFileCheckedOutOnDifferentMachine;

        public string WarnNewSet => Resources.WarnNewSet;

        /// <summary>
        /// This numbered entry and the unnumbered one above it read two separate Resources members,
        /// so the pair can carry different text.
        /// </summary>
        public string WarnNewSet2 => Resources.WarnNewSet2;

        /// <summary>
        /// As with other entries, the spelling is shared with the Resources member. A one-sided
        /// rename fails to compile.
        /// </summary>
        public string WarnNoCofigColumnMatch => Resources.WarnNoCofigColumnMatch;

        public string WarnNoColumnsSelected => Resources.WarnNoColumnsSelected;

        /// <summary>
        /// This entry is distinct from the one above it and reads its own Resources member.
        /// Removing either one does not redirect callers to the other.
        /// </summary>
        public string WarnNoColumnsSelected1 => Resources.WarnNoColumnsSelected1;

        public string WarnOldSetLine1 => Resources.WarnOldSetLine1;

        public string WarnOldSetOpenLine2 => Resources.WarnOldSetOpenLine2;

        public string WarnOldSetSaveLine2 => Resources.WarnOldSetSaveLine2;

        public string WarnOnlyEmptySelected => Resources.WarnOnlyEmptySelected;

        public string WarnPermissionsWillNotTakeEffect => Resources.WarnPermissionsWillNotTakeEffect;

        public string WarnSelectReportFilename => Resources.WarnSelectReportFilename;

        public string WarnStartOnlyOpenTrustedSourceFiles => Resources.WarnStartOnlyOpenTrustedSourceFiles;

        public string WarnStrBadScaleFormat => Resources.WarnStrBadScaleFormat;

        public string WarnStrBatchSummaryFileOpenOther => Resources.WarnStrBatchSummaryFileOpenOther;

        public string WarnStrBatchSummaryFileOpenRevu => Resources.WarnStrBatchSummaryFileOpenRevu;

        public string WarnStrBatchSummaryNewFiles => Resources.WarnStrBatchSummaryNewFiles;

        public string WarnStrBatchSummaryNoAnnoFilename => Resources.WarnStrBatchSummaryNoAnnoFilename;

        public string WarnStrBatchSummaryNoAnnotations => Resources.WarnStrBatchSummaryNoAnnotations;

        public string WarnStrBatchSummaryNoMarkup => Resources.WarnStrBatchSummaryNoMarkup;

        public string WarnStrBrokenBookmarks => Resources.WarnStrBrokenBookmarks;

        public string WarnStrByChoosingNotToMigratePendingChangesMayBeLost => Resources.WarnStrByChoosingNotToMigratePendingChangesMayBeLost;

        public string WarnStrPlaceRename => Resources.WarnStrPlaceRename;

        public string WarnStrStampFileProtected => Resources.WarnStrStampFileProtected;

        public string WarnStrCanNotFillDynamicXFAFormFiles => Resources.WarnStrCanNotFillDynamicXFAFormFiles;

        public string WarnStrChangedCategorizeBy => Resources.WarnStrChangedCategorizeBy;

        public string WarnStrChoiceItemDuplicateImport => Resources.WarnStrChoiceItemDuplicateImport;

        public string WarnStrCouldNotAddPFXToTrustedIDs => Resources.WarnStrCouldNotAddPFXToTrustedIDs;

        public string WarnStrDeleteUnavailableDigitalID => Resources.WarnStrDeleteUnavailableDigitalID;

        public string WarnStrDeleteVersion => Resources.WarnStrDeleteVersion;

        public string WarnStrDocTryingToPrint => Resources.WarnStrDocTryingToPrint;

        public string WarnStrEmptySharePointSite => Resources.WarnStrEmptySharePointSite;

        public string WarnStrEnableDynamicXFA => Resources.WarnStrEnableDynamicXFA;

        public string WarnStrExtremeFeaturesMissing => Resources.WarnStrExtremeFeaturesMissing;

        public string WarnStrFollowingCouldNotProcessedDueToFontLicensing => Resources.WarnStrFollowingCouldNotProcessedDueToFontLicensing;

        public string WarnStrInstallMediaFoundationVideo => Resources.WarnStrInstallMediaFoundationVideo;

        public string WarnStrInvalidManualCategory => Resources.WarnStrInvalidManualCategory;

        public string WarnStrJavaScriptDisabled => Resources.WarnStrJavaScriptDisabled;

        public string WarnStrLaunchURL => Resources.WarnStrLaunchURL;

        public string WarnStrMarkForRedaction => Resources.WarnStrMarkForRedaction;

        public string WarnStrMultiByteFontToSingleByte => Resources.WarnStrMultiByteFontToSingleByte;

        public string WarnStrMustApplyColumnTempateBeforeContinuing => Resources.WarnStrMustApplyColumnTempateBeforeContinuing;

        public string WarnStrNoMarkupsToExport => Resources.WarnStrNoMarkupsToExport;

        public string WarnStrNoSharePointConfiguredYet => Resources.WarnStrNoSharePointConfiguredYet;

        public string WarnStrOneDocMissingPoints => Resources.WarnStrOneDocMissingPoints;

        public string WarnStrOneDocMissingRegion => Resources.WarnStrOneDocMissingRegion;

        public string WarnStrOpenActionHarmful => Resources.WarnStrOpenActionHarmful;

        public string WarnStrRedactAnnotSave => Resources.WarnStrRedactAnnotSave;

        public string WarnStrResetColumnsBackToDefaultOrder => Resources.WarnStrResetColumnsBackToDefaultOrder;

        public string WarnStrRestoreVersion => Resources.WarnStrRestoreVersion;

        public string WarnStrRiseDrop => Resources.WarnStrRiseDrop;

        public string WarnStrSaveDocBeforeCompare => Resources.WarnStrSaveDocBeforeCompare;

        public string WarnStrSaveToolsetBeforeExport => Resources.WarnStrSaveToolsetBeforeExport;

        public string WarnStrSelectCustomSaveLocation => Resources.WarnStrSelectCustomSaveLocation;

        public string WarnStrServerCheckinInProgress => Resources.WarnStrServerCheckinInProgress;

        public string WarnStrSetAutoCategoryChanged => Resources.WarnStrSetAutoCategoryChanged;

        public string WarnStrSetsFileVersion => Resources.WarnStrSetsFileVersion;

        /// <summary>
        /// The property name leaves out a word that the Resources member keeps. A rename on either
        /// side must update this line by hand, and a search for the property name alone will not
        /// find the Resources entry.
        /// </summary>
        public string WarnStrTheFolderCantBeUsed => Resources.WarnStrTheSelectedFolderCantBeUsed;

        public string WarnStrThisActionRequiresAScale => Resources.WarnStrThisActionRequiresAScale;

        public string WarnStrTrialHasExpired => Resources.WarnStrTrialHasExpired;

        public string WarnStrTrialHasExpired_Beta => Resources.WarnStrTrialHasExpired_Beta;

        public string WarnStrWebTabDebuggingMessages => Resources.WarnStrWebTabDebuggingMessages;

        public string WarnStrYouOriginallyCheckedOutXOnADifferentMachine => Resources.WarnStrYouOriginallyCheckedOutXOnADifferentMachine;

        public string WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect => Resources.WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect;

        public string WarnTooltipColumnCalculationOrder => Resources.WarnTooltipColumnCalculationOrder;

        public string WarnZipFileNoProfile => Resources.WarnZipFileNoProfile;

        public string WORD_PAGE_SETUP_INVALID_MARGINS => Resources.WORD_PAGE_SETUP_INVALID_MARGINS;

        public string WrongVersion => Resources.WrongVersion;

        /// <summary>
        /// From this entry on, the list is not alphabetical. Before adding a name, search every
        /// part of CoreLocBind for it, because a duplicate declaration fails to compile.
        /// </summary>
        public string StrWorkflowWizard => Resources.StrWorkflowWizard;

        public string StrWorkflowWizardDescription => Resources.StrWorkflowWizardDescription;

        public string StrErrorImportingWorkflow => Resources.StrErrorImportingWorkflow;

        public string StrRGBColon => Resources.StrRGBColon;

        public string ErrCannotLoadUrlX => Resources.ErrCannotLoadUrlX;

        /// <summary>
        /// The Encrypt entries return label text only. Reading them configures or performs no
        /// encryption.
        /// </summary>
        public string Encrypt128RC4 => Resources.Encrypt128RC4;

        public string Encrypt128AES => Resources.Encrypt128AES;

        public string Encrypt256AES => Resources.Encrypt256AES;

        public string StrShowDocumentProperties => Resources.StrShowDocumentProperties;

        public string StrFileTypeColon => Resources.StrFileTypeColon;

        public string StrFillColon => Resources.StrFillColon;

        public string StrBCFFiles => Resources.StrBCFFiles;

        public string StrBCFSuffix => Resources.StrBCFSuffix;

        public string FilterBlank => Resources.FilterBlank;

        public string CustomColumnName => Resources.CustomColumnName;

        public string StrSelectColon => Resources.StrSelectColon;

        /// <summary>
        /// The property name drops the Str prefix that the Resources member carries. Callers use
        /// the short name, and the lookup uses the prefixed one.
        /// </summary>
        public string NewFromTemplate => Resources.StrNewFromTemplate;

        public string StrColumnHeaders => Resources.StrColumnHeaders;

        /// <summary>
        /// The suffix is part of both names and must be kept on both sides.
        /// </summary>
        public string StrDate_2 => Resources.StrDate_2;

        /// <summary>
        /// As with NewFromTemplate, the property omits the Str prefix that its Resources member
        /// has. Keep the mismatch in mind when renaming.
        /// </summary>
        public string NewStudioProject => Resources.StrNewStudioProject;

        public string StrFillOpacity => Resources.StrFillOpacity;

        public string StrLineOpacity => Resources.StrLineOpacity;

        public string StrLineThickness => Resources.StrLineThickness;

        /// <summary>
        /// The shape and tool entries return plain labels. They hold no link to any drawing
        /// behaviour.
        /// </summary>
        public string StrEllipse => Resources.StrEllipse;

        public string StrPolygon => Resources.StrPolygon;

        public string StrRectangle => Resources.StrRectangle;

        public string StrHighlighter => Resources.StrHighlighter;

        public string StrPen => Resources.StrPen;

        public string StrLineWeight => Resources.StrLineWeight;

        public string StrCloudSizeAndInvert => Resources.StrCloudSizeAndInvert;

        public string StrStyle => Resources.StrStyle;

        public string StrCaption => Resources.StrCaption;

        public string StrLabel => Resources.StrLabel;

        /// <summary>
        /// Each getter runs on every access, so callers that read these labels often get a fresh
        /// evaluation of Resources each time rather than a stored copy.
        /// </summary>
        public string StrOpenRecent => Resources.StrOpenRecent;

        public string StrOpenHomePageInWebTabOnStartup => Resources.StrOpenHomePageInWebTabOnStartup;

        public string StrOpenOnStartupColon => Resources.StrOpenOnStartupColon;

        public string StrViewMode => Resources.StrViewMode;

        public string StrMarkupMode => Resources.StrMarkupMode;

        public string StrUndoHistory => Resources.StrUndoHistory;

        public string StrPdfContent => Resources.StrPdfContent;

        public string StrSnapshotContent => Resources.StrSnapshotContent;

        public string StrMarkupsAndFormFields => Resources.StrMarkupsAndFormFields;

        public string StrSynchronizeDocument => Resources.StrSynchronizeDocument;

        public string StrSynchronizePage => Resources.StrSynchronizePage;

        /// <summary>
        /// This is the last entry in this part. A new entry can go after it, subject to the same
        /// duplicate-name check across all parts of CoreLocBind.
        /// </summary>
        public string StrSetDimmerPercentage => Resources.StrSetDimmerPercentage;
    }
}
