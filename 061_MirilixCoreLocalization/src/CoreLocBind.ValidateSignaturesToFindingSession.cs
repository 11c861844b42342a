/*
 * Exposes a range of localized strings as read-only instance properties of CoreLocBind, and each
 * property forwards to the member of Properties.Resources with the same name. Nothing here stores,
 * transforms or caches text: every read of a property runs its expression body again and returns
 * whatever the resource member yields at that moment. The properties share no state and need no
 * call order, so any of them can be read at any time once a CoreLocBind instance exists. The
 * compiler checks each forwarding line, which keeps the resource names and these property names in
 * step.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each line follows one pattern: the property name equals the resource member it reads,
        /// and the getter is an expression body with no setter. If Properties.Resources stops
        /// having a member of that name, for example after the entry is renamed or removed, this
        /// line stops compiling. The mismatch then shows up at build time rather than at run time.
        /// </summary>
        public string StrFeatureValidateSignatures => Properties.Resources.StrFeatureValidateSignatures;
        public string StrFeatureView => Properties.Resources.StrFeatureView;
        public string StrFeatureWindow => Properties.Resources.StrFeatureWindow;
        public string StrFeatureWindowsBalance => Properties.Resources.StrFeatureWindowsBalance;
        public string StrFeatureWordDocument => Properties.Resources.StrFeatureWordDocument;
        public string StrFeatureWordDocument97 => Properties.Resources.StrFeatureWordDocument97;
        public string StrFeatureXMLSummary => Properties.Resources.StrFeatureXMLSummary;
        public string StrFeatureZoom => Properties.Resources.StrFeatureZoom;
        public string StrFeatureZoomIn => Properties.Resources.StrFeatureZoomIn;
        public string StrFeatureZoomOut => Properties.Resources.StrFeatureZoomOut;
        /// <summary>
        /// The value is returned exactly as the resource member gives it, with no fallback text, no
        /// trimming and no null check. An empty or null resource value therefore reaches the caller
        /// unchanged.
        /// </summary>
        public string StrFieldAddress => Properties.Resources.StrFieldAddress;
        public string StrFieldCity => Properties.Resources.StrFieldCity;
        public string StrField => Properties.Resources.StrField;
        /// <summary>
        /// Names ending in Colon sit next to their plain forms as separate members, such as
        /// StrField and StrFieldColon here. They read distinct resource entries, and no code here
        /// adds punctuation, so whatever tells the two texts apart lives in the resources. Swapping
        /// one property for the other changes what callers receive.
        /// </summary>
        public string StrFieldColon => Properties.Resources.StrFieldColon;
        public string StrFieldCompany => Properties.Resources.StrFieldCompany;
        public string StrFieldContact => Properties.Resources.StrFieldContact;
        public string StrFieldCountry => Properties.Resources.StrFieldCountry;
        public string StrFieldFax => Properties.Resources.StrFieldFax;
        public string StrFieldFirstName => Properties.Resources.StrFieldFirstName;
        public string StrFieldFrom => Properties.Resources.StrFieldFrom;
        public string StrFieldIsUsedForFileSelection => Properties.Resources.StrFieldIsUsedForFileSelection;
        public string StrFieldLastName => Properties.Resources.StrFieldLastName;
        public string StrFieldMiddle => Properties.Resources.StrFieldMiddle;
        public string StrFieldName => Properties.Resources.StrFieldName;
        /// <summary>
        /// Odd casing and suffixes such as StrFIELDNAME_1 are spelled exactly like the resource
        /// member, because the forwarding expression must name that member. Renaming only the
        /// property still compiles here, but it breaks every compiled reference to the old property
        /// name.
        /// </summary>
        public string StrFIELDNAME_1 => Properties.Resources.StrFIELDNAME_1;
        public string StrFieldNotes => Properties.Resources.StrFieldNotes;
        public string StrFieldNumber => Properties.Resources.StrFieldNumber;
        public string StrFieldNumberAbbr => Properties.Resources.StrFieldNumberAbbr;
        public string StrFieldOptions => Properties.Resources.StrFieldOptions;
        public string StrFieldPercent => Properties.Resources.StrFieldPercent;
        public string StrFieldPhone => Properties.Resources.StrFieldPhone;
        public string StrFields => Properties.Resources.StrFields;
        public string StrFieldsColon => Properties.Resources.StrFieldsColon;
        public string StrFieldSelection => Properties.Resources.StrFieldSelection;
        public string StrFieldSigned => Properties.Resources.StrFieldSigned;
        public string StrFieldSSN => Properties.Resources.StrFieldSSN;
        public string StrFieldState => Properties.Resources.StrFieldState;
        public string StrFieldTel => Properties.Resources.StrFieldTel;
        public string StrFieldTelephone => Properties.Resources.StrFieldTelephone;
        public string StrFieldTo => Properties.Resources.StrFieldTo;
        public string StrFieldTotal => Properties.Resources.StrFieldTotal;
        public string StrFieldTransaction => Properties.Resources.StrFieldTransaction;
        public string StrFieldValueIsInRangeColon => Properties.Resources.StrFieldValueIsInRangeColon;
        public string StrFieldValueIsNotValidated => Properties.Resources.StrFieldValueIsNotValidated;
        public string StrFieldZip => Properties.Resources.StrFieldZip;
        public string StrFile => Properties.Resources.StrFile;
        public string StrFileAccess => Properties.Resources.StrFileAccess;
        public string StrFileAlreadyExistsCanNotAdd => Properties.Resources.StrFileAlreadyExistsCanNotAdd;
        public string StrFileAlreadyExistsDoYouWantToOverwrite => Properties.Resources.StrFileAlreadyExistsDoYouWantToOverwrite;
        public string StrFileAttachment => Properties.Resources.StrFileAttachment;
        public string StrFileAttachmentDeleted => Properties.Resources.StrFileAttachmentDeleted;
        public string StrFileAttachmentDescription => Properties.Resources.StrFileAttachmentDescription;
        public string StrFileAttachmentProperties => Properties.Resources.StrFileAttachmentProperties;
        public string StrFileAttachments => Properties.Resources.StrFileAttachments;
        public string StrFileAttachmentsDeleted => Properties.Resources.StrFileAttachmentsDeleted;
        public string StrFileAttachmentsTools => Properties.Resources.StrFileAttachmentsTools;
        public string StrFileCheckedOutByAnotherUserReadOnly => Properties.Resources.StrFileCheckedOutByAnotherUserReadOnly;
        public string StrFileColon => Properties.Resources.StrFileColon;
        public string StrFileCopyKey => Properties.Resources.StrFileCopyKey;
        public string StrFileData => Properties.Resources.StrFileData;
        public string StrFileExists => Properties.Resources.StrFileExists;
        public string StrFileHasBeenModifiedQuestion => Properties.Resources.StrFileHasBeenModifiedQuestion;
        public string StrFileHasUnsavedChangesContinue => Properties.Resources.StrFileHasUnsavedChangesContinue;
        public string StrFileIcon => Properties.Resources.StrFileIcon;
        public string StrFileInformation => Properties.Resources.StrFileInformation;
        public string StrFileIsCurrentlyCheckedOutByAnotherUser => Properties.Resources.StrFileIsCurrentlyCheckedOutByAnotherUser;
        public string StrFileIsLockedForEditing => Properties.Resources.StrFileIsLockedForEditing;
        public string StrFileIsProtected => Properties.Resources.StrFileIsProtected;
        public string StrFileIsProtectedCannotReplacePages => Properties.Resources.StrFileIsProtectedCannotReplacePages;
        public string StrFileIsUnlocked => Properties.Resources.StrFileIsUnlocked;
        public string StrFileLabelIndexFormat => Properties.Resources.StrFileLabelIndexFormat;
        public string StrFileList => Properties.Resources.StrFileList;
        public string StrFileLocation => Properties.Resources.StrFileLocation;
        public string StrFileLocked => Properties.Resources.StrFileLocked;
        public string StrFileLockedByUser => Properties.Resources.StrFileLockedByUser;
        public string StrFileLockedQuestion => Properties.Resources.StrFileLockedQuestion;
        public string StrFileModified => Properties.Resources.StrFileModified;
        public string StrFileName => Properties.Resources.StrFileName;
        /// <summary>
        /// Strfilename_1 and StrFileName differ only in casing and suffix. C# names are
        /// case-sensitive, so both exist as unrelated properties reading unrelated resources. They
        /// must not be merged without checking which text each caller expects.
        /// </summary>
        public string Strfilename_1 => Properties.Resources.Strfilename_1;
        /// <summary>
        /// Numbered variants such as StrFileName3, StrFileName10, StrFileName12 and StrFileName13
        /// are independent members with no sequence between them. The gaps in the numbering change
        /// nothing, since nothing here loops over or indexes by the number.
        /// </summary>
        public string StrFileName10 => Properties.Resources.StrFileName10;
        public string StrFileName12 => Properties.Resources.StrFileName12;
        public string StrFileName13 => Properties.Resources.StrFileName13;
        public string StrFileName3 => Properties.Resources.StrFileName3;
        public string StrFileNameAndPageLabel => Properties.Resources.StrFileNameAndPageLabel;
        public string StrFileNameCantContainInvalidChars => Properties.Resources.StrFileNameCantContainInvalidChars;
        public string StrFileNameColon => Properties.Resources.StrFileNameColon;
        public string StrFileNameColon1 => Properties.Resources.StrFileNameColon1;
        public string StrFileNameOnly => Properties.Resources.StrFileNameOnly;
        public string StrFileNamePageIndex => Properties.Resources.StrFileNamePageIndex;
        public string StrFileNamePageLabel => Properties.Resources.StrFileNamePageLabel;
        public string StrFilenamePDF => Properties.Resources.StrFilenamePDF;
        public string StrFilenamePrefixColon => Properties.Resources.StrFilenamePrefixColon;
        public string StrFileNames => Properties.Resources.StrFileNames;
        public string StrFilenameSuffix => Properties.Resources.StrFilenameSuffix;
        public string StrFilenameSuffixColon => Properties.Resources.StrFilenameSuffixColon;
        public string StrFileNameYgjqp => Properties.Resources.StrFileNameYgjqp;
        public string StrFileNotFound => Properties.Resources.StrFileNotFound;
        /// <summary>
        /// StrFileNotFound and StrFileNotFound1 are two members reading two resource entries.
        /// Nothing in the class ties them together, so editing one resource leaves the other's text
        /// untouched.
        /// </summary>
        public string StrFileNotFound1 => Properties.Resources.StrFileNotFound1;
        public string StrFileNotFoundInDocLibraryFolder => Properties.Resources.StrFileNotFoundInDocLibraryFolder;
        public string StrFileNotFoundInSearchPaths => Properties.Resources.StrFileNotFoundInSearchPaths;
        public string StrFileOf => Properties.Resources.StrFileOf;
        public string StrFilePageOf => Properties.Resources.StrFilePageOf;
        public string StrFilePathColon => Properties.Resources.StrFilePathColon;
        public string StrFilePathColumnName => Properties.Resources.StrFilePathColumnName;
        public string StrFilePermissionDenied => Properties.Resources.StrFilePermissionDenied;
        public string StrFileProgress => Properties.Resources.StrFileProgress;
        public string StrFileProperties => Properties.Resources.StrFileProperties;
        public string StrFilePropertiesData => Properties.Resources.StrFilePropertiesData;
        public string StrFilePropertiesGlobalSettings => Properties.Resources.StrFilePropertiesGlobalSettings;
        public string StrFiles => Properties.Resources.StrFiles;
        public string StrFilesAvailableForCheckout => Properties.Resources.StrFilesAvailableForCheckout;
        public string StrFilesCouldNotBeOpened => Properties.Resources.StrFilesCouldNotBeOpened;
        public string StrFileSize => Properties.Resources.StrFileSize;
        public string StrFileSizeColon => Properties.Resources.StrFileSizeColon;
        /// <summary>
        /// StrFileSizeMB only returns text. No size is computed or converted here, so any number
        /// shown next to it has to come from the caller.
        /// </summary>
        public string StrFileSizeMB => Properties.Resources.StrFileSizeMB;
        public string StrFilesMustContainSearchableTextRightclickTheOpen => Properties.Resources.StrFilesMustContainSearchableTextRightclickTheOpen;
        public string StrFilesNoLongerConnected => Properties.Resources.StrFilesNoLongerConnected;
        public string StrFileWithoutExtension => Properties.Resources.StrFileWithoutExtension;
        /// <summary>
        /// The getter does no formatting, so any placeholders in the resource text are left
        /// unfilled. A caller that passes this text to string.Format must supply arguments that
        /// match the placeholders the text actually contains.
        /// </summary>
        public string StrFileXOfNAt0 => Properties.Resources.StrFileXOfNAt0;
        public string StrFileYouAreOpeningColon => Properties.Resources.StrFileYouAreOpeningColon;
        public string StrFillAntiAliasing => Properties.Resources.StrFillAntiAliasing;
        public string StrFillColor => Properties.Resources.StrFillColor;
        public string StrFillColorColon => Properties.Resources.StrFillColorColon;
        public string StrFillInFormsAndDigitalSignatures => Properties.Resources.StrFillInFormsAndDigitalSignatures;
        public string StrFillInFormsSignatures => Properties.Resources.StrFillInFormsSignatures;
        public string StrFillingInFormFieldsAndAddingMarkups => Properties.Resources.StrFillingInFormFieldsAndAddingMarkups;
        public string StrFillingInFormFieldsColon => Properties.Resources.StrFillingInFormFieldsColon;
        public string StrFillingInFormFieldsIncludingSigning => Properties.Resources.StrFillingInFormFieldsIncludingSigning;
        public string StrFillOpacityColon => Properties.Resources.StrFillOpacityColon;
        public string StrFillOpacityRemoved => Properties.Resources.StrFillOpacityRemoved;
        public string StrFillSize => Properties.Resources.StrFillSize;
        public string StrFillSizeColon => Properties.Resources.StrFillSizeColon;
        public string StrFillSpeed => Properties.Resources.StrFillSpeed;
        public string StrFillSpeedColon => Properties.Resources.StrFillSpeedColon;
        /// <summary>
        /// The Filter group runs from here to StrFilterZipFiles. Several entries differ only by a
        /// trailing digit, such as StrFilterCSV and StrFilterCSV1, or StrFilterCSVFiles through
        /// StrFilterCSVFiles3. Each digit marks a separate resource entry, not an overload or an
        /// index.
        /// </summary>
        public string StrFilter => Properties.Resources.StrFilter;
        public string StrFilterAllFiles => Properties.Resources.StrFilterAllFiles;
        public string StrFilterAutoCADFiles => Properties.Resources.StrFilterAutoCADFiles;
        public string StrFilterAutoCADPattern => Properties.Resources.StrFilterAutoCADPattern;
        public string StrFilterBCX => Properties.Resources.StrFilterBCX;
        public string StrFilterBeginsWith => Properties.Resources.StrFilterBeginsWith;
        /// <summary>
        /// The order of members inside the class has no effect on lookup or behaviour. The listing
        /// is mostly alphabetical, yet the StrFilterMirilix entries come before StrFilterByColor,
        /// so where a new line goes is a matter of convention only.
        /// </summary>
        public string StrFilterMirilixHatchPatternSet => Properties.Resources.StrFilterMirilixHatchPatternSet;
        public string StrFilterMirilixLineStyleSet => Properties.Resources.StrFilterMirilixLineStyleSet;
        /// <summary>
        /// Like its neighbours, StrFilterDradeZaBatchListXML mirrors its resource member name one
        /// to one, so changing either side on its own breaks the build.
        /// </summary>
        public string StrFilterDradeZaBatchListXML => Properties.Resources.StrFilterDradeZaBatchListXML;
        public string StrFilterMirilixProfile => Properties.Resources.StrFilterMirilixProfile;
        public string StrFilterMirilixStamp => Properties.Resources.StrFilterMirilixStamp;
        public string StrFilterMirilixToolSet => Properties.Resources.StrFilterMirilixToolSet;
        public string StrFilterByColor => Properties.Resources.StrFilterByColor;
        public string StrFilterCertificate => Properties.Resources.StrFilterCertificate;
        public string StrFilterCharacterColon => Properties.Resources.StrFilterCharacterColon;
        public string StrFilterColon => Properties.Resources.StrFilterColon;
        public string StrFilterContains => Properties.Resources.StrFilterContains;
        public string StrFilterCSV => Properties.Resources.StrFilterCSV;
        public string StrFilterCSV1 => Properties.Resources.StrFilterCSV1;
        public string StrFilterCSVFiles => Properties.Resources.StrFilterCSVFiles;
        public string StrFilterCSVFiles1 => Properties.Resources.StrFilterCSVFiles1;
        public string StrFilterCSVFiles2 => Properties.Resources.StrFilterCSVFiles2;
        public string StrFilterCSVFiles3 => Properties.Resources.StrFilterCSVFiles3;
        public string StrFilterDictionaryZip => Properties.Resources.StrFilterDictionaryZip;
        /// <summary>
        /// Much of the listing follows case-insensitive alphabetical order.
        /// StrFilteredAnnotationDimColon and StrFilterEndsWith share the prefix StrFiltere, and
        /// then d comes before n. That is why the Filtered entries sit between
        /// StrFilterDictionaryZip and StrFilterEndsWith.
        /// </summary>
        public string StrFilteredAnnotationDimColon => Properties.Resources.StrFilteredAnnotationDimColon;
        public string StrFilteredAnnotationDimPercentColon => Properties.Resources.StrFilteredAnnotationDimPercentColon;
        public string StrFilterEndsWith => Properties.Resources.StrFilterEndsWith;
        public string StrFilterEquals => Properties.Resources.StrFilterEquals;
        public string StrFilterExcel => Properties.Resources.StrFilterExcel;
        public string StrFilterExcel97Workbook => Properties.Resources.StrFilterExcel97Workbook;
        public string StrFilterExcelWorkbook => Properties.Resources.StrFilterExcelWorkbook;
        public string StrFilterExportMarkups => Properties.Resources.StrFilterExportMarkups;
        public string StrFilterFDF => Properties.Resources.StrFilterFDF;
        public string StrFilterFormData => Properties.Resources.StrFilterFormData;
        public string StrFilterImage => Properties.Resources.StrFilterImage;
        public string StrFilterImageFiles => Properties.Resources.StrFilterImageFiles;
        public string StrFilterImageFiles1 => Properties.Resources.StrFilterImageFiles1;
        public string StrFilterImagesAbbreviated => Properties.Resources.StrFilterImagesAbbreviated;
        public string StrFilterImportMarkups => Properties.Resources.StrFilterImportMarkups;
        public string StrFilterJSIconGraphic => Properties.Resources.StrFilterJSIconGraphic;
        public string StrFilterMarkups => Properties.Resources.StrFilterMarkups;
        public string StrFilterModeColon => Properties.Resources.StrFilterModeColon;
        public string StrFilterNotBeginsWith => Properties.Resources.StrFilterNotBeginsWith;
        public string StrFilterNotContains => Properties.Resources.StrFilterNotContains;
        public string StrFilterNotEndsWith => Properties.Resources.StrFilterNotEndsWith;
        public string StrFilterNotEquals => Properties.Resources.StrFilterNotEquals;
        public string StrFilterOpenFiles => Properties.Resources.StrFilterOpenFiles;
        public string StrFilterOpenFilesCAD => Properties.Resources.StrFilterOpenFilesCAD;
        public string StrFilterPageSet => Properties.Resources.StrFilterPageSet;
        public string StrFilterPDF => Properties.Resources.StrFilterPDF;
        public string StrFilterPDFA => Properties.Resources.StrFilterPDFA;
        public string StrFilterPDFAllFiles => Properties.Resources.StrFilterPDFAllFiles;
        public string StrFilterPDFFiles => Properties.Resources.StrFilterPDFFiles;
        public string StrFilterPDFFiles3 => Properties.Resources.StrFilterPDFFiles3;
        public string StrFilterPDFFiles7 => Properties.Resources.StrFilterPDFFiles7;
        public string StrFilterPKCS12 => Properties.Resources.StrFilterPKCS12;
        public string StrFilterPowerPointPresentation => Properties.Resources.StrFilterPowerPointPresentation;
        public string StrFilterPreferencesXML => Properties.Resources.StrFilterPreferencesXML;
        public string StrFilterPrintToFile => Properties.Resources.StrFilterPrintToFile;
        public string StrFilterRichText => Properties.Resources.StrFilterRichText;
        public string StrFilterSignatureGraphics => Properties.Resources.StrFilterSignatureGraphics;
        public string StrFilterStructure => Properties.Resources.StrFilterStructure;
        public string StrFilterText => Properties.Resources.StrFilterText;
        public string StrFilterText1 => Properties.Resources.StrFilterText1;
        public string StrFilterWord97Document => Properties.Resources.StrFilterWord97Document;
        public string StrFilterWordDocument => Properties.Resources.StrFilterWordDocument;
        public string StrFilterXML => Properties.Resources.StrFilterXML;
        public string StrFilterXMLFiles => Properties.Resources.StrFilterXMLFiles;
        public string StrFilterXMLFiles1 => Properties.Resources.StrFilterXMLFiles1;
        public string StrFilterZipFiles => Properties.Resources.StrFilterZipFiles;
        /// <summary>
        /// The Final and Find groups start here and behave the same way. The class keeps no copy of
        /// earlier results, so the caller always gets what the resource member returns at the
        /// moment of the read.
        /// </summary>
        public string StrFinal => Properties.Resources.StrFinal;
        public string StrFinalizationFailed => Properties.Resources.StrFinalizationFailed;
        public string StrFinalizeSession => Properties.Resources.StrFinalizeSession;
        public string StrFinalizing => Properties.Resources.StrFinalizing;
        public string StrFinalizingReduction => Properties.Resources.StrFinalizingReduction;
        public string StrFinalizingYourSession => Properties.Resources.StrFinalizingYourSession;
        public string StrFind => Properties.Resources.StrFind;
        public string StrFindHyperlinksInPDFContent => Properties.Resources.StrFindHyperlinksInPDFContent;
        public string StrFindingAnnotationsDot3X => Properties.Resources.StrFindingAnnotationsDot3X;
        /// <summary>
        /// StrFindingAnnotationsDot3X and StrFindingSessionDocumentDot3X read separate entries. Any
        /// trailing characters in their texts come from the resources, since nothing here adds to
        /// them.
        /// </summary>
        public string StrFindingSessionDocumentDot3X => Properties.Resources.StrFindingSessionDocumentDot3X;
    }
}
