/*
 * Exposes a block of string values as read-only instance properties of the partial class
 * CoreLocBind, each forwarding to the member of the same name on Resources, which the using
 * directive above brings into scope. Nothing is stored or transformed here: every read evaluates
 * the Resources member again, so the value returned is whatever Resources yields at that moment,
 * and a caller that needs fixed text must keep its own copy. Callers reach these values through a
 * CoreLocBind object rather than the Resources type. The compiler merges all parts of the partial
 * class, so a property name used here must not be declared again in another part.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each property in this file has the same shape: an expression-bodied getter with no
        /// setter and no backing field. Assigning to any of them is a compile error, and there is
        /// no cached copy to keep in step with Resources. The property name matches the Resources
        /// member exactly, so renaming the Resources member alone leaves this reference unresolved
        /// and the build fails.
        /// </summary>
        public string StrLineStyleDashed5 => Resources.StrLineStyleDashed5;

        /// <summary>
        /// StrLineStyleDashed6 and StrLineStyleDashed5 read two distinct Resources members. Neither
        /// value is computed from the other, so changing one text does not change the other.
        /// </summary>
        public string StrLineStyleDashed6 => Resources.StrLineStyleDashed6;

        public string StrLineStyleEditor => Resources.StrLineStyleEditor;

        public string StrLineStyles => Resources.StrLineStyles;

        public string StrLineStyleSolid => Resources.StrLineStyleSolid;

        public string StrLineWeights => Resources.StrLineWeights;

        public string StrLineWidth => Resources.StrLineWidth;

        /// <summary>
        /// StrLineWidthColon is its own Resources member, not StrLineWidth with a colon added here.
        /// The getters do no concatenation or trimming, so each variant's full text, punctuation
        /// included, comes from Resources.
        /// </summary>
        public string StrLineWidthColon => Resources.StrLineWidthColon;

        /// <summary>
        /// Whatever Resources.StrLink returns, null included, is returned as is. No fallback text
        /// or empty-string substitution happens in this class, so a caller that cannot accept null
        /// must check for it.
        /// </summary>
        public string StrLink => Resources.StrLink;

        public string StrLinkColon => Resources.StrLinkColon;

        public string StrLinkInformation => Resources.StrLinkInformation;

        /// <summary>
        /// Because the getter keeps no state of its own, repeated or concurrent reads through
        /// CoreLocBind add nothing beyond what Resources itself does on each access.
        /// </summary>
        public string StrLinkIsToAnotherServer => Resources.StrLinkIsToAnotherServer;

        public string StrLinkOptions => Resources.StrLinkOptions;

        public string StrLinksConnected => Resources.StrLinksConnected;

        public string StrLinksSuspended => Resources.StrLinksSuspended;

        public string StrList => Resources.StrList;

        public string StrListBoxEditScript => Resources.StrListBoxEditScript;

        public string StrLiveLinkMenuTitle => Resources.StrLiveLinkMenuTitle;

        public string StrLoad => Resources.StrLoad;

        public string StrLoadBatch => Resources.StrLoadBatch;

        public string StrLoadBatchEllipsis => Resources.StrLoadBatchEllipsis;

        public string StrLoadConfig => Resources.StrLoadConfig;

        public string StrLoadEllipses => Resources.StrLoadEllipses;

        public string StrLoading => Resources.StrLoading;

        public string StrLoadingDocumentDot3X => Resources.StrLoadingDocumentDot3X;

        public string StrLoadingDocumentsForSigning => Resources.StrLoadingDocumentsForSigning;

        public string StrLoadingModel => Resources.StrLoadingModel;

        /// <summary>
        /// StrLoadingNoDots reads a separate member from StrLoading. It is not derived by stripping
        /// characters from StrLoading, so the two texts can diverge if only one is edited in
        /// Resources.
        /// </summary>
        public string StrLoadingNoDots => Resources.StrLoadingNoDots;

        public string StrLoadingRecordDot3X => Resources.StrLoadingRecordDot3X;

        public string StrLoadMore => Resources.StrLoadMore;

        public string StrLoadSite => Resources.StrLoadSite;

        public string StrLocalDisk => Resources.StrLocalDisk;

        public string StrLocalFileCopyNotFound => Resources.StrLocalFileCopyNotFound;

        public string StrLocalFolderColon => Resources.StrLocalFolderColon;

        public string StrLocateFiles => Resources.StrLocateFiles;

        public string StrLocation => Resources.StrLocation;

        /// <summary>
        /// The lower-case l and the _1 suffix are part of both this property name and the Resources
        /// member name, and C# names are case-sensitive. Writing StrLocation_1 on either side would
        /// not resolve. This member is distinct from StrLocation, so the two can hold different
        /// text.
        /// </summary>
        public string Strlocation_1 => Resources.Strlocation_1;

        public string StrLocationColon => Resources.StrLocationColon;

        public string StrLockColon => Resources.StrLockColon;

        public string StrLocked => Resources.StrLocked;

        public string StrLockedBy => Resources.StrLockedBy;

        /// <summary>
        /// StrLockedBy1 and StrLockedBy forward to two separate Resources members. A caller gets
        /// whichever text the chosen member holds, and nothing here links or falls back from one to
        /// the other.
        /// </summary>
        public string StrLockedBy1 => Resources.StrLockedBy1;

        public string StrLockedByOtherUser => Resources.StrLockedByOtherUser;

        public string StrLockedBySession => Resources.StrLockedBySession;

        public string StrLockFileIsCorrupt => Resources.StrLockFileIsCorrupt;

        public string StrLockFileIsCorruptDelete => Resources.StrLockFileIsCorruptDelete;

        public string StrLockPanningInFitWidth => Resources.StrLockPanningInFitWidth;

        public string StrLog => Resources.StrLog;

        public string StrLogAmpEllipsis => Resources.StrLogAmpEllipsis;

        public string StrLogFolderColon => Resources.StrLogFolderColon;

        public string StrLoggedIn => Resources.StrLoggedIn;

        public string StrLoggedOut => Resources.StrLoggedOut;

        public string StrLogging => Resources.StrLogging;

        public string StrLogIn => Resources.StrLogIn;

        /// <summary>
        /// StrLogIn1 is a separate key from StrLogIn, and StrLoginEllipsis differs in letter case
        /// as well. Callers must use the exact property name, since a casing slip refers to a
        /// different member or to none.
        /// </summary>
        public string StrLogIn1 => Resources.StrLogIn1;

        public string StrLoginEllipsis => Resources.StrLoginEllipsis;

        public string StrLoginEmailColon => Resources.StrLoginEmailColon;

        public string StrLoginEmailColon1 => Resources.StrLoginEmailColon1;

        public string StrLoginNameColon => Resources.StrLoginNameColon;

        public string StrLoginToSeeTheNameDot3X => Resources.StrLoginToSeeTheNameDot3X;

        public string StrLoginToSharePoint => Resources.StrLoginToSharePoint;

        public string StrLoginWithExistingAccount => Resources.StrLoginWithExistingAccount;

        public string StrLogo => Resources.StrLogo;

        public string StrLogout => Resources.StrLogout;

        public string StrLoop => Resources.StrLoop;

        public string StrLoopAfterLastPage => Resources.StrLoopAfterLastPage;

        public string StrLostPassword => Resources.StrLostPassword;

        public string StrLostPasswordMessage => Resources.StrLostPasswordMessage;

        public string StrLow10 => Resources.StrLow10;

        public string StrLowResolution => Resources.StrLowResolution;

        public string StrLowResolution1 => Resources.StrLowResolution1;

        /// <summary>
        /// StrLs and the next property follow the same pass-through pattern as the rest. Their
        /// getters add no logic, so their values are exactly those of the same-named Resources
        /// members.
        /// </summary>
        public string StrLs => Resources.StrLs;

        public string StrLt => Resources.StrLt;

        public string StrLuminosityColon => Resources.StrLuminosityColon;

        public string StrLuminositySaturationAndHue => Resources.StrLuminositySaturationAndHue;

        public string StrLuminosityValue => Resources.StrLuminosityValue;

        public string StrLZW => Resources.StrLZW;

        public string StrLZWCompressionUsed => Resources.StrLZWCompressionUsed;

        public string StrMagnificationColon => Resources.StrMagnificationColon;

        public string StrMain => Resources.StrMain;

        public string StrMaintainedCount => Resources.StrMaintainedCount;

        public string StrMaintainExisting => Resources.StrMaintainExisting;

        public string StrMaintainRevisions => Resources.StrMaintainRevisions;

        public string StrMajor => Resources.StrMajor;

        public string StrMakeAnnotation => Resources.StrMakeAnnotation;

        public string StrMakeAnnotationsFromMeasurements => Resources.StrMakeAnnotationsFromMeasurements;

        public string StrManage => Resources.StrManage;

        public string StrManageAppearances => Resources.StrManageAppearances;

        public string StrManageAppearancesEllipsis => Resources.StrManageAppearancesEllipsis;

        public string StrManageAutoCompleteList => Resources.StrManageAutoCompleteList;

        public string StrManageChoiceItem => Resources.StrManageChoiceItem;

        public string StrManageColumns => Resources.StrManageColumns;

        public string StrManageColumns1 => Resources.StrManageColumns1;

        public string StrManageDigitalIDs => Resources.StrManageDigitalIDs;

        public string StrManagedLocationColon => Resources.StrManagedLocationColon;

        public string StrManagedNetConfiguration => Resources.StrManagedNetConfiguration;

        public string StrManageDotDotDot => Resources.StrManageDotDotDot;

        public string StrManageEmailTemplates => Resources.StrManageEmailTemplates;

        public string StrManageEmailTemplates1 => Resources.StrManageEmailTemplates1;

        public string StrManageGroups => Resources.StrManageGroups;

        public string StrManageHatchPatternSets => Resources.StrManageHatchPatternSets;

        public string StrManageLineSets => Resources.StrManageLineSets;

        public string StrManageLinks => Resources.StrManageLinks;

        public string StrManageModelColumns => Resources.StrManageModelColumns;

        /// <summary>
        /// A long name changes nothing about behaviour: the getter still returns the Resources
        /// value unchanged. Renaming this property breaks every caller that uses the old name. Any
        /// lookup that names it in a string, rather than in code, is not checked by the compiler.
        /// </summary>
        public string StrManageMultipleGlobalPageSetupsByUsingTheAddAndDelete => Resources.StrManageMultipleGlobalPageSetupsByUsingTheAddAndDelete;

        public string StrManageNotifications => Resources.StrManageNotifications;

        public string StrManagePagesEllipsis => Resources.StrManagePagesEllipsis;

        public string StrManageParticipants => Resources.StrManageParticipants;

        public string StrManagePermissions => Resources.StrManagePermissions;

        public string StrManageProfiles => Resources.StrManageProfiles;

        public string StrManageServers => Resources.StrManageServers;

        public string StrManageServersDot3X => Resources.StrManageServersDot3X;

        public string StrManageSharedLinks => Resources.StrManageSharedLinks;

        public string StrManageStates => Resources.StrManageStates;

        public string StrManageStatus => Resources.StrManageStatus;

        public string StrManageStructures => Resources.StrManageStructures;

        public string StrManageTemplatesEllipsis => Resources.StrManageTemplatesEllipsis;

        public string StrManageToolSets => Resources.StrManageToolSets;

        public string StrManageTrustedIdentities => Resources.StrManageTrustedIdentities;

        public string StrManageUserAccess => Resources.StrManageUserAccess;

        public string StrManageViews => Resources.StrManageViews;

        public string StrManual => Resources.StrManual;

        public string StrManualAlignmentColon => Resources.StrManualAlignmentColon;

        public string StrManualCompareInstructions => Resources.StrManualCompareInstructions;

        public string StrManualCorrelation => Resources.StrManualCorrelation;

        public string StrManualFeed => Resources.StrManualFeed;

        public string StrManualPlacement => Resources.StrManualPlacement;

        public string StrMarginColon => Resources.StrMarginColon;

        public string StrMargins => Resources.StrMargins;

        public string StrMarginsInches => Resources.StrMarginsInches;

        public string StrMarkAsRead => Resources.StrMarkAsRead;

        public string StrMarkAsUnread => Resources.StrMarkAsUnread;

        public string StrMarkCheckedForRedaction => Resources.StrMarkCheckedForRedaction;

        public string StrMarkImageForRedaction => Resources.StrMarkImageForRedaction;

        public string StrMarkingUpSpellingMistakes => Resources.StrMarkingUpSpellingMistakes;

        public string StrMarkup => Resources.StrMarkup;

        public string StrMarkupCommands => Resources.StrMarkupCommands;

        /// <summary>
        /// The order of members in the class has no effect at runtime. Placing a new property
        /// anywhere in this list, alphabetically or not, changes only where a reader finds it.
        /// </summary>
        public string StrMarkupAlert => Resources.StrMarkupAlert;

        public string StrMarkupAlertPermissionDenied => Resources.StrMarkupAlertPermissionDenied;

        public string StrMarkupCaptureXofX => Resources.StrMarkupCaptureXofX;

        public string StrMarkupColon => Resources.StrMarkupColon;

        public string StrMarkupIndicators => Resources.StrMarkupIndicators;

        public string StrMarkupIndicatorSizeColon => Resources.StrMarkupIndicatorSizeColon;

        public string StrMarkupLayer => Resources.StrMarkupLayer;

        public string StrMarkupLegendProperties => Resources.StrMarkupLegendProperties;

        public string StrMarkupProperties => Resources.StrMarkupProperties;

        public string StrMarkups => Resources.StrMarkups;

        public string StrMarkupsAndTotals => Resources.StrMarkupsAndTotals;

        public string StrMarkupsFillInFormsAndDigitalSignatures => Resources.StrMarkupsFillInFormsAndDigitalSignatures;

        public string StrMarkupsFormsSignatures => Resources.StrMarkupsFormsSignatures;

        public string StrMarkupsOn3DContentCanNotBeflattened => Resources.StrMarkupsOn3DContentCanNotBeflattened;

        public string StrMarkupsOnly => Resources.StrMarkupsOnly;

        public string StrMarkupSpellingMistakes => Resources.StrMarkupSpellingMistakes;

        public string StrMarkupsTab => Resources.StrMarkupsTab;

        public string StrMarkupSummary => Resources.StrMarkupSummary;

        public string StrMarkupsWillBeLost => Resources.StrMarkupsWillBeLost;

        public string StrMarkupType => Resources.StrMarkupType;

        public string StrMarkupUploadPermissionDenied => Resources.StrMarkupUploadPermissionDenied;

        /// <summary>
        /// As with the other numbered variants, StrMarkupUploadPermissionDenied1 and
        /// StrMarkupUploadPermissionDeniedNoSave each read their own Resources member. Choosing
        /// between them is left entirely to the caller.
        /// </summary>
        public string StrMarkupUploadPermissionDenied1 => Resources.StrMarkupUploadPermissionDenied1;

        public string StrMarkupUploadPermissionDeniedNoSave => Resources.StrMarkupUploadPermissionDeniedNoSave;

        public string StrMarkupView => Resources.StrMarkupView;

        public string StrMaskColorColon => Resources.StrMaskColorColon;

        public string StrMaskImages => Resources.StrMaskImages;

        public string StrMasterPasswordColon => Resources.StrMasterPasswordColon;

        public string StrMasterPasswordMustBeSetToChangePermissions => Resources.StrMasterPasswordMustBeSetToChangePermissions;

        public string StrMasterPasswordsDoNotMatch => Resources.StrMasterPasswordsDoNotMatch;

        public string StrMatch => Resources.StrMatch;

        public string StrMatchAmp => Resources.StrMatchAmp;

        public string StrMatchCase => Resources.StrMatchCase;

        public string StrMatchedPages => Resources.StrMatchedPages;

        public string StrMatchFieldColon => Resources.StrMatchFieldColon;

        public string StrMatchFilterColon => Resources.StrMatchFilterColon;

        public string StrMatchingPages => Resources.StrMatchingPages;

        public string StrMatchPages => Resources.StrMatchPages;

        public string StrMatchPagesByColon => Resources.StrMatchPagesByColon;

        public string StrMatchWholeWord => Resources.StrMatchWholeWord;

        public string StrMaxColon => Resources.StrMaxColon;

        public string StrMaxDPI => Resources.StrMaxDPI;

        public string StrMaximum => Resources.StrMaximum;

        public string StrMaximum1 => Resources.StrMaximum1;

        public string StrMaximumColon => Resources.StrMaximumColon;

        public string StrMaximumFrameRateColon => Resources.StrMaximumFrameRateColon;

        public string StrMaximumPrintDPIColon => Resources.StrMaximumPrintDPIColon;

        public string StrMaximumRecents => Resources.StrMaximumRecents;

        public string StrMaximumZoomColon => Resources.StrMaximumZoomColon;

        public string StrMaxVectorSize => Resources.StrMaxVectorSize;

        public string StrMayOverwrite => Resources.StrMayOverwrite;

        public string StrMB => Resources.StrMB;

        /// <summary>
        /// StrMd and the properties that follow it return their Resources text unchanged. Any
        /// parsing or formatting a caller applies to these values happens outside this class, so
        /// changing such text in Resources reaches that caller directly.
        /// </summary>
        public string StrMd => Resources.StrMd;

        public string StrMd2 => Resources.StrMd2;

        public string StrMdyy => Resources.StrMdyy;

        public string StrMdyy2 => Resources.StrMdyy2;

        public string StrMdyyHHMM => Resources.StrMdyyHHMM;

        public string StrMdyyHMMTt => Resources.StrMdyyHMMTt;

        public string StrMdyyyy => Resources.StrMdyyyy;

        public string StrMdyyyy2 => Resources.StrMdyyyy2;

        public string StrMdyyyyHHMM => Resources.StrMdyyyyHHMM;

        public string StrMdyyyyHMMTt => Resources.StrMdyyyyHMMTt;

        public string StrMeasure => Resources.StrMeasure;

        public string StrMeasureAngleMsg => Resources.StrMeasureAngleMsg;

        public string StrMeasureAreaFormatDefault => Resources.StrMeasureAreaFormatDefault;

        public string StrMeasureAreaFormatFeet => Resources.StrMeasureAreaFormatFeet;

        public string StrMeasureAreaMsg => Resources.StrMeasureAreaMsg;

        public string StrMeasured => Resources.StrMeasured;

        public string StrMeasureLengthMsg => Resources.StrMeasureLengthMsg;

        public string StrMeasurement => Resources.StrMeasurement;

        public string StrMeasurementProperties => Resources.StrMeasurementProperties;

        public string StrMeasurements => Resources.StrMeasurements;

        public string StrMeasurePerimeterMsg => Resources.StrMeasurePerimeterMsg;

        public string StrMeasureRadiusMsg => Resources.StrMeasureRadiusMsg;

        public string StrMeasureVolumeFormatDefault => Resources.StrMeasureVolumeFormatDefault;

        public string StrMediaSize => Resources.StrMediaSize;

        public string StrMediaSizeColon => Resources.StrMediaSizeColon;

        public string StrMedium => Resources.StrMedium;

        public string StrMedium6 => Resources.StrMedium6;

        public string StrMembers => Resources.StrMembers;

        public string StrMenuBar => Resources.StrMenuBar;

        public string StrMenuStrip1 => Resources.StrMenuStrip1;

        public string StrMergeDocumentProperties => Resources.StrMergeDocumentProperties;

        /// <summary>
        /// StrMergeExisting is the last property in this part of the class. Adding a new member to
        /// Resources does not make it reachable through CoreLocBind until a matching property is
        /// written in some part of the class, using a name not already declared in another part.
        /// </summary>
        public string StrMergeExisting => Resources.StrMergeExisting;

    }
}
