/*
 * Exposes localized text as read-only instance properties of the partial class CoreLocBind, each
 * forwarding to the member of the same name on Properties.Resources. No state is kept here: every
 * read runs the expression body again and returns whatever the resource class yields at that
 * moment. The members do not depend on each other and need no call order. They read no instance
 * data, but a caller still needs a CoreLocBind object to reach them, and other partial parts of
 * the class may declare further members.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// The reference to Properties.Resources is resolved at compile time, starting from the
        /// enclosing Mirilix.Core.Localization namespace. If this resource entry is removed or
        /// renamed in the resource class, this line stops compiling, so a resource change and its
        /// getter must change together.
        /// </summary>
        public string StrNoPrintersWhereFound =>
            Properties.Resources.StrNoPrintersWhereFound;

        /// <summary>
        /// The public property name and the resource key are tied only by this line. Renaming
        /// either one does not rename the other, and any caller that looks the property up by its
        /// name string keeps using the old name.
        /// </summary>
        public string StrNoResultsFound =>
            Properties.Resources.StrNoResultsFound;

        public string StrNormal =>
            Properties.Resources.StrNormal;

        public string StrNormalColon =>
            Properties.Resources.StrNormalColon;

        public string StrNormalSize =>
            Properties.Resources.StrNormalSize;

        public string StrNoScale =>
            Properties.Resources.StrNoScale;

        public string StrNoSecurity =>
            Properties.Resources.StrNoSecurity;

        /// <summary>
        /// The getter adds no fallback or default. Whatever the resource member returns, including
        /// null, reaches the caller unchanged.
        /// </summary>
        public string StrNoSelectionCriteria =>
            Properties.Resources.StrNoSelectionCriteria;

        public string StrNoStampsFound =>
            Properties.Resources.StrNoStampsFound;

        public string StrNoStructureFileLocationSelected =>
            Properties.Resources.StrNoStructureFileLocationSelected;

        public string StrNoStructureTitleSelected =>
            Properties.Resources.StrNoStructureTitleSelected;

        public string StrNoSubject =>
            Properties.Resources.StrNoSubject;

        public string StrNoSuggestions =>
            Properties.Resources.StrNoSuggestions;

        public string StrNotAppendedWith =>
            Properties.Resources.StrNotAppendedWith;

        public string StrNotAvailable =>
            Properties.Resources.StrNotAvailable;

        public string StrNotComparedWith =>
            Properties.Resources.StrNotComparedWith;

        /// <summary>
        /// The key is referenced with exactly this mixed casing. C# identifiers are case-sensitive,
        /// so a resource regenerated with different casing would no longer resolve here.
        /// </summary>
        public string StrNOTEApplicationsNeedBeRestartedForPluginBeActivateddeactivated =>
            Properties.Resources.StrNOTEApplicationsNeedBeRestartedForPluginBeActivateddeactivated;

        public string StrNotebookPaper =>
            Properties.Resources.StrNotebookPaper;

        public string StrNoteClickingCancelWillDisableSecurity =>
            Properties.Resources.StrNoteClickingCancelWillDisableSecurity;

        public string StrNoteLimit =>
            Properties.Resources.StrNoteLimit;

        public string StrNoteOriginalFilesAreOpenOverwrite =>
            Properties.Resources.StrNoteOriginalFilesAreOpenOverwrite;

        public string StrNoteProperties =>
            Properties.Resources.StrNoteProperties;

        public string StrNotesColon =>
            Properties.Resources.StrNotesColon;

        public string StrNoteColonCharacterIndicatesNumberPosition =>
            Properties.Resources.StrNoteColonCharacterIndicatesNumberPosition;

        public string StrNoteTheToplistedHomePageIsThePrimaryHomePage =>
            Properties.Resources.StrNoteTheToplistedHomePageIsThePrimaryHomePage;

        public string StrNoteUseTheCharacterPositionTheNumberInTheLabel =>
            Properties.Resources.StrNoteUseTheCharacterPositionTheNumberInTheLabel;

        public string StrNoTextOCRPrompt =>
            Properties.Resources.StrNoTextOCRPrompt;

        public string StrNotificationPreferences =>
            Properties.Resources.StrNotificationPreferences;

        public string StrNotifications =>
            Properties.Resources.StrNotifications;

        public string StrNotInDictionary =>
            Properties.Resources.StrNotInDictionary;

        /// <summary>
        /// This property and StrNotInDictionary read two separate resource entries. Changing the
        /// text of one has no effect on the other.
        /// </summary>
        public string StrNotInDictionary1 =>
            Properties.Resources.StrNotInDictionary1;

        public string StrNotInitialized =>
            Properties.Resources.StrNotInitialized;

        public string StrNoTimestamp =>
            Properties.Resources.StrNoTimestamp;

        public string StrNoToner =>
            Properties.Resources.StrNoToner;

        public string StrNoToolSetFileLocationSelected =>
            Properties.Resources.StrNoToolSetFileLocationSelected;

        public string StrNoToolSetTitleSelected =>
            Properties.Resources.StrNoToolSetTitleSelected;

        public string StrNotOverlayedWith =>
            Properties.Resources.StrNotOverlayedWith;

        public string StrNotPrependedWith =>
            Properties.Resources.StrNotPrependedWith;

        public string StrNoTransition =>
            Properties.Resources.StrNoTransition;

        public string StrNotReplacedWith =>
            Properties.Resources.StrNotReplacedWith;

        public string StrNotSet =>
            Properties.Resources.StrNotSet;

        /// <summary>
        /// The leading lowercase letter is part of the identifier. The space after the
        /// member-access dot is only whitespace, and the compiler treats it as
        /// Properties.Resources.strNoU3DObjectsGenerated. Any lookup by name must use this exact
        /// spelling.
        /// </summary>
        public string strNoU3DObjectsGenerated =>
            Properties.Resources. strNoU3DObjectsGenerated;

        public string StrNoValidTipFileWereFound =>
            Properties.Resources.StrNoValidTipFileWereFound;

        public string StrNoValidUser =>
            Properties.Resources.StrNoValidUser;

        public string StrNT =>
            Properties.Resources.StrNT;

        /// <summary>
        /// The getter returns the stored text as is and does no formatting or parsing. Any
        /// placeholders the text may hold are filled by the code that consumes it.
        /// </summary>
        public string StrNumberFormat =>
            Properties.Resources.StrNumberFormat;

        public string StrNumbering =>
            Properties.Resources.StrNumbering;

        public string StrNumberingPages =>
            Properties.Resources.StrNumberingPages;

        public string StrNumberOfDigitsColon =>
            Properties.Resources.StrNumberOfDigitsColon;

        public string StrNumberOfPagesColon =>
            Properties.Resources.StrNumberOfPagesColon;

        public string StrNumberOptions =>
            Properties.Resources.StrNumberOptions;

        public string StrNumericCurrency =>
            Properties.Resources.StrNumericCurrency;

        public string StrNumericDetection =>
            Properties.Resources.StrNumericDetection;

        public string StrNumericPercentage =>
            Properties.Resources.StrNumericPercentage;

        public string StrObjIndexHeaderInvalid =>
            Properties.Resources.StrObjIndexHeaderInvalid;

        public string StrOCR =>
            Properties.Resources.StrOCR;

        public string StrOCR64Bit =>
            Properties.Resources.StrOCR64Bit;

        public string StrOCRConfiguration =>
            Properties.Resources.StrOCRConfiguration;

        public string StrOCRModule =>
            Properties.Resources.StrOCRModule;

        public string StrOCRModuleReport =>
            Properties.Resources.StrOCRModuleReport;

        public string StrOdd =>
            Properties.Resources.StrOdd;

        public string StrOddPagesOnly =>
            Properties.Resources.StrOddPagesOnly;

        public string StrOf =>
            Properties.Resources.StrOf;

        /// <summary>
        /// Like the other numbered members, this is its own resource key. It is not derived from
        /// StrOf, and the two are not guaranteed to hold the same text.
        /// </summary>
        public string StrOf11 =>
            Properties.Resources.StrOf11;

        public string StrOff =>
            Properties.Resources.StrOff;

        public string StrOffice =>
            Properties.Resources.StrOffice;

        public string StrOffline =>
            Properties.Resources.StrOffline;

        public string StrOffsetColon =>
            Properties.Resources.StrOffsetColon;

        public string StrOffsetFromCorner =>
            Properties.Resources.StrOffsetFromCorner;

        public string StrOffsetXColon =>
            Properties.Resources.StrOffsetXColon;

        public string StrOffsetXColon1 =>
            Properties.Resources.StrOffsetXColon1;

        public string StrOfPages =>
            Properties.Resources.StrOfPages;

        public string StrOfTheFollowingFieldsColon =>
            Properties.Resources.StrOfTheFollowingFieldsColon;

        public string StrOilGas =>
            Properties.Resources.StrOilGas;

        /// <summary>
        /// StrOK, StrOk_1 and StrOK1 are three distinct properties over three distinct keys. They
        /// differ only by case and suffix, so a caller must pick the exact one it was written
        /// against.
        /// </summary>
        public string StrOK =>
            Properties.Resources.StrOK;

        public string StrOk_1 =>
            Properties.Resources.StrOk_1;

        public string StrOK1 =>
            Properties.Resources.StrOK1;

        public string StrOlder =>
            Properties.Resources.StrOlder;

        public string StrOldPasswordColon =>
            Properties.Resources.StrOldPasswordColon;

        public string StrOn =>
            Properties.Resources.StrOn;

        public string StrOne =>
            Properties.Resources.StrOne;

        public string StrOneCentimeter =>
            Properties.Resources.StrOneCentimeter;

        public string StrOneFilePerViewSheet =>
            Properties.Resources.StrOneFilePerViewSheet;

        public string StrOneHyperlinkWasFound =>
            Properties.Resources.StrOneHyperlinkWasFound;

        public string StrOneInch =>
            Properties.Resources.StrOneInch;

        public string StrOneOutputFile =>
            Properties.Resources.StrOneOutputFile;

        public string StrOneOutputFilePer =>
            Properties.Resources.StrOneOutputFilePer;

        public string StrOneOutputFilePerDocument =>
            Properties.Resources.StrOneOutputFilePerDocument;

        public string StrOneOutputFilePerDocument1 =>
            Properties.Resources.StrOneOutputFilePerDocument1;

        public string StrOneWeeksAgo =>
            Properties.Resources.StrOneWeeksAgo;

        public string StrOnWhenInRange =>
            Properties.Resources.StrOnWhenInRange;

        public string StrOpacity =>
            Properties.Resources.StrOpacity;

        public string StrOpacityColon =>
            Properties.Resources.StrOpacityColon;

        public string StrOpaque =>
            Properties.Resources.StrOpaque;

        /// <summary>
        /// Because the body is re-evaluated on every access, nothing is cached in this class. A
        /// long-lived CoreLocBind instance keeps reflecting the resource class rather than a
        /// snapshot taken at construction.
        /// </summary>
        public string StrOpen =>
            Properties.Resources.StrOpen;

        public string StrOpenAFile =>
            Properties.Resources.StrOpenAFile;

        public string StrOpenAFileColon =>
            Properties.Resources.StrOpenAFileColon;

        public string StrOpenAll =>
            Properties.Resources.StrOpenAll;

        public string StrOpenAmpEllipsis =>
            Properties.Resources.StrOpenAmpEllipsis;

        public string StrOpenAndMasterPasswordsMustNotMatch =>
            Properties.Resources.StrOpenAndMasterPasswordsMustNotMatch;

        public string StrOpenBatch =>
            Properties.Resources.StrOpenBatch;

        public string StrOpenBatchAmpEllipsis =>
            Properties.Resources.StrOpenBatchAmpEllipsis;

        public string StrOpenBCXTitle =>
            Properties.Resources.StrOpenBCXTitle;

        public string StrOpenDefaultPrograms =>
            Properties.Resources.StrOpenDefaultPrograms;

        public string StrOpenDocument =>
            Properties.Resources.StrOpenDocument;

        public string StrOpenDocumentColon =>
            Properties.Resources.StrOpenDocumentColon;

        public string StrOpenDocumentsColon =>
            Properties.Resources.StrOpenDocumentsColon;

        public string StrOpenDrawingEllipsis =>
            Properties.Resources.StrOpenDrawingEllipsis;

        public string StrOpenEllipsis =>
            Properties.Resources.StrOpenEllipsis;

        public string StrOpenExistingBatch =>
            Properties.Resources.StrOpenExistingBatch;

        public string StrOpenExistingEllipsis =>
            Properties.Resources.StrOpenExistingEllipsis;

        public string StrOpenFile =>
            Properties.Resources.StrOpenFile;

        /// <summary>
        /// This numbered variant reads a separate entry from StrOpenFile. Removing either key from
        /// the resources breaks only the getter that names it.
        /// </summary>
        public string StrOpenFile1 =>
            Properties.Resources.StrOpenFile1;

        public string StrOpenFileAfterCreation =>
            Properties.Resources.StrOpenFileAfterCreation;

        public string StrOpenFileAfterExport =>
            Properties.Resources.StrOpenFileAfterExport;

        public string StrOpenFileAttachment =>
            Properties.Resources.StrOpenFileAttachment;

        public string StrOpenFileEllipsis =>
            Properties.Resources.StrOpenFileEllipsis;

        public string StrOpenFileExplorer =>
            Properties.Resources.StrOpenFileExplorer;

        public string StrOpenFileFromSharePointLibrary =>
            Properties.Resources.StrOpenFileFromSharePointLibrary;

        public string StrOpenFileInViewer =>
            Properties.Resources.StrOpenFileInViewer;

        public string StrOpenFileReadOnly =>
            Properties.Resources.StrOpenFileReadOnly;

        public string StrOpenFiles =>
            Properties.Resources.StrOpenFiles;

        public string StrOpenFilesAfterExtraction =>
            Properties.Resources.StrOpenFilesAfterExtraction;

        public string StrOpenFilesAfterExtraction1 =>
            Properties.Resources.StrOpenFilesAfterExtraction1;

        public string StrOpenFilesNoun =>
            Properties.Resources.StrOpenFilesNoun;

        public string StrOpenFolder =>
            Properties.Resources.StrOpenFolder;

        public string StrOpenFolder1 =>
            Properties.Resources.StrOpenFolder1;

        public string StrOpenFromDisk =>
            Properties.Resources.StrOpenFromDisk;

        public string StrOpenFromDisk1 =>
            Properties.Resources.StrOpenFromDisk1;

        /// <summary>
        /// Three open-from-disk properties exist here, each mapped to its own key. Merging them
        /// would change the public surface that callers compile against.
        /// </summary>
        public string StrOpenFromDisk2 =>
            Properties.Resources.StrOpenFromDisk2;

        public string StrOpenHyperLinkNewTab =>
            Properties.Resources.StrOpenHyperLinkNewTab;

        public string StrOpenInExternalWindow =>
            Properties.Resources.StrOpenInExternalWindow;

        public string StrOpenInFullScreenMode =>
            Properties.Resources.StrOpenInFullScreenMode;

        public string StrOpening =>
            Properties.Resources.StrOpening;

        public string StrOpeningDocumentDot3X =>
            Properties.Resources.StrOpeningDocumentDot3X;

        public string StrOpeningDocuments =>
            Properties.Resources.StrOpeningDocuments;

        /// <summary>
        /// The resource text is returned unformatted. Substituting any value into it is left to the
        /// caller.
        /// </summary>
        public string StrOpeningX =>
            Properties.Resources.StrOpeningX;

        public string StrOpenInNewTab1 =>
            Properties.Resources.StrOpenInNewTab1;

        public string StrOpenInPlace =>
            Properties.Resources.StrOpenInPlace;

        public string StrOpenInViewer =>
            Properties.Resources.StrOpenInViewer;

        public string StrOpenInViewer1 =>
            Properties.Resources.StrOpenInViewer1;

        public string StrOpenJob =>
            Properties.Resources.StrOpenJob;

        public string StrOpenJobFilter =>
            Properties.Resources.StrOpenJobFilter;

        public string StrOpenPasswordColon =>
            Properties.Resources.StrOpenPasswordColon;

        public string StrOpenPasswordMustBeSetToLockDocument =>
            Properties.Resources.StrOpenPasswordMustBeSetToLockDocument;

        public string StrOpenPasswordsDoNotMatch =>
            Properties.Resources.StrOpenPasswordsDoNotMatch;

        public string StrOpenPDFADocumentsAsLocked =>
            Properties.Resources.StrOpenPDFADocumentsAsLocked;

        public string StrOpenPDFHyperlinksInWebTabs =>
            Properties.Resources.StrOpenPDFHyperlinksInWebTabs;

        public string StrOpenPDFToMarkup =>
            Properties.Resources.StrOpenPDFToMarkup;

        public string StrOpenProject =>
            Properties.Resources.StrOpenProject;

        public string StrOpenProjectCopy =>
            Properties.Resources.StrOpenProjectCopy;

        public string StrOpenProjectFile =>
            Properties.Resources.StrOpenProjectFile;

        public string StrOpenReadOnly =>
            Properties.Resources.StrOpenReadOnly;

        public string StrOpenReversed =>
            Properties.Resources.StrOpenReversed;

        public string StrOpenRevision =>
            Properties.Resources.StrOpenRevision;

        public string StrOpenSession =>
            Properties.Resources.StrOpenSession;

        public string StrOpenToPageColon =>
            Properties.Resources.StrOpenToPageColon;

        public string StrOpenWebPDFsInSplitview =>
            Properties.Resources.StrOpenWebPDFsInSplitview;

        public string StrOpenWhenEditedColon =>
            Properties.Resources.StrOpenWhenEditedColon;

        public string StrOpenEditedDocumentsColon =>
            Properties.Resources.StrOpenEditedDocumentsColon;

        public string StrOpenWith =>
            Properties.Resources.StrOpenWith;

        public string StrOperatingSystem =>
            Properties.Resources.StrOperatingSystem;

        public string StrOperation =>
            Properties.Resources.StrOperation;

        /// <summary>
        /// Distinct from StrOperation. Every property name must stay unique across all partial
        /// parts of CoreLocBind, or the class fails to compile.
        /// </summary>
        public string StrOperation1 =>
            Properties.Resources.StrOperation1;

        public string StrOptimizeForColon =>
            Properties.Resources.StrOptimizeForColon;

        public string StrOptimizeSolidColorImage =>
            Properties.Resources.StrOptimizeSolidColorImage;

        public string StrOptions =>
            Properties.Resources.StrOptions;

        public string StrOptionsColon =>
            Properties.Resources.StrOptionsColon;

        public string StrOptionsEllipsis =>
            Properties.Resources.StrOptionsEllipsis;

        public string StrOrderColon =>
            Properties.Resources.StrOrderColon;

        public string StrOrderLargeFormatPrintsAndOtherProductsFromANumber =>
            Properties.Resources.StrOrderLargeFormatPrintsAndOtherProductsFromANumber;

        public string StrOrderTabsByColumn =>
            Properties.Resources.StrOrderTabsByColumn;

        public string StrOrderTabsByRow =>
            Properties.Resources.StrOrderTabsByRow;

        public string StrOrderTabsByStructure =>
            Properties.Resources.StrOrderTabsByStructure;

        public string StrOrderTabsManually =>
            Properties.Resources.StrOrderTabsManually;

        public string StrOrderTabsUnspecified =>
            Properties.Resources.StrOrderTabsUnspecified;

        public string StrOrganizationalUnitColon =>
            Properties.Resources.StrOrganizationalUnitColon;

        public string StrOrganizationNameColon =>
            Properties.Resources.StrOrganizationNameColon;

        public string StrOrientationColon =>
            Properties.Resources.StrOrientationColon;

        public string StrOrigin =>
            Properties.Resources.StrOrigin;

        public string StrOriginal =>
            Properties.Resources.StrOriginal;

        public string StrOriginalColon =>
            Properties.Resources.StrOriginalColon;

        public string StrOriginalLocationColon =>
            Properties.Resources.StrOriginalLocationColon;

        public string StrOrthogonal =>
            Properties.Resources.StrOrthogonal;

        public string StrOrthogonalLeftTopFrontIso =>
            Properties.Resources.StrOrthogonalLeftTopFrontIso;

        public string StrOrthogonalLeftTopFrontPerspectiveIso =>
            Properties.Resources.StrOrthogonalLeftTopFrontPerspectiveIso;

        public string StrOrthogonalLeftTopFrontRightBottomBack =>
            Properties.Resources.StrOrthogonalLeftTopFrontRightBottomBack;

        public string StrOtherDot3X =>
            Properties.Resources.StrOtherDot3X;

        public string StrOtherFileColon =>
            Properties.Resources.StrOtherFileColon;

        public string StrOtherOptionsColon =>
            Properties.Resources.StrOtherOptionsColon;

        public string StrOutboundCount =>
            Properties.Resources.StrOutboundCount;

        public string StrOutline =>
            Properties.Resources.StrOutline;

        public string StrOutlook =>
            Properties.Resources.StrOutlook;

        public string StrOutOfMemory =>
            Properties.Resources.StrOutOfMemory;

        public string StrOutput =>
            Properties.Resources.StrOutput;

        public string StrOutputBinFull =>
            Properties.Resources.StrOutputBinFull;

        public string StrOutputFileList =>
            Properties.Resources.StrOutputFileList;

        public string StrOutputFileNameEllipsis =>
            Properties.Resources.StrOutputFileNameEllipsis;

        public string StrOutputFolderColon =>
            Properties.Resources.StrOutputFolderColon;

        public string StrOutputOptions =>
            Properties.Resources.StrOutputOptions;

        public string StrOverallText =>
            Properties.Resources.StrOverallText;

        public string StrOverdue =>
            Properties.Resources.StrOverdue;

        public string StrOverlaidPagesColon =>
            Properties.Resources.StrOverlaidPagesColon;

        public string StrOverlapBehaviorColon =>
            Properties.Resources.StrOverlapBehaviorColon;

        public string StrOverlay =>
            Properties.Resources.StrOverlay;

        public string StrOverlayDefaults =>
            Properties.Resources.StrOverlayDefaults;

        public string StrOverlayDocument =>
            Properties.Resources.StrOverlayDocument;
        
        /// <summary>
        /// Any composite format string stored in this entry is returned as is. The caller's
        /// formatting call supplies the arguments, so the number of placeholders in each
        /// translation must match what that caller passes.
        /// </summary>
        public string StrOverlayedPagesFormat =>
            Properties.Resources.StrOverlayedPagesFormat;
        public string StrOverlayedWith =>
            Properties.Resources.StrOverlayedWith;
        
        public string StrOverlayFont =>
            Properties.Resources.StrOverlayFont;
        
        public string StrOverlayingPages =>
            Properties.Resources.StrOverlayingPages;
        
        public string StrOverlayPages2 =>
            Properties.Resources.StrOverlayPages2;
        
        /// <summary>
        /// The deeper indentation on the next line is whitespace only and does not change the
        /// member access.
        /// </summary>
        public string StrOverlayPDF =>
              Properties.Resources.StrOverlayPDF;
        
        /// <summary>
        /// This is the last member of this part. A new property added here goes inside the class
        /// braces and follows the same expression-bodied form, which gives it no setter and keeps
        /// it read-only.
        /// </summary>
        public string StrOverlayPosition =>
            Properties.Resources.StrOverlayPosition;
    }
}
