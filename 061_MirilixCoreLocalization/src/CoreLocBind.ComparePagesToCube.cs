/*
 * Exposes a block of localized display strings as read-only string properties on CoreLocBind, one
 * per entry, each forwarding directly to the member of the same name on Resources from the
 * imported Properties namespace. The getters keep no fields and cache nothing, so every read goes
 * back to Resources and returns whatever it yields at that moment. Being one part of a partial
 * class, this portion adds only these forwarders: they share no state, have no side effects of
 * their own, and may be read in any order.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each property name matches its Resources member exactly, so adding a string means adding
        /// both the resource entry and a forwarder with the same name. A forwarder whose member is
        /// absent from Resources fails at compile time rather than falling back at run time.
        /// </summary>
        public string StrComparePagesA => Resources.StrComparePagesA;

        /// <summary>
        /// The A and B variants are separate entries that the code links only by name. Changing or
        /// translating one leaves the other untouched, so matching wording must be kept in step by
        /// hand.
        /// </summary>
        public string StrComparePagesB => Resources.StrComparePagesB;

        public string StrComparePath => Resources.StrComparePath;

        public string StrComparePathA => Resources.StrComparePathA;

        public string StrComparePathB => Resources.StrComparePathB;

        public string StrCompareReportTitle => Resources.StrCompareReportTitle;

        public string StrCompareTotalDifferencesIdentified => Resources.StrCompareTotalDifferencesIdentified;

        public string StrComparingDocuments => Resources.StrComparingDocuments;

        /// <summary>
        /// Suffixes such as Colon are part of the key as it stands. This property and
        /// StrComparison-style neighbours are distinct entries, and the code does not derive one
        /// from another by appending characters.
        /// </summary>
        public string StrComparisonColon => Resources.StrComparisonColon;

        public string StrComparisonTypeColon => Resources.StrComparisonTypeColon;

        public string StrComponentsColon => Resources.StrComponentsColon;

        public string StrCompressAllStreams => Resources.StrCompressAllStreams;

        public string StrCompressedSizeColon => Resources.StrCompressedSizeColon;

        /// <summary>
        /// StrCompressedSizeColon and StrCompressedSizeValue are two independent lookups. Nothing
        /// here combines them; any caller that shows both is responsible for joining them.
        /// </summary>
        public string StrCompressedSizeValue => Resources.StrCompressedSizeValue;

        public string StrCompressingUncompressedStreams => Resources.StrCompressingUncompressedStreams;

        public string StrCompression => Resources.StrCompression;

        public string StrComputer => Resources.StrComputer;

        /// <summary>
        /// Placing this entry among alphabetically grouped ones is layout only. Property order in
        /// the class has no effect on behaviour, so this out-of-sequence forwarder works exactly
        /// like the others.
        /// </summary>
        public string StrLicenseComputerNameMismatch => Resources.StrLicenseComputerNameMismatch;

        public string StrConfigEllipsis => Resources.StrConfigEllipsis;

        public string StrConfigurationColon => Resources.StrConfigurationColon;

        public string StrConfigurationSpecific => Resources.StrConfigurationSpecific;

        public string StrConfigure => Resources.StrConfigure;

        public string StrConfigureAmp => Resources.StrConfigureAmp;

        public string StrConfigureEllipsis => Resources.StrConfigureEllipsis;

        public string StrConfigureJob => Resources.StrConfigureJob;

        public string StrConfiguringForFullScreen => Resources.StrConfiguringForFullScreen;

        /// <summary>
        /// Although each getter uses no instance data, it is declared as an instance property.
        /// Reading it therefore needs a CoreLocBind object, and changing it to static would alter
        /// how every caller reaches it.
        /// </summary>
        public string StrConfirmClear => Resources.StrConfirmClear;

        public string StrConfirmColon => Resources.StrConfirmColon;

        public string StrConfirmDelete => Resources.StrConfirmDelete;

        public string StrConfirmDiscardChanges => Resources.StrConfirmDiscardChanges;

        public string StrConfirmEditOffline => Resources.StrConfirmEditOffline;

        public string StrConfirmPasswordColon => Resources.StrConfirmPasswordColon;

        public string StrConfirmPermissionUpgrade => Resources.StrConfirmPermissionUpgrade;

        public string StrConfirmProjectPermissionUpgrade => Resources.StrConfirmProjectPermissionUpgrade;

        public string StrConnectingToStudio => Resources.StrConnectingToStudio;

        public string StrConnectionLost => Resources.StrConnectionLost;

        public string StrConnectionTimedOut => Resources.StrConnectionTimedOut;

        public string StrConstants => Resources.StrConstants;

        public string StrConstruction => Resources.StrConstruction;

        public string StrContactInfo => Resources.StrContactInfo;

        public string StrContactInfoColon => Resources.StrContactInfoColon;

        public string StrContactInformation => Resources.StrContactInformation;

        public string StrContent => Resources.StrContent;

        /// <summary>
        /// The trailing digit marks a separate resource entry, not an index or an overload.
        /// StrContent and StrContent1 can hold different text, and removing either breaks only the
        /// callers of that name.
        /// </summary>
        public string StrContent1 => Resources.StrContent1;

        public string StrContentsAsBookmarks => Resources.StrContentsAsBookmarks;

        public string StrContentTypeColon => Resources.StrContentTypeColon;

        /// <summary>
        /// If a resource entry holds an empty string or null, the property passes it through
        /// unchanged. No default text, trimming or fallback is applied here, so callers that
        /// display the value see exactly what Resources returns.
        /// </summary>
        public string StrContinue => Resources.StrContinue;

        public string StrContinueAnyway => Resources.StrContinueAnyway;

        public string StrContinuous => Resources.StrContinuous;

        public string StrContinuousDisplayColon => Resources.StrContinuousDisplayColon;

        public string StrContinuousFacing => Resources.StrContinuousFacing;

        public string StrContinuousModeColon => Resources.StrContinuousModeColon;

        public string StrContinuousSideBySide => Resources.StrContinuousSideBySide;

        public string StrConversionError => Resources.StrConversionError;

        public string StrConversionErrorMessage => Resources.StrConversionErrorMessage;

        public string StrConvertBatch => Resources.StrConvertBatch;

        public string StrConvertCurrentFiles => Resources.StrConvertCurrentFiles;

        public string StrConvertDatesToCanonicalForm => Resources.StrConvertDatesToCanonicalForm;

        public string StrConvertDrawingViewsHighQuality => Resources.StrConvertDrawingViewsHighQuality;

        public string StrConvertImageToPDF => Resources.StrConvertImageToPDF;

        public string StrConverting => Resources.StrConverting;

        public string StrConvertingImages => Resources.StrConvertingImages;

        public string StrConvertingU3D2PDF => Resources.StrConvertingU3D2PDF;

        public string StrConvertPointMsg => Resources.StrConvertPointMsg;

        public string StrConvertSelected => Resources.StrConvertSelected;

        public string StrConvertSelection => Resources.StrConvertSelection;

        public string StrConvertSelectionEllipsis => Resources.StrConvertSelectionEllipsis;

        public string StrConvertTo => Resources.StrConvertTo;

        public string StrCopiesColon => Resources.StrCopiesColon;

        /// <summary>
        /// The getters read and write no fields on CoreLocBind. Concurrent reads therefore involve
        /// only whatever Resources itself does for the lookup.
        /// </summary>
        public string StrCopy => Resources.StrCopy;

        public string StrCopyAmp => Resources.StrCopyAmp;

        public string StrCopyAsImage => Resources.StrCopyAsImage;

        public string StrCopyImage => Resources.StrCopyImage;

        public string StrCopyingContent => Resources.StrCopyingContent;

        public string StrCopyingDot3X => Resources.StrCopyingDot3X;

        public string StrCopyingOrExtractingContentColon => Resources.StrCopyingOrExtractingContentColon;

        /// <summary>
        /// The expression body continues on the next line. The wrap is layout only, and the
        /// property forwards exactly like the single-line ones.
        /// </summary>
        public string StrCopyInkForCompatibilityWithOtherTabletPCApplications =>
            Resources.StrCopyInkForCompatibilityWithOtherTabletPCApplications;

        public string StrCopyInvitation => Resources.StrCopyInvitation;

        public string StrCopyLinkLocation => Resources.StrCopyLinkLocation;

        public string StrCopyLinkToShare => Resources.StrCopyLinkToShare;

        public string StrCopyMarkupsAndStampQuestion => Resources.StrCopyMarkupsAndStampQuestion;

        /// <summary>
        /// As with the other wrapped forwarders, the long name is copied verbatim from the resource
        /// key. Shortening only the property side would break the one-to-one naming this file keeps
        /// throughout.
        /// </summary>
        public string StrCopyMarkupsFromCurrentPagesRevisedPages =>
            Resources.StrCopyMarkupsFromCurrentPagesRevisedPages;

        public string StrCopyMarkupsFromPreviousToCurrent => Resources.StrCopyMarkupsFromPreviousToCurrent;

        public string StrCopyMarkupsNewlyAddedRevisions => Resources.StrCopyMarkupsNewlyAddedRevisions;

        public string StrCopyMarkupsTitle => Resources.StrCopyMarkupsTitle;

        public string StrCopyMarkupsToNewRevisionsQuestion => Resources.StrCopyMarkupsToNewRevisionsQuestion;

        public string StrCopyMessage => Resources.StrCopyMessage;

        public string StrCopyPageToSnapshot => Resources.StrCopyPageToSnapshot;

        public string StrCopyPath => Resources.StrCopyPath;

        public string StrCopyProjectID => Resources.StrCopyProjectID;

        public string StrCopyrightInfoUrlColon => Resources.StrCopyrightInfoUrlColon;

        public string StrCopyrightNoticeColon => Resources.StrCopyrightNoticeColon;

        public string StrCopyrightStatusColon => Resources.StrCopyrightStatusColon;

        public string StrCopySelectedTextIntoTextMarkups => Resources.StrCopySelectedTextIntoTextMarkups;

        public string StrCopySessionID => Resources.StrCopySessionID;

        public string StrCopySessionInvite => Resources.StrCopySessionInvite;

        public string StrCopyText => Resources.StrCopyText;

        public string StrCopyToClipboard => Resources.StrCopyToClipboard;

        public string StrCorrectSkew => Resources.StrCorrectSkew;

        /// <summary>
        /// StrCorrectSkew and StrCorrectSkew1 are looked up independently. A caller switching
        /// between them gets whatever separate text each entry holds.
        /// </summary>
        public string StrCorrectSkew1 => Resources.StrCorrectSkew1;

        public string StrCorruptLockFile => Resources.StrCorruptLockFile;

        public string StrCouldNotCreateDefaultBPX => Resources.StrCouldNotCreateDefaultBPX;

        public string StrCouldNotCreateProfileMoWritePermission => Resources.StrCouldNotCreateProfileMoWritePermission;

        public string StrCouldNotDeleteDocumentPermissionDenied =>
            Resources.StrCouldNotDeleteDocumentPermissionDenied;

        public string StrCouldNotExportRedactionCodeSetTo => Resources.StrCouldNotExportRedactionCodeSetTo;

        public string StrCouldNotFind => Resources.StrCouldNotFind;

        public string StrCouldNotFindHatchSet => Resources.StrCouldNotFindHatchSet;

        public string StrCouldNotFindLineStyleSet => Resources.StrCouldNotFindLineStyleSet;

        public string StrCouldNotFindPath => Resources.StrCouldNotFindPath;

        public string StrCouldNotFindProfile => Resources.StrCouldNotFindProfile;

        public string StrCouldNotFindProfilePath => Resources.StrCouldNotFindProfilePath;

        public string StrCouldNotFindToolSet => Resources.StrCouldNotFindToolSet;

        public string StrCouldNotLoadToolSet => Resources.StrCouldNotLoadToolSet;

        public string StrCouldNotSave => Resources.StrCouldNotSave;

        public string StrCouldNotSaveFile => Resources.StrCouldNotSaveFile;

        /// <summary>
        /// The property name repeats the full descriptive key even when it is this long. Renaming
        /// it means updating the resource and every caller together.
        /// </summary>
        public string StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists =>
            Resources.StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists;

        public string StrCouldntReachServer => Resources.StrCouldntReachServer;

        public string StrCount => Resources.StrCount;

        public string StrCount1 => Resources.StrCount1;

        public string StrCountAtDPI => Resources.StrCountAtDPI;

        /// <summary>
        /// StrCount, StrCount1, StrCountNoun and StrCountX are four distinct lookups. No code here
        /// relates them beyond the shared prefix in their names.
        /// </summary>
        public string StrCountNoun => Resources.StrCountNoun;

        public string StrCounterclockwise90Degrees => Resources.StrCounterclockwise90Degrees;

        public string StrCountMeasurementProperties => Resources.StrCountMeasurementProperties;

        public string StrCountryRegionColon => Resources.StrCountryRegionColon;

        public string StrCountX => Resources.StrCountX;

        public string StrCourier => Resources.StrCourier;

        public string StrCover => Resources.StrCover;

        public string StrCreate => Resources.StrCreate;

        public string StrCreateAccount => Resources.StrCreateAccount;

        public string StrCreateADigitalIDInTheWindowsCertificateStoreWhere =>
            Resources.StrCreateADigitalIDInTheWindowsCertificateStoreWhere;

        public string StrCreateAPasswordProtectedDigitalIDFileUsingThePKCS12 =>
            Resources.StrCreateAPasswordProtectedDigitalIDFileUsingThePKCS12;

        public string StrCreateAreaMeasurement => Resources.StrCreateAreaMeasurement;

        public string StrCreateBookmarks => Resources.StrCreateBookmarks;

        public string StrCreateBookmarksByColon => Resources.StrCreateBookmarksByColon;

        public string StrCreateCategory => Resources.StrCreateCategory;

        public string StrCreateCount => Resources.StrCreateCount;

        public string StrCreated => Resources.StrCreated;

        public string StrCreatedColon => Resources.StrCreatedColon;

        public string StrCreatedDate => Resources.StrCreatedDate;

        /// <summary>
        /// The name is kept exactly as the resource key spells it, suffix included, because the
        /// forwarder and the entry must carry the same identifier.
        /// </summary>
        public string StrCreatedDateYgjqp => Resources.StrCreatedDateYgjqp;

        public string StrCreateDetailedReport => Resources.StrCreateDetailedReport;

        public string StrCreateDigitalIDFile => Resources.StrCreateDigitalIDFile;

        /// <summary>
        /// This forwarder sits next to StrCreateADigitalIDInTheWindowsCertificateStoreWhere but
        /// reads a different entry. Similar names do not share text.
        /// </summary>
        public string StrCreateDigitalIDInWindowsCertificateStore =>
            Resources.StrCreateDigitalIDInWindowsCertificateStore;

        public string StrCreatedOn => Resources.StrCreatedOn;

        public string StrCreatedOnColon => Resources.StrCreatedOnColon;

        public string StrCreateEllipsis => Resources.StrCreateEllipsis;

        public string StrCreateFile => Resources.StrCreateFile;

        public string StrCreateFileAmp => Resources.StrCreateFileAmp;

        public string StrCreateFolder => Resources.StrCreateFolder;

        public string StrCreateHyperlinks => Resources.StrCreateHyperlinks;

        public string StrCreateHyperlinksFromURLs => Resources.StrCreateHyperlinksFromURLs;

        public string StrCreateLayeredPDF => Resources.StrCreateLayeredPDF;

        public string StrCreateLayerFromPage => Resources.StrCreateLayerFromPage;

        public string StrCreateLink => Resources.StrCreateLink;

        public string StrCreateMultiPageTIFFs => Resources.StrCreateMultiPageTIFFs;

        public string StrCreateMultipleReportsPerResponsibility =>
            Resources.StrCreateMultipleReportsPerResponsibility;

        /// <summary>
        /// StrCreateMultiReportsPer and StrCreateMultipleReportsPerResponsibility are separate
        /// keys. Changing one does not change the other.
        /// </summary>
        public string StrCreateMultiReportsPer => Resources.StrCreateMultiReportsPer;

        public string StrCreateNew => Resources.StrCreateNew;

        public string StrCreateNewColon => Resources.StrCreateNewColon;

        public string StrCreateNewFolder => Resources.StrCreateNewFolder;

        public string StrCreateNewFolderEllipsis => Resources.StrCreateNewFolderEllipsis;

        public string StrCreateNewIssue => Resources.StrCreateNewIssue;

        public string StrCreateNewLayer => Resources.StrCreateNewLayer;

        /// <summary>
        /// As with the other numbered variants, StrCreateNewLayer1 resolves to its own entry
        /// independently of StrCreateNewLayer.
        /// </summary>
        public string StrCreateNewLayer1 => Resources.StrCreateNewLayer1;

        public string StrCreateNewLegend => Resources.StrCreateNewLegend;

        public string StrCreateNewServer => Resources.StrCreateNewServer;

        public string StrCreateNewView => Resources.StrCreateNewView;

        public string StrCreatePDFfromU3DTransaction => Resources.StrCreatePDFfromU3DTransaction;

        public string StrCreateReport => Resources.StrCreateReport;

        public string StrCreateSession => Resources.StrCreateSession;

        public string StrCreateSpacesCoverSheet => Resources.StrCreateSpacesCoverSheet;

        public string StrCreateStamp => Resources.StrCreateStamp;

        public string StrCreateStamp1 => Resources.StrCreateStamp1;

        public string StrCreateStudioAccount => Resources.StrCreateStudioAccount;

        public string StrCreateSubfolder => Resources.StrCreateSubfolder;

        public string StrCreateSubfolderColon => Resources.StrCreateSubfolderColon;

        /// <summary>
        /// This name starts in lower case to match its Resources member. C# identifiers are
        /// case-sensitive, so writing StrCreateU3DFile here would refer to a different member and
        /// not compile unless such a member exists.
        /// </summary>
        public string strCreateU3DFile => Resources.strCreateU3DFile;

        public string StrCreatingBookmarks => Resources.StrCreatingBookmarks;

        public string StrCreatingDot3X => Resources.StrCreatingDot3X;

        public string StrCreatingFolder => Resources.StrCreatingFolder;

        public string StrCreatingHyperlinks => Resources.StrCreatingHyperlinks;

        public string StrCreatingIFCObjects => Resources.StrCreatingIFCObjects;

        public string StrCreatingMigrationLog => Resources.StrCreatingMigrationLog;

        public string StrCreatingSession => Resources.StrCreatingSession;

        public string StrCreatingTemplatePagesColon => Resources.StrCreatingTemplatePagesColon;

        public string StrCreatingU3DObjects => Resources.StrCreatingU3DObjects;

        public string StrCreationDate => Resources.StrCreationDate;

        public string StrCriteria => Resources.StrCriteria;

        public string StrCrop => Resources.StrCrop;

        public string StrCropAndPageSetup => Resources.StrCropAndPageSetup;

        public string StrCropBoxLimit => Resources.StrCropBoxLimit;

        public string StrCropBoxPageSize => Resources.StrCropBoxPageSize;

        public string StrCropContentToCropBox => Resources.StrCropContentToCropBox;

        public string StrCropImage => Resources.StrCropImage;

        public string StrCropImageMsg => Resources.StrCropImageMsg;

        public string StrCropMargins => Resources.StrCropMargins;

        public string StrCropPages => Resources.StrCropPages;

        public string StrCroppingContentToCropbox => Resources.StrCroppingContentToCropbox;

        public string StrCross => Resources.StrCross;

        public string StrCrossOut => Resources.StrCrossOut;

        public string StrCrossOutProperties => Resources.StrCrossOutProperties;

        public string StrCrossSection => Resources.StrCrossSection;

        public string StrCrossSectionInformation => Resources.StrCrossSectionInformation;

        public string StrCrossSectionProperties => Resources.StrCrossSectionProperties;

        public string StrCSV => Resources.StrCSV;

        /// <summary>
        /// The lower-case csv and the underscore are kept as in the resource key. This entry is
        /// independent of StrCSV despite the similar name, and altering the spelling on one side
        /// only stops it compiling.
        /// </summary>
        public string Strcsv_1 => Resources.Strcsv_1;

        public string StrCSVOptions => Resources.StrCSVOptions;

        public string StrCSVSuffix => Resources.StrCSVSuffix;

        /// <summary>
        /// StrCSVOptions and StrCSVSettings are distinct lookups. Callers choosing between them get
        /// whatever separate text each holds.
        /// </summary>
        public string StrCSVSettings => Resources.StrCSVSettings;

        public string StrCSVSummary => Resources.StrCSVSummary;

        public string StrCTRLClickToFollowLink => Resources.StrCTRLClickToFollowLink;

        /// <summary>
        /// This file raises no change notification for any of these properties. Anything that
        /// copied a value earlier keeps the old text until it reads the property again, and each
        /// new read re-queries Resources.
        /// </summary>
        public string StrCube => Resources.StrCube;
    }
}
