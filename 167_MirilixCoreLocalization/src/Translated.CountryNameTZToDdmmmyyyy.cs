/*
 * Gives callers a sealed class of read-only string properties. Each one forwards to the member of
 * the same name on Properties.Translated.Resources and hands back that value unchanged. Nothing is
 * stored, combined or formatted along the way: each property is an expression evaluated at every
 * read, and none of them touches instance data. No culture or argument is passed, so the resources
 * side alone decides which text comes back. The properties are independent of one another, so they
 * may be read in any order and from any instance with the same result.
 */
namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Strings in this class are available for localization.
    /// </summary>
    public sealed partial class Translated
    {
        /// <summary>
        /// Country-name entries keep their two-letter suffixes exactly as the resource members
        /// spell them. The name on each side is the only thing tying a property to its text.
        /// Renaming the resource member without this line stops the build here, while renaming only
        /// the property breaks its callers instead.
        /// </summary>
        public string StrCountryNameTZ => Properties.Translated.Resources.StrCountryNameTZ;

        public string StrCountryNameUA => Properties.Translated.Resources.StrCountryNameUA;

        public string StrCountryNameUG => Properties.Translated.Resources.StrCountryNameUG;

        public string StrCountryNameUM => Properties.Translated.Resources.StrCountryNameUM;

        /// <summary>
        /// The getter re-evaluates the resources expression each time, so a caller that needs the
        /// text to stay fixed must keep its own copy. Reading the property twice gives whatever the
        /// resources side returns at each moment.
        /// </summary>
        public string StrCountryNameUS => Properties.Translated.Resources.StrCountryNameUS;

        public string StrCountryNameUY => Properties.Translated.Resources.StrCountryNameUY;

        public string StrCountryNameUZ => Properties.Translated.Resources.StrCountryNameUZ;

        public string StrCountryNameVA => Properties.Translated.Resources.StrCountryNameVA;

        public string StrCountryNameVC => Properties.Translated.Resources.StrCountryNameVC;

        public string StrCountryNameVE => Properties.Translated.Resources.StrCountryNameVE;

        public string StrCountryNameVG => Properties.Translated.Resources.StrCountryNameVG;

        public string StrCountryNameVI => Properties.Translated.Resources.StrCountryNameVI;

        public string StrCountryNameVN => Properties.Translated.Resources.StrCountryNameVN;

        public string StrCountryNameVU => Properties.Translated.Resources.StrCountryNameVU;

        public string StrCountryNameWF => Properties.Translated.Resources.StrCountryNameWF;

        public string StrCountryNameWS => Properties.Translated.Resources.StrCountryNameWS;

        public string StrCountryNameYE => Properties.Translated.Resources.StrCountryNameYE;

        public string StrCountryNameYT => Properties.Translated.Resources.StrCountryNameYT;

        public string StrCountryNameZA => Properties.Translated.Resources.StrCountryNameZA;

        public string StrCountryNameZM => Properties.Translated.Resources.StrCountryNameZM;

        /// <summary>
        /// A new entry needs both a resource member and a matching property line. This class has no
        /// loop or lookup table that would pick up new resources by itself.
        /// </summary>
        public string StrCountryNameZW => Properties.Translated.Resources.StrCountryNameZW;

        /// <summary>
        /// The colon is part of the stored text, not appended here. This label and any colon-free
        /// variant are therefore separate resources that are edited separately.
        /// </summary>
        public string StrCountryRegionColon => Properties.Translated.Resources.StrCountryRegionColon;

        /// <summary>
        /// The underscore stays because the property mirrors the resource member name letter for
        /// letter; every entry in this class follows that same pairing.
        /// </summary>
        public string StrNone_CountryRegion => Properties.Translated.Resources.StrNone_CountryRegion;

        /// <summary>
        /// The property takes no arguments and formats nothing. If the stored text expects a value
        /// to be filled in, the caller has to do that after reading.
        /// </summary>
        public string StrCountX => Properties.Translated.Resources.StrCountX;

        public string StrCourier => Properties.Translated.Resources.StrCourier;

        public string StrCover => Properties.Translated.Resources.StrCover;

        public string StrCreate => Properties.Translated.Resources.StrCreate;

        public string StrCreateAccount => Properties.Translated.Resources.StrCreateAccount;

        /// <summary>
        /// This and the next entry read their own members, separate from StrCreateDigitalIDFile and
        /// StrCreateDigitalIDInWindowsCertificateStore further down. Editing one of these four
        /// texts leaves the other three as they were.
        /// </summary>
        public string StrCreateADigitalIDInTheWindowsCertificateStoreWhere => Properties.Translated.Resources.StrCreateADigitalIDInTheWindowsCertificateStoreWhere;

        public string StrCreateAPasswordProtectedDigitalIDFileUsingThePKCS12 => Properties.Translated.Resources.StrCreateAPasswordProtectedDigitalIDFileUsingThePKCS12;

        public string StrCreateAreaMeasurement => Properties.Translated.Resources.StrCreateAreaMeasurement;

        public string StrCreateBookmarks => Properties.Translated.Resources.StrCreateBookmarks;

        public string StrCreateBookmarksByColon => Properties.Translated.Resources.StrCreateBookmarksByColon;

        public string StrCreateCategory => Properties.Translated.Resources.StrCreateCategory;

        public string StrCreateCount => Properties.Translated.Resources.StrCreateCount;

        public string StrCreated => Properties.Translated.Resources.StrCreated;

        public string StrCreatedColon => Properties.Translated.Resources.StrCreatedColon;

        public string StrCreatedDate => Properties.Translated.Resources.StrCreatedDate;

        /// <summary>
        /// StrCreatedDateYgjqp and StrCreatedDate read different members, so their texts can
        /// differ; neither is built from the other.
        /// </summary>
        public string StrCreatedDateYgjqp => Properties.Translated.Resources.StrCreatedDateYgjqp;

        public string StrCreateDetailedReport => Properties.Translated.Resources.StrCreateDetailedReport;

        public string StrCreateDigitalIDFile => Properties.Translated.Resources.StrCreateDigitalIDFile;

        public string StrCreateDigitalIDInWindowsCertificateStore => Properties.Translated.Resources.StrCreateDigitalIDInWindowsCertificateStore;

        public string StrCreatedOnColon => Properties.Translated.Resources.StrCreatedOnColon;

        /// <summary>
        /// The ellipsis and ampersand forms, StrCreateEllipsis and StrCreateFileAmp, are whole
        /// strings of their own. They are not StrCreate or StrCreateFile with a suffix added in
        /// code.
        /// </summary>
        public string StrCreateEllipsis => Properties.Translated.Resources.StrCreateEllipsis;

        public string StrCreateFile => Properties.Translated.Resources.StrCreateFile;

        public string StrCreateFileAmp => Properties.Translated.Resources.StrCreateFileAmp;

        public string StrCreateFolder => Properties.Translated.Resources.StrCreateFolder;

        public string StrCreateHyperlinks => Properties.Translated.Resources.StrCreateHyperlinks;

        public string StrCreateHyperlinksFromURLs => Properties.Translated.Resources.StrCreateHyperlinksFromURLs;

        public string StrCreateLayeredPDF => Properties.Translated.Resources.StrCreateLayeredPDF;

        public string StrCreateLayerFromPage => Properties.Translated.Resources.StrCreateLayerFromPage;

        public string StrCreateLink => Properties.Translated.Resources.StrCreateLink;

        public string StrCreateMultiPageTIFFs => Properties.Translated.Resources.StrCreateMultiPageTIFFs;

        public string StrCreateMultipleReportsPerResponsibility => Properties.Translated.Resources.StrCreateMultipleReportsPerResponsibility;

        public string StrCreateMultiReportsPer => Properties.Translated.Resources.StrCreateMultiReportsPer;

        public string StrCreateNew => Properties.Translated.Resources.StrCreateNew;

        public string StrCreateNewColon => Properties.Translated.Resources.StrCreateNewColon;

        public string StrCreateNewFolder => Properties.Translated.Resources.StrCreateNewFolder;

        public string StrCreateNewFolderEllipsis => Properties.Translated.Resources.StrCreateNewFolderEllipsis;

        public string StrCreateNewIssue => Properties.Translated.Resources.StrCreateNewIssue;

        public string StrCreateNewLayer => Properties.Translated.Resources.StrCreateNewLayer;

        /// <summary>
        /// StrCreateNewLayer1 is its own resource, not an alias for StrCreateNewLayer, so changing
        /// one text does not change the other. StrCreateStamp1 and StrDay1 below pair with their
        /// unnumbered names in the same way.
        /// </summary>
        public string StrCreateNewLayer1 => Properties.Translated.Resources.StrCreateNewLayer1;

        public string StrCreateNewLegend => Properties.Translated.Resources.StrCreateNewLegend;

        public string StrCreateNewServer => Properties.Translated.Resources.StrCreateNewServer;

        public string StrCreateNewView => Properties.Translated.Resources.StrCreateNewView;

        public string StrCreatePDFfromU3DTransaction => Properties.Translated.Resources.StrCreatePDFfromU3DTransaction;

        public string StrCreateReport => Properties.Translated.Resources.StrCreateReport;

        public string StrCreateSession => Properties.Translated.Resources.StrCreateSession;

        public string StrCreateSpacesCoverSheet => Properties.Translated.Resources.StrCreateSpacesCoverSheet;

        public string StrCreateStamp => Properties.Translated.Resources.StrCreateStamp;

        public string StrCreateStamp1 => Properties.Translated.Resources.StrCreateStamp1;

        public string StrCreateStudioAccount => Properties.Translated.Resources.StrCreateStudioAccount;

        public string StrCreateSubfolder => Properties.Translated.Resources.StrCreateSubfolder;

        public string StrCreateSubfolderColon => Properties.Translated.Resources.StrCreateSubfolderColon;

        /// <summary>
        /// The lowercase first letter mirrors the member it reads. C# identifiers are
        /// case-sensitive, so callers must write strCreateU3DFile exactly; StrCreateU3DFile is a
        /// different identifier.
        /// </summary>
        public string strCreateU3DFile => Properties.Translated.Resources.strCreateU3DFile;

        /// <summary>
        /// The Creating entries from here to StrCreatingU3DObjects return text only. No progress
        /// reporting and no object or folder creation happens in this class.
        /// </summary>
        public string StrCreatingBookmarks => Properties.Translated.Resources.StrCreatingBookmarks;

        public string StrCreatingDot3X => Properties.Translated.Resources.StrCreatingDot3X;

        public string StrCreatingFolder => Properties.Translated.Resources.StrCreatingFolder;

        public string StrCreatingHyperlinks => Properties.Translated.Resources.StrCreatingHyperlinks;

        public string StrCreatingIFCObjects => Properties.Translated.Resources.StrCreatingIFCObjects;

        public string StrCreatingMigrationLog => Properties.Translated.Resources.StrCreatingMigrationLog;

        public string StrCreatingSession => Properties.Translated.Resources.StrCreatingSession;

        public string StrCreatingTemplatePagesColon => Properties.Translated.Resources.StrCreatingTemplatePagesColon;

        public string StrCreatingU3DObjects => Properties.Translated.Resources.StrCreatingU3DObjects;

        /// <summary>
        /// StrCreationDate, StrCreatedDate and StrDateCreated are three separate entries, each read
        /// from its own member. A caller picks the one whose text it wants, and none falls back to
        /// another.
        /// </summary>
        public string StrCreationDate => Properties.Translated.Resources.StrCreationDate;

        public string StrCriteria => Properties.Translated.Resources.StrCriteria;

        public string StrCrop => Properties.Translated.Resources.StrCrop;

        public string StrCropAndPageSetup => Properties.Translated.Resources.StrCropAndPageSetup;

        public string StrCropBoxLimit => Properties.Translated.Resources.StrCropBoxLimit;

        public string StrCropBoxPageSize => Properties.Translated.Resources.StrCropBoxPageSize;

        public string StrCropContentToCropBox => Properties.Translated.Resources.StrCropContentToCropBox;

        public string StrCropImage => Properties.Translated.Resources.StrCropImage;

        public string StrCropImageMsg => Properties.Translated.Resources.StrCropImageMsg;

        public string StrCropMargins => Properties.Translated.Resources.StrCropMargins;

        public string StrCropPages => Properties.Translated.Resources.StrCropPages;

        public string StrCroppingContentToCropbox => Properties.Translated.Resources.StrCroppingContentToCropbox;

        public string StrCross => Properties.Translated.Resources.StrCross;

        public string StrCrossOut => Properties.Translated.Resources.StrCrossOut;

        public string StrCrossOutProperties => Properties.Translated.Resources.StrCrossOutProperties;

        public string StrCrossSection => Properties.Translated.Resources.StrCrossSection;

        public string StrCrossSectionInformation => Properties.Translated.Resources.StrCrossSectionInformation;

        public string StrCrossSectionProperties => Properties.Translated.Resources.StrCrossSectionProperties;

        /// <summary>
        /// The CSV entries return label text only; no CSV reading, writing or option handling
        /// happens in this class.
        /// </summary>
        public string StrCSVOptions => Properties.Translated.Resources.StrCSVOptions;

        public string StrCSVSettings => Properties.Translated.Resources.StrCSVSettings;

        public string StrCSVSummary => Properties.Translated.Resources.StrCSVSummary;

        public string StrCTRLClickToFollowLink => Properties.Translated.Resources.StrCTRLClickToFollowLink;

        public string StrCube => Properties.Translated.Resources.StrCube;

        /// <summary>
        /// Currency entries return names as stored. They have no link to the running culture's
        /// currency settings or to any conversion, and the caller chooses which one to show.
        /// </summary>
        public string StrCurrencyDeutschmark => Properties.Translated.Resources.StrCurrencyDeutschmark;

        public string StrCurrencyDollar => Properties.Translated.Resources.StrCurrencyDollar;

        public string StrCurrencyEuro => Properties.Translated.Resources.StrCurrencyEuro;

        public string StrCurrencyFranc => Properties.Translated.Resources.StrCurrencyFranc;

        public string StrCurrencyGuilder => Properties.Translated.Resources.StrCurrencyGuilder;

        public string StrCurrencyKrona => Properties.Translated.Resources.StrCurrencyKrona;

        public string StrCurrencyLira => Properties.Translated.Resources.StrCurrencyLira;

        public string StrCurrencyPeseta => Properties.Translated.Resources.StrCurrencyPeseta;

        public string StrCurrencyPound => Properties.Translated.Resources.StrCurrencyPound;

        public string StrCurrencySymbolColon => Properties.Translated.Resources.StrCurrencySymbolColon;

        public string StrCurrencyWan => Properties.Translated.Resources.StrCurrencyWan;

        public string StrCurrencyYen => Properties.Translated.Resources.StrCurrencyYen;

        public string StrCurrent => Properties.Translated.Resources.StrCurrent;

        public string StrCurrent3DContent => Properties.Translated.Resources.StrCurrent3DContent;

        public string StrCurrent3DViewDefaultWillBeLost => Properties.Translated.Resources.StrCurrent3DViewDefaultWillBeLost;

        public string StrCurrentAndRevisedPages => Properties.Translated.Resources.StrCurrentAndRevisedPages;

        /// <summary>
        /// Whatever characters the stored text holds, asterisks included, come back as they are;
        /// nothing here masks, strips or counts them.
        /// </summary>
        public string StrCurrentAsterisks => Properties.Translated.Resources.StrCurrentAsterisks;

        public string StrCurrentDocument => Properties.Translated.Resources.StrCurrentDocument;

        public string StrCurrentFile => Properties.Translated.Resources.StrCurrentFile;

        public string StrCurrentFiles => Properties.Translated.Resources.StrCurrentFiles;

        public string StrCurrentPage => Properties.Translated.Resources.StrCurrentPage;

        public string StrCurrentPageOnly => Properties.Translated.Resources.StrCurrentPageOnly;

        public string StrCurrentPageRequired => Properties.Translated.Resources.StrCurrentPageRequired;

        public string StrCurrentPages => Properties.Translated.Resources.StrCurrentPages;

        /// <summary>
        /// Only the label text is supplied; no password is read, held or compared in this class.
        /// </summary>
        public string StrCurrentPasswordColon => Properties.Translated.Resources.StrCurrentPasswordColon;

        public string StrCurrentRevisionsColon => Properties.Translated.Resources.StrCurrentRevisionsColon;

        public string StrCurrentServerColon => Properties.Translated.Resources.StrCurrentServerColon;

        public string StrCurrentSet => Properties.Translated.Resources.StrCurrentSet;

        public string StrCurrentSheet => Properties.Translated.Resources.StrCurrentSheet;

        public string StrCurrentSlide => Properties.Translated.Resources.StrCurrentSlide;

        public string StrCurrentStudioProject => Properties.Translated.Resources.StrCurrentStudioProject;

        public string StrCurrentTabSelectedTabs => Properties.Translated.Resources.StrCurrentTabSelectedTabs;

        public string StrCurrentView => Properties.Translated.Resources.StrCurrentView;

        public string StrCurrentViewSheet => Properties.Translated.Resources.StrCurrentViewSheet;

        public string StrCursorCoordinates => Properties.Translated.Resources.StrCursorCoordinates;

        public string StrCursorSizeColon => Properties.Translated.Resources.StrCursorSizeColon;

        /// <summary>
        /// Declaration order inside the class has no effect on lookup or behavior. StrCursorNormal
        /// after StrCursorSizeColon, or StrCustom after StrCustomCalculationField, works the same
        /// as strict alphabetical order would.
        /// </summary>
        public string StrCursorNormal => Properties.Translated.Resources.StrCursorNormal;

        public string StrCustomBookmark => Properties.Translated.Resources.StrCustomBookmark;

        public string StrCustomBookmarksColon => Properties.Translated.Resources.StrCustomBookmarksColon;

        /// <summary>
        /// StrCustomCalculationField, StrCustomFormatScript and StrCustomKeystrokeScript return
        /// label text; no script is run, parsed or checked here.
        /// </summary>
        public string StrCustomCalculationField => Properties.Translated.Resources.StrCustomCalculationField;

        public string StrCustom => Properties.Translated.Resources.StrCustom;

        public string StrCustomColon => Properties.Translated.Resources.StrCustomColon;

        public string StrCustomColumn => Properties.Translated.Resources.StrCustomColumn;

        public string StrCustomColumns => Properties.Translated.Resources.StrCustomColumns;

        public string StrCustomColumnsMetadataColon => Properties.Translated.Resources.StrCustomColumnsMetadataColon;

        public string StrCustomCount => Properties.Translated.Resources.StrCustomCount;

        public string StrCustomFilter => Properties.Translated.Resources.StrCustomFilter;

        public string StrCustomFolder => Properties.Translated.Resources.StrCustomFolder;

        public string StrCustomFormatScript => Properties.Translated.Resources.StrCustomFormatScript;

        public string StrCustomize => Properties.Translated.Resources.StrCustomize;

        public string StrCustomizeAttendeeStatus => Properties.Translated.Resources.StrCustomizeAttendeeStatus;

        public string StrCustomizeEllipsis => Properties.Translated.Resources.StrCustomizeEllipsis;

        public string StrCustomizeFileProperties => Properties.Translated.Resources.StrCustomizeFileProperties;

        public string StrCustomizeToolbars => Properties.Translated.Resources.StrCustomizeToolbars;

        public string StrCustomKeystrokeScript => Properties.Translated.Resources.StrCustomKeystrokeScript;

        public string StrCustomOptions => Properties.Translated.Resources.StrCustomOptions;

        public string StrCustomPagesSize => Properties.Translated.Resources.StrCustomPagesSize;

        public string StrCustomPresetColon => Properties.Translated.Resources.StrCustomPresetColon;

        public string StrCustomProjectsFolder => Properties.Translated.Resources.StrCustomProjectsFolder;

        public string StrCustomProperties => Properties.Translated.Resources.StrCustomProperties;

        public string StrCustomProperty => Properties.Translated.Resources.StrCustomProperty;

        public string StrCustomRange => Properties.Translated.Resources.StrCustomRange;

        public string StrCustomScaleColon => Properties.Translated.Resources.StrCustomScaleColon;

        public string StrCustomTagField => Properties.Translated.Resources.StrCustomTagField;

        public string StrCustomTextColon => Properties.Translated.Resources.StrCustomTextColon;

        public string StrCustomUppercase => Properties.Translated.Resources.StrCustomUppercase;

        /// <summary>
        /// Message entries such as this one and StrCustomWordsCannotContainSpace only return text.
        /// The checks they describe are not performed here, so the caller decides when to show
        /// them.
        /// </summary>
        public string StrCustomWordAlreadyExists => Properties.Translated.Resources.StrCustomWordAlreadyExists;

        public string StrCustomWords => Properties.Translated.Resources.StrCustomWords;

        public string StrCustomWordsCannotContainSpace => Properties.Translated.Resources.StrCustomWordsCannotContainSpace;

        public string StrCustomWordsColon => Properties.Translated.Resources.StrCustomWordsColon;

        public string StrCut => Properties.Translated.Resources.StrCut;

        public string StrCutout => Properties.Translated.Resources.StrCutout;

        public string StrCutPagesTitle => Properties.Translated.Resources.StrCutPagesTitle;

        public string StrCycleViews => Properties.Translated.Resources.StrCycleViews;

        public string StrCycleWithShiftSpace => Properties.Translated.Resources.StrCycleWithShiftSpace;

        public string StrCycleViewsDelayTimeColon => Properties.Translated.Resources.StrCycleViewsDelayTimeColon;

        public string StrDark => Properties.Translated.Resources.StrDark;

        public string StrDarkdefault => Properties.Translated.Resources.StrDarkdefault;

        public string StrDarken => Properties.Translated.Resources.StrDarken;

        public string StrDash => Properties.Translated.Resources.StrDash;

        public string StrDashed => Properties.Translated.Resources.StrDashed;

        /// <summary>
        /// Read on every access like any other entry; a name plays no part in how its property
        /// behaves.
        /// </summary>
        public string StrDashXUnused => Properties.Translated.Resources.StrDashXUnused;

        public string StrDataEncryption => Properties.Translated.Resources.StrDataEncryption;

        public string StrDataSource => Properties.Translated.Resources.StrDataSource;

        public string StrDataSourceColon => Properties.Translated.Resources.StrDataSourceColon;

        /// <summary>
        /// StrDATE, StrDateColon, StrDATEPLACEHOLDER and StrDATEVALUE each map to their own member,
        /// with the uppercase forms kept as the resource spells them.
        /// </summary>
        public string StrDATE => Properties.Translated.Resources.StrDATE;

        public string StrDateColon => Properties.Translated.Resources.StrDateColon;

        public string StrDateCreated => Properties.Translated.Resources.StrDateCreated;

        /// <summary>
        /// The returned text is not checked here as a valid date format string, and nothing in this
        /// class passes it to DateTime formatting. A caller that does so deals with any mismatch
        /// itself.
        /// </summary>
        public string StrDateFormat => Properties.Translated.Resources.StrDateFormat;

        public string StrDateIssuedColon => Properties.Translated.Resources.StrDateIssuedColon;

        public string StrDateModified => Properties.Translated.Resources.StrDateModified;

        public string StrDateOptions => Properties.Translated.Resources.StrDateOptions;

        public string StrDATEPLACEHOLDER => Properties.Translated.Resources.StrDATEPLACEHOLDER;

        public string StrDateSuffix => Properties.Translated.Resources.StrDateSuffix;

        public string StrDATEVALUE => Properties.Translated.Resources.StrDATEVALUE;

        /// <summary>
        /// StrDay, StrDay1 and StrDays are three independent entries; plural or numbered forms are
        /// not derived from StrDay by code.
        /// </summary>
        public string StrDay => Properties.Translated.Resources.StrDay;

        public string StrDay1 => Properties.Translated.Resources.StrDay1;

        public string StrDays => Properties.Translated.Resources.StrDays;

        /// <summary>
        /// StrDdmmmyy and StrDdmmmyyyy read separate members. No date is parsed or formatted here,
        /// so any difference between the two lies only in the stored text they return.
        /// </summary>
        public string StrDdmmmyy => Properties.Translated.Resources.StrDdmmmyy;

        /// <summary>
        /// Like every entry, this getter is not virtual and the class is sealed, so no subclass can
        /// replace the text it returns.
        /// </summary>
        public string StrDdmmmyyyy => Properties.Translated.Resources.StrDdmmmyyyy;
    }
}
