/*
 * Exposes localized text from the Resources class as read-only instance properties of the partial
 * Translated class, one property per resource entry. Each getter is expression-bodied, so it reads
 * the matching static Resources member again on every access. Nothing is stored or cached, and
 * callers always get whatever Resources returns at that moment. The properties touch no instance
 * state, so every Translated instance yields the same values and no call order or setup is needed
 * in this file. The entries run alphabetically, except for one block placed out of order.
 */
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization {
    /// <summary>
    /// All translated strings for let-able usage
    /// </summary>
    public sealed partial class Translated {
        /// <summary>
        /// The right side is a compile-time member reference, so removing or renaming the entry in
        /// Resources breaks the build at this line instead of failing at run time. The value passes
        /// through unchanged, with no formatting, trimming or fallback text added.
        /// </summary>
        public string StrXFAFileError => Resources.StrXFAFileError;
        public string StrXFilesWillBeCheckedOut => Resources.StrXFilesWillBeCheckedOut;
        public string StrXFilesWillBeCheckedOutBatch => Resources.StrXFilesWillBeCheckedOutBatch;
        /// <summary>
        /// StrXFlipped has counterparts StrYFlipped and StrZFlipped further down. Each axis reads
        /// its own resource, so the text for one axis can change without affecting the other two.
        /// </summary>
        public string StrXFlipped => Resources.StrXFlipped;
        public string StrXFound => Resources.StrXFound;
        public string StrXImagesWouldHaveIncreased => Resources.StrXImagesWouldHaveIncreased;
        /// <summary>
        /// StrXMLFilter and StrXmlFilter_1 below differ in letter case and suffix and read two
        /// different resource entries. C# member names are case-sensitive, so a caller must use the
        /// exact spelling to get the intended one.
        /// </summary>
        public string StrXMLFilter => Resources.StrXMLFilter;
        public string StrXmlFilter_1 => Resources.StrXmlFilter_1;
        public string StrXMLOptions => Resources.StrXMLOptions;
        public string StrXPlane => Resources.StrXPlane;
        public string StrXPosition => Resources.StrXPosition;
        public string StrXReductionInSize => Resources.StrXReductionInSize;
        public string StrXYScale => Resources.StrXYScale;
        /// <summary>
        /// StrY1Colon, StrYColon1 and StrYColon3 below are three distinct members whose names
        /// differ only in the digit and where it sits. Swapping one for another still compiles, so
        /// the compiler cannot catch that mistake.
        /// </summary>
        public string StrY => Resources.StrY;
        public string StrYCenter => Resources.StrYCenter;
        public string StrY1Colon => Resources.StrY1Colon;
        public string StrYColon1 => Resources.StrYColon1;
        public string StrYColon3 => Resources.StrYColon3;
        public string StrYear => Resources.StrYear;
        public string StrYearFourDigit => Resources.StrYearFourDigit;
        public string StrYearTwoDigit => Resources.StrYearTwoDigit;
        /// <summary>
        /// StrYes, StrYesAmp and StrYesLower are separate resources, not derived from one another.
        /// This class does no case conversion or character insertion, so each variant has to exist
        /// as its own entry in Resources for this file to compile.
        /// </summary>
        public string StrYes => Resources.StrYes;
        public string StrYesAmp => Resources.StrYesAmp;
        public string StrYesLower => Resources.StrYesLower;
        public string StrYesOrNo => Resources.StrYesOrNo;
        public string StrYesterday => Resources.StrYesterday;
        public string StrYesToAll => Resources.StrYesToAll;
        public string StrYFlipped => Resources.StrYFlipped;
        public string StrYouCannotDeleteAllPages => Resources.StrYouCannotDeleteAllPages;
        public string StrYouCurrentlyDoNotHaveAlockOn => Resources.StrYouCurrentlyDoNotHaveAlockOn;
        public string StrYouDoNotHaveAccessToJoinTheSession => Resources.StrYouDoNotHaveAccessToJoinTheSession;
        public string StrYouDoNotHavePermissionToAccessX => Resources.StrYouDoNotHavePermissionToAccessX;
        /// <summary>
        /// The member name copies the resource key character for character, including its lowercase
        /// run and its digits, so a search for the key finds this line. The digits are part of the
        /// name only, because this getter inserts nothing into the returned text.
        /// </summary>
        public string StrYouhavebeeninvitedby0toviewdocument1FileURL2 => Resources.StrYouhavebeeninvitedby0toviewdocument1FileURL2;
        public string StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject => Resources.StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject;
        public string StrYouMayEitherOpenTheFileAttachmentOrBrowseALocation => Resources.StrYouMayEitherOpenTheFileAttachmentOrBrowseALocation;
        public string StrYouMustBeSignedInToRevuToAccessThisResource => Resources.StrYouMustBeSignedInToRevuToAccessThisResource;
        public string StrYouNeedPermissionFromTheHostToJoinThisSession => Resources.StrYouNeedPermissionFromTheHostToJoinThisSession;
        public string StrYourSystemClockIsNotSetToTheCorrectTime => Resources.StrYourSystemClockIsNotSetToTheCorrectTime;
        public string StrYPosition => Resources.StrYPosition;
        public string StrYPlane => Resources.StrYPlane;
        public string StrYymmdd => Resources.StrYymmdd;
        /// <summary>
        /// StrZColon and StrZColon1 are distinct members, like the similar Y entries above. Because
        /// every getter here takes no arguments, the caller decides which variant to show, not this
        /// class.
        /// </summary>
        public string StrZ => Resources.StrZ;
        public string StrZColon => Resources.StrZColon;
        public string StrZColon1 => Resources.StrZColon1;
        public string StrZeroBytes => Resources.StrZeroBytes;
        public string StrZFlipped => Resources.StrZFlipped;
        public string StrZipAttachments => Resources.StrZipAttachments;
        public string StrZipCode => Resources.StrZipCode;
        public string StrZipCode4 => Resources.StrZipCode4;
        public string StrZoomColon => Resources.StrZoomColon;
        public string StrZoomFitMarkupsWhenSelected => Resources.StrZoomFitMarkupsWhenSelected;
        public string StrZoomOnSelection => Resources.StrZoomOnSelection;
        public string StrZoomRectangleMsg => Resources.StrZoomRectangleMsg;
        public string StrZoomToPart => Resources.StrZoomToPart;
        public string StrZPlane => Resources.StrZPlane;
        /// <summary>
        /// This run of SubProduct entries, like several later groups, has no Str prefix. The
        /// forwarding is the same, and the property keeps whatever name the resource member has,
        /// with or without a prefix.
        /// </summary>
        public string SubProduct3DConverter => Resources.SubProduct3DConverter;
        public string SubProductCopyConverter => Resources.SubProductCopyConverter;
        public string SubProductDWFConverter => Resources.SubProductDWFConverter;
        public string SubProductExcel => Resources.SubProductExcel;
        public string SubProductImageConverter => Resources.SubProductImageConverter;
        public string SubProductMIMEConverter => Resources.SubProductMIMEConverter;
        public string SubProductNavisworksPlugin => Resources.SubProductNavisworksPlugin;
        public string SubProductOutlook => Resources.SubProductOutlook;
        public string SubProductPlugin => Resources.SubProductPlugin;
        public string SubProductPowerPoint => Resources.SubProductPowerPoint;
        public string SubProductDirectConverter => Resources.SubProductDirectConverter;
        public string SubProductPSEngine => Resources.SubProductPSEngine;
        public string SubProductRevitPlugin => Resources.SubProductRevitPlugin;
        public string SubProductScriptEngine => Resources.SubProductScriptEngine;
        public string SubProductWord => Resources.SubProductWord;
        public string SuperTipAbout => Resources.SuperTipAbout;
        public string SuperTipBatch => Resources.SuperTipBatch;
        public string SuperTipChangeSettings => Resources.SuperTipChangeSettings;
        public string SuperTipCreatePDF => Resources.SuperTipCreatePDF;
        public string SuperTipExpress => Resources.SuperTipExpress;
        public string SuperTipHelp => Resources.SuperTipHelp;
        public string SuperTipShowLog => Resources.SuperTipShowLog;
        /// <summary>
        /// The SW_ entries keep the uppercase, underscore-separated names of their resources. They
        /// are not renamed here, so callers must reference them by that exact spelling.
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
        public string TellUsAboutYourselfWithEllipsis => Resources.TellUsAboutYourselfWithEllipsis;
        public string TEXT_STAMP_EX_NO_STAMP_SELECTED => Resources.TEXT_STAMP_EX_NO_STAMP_SELECTED;
        public string TEXT_STAMP_EX_STAMP_NOT_FOUND => Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND;
        public string TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT => Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT;
        public string ToolbarBatch => Resources.ToolbarBatch;
        public string ToolbarChangeSettings => Resources.ToolbarChangeSettings;
        public string ToolbarSharePDF => Resources.ToolbarSharePDF;
        /// <summary>
        /// The trailing double underscore is part of both the property name and the resource member
        /// name. Callers have to include it, and dropping it on the right side would no longer
        /// match the resource.
        /// </summary>
        public string ToolTipFileCheckedOutTo__ => Resources.ToolTipFileCheckedOutTo__;
        public string ToolTipFileCheckedOutToYou => Resources.ToolTipFileCheckedOutToYou;
        public string ToolTipStamp => Resources.ToolTipStamp;
        public string UnableToOverwrite => Resources.UnableToOverwrite;
        public string UNCPathAccessDeniedMessage => Resources.UNCPathAccessDeniedMessage;
        public string UnitsAcre => Resources.UnitsAcre;
        public string UnitsFtFraction => Resources.UnitsFtFraction;
        public string UnitsFtIn => Resources.UnitsFtIn;
        public string UnitsYd => Resources.UnitsYd;
        public string UnknownConversionError => Resources.UnknownConversionError;
        public string UnknownPostprocessingError => Resources.UnknownPostprocessingError;
        public string UnsupportedFunctionality => Resources.UnsupportedFunctionality;
        public string UtilMsgUnitsPixels => Resources.UtilMsgUnitsPixels;
        public string ViewTheLogQuery => Resources.ViewTheLogQuery;
        /// <summary>
        /// The vt entries begin with a lowercase prefix, unlike the names around them. The casing
        /// is carried through unchanged, so a reference spelled with a capital V does not compile.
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
        public string vtPresureLossReport => Resources.vtPresureLossReport;
        public string vtSchedule => Resources.vtSchedule;
        public string vtSection => Resources.vtSection;
        public string vtWalkthrough => Resources.vtWalkthrough;
        /// <summary>
        /// WARN_ADD_DUPLICATE uses the uppercase underscore style, while the entries after it use
        /// mixed-case Warn names. Both styles read from the same Resources class and differ only in
        /// naming.
        /// </summary>
        public string WARN_ADD_DUPLICATE => Resources.WARN_ADD_DUPLICATE;
        public string WarnAlignPoints => Resources.WarnAlignPoints;
        public string WarnBetaIsOver => Resources.WarnBetaIsOver;
        public string WarnCompareOpenInRevu => Resources.WarnCompareOpenInRevu;
        public string WarnCompareSaveReadOnly => Resources.WarnCompareSaveReadOnly;
        public string WarnCompareSelectTwoDocs => Resources.WarnCompareSelectTwoDocs;
        public string WarnFileCheckedOutOnDifferentMachine => Resources.WarnFileCheckedOutOnDifferentMachine;
        /// <summary>
        /// WarnNewSet and WarnNewSet2 are two independent entries. The trailing digit does not make
        /// the second getter depend on or build on the first.
        /// </summary>
        public string WarnNewSet => Resources.WarnNewSet;
        public string WarnNewSet2 => Resources.WarnNewSet2;
        public string WarnNoCofigColumnMatch => Resources.WarnNoCofigColumnMatch;
        public string WarnNoColumnsSelected => Resources.WarnNoColumnsSelected;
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
        /// <summary>
        /// From here through StrSwitchDirection, the entries leave the alphabetical run. Their
        /// names mention licenses, stitching and matchlines and begin with other letters. The
        /// WarnStr order resumes after this block, so a maintainer searching by name should not
        /// stop at the W boundary.
        /// </summary>
        public string PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense => Resources.PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense;
        /// <summary>
        /// The StrMachineLicense pair and the WarnStrMachineLicense entries below are separate
        /// resources. These getters take no arguments, so no day count or date can be passed in
        /// here. Choosing among the expired, one-day, less-than-one-day and in-days entries is left
        /// entirely to the caller.
        /// </summary>
        public string StrMachineLicenseExpired => Resources.StrMachineLicenseExpired;
        public string StrMachineLicenseExpiring => Resources.StrMachineLicenseExpiring;
        public string WarnStrMachineLicenseExpired => Resources.WarnStrMachineLicenseExpired;
        public string WarnStrMachineLicenseWillExpire1Day => Resources.WarnStrMachineLicenseWillExpire1Day;
        public string WarnStrMachineLicenseWillExpireInDays => Resources.WarnStrMachineLicenseWillExpireInDays;
        public string WarnStrMachineLicenseWillExpireLessThan1Day => Resources.WarnStrMachineLicenseWillExpireLessThan1Day;
        /// <summary>
        /// Both the ErrStr and ErrorStr prefixes appear in this group. The prefixes come from the
        /// resource names and are kept as they are, so callers must use the exact spelling of each.
        /// </summary>
        public string ErrStrStitchManualFallback => Resources.ErrStrStitchManualFallback;
        public string ErrStrStitchSpaceConflict => Resources.ErrStrStitchSpaceConflict;
        public string ErrorStrXMatchlinesHaveSameName => Resources.ErrorStrXMatchlinesHaveSameName;
        /// <summary>
        /// The matchline and stitching entries from here on are each a separate resource. The Msg1,
        /// Msg2, MsgName and MsgNamePrompt suffixes distinguish members only, and this class does
        /// not combine their texts.
        /// </summary>
        public string StrAddMatchline => Resources.StrAddMatchline;
        public string StrAddMatchlineMsg1 => Resources.StrAddMatchlineMsg1;
        public string StrAddMatchlineMsg2 => Resources.StrAddMatchlineMsg2;
        public string StrAddMatchlineMsgName => Resources.StrAddMatchlineMsgName;
        public string StrAddMatchlineMsgNamePrompt => Resources.StrAddMatchlineMsgNamePrompt;
        public string StrAddStitchSpaceMsg => Resources.StrAddStitchSpaceMsg;
        public string StrAfterStitchingMsg => Resources.StrAfterStitchingMsg;
        public string StrClearMatchlines => Resources.StrClearMatchlines;
        public string StrExportMatchlinesAndSpacesFromX => Resources.StrExportMatchlinesAndSpacesFromX;
        public string StrFilterMatchlineAndSpaceJSON => Resources.StrFilterMatchlineAndSpaceJSON;
        public string StrImportMatchlines => Resources.StrImportMatchlines;
        public string StrImportMatchlinesAndSpacesIntoX => Resources.StrImportMatchlinesAndSpacesIntoX;
        public string StrNewMatchlineNoSpaceMsg => Resources.StrNewMatchlineNoSpaceMsg;
        public string StrNewMatchlineWithSpaceMsg => Resources.StrNewMatchlineWithSpaceMsg;
        public string StrNewSpaceNoMatchlinesMsg => Resources.StrNewSpaceNoMatchlinesMsg;
        public string StrNewSpaceWithMatchlinesMsg => Resources.StrNewSpaceWithMatchlinesMsg;
        public string StrStitchInitialMsg => Resources.StrStitchInitialMsg;
        public string StrStitchReadyMsg => Resources.StrStitchReadyMsg;
        public string StrStitchWarningDisconnected => Resources.StrStitchWarningDisconnected;
        public string StrStitchWarningExtraInstances => Resources.StrStitchWarningExtraInstances;
        public string StrStitching => Resources.StrStitching;
        public string StrStitchingDot3X => Resources.StrStitchingDot3X;
        public string StrStitchingFailedX => Resources.StrStitchingFailedX;
        public string StrStitchingResult => Resources.StrStitchingResult;
        public string StrStitchingXSpacesProgressMsg => Resources.StrStitchingXSpacesProgressMsg;
        public string StrSwitchDirection => Resources.StrSwitchDirection;
        /// <summary>
        /// Alphabetical order resumes here, carrying on from WarnStrLaunchURL above the
        /// out-of-order block.
        /// </summary>
        public string WarnStrMarkForRedaction => Resources.WarnStrMarkForRedaction;
        public string WarnStrMultiByteFontToSingleByte => Resources.WarnStrMultiByteFontToSingleByte;
        public string WarnStrMustApplyColumnTempateBeforeContinuing => Resources.WarnStrMustApplyColumnTempateBeforeContinuing;
        public string WarnStrNoMarkupsToExport => Resources.WarnStrNoMarkupsToExport;
        public string WarnStrNoSharePointConfiguredYet => Resources.WarnStrNoSharePointConfiguredYet;
        public string WarnStrOneDocMissingPoints => Resources.WarnStrOneDocMissingPoints;
        public string WarnStrOneDocMissingRegion => Resources.WarnStrOneDocMissingRegion;
        public string WarnStrOpenActionHarmful => Resources.WarnStrOpenActionHarmful;
        public string WarnStrPlaceRename => Resources.WarnStrPlaceRename;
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
        public string WarnStrSignatureOCSPError => Resources.WarnStrSignatureOCSPError;
        public string WarnStrStampFileProtected => Resources.WarnStrStampFileProtected;
        /// <summary>
        /// Unlike the entries above, this property name does not match the resource it reads:
        /// callers use WarnStrTheFolderCantBeUsed, while the value comes from
        /// WarnStrTheSelectedFolderCantBeUsed. A search for the resource key lands here, not on a
        /// same-named property. Renaming either side must keep this pairing, or callers get a
        /// compile error or different text.
        /// </summary>
        public string WarnStrTheFolderCantBeUsed => Resources.WarnStrTheSelectedFolderCantBeUsed;
    }
}
