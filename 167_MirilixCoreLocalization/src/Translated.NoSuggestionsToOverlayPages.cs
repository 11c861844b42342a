/*
 * Exposes localized text entries as read-only string properties on the Translated class, and each
 * getter returns the static member of Properties.Translated.Resources that has exactly the same
 * name. Nothing is stored or cached here, so every property read goes back to the resource class
 * and returns whatever that member yields at the time of the call. To add an entry, add the
 * resource member first and then a property whose getter names it character for character.
 * Renaming or removing the resource member without changing the property here stops the build.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Read-only, with no setter. The getter passes the resource value straight through with no
        /// fallback, so an empty or null resource value reaches the caller unchanged.
        /// </summary>
        public string StrNoSuggestions
        {
            get
            {
                return Properties.Translated.Resources.StrNoSuggestions;
            }
        }

        public string StrNotAppendedWith
        {
            get
            {
                return Properties.Translated.Resources.StrNotAppendedWith;
            }
        }

        public string StrNotAvailable
        {
            get
            {
                return Properties.Translated.Resources.StrNotAvailable;
            }
        }

        public string StrNotComparedWith
        {
            get
            {
                return Properties.Translated.Resources.StrNotComparedWith;
            }
        }

        public string StrNOTEApplicationsNeedBeRestartedForPluginBeActivateddeactivated
        {
            get
            {
                return Properties.Translated.Resources.StrNOTEApplicationsNeedBeRestartedForPluginBeActivateddeactivated;
            }
        }

        public string StrNotebookPaper
        {
            get
            {
                return Properties.Translated.Resources.StrNotebookPaper;
            }
        }

        public string StrNoteClickingCancelWillDisableSecurity
        {
            get
            {
                return Properties.Translated.Resources.StrNoteClickingCancelWillDisableSecurity;
            }
        }

        public string StrNoteLimit
        {
            get
            {
                return Properties.Translated.Resources.StrNoteLimit;
            }
        }

        public string StrNoteOriginalFilesAreOpenOverwrite
        {
            get
            {
                return Properties.Translated.Resources.StrNoteOriginalFilesAreOpenOverwrite;
            }
        }

        public string StrNoteProperties
        {
            get
            {
                return Properties.Translated.Resources.StrNoteProperties;
            }
        }

        public string StrNotesColon
        {
            get
            {
                return Properties.Translated.Resources.StrNotesColon;
            }
        }

        public string StrNoteColonCharacterIndicatesNumberPosition
        {
            get
            {
                return Properties.Translated.Resources.StrNoteColonCharacterIndicatesNumberPosition;
            }
        }

        public string StrNoteTheToplistedHomePageIsThePrimaryHomePage
        {
            get
            {
                return Properties.Translated.Resources.StrNoteTheToplistedHomePageIsThePrimaryHomePage;
            }
        }

        public string StrNoteUseTheCharacterPositionTheNumberInTheLabel
        {
            get
            {
                return Properties.Translated.Resources.StrNoteUseTheCharacterPositionTheNumberInTheLabel;
            }
        }

        public string StrNoTextOCRPrompt
        {
            get
            {
                return Properties.Translated.Resources.StrNoTextOCRPrompt;
            }
        }

        public string StrNotificationPreferences
        {
            get
            {
                return Properties.Translated.Resources.StrNotificationPreferences;
            }
        }

        public string StrNotifications
        {
            get
            {
                return Properties.Translated.Resources.StrNotifications;
            }
        }

        public string StrNotInDictionary
        {
            get
            {
                return Properties.Translated.Resources.StrNotInDictionary;
            }
        }

        /// <summary>
        /// Refers to a different resource member from StrNotInDictionary, so the two can hold
        /// different text. Callers pick between them only by property name.
        /// </summary>
        public string StrNotInDictionary1
        {
            get
            {
                return Properties.Translated.Resources.StrNotInDictionary1;
            }
        }

        public string StrNotInitialized
        {
            get
            {
                return Properties.Translated.Resources.StrNotInitialized;
            }
        }

        public string StrNoTimestamp
        {
            get
            {
                return Properties.Translated.Resources.StrNoTimestamp;
            }
        }

        public string StrNoToner
        {
            get
            {
                return Properties.Translated.Resources.StrNoToner;
            }
        }

        public string StrNoToolSetFileLocationSelected
        {
            get
            {
                return Properties.Translated.Resources.StrNoToolSetFileLocationSelected;
            }
        }

        public string StrNoToolSetTitleSelected
        {
            get
            {
                return Properties.Translated.Resources.StrNoToolSetTitleSelected;
            }
        }

        public string StrNotOverlayedWith
        {
            get
            {
                return Properties.Translated.Resources.StrNotOverlayedWith;
            }
        }

        public string StrNotPrependedWith
        {
            get
            {
                return Properties.Translated.Resources.StrNotPrependedWith;
            }
        }

        public string StrNoTransition
        {
            get
            {
                return Properties.Translated.Resources.StrNoTransition;
            }
        }

        public string StrNotReplacedWith
        {
            get
            {
                return Properties.Translated.Resources.StrNotReplacedWith;
            }
        }

        public string StrNotSet
        {
            get
            {
                return Properties.Translated.Resources.StrNotSet;
            }
        }

        public string StrNotSupportedOnEnterprise
        {
            get
            {
                return Properties.Translated.Resources.StrNotSupportedOnEnterprise;
            }
        }

        /// <summary>
        /// The lowercase leading letter matches the resource member's own name. C# names are
        /// case-sensitive, so changing the casing on only one side fails to compile.
        /// </summary>
        public string strNoU3DObjectsGenerated
        {
            get
            {
                return Properties.Translated.Resources.strNoU3DObjectsGenerated;
            }
        }

        public string StrNoValidTipFileWereFound
        {
            get
            {
                return Properties.Translated.Resources.StrNoValidTipFileWereFound;
            }
        }

        public string StrNoValidUser
        {
            get
            {
                return Properties.Translated.Resources.StrNoValidUser;
            }
        }

        public string StrNumberFormat
        {
            get
            {
                return Properties.Translated.Resources.StrNumberFormat;
            }
        }

        public string StrNumbering
        {
            get
            {
                return Properties.Translated.Resources.StrNumbering;
            }
        }

        public string StrNumberingPages
        {
            get
            {
                return Properties.Translated.Resources.StrNumberingPages;
            }
        }

        public string StrNumberOfDigitsColon
        {
            get
            {
                return Properties.Translated.Resources.StrNumberOfDigitsColon;
            }
        }

        public string StrNumberOfPagesColon
        {
            get
            {
                return Properties.Translated.Resources.StrNumberOfPagesColon;
            }
        }

        public string StrNumberOptions
        {
            get
            {
                return Properties.Translated.Resources.StrNumberOptions;
            }
        }

        public string StrNumericCurrency
        {
            get
            {
                return Properties.Translated.Resources.StrNumericCurrency;
            }
        }

        public string StrNumericDetection
        {
            get
            {
                return Properties.Translated.Resources.StrNumericDetection;
            }
        }

        public string StrNumericPercentage
        {
            get
            {
                return Properties.Translated.Resources.StrNumericPercentage;
            }
        }

        public string StrObjIndexHeaderInvalid
        {
            get
            {
                return Properties.Translated.Resources.StrObjIndexHeaderInvalid;
            }
        }

        public string StrOCR
        {
            get
            {
                return Properties.Translated.Resources.StrOCR;
            }
        }

        public string StrOCR64Bit
        {
            get
            {
                return Properties.Translated.Resources.StrOCR64Bit;
            }
        }

        public string StrOCRConfiguration
        {
            get
            {
                return Properties.Translated.Resources.StrOCRConfiguration;
            }
        }

        public string StrOCRModule
        {
            get
            {
                return Properties.Translated.Resources.StrOCRModule;
            }
        }

        public string StrOCRModuleReport
        {
            get
            {
                return Properties.Translated.Resources.StrOCRModuleReport;
            }
        }

        public string StrOdd
        {
            get
            {
                return Properties.Translated.Resources.StrOdd;
            }
        }

        public string StrOddPagesOnly
        {
            get
            {
                return Properties.Translated.Resources.StrOddPagesOnly;
            }
        }

        public string StrOf
        {
            get
            {
                return Properties.Translated.Resources.StrOf;
            }
        }

        /// <summary>
        /// Maps to its own resource member, separate from StrOf, even though the names share a
        /// prefix.
        /// </summary>
        public string StrOf11
        {
            get
            {
                return Properties.Translated.Resources.StrOf11;
            }
        }

        public string StrOff
        {
            get
            {
                return Properties.Translated.Resources.StrOff;
            }
        }

        public string StrOffice
        {
            get
            {
                return Properties.Translated.Resources.StrOffice;
            }
        }

        public string StrOffline
        {
            get
            {
                return Properties.Translated.Resources.StrOffline;
            }
        }

        public string StrOfflineHelp
        {
            get
            {
                return Properties.Translated.Resources.StrOfflineHelp;
            }
        }

        public string StrOffset
        {
            get
            {
                return Properties.Translated.Resources.StrOffset;
            }
        }

        public string StrOffsetColon
        {
            get
            {
                return Properties.Translated.Resources.StrOffsetColon;
            }
        }

        public string StrOffsetFromCorner
        {
            get
            {
                return Properties.Translated.Resources.StrOffsetFromCorner;
            }
        }

        public string StrOffsetXColon
        {
            get
            {
                return Properties.Translated.Resources.StrOffsetXColon;
            }
        }

        /// <summary>
        /// Separate from StrOffsetXColon; the trailing digit selects a different resource member.
        /// </summary>
        public string StrOffsetXColon1
        {
            get
            {
                return Properties.Translated.Resources.StrOffsetXColon1;
            }
        }

        public string StrOfPages
        {
            get
            {
                return Properties.Translated.Resources.StrOfPages;
            }
        }

        public string StrOfTheFollowingFieldsColon
        {
            get
            {
                return Properties.Translated.Resources.StrOfTheFollowingFieldsColon;
            }
        }

        public string StrOilGas
        {
            get
            {
                return Properties.Translated.Resources.StrOilGas;
            }
        }

        public string StrOK
        {
            get
            {
                return Properties.Translated.Resources.StrOK;
            }
        }

        /// <summary>
        /// StrOK, StrOk_1 and StrOK1 are three distinct resource members that differ only by casing
        /// or suffix. A slip in either the casing or the suffix either binds to a different entry
        /// or fails to compile.
        /// </summary>
        public string StrOk_1
        {
            get
            {
                return Properties.Translated.Resources.StrOk_1;
            }
        }

        public string StrOK1
        {
            get
            {
                return Properties.Translated.Resources.StrOK1;
            }
        }

        public string StrOlder
        {
            get
            {
                return Properties.Translated.Resources.StrOlder;
            }
        }

        public string StrOldPasswordColon
        {
            get
            {
                return Properties.Translated.Resources.StrOldPasswordColon;
            }
        }

        public string StrOn
        {
            get
            {
                return Properties.Translated.Resources.StrOn;
            }
        }

        public string StrOne
        {
            get
            {
                return Properties.Translated.Resources.StrOne;
            }
        }

        public string StrOneCentimeter
        {
            get
            {
                return Properties.Translated.Resources.StrOneCentimeter;
            }
        }

        public string StrOneFilePerViewSheet
        {
            get
            {
                return Properties.Translated.Resources.StrOneFilePerViewSheet;
            }
        }

        public string StrOneHyperlinkWasFound
        {
            get
            {
                return Properties.Translated.Resources.StrOneHyperlinkWasFound;
            }
        }

        public string StrOneInch
        {
            get
            {
                return Properties.Translated.Resources.StrOneInch;
            }
        }

        public string StrOneOutputFile
        {
            get
            {
                return Properties.Translated.Resources.StrOneOutputFile;
            }
        }

        public string StrOneOutputFilePer
        {
            get
            {
                return Properties.Translated.Resources.StrOneOutputFilePer;
            }
        }

        public string StrOneOutputFilePerDocument
        {
            get
            {
                return Properties.Translated.Resources.StrOneOutputFilePerDocument;
            }
        }

        /// <summary>
        /// Distinct from StrOneOutputFilePerDocument; each property forwards only to the resource
        /// member with its own exact name.
        /// </summary>
        public string StrOneOutputFilePerDocument1
        {
            get
            {
                return Properties.Translated.Resources.StrOneOutputFilePerDocument1;
            }
        }

        public string StrOneWeeksAgo
        {
            get
            {
                return Properties.Translated.Resources.StrOneWeeksAgo;
            }
        }

        public string StrOnWhenInRange
        {
            get
            {
                return Properties.Translated.Resources.StrOnWhenInRange;
            }
        }

        public string StrOpacity
        {
            get
            {
                return Properties.Translated.Resources.StrOpacity;
            }
        }

        public string StrOpacityColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpacityColon;
            }
        }

        public string StrOpaque
        {
            get
            {
                return Properties.Translated.Resources.StrOpaque;
            }
        }

        public string StrOpen
        {
            get
            {
                return Properties.Translated.Resources.StrOpen;
            }
        }

        public string StrOpenStatus
        {
            get
            {
                return Properties.Translated.Resources.StrOpenStatus;
            }
        }

        public string StrOpenAFile
        {
            get
            {
                return Properties.Translated.Resources.StrOpenAFile;
            }
        }

        public string StrOpenAFileColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenAFileColon;
            }
        }

        public string StrOpenAll
        {
            get
            {
                return Properties.Translated.Resources.StrOpenAll;
            }
        }

        public string StrOpenAmpEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOpenAmpEllipsis;
            }
        }

        public string StrOpenAndMasterPasswordsMustNotMatch
        {
            get
            {
                return Properties.Translated.Resources.StrOpenAndMasterPasswordsMustNotMatch;
            }
        }

        public string StrOpenBatch
        {
            get
            {
                return Properties.Translated.Resources.StrOpenBatch;
            }
        }

        public string StrOpenBatchAmpEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOpenBatchAmpEllipsis;
            }
        }

        public string StrOpenBCXTitle
        {
            get
            {
                return Properties.Translated.Resources.StrOpenBCXTitle;
            }
        }

        public string StrOpenMirilixCloud
        {
            get
            {
                return Properties.Translated.Resources.StrOpenMirilixCloud;
            }
        }

        public string StrOpenDefaultPrograms
        {
            get
            {
                return Properties.Translated.Resources.StrOpenDefaultPrograms;
            }
        }

        public string StrOpenDocument
        {
            get
            {
                return Properties.Translated.Resources.StrOpenDocument;
            }
        }

        public string StrOpenDocumentColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenDocumentColon;
            }
        }

        public string StrOpenDocumentsColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenDocumentsColon;
            }
        }

        public string StrOpenDrawingEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOpenDrawingEllipsis;
            }
        }

        public string StrOpenEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOpenEllipsis;
            }
        }

        public string StrOpenExistingBatch
        {
            get
            {
                return Properties.Translated.Resources.StrOpenExistingBatch;
            }
        }

        public string StrOpenExistingEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOpenExistingEllipsis;
            }
        }

        public string StrOpenFile
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFile;
            }
        }

        public string StrOpenFile1
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFile1;
            }
        }

        public string StrOpenFileAfterCreation
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileAfterCreation;
            }
        }

        public string StrOpenFileAfterExport
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileAfterExport;
            }
        }

        public string StrOpenFileAttachment
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileAttachment;
            }
        }

        public string StrOpenFileEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileEllipsis;
            }
        }

        public string StrOpenFileExplorer
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileExplorer;
            }
        }

        public string StrOpenFileFromSharePointLibrary
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileFromSharePointLibrary;
            }
        }

        public string StrOpenFileInViewer
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileInViewer;
            }
        }

        public string StrOpenFileReadOnly
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileReadOnly;
            }
        }

        public string StrOpenFiles
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFiles;
            }
        }

        public string StrOpenFilesAfterExtraction
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFilesAfterExtraction;
            }
        }

        /// <summary>
        /// Forwards to the numbered resource member, not to StrOpenFilesAfterExtraction, so editing
        /// one entry's text leaves the other unchanged.
        /// </summary>
        public string StrOpenFilesAfterExtraction1
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFilesAfterExtraction1;
            }
        }

        public string StrOpenFilesNoun
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFilesNoun;
            }
        }

        public string StrOpenFolder
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFolder;
            }
        }

        public string StrOpenFolder1
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFolder1;
            }
        }

        public string StrOpenFromDisk
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFromDisk;
            }
        }

        /// <summary>
        /// StrOpenFromDisk, StrOpenFromDisk1 and StrOpenFromDisk2 each read a separate resource
        /// member. Removing one of the resource entries breaks only the property that names it.
        /// </summary>
        public string StrOpenFromDisk1
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFromDisk1;
            }
        }

        public string StrOpenFromDisk2
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFromDisk2;
            }
        }

        public string StrOpenHyperLinkNewTab
        {
            get
            {
                return Properties.Translated.Resources.StrOpenHyperLinkNewTab;
            }
        }

        public string StrOpenInExternalWindow
        {
            get
            {
                return Properties.Translated.Resources.StrOpenInExternalWindow;
            }
        }

        public string StrOpenInFullScreenMode
        {
            get
            {
                return Properties.Translated.Resources.StrOpenInFullScreenMode;
            }
        }

        public string StrOpening
        {
            get
            {
                return Properties.Translated.Resources.StrOpening;
            }
        }

        public string StrOpeningDocumentDot3X
        {
            get
            {
                return Properties.Translated.Resources.StrOpeningDocumentDot3X;
            }
        }

        public string StrOpeningDocuments
        {
            get
            {
                return Properties.Translated.Resources.StrOpeningDocuments;
            }
        }

        public string StrOpeningX
        {
            get
            {
                return Properties.Translated.Resources.StrOpeningX;
            }
        }

        public string StrOpenInNewTab1
        {
            get
            {
                return Properties.Translated.Resources.StrOpenInNewTab1;
            }
        }

        public string StrOpenInPlace
        {
            get
            {
                return Properties.Translated.Resources.StrOpenInPlace;
            }
        }

        public string StrOpenInViewer
        {
            get
            {
                return Properties.Translated.Resources.StrOpenInViewer;
            }
        }

        /// <summary>
        /// Reads its own numbered resource member, independent of StrOpenInViewer.
        /// </summary>
        public string StrOpenInViewer1
        {
            get
            {
                return Properties.Translated.Resources.StrOpenInViewer1;
            }
        }

        public string StrOpenJob
        {
            get
            {
                return Properties.Translated.Resources.StrOpenJob;
            }
        }

        public string StrOpenPasswordColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenPasswordColon;
            }
        }

        public string StrOpenPasswordMustBeSetToLockDocument
        {
            get
            {
                return Properties.Translated.Resources.StrOpenPasswordMustBeSetToLockDocument;
            }
        }

        public string StrOpenPasswordsDoNotMatch
        {
            get
            {
                return Properties.Translated.Resources.StrOpenPasswordsDoNotMatch;
            }
        }

        public string StrOpenPDFADocumentsAsLocked
        {
            get
            {
                return Properties.Translated.Resources.StrOpenPDFADocumentsAsLocked;
            }
        }

        public string StrOpenPDFHyperlinksInWebTabs
        {
            get
            {
                return Properties.Translated.Resources.StrOpenPDFHyperlinksInWebTabs;
            }
        }

        public string StrOpenPDFToMarkup
        {
            get
            {
                return Properties.Translated.Resources.StrOpenPDFToMarkup;
            }
        }

        public string StrOpenProject
        {
            get
            {
                return Properties.Translated.Resources.StrOpenProject;
            }
        }

        public string StrOpenProjectCopy
        {
            get
            {
                return Properties.Translated.Resources.StrOpenProjectCopy;
            }
        }

        public string StrOpenProjectFile
        {
            get
            {
                return Properties.Translated.Resources.StrOpenProjectFile;
            }
        }

        public string StrOpenReadOnly
        {
            get
            {
                return Properties.Translated.Resources.StrOpenReadOnly;
            }
        }

        public string StrOpenReversed
        {
            get
            {
                return Properties.Translated.Resources.StrOpenReversed;
            }
        }

        public string StrOpenRevision
        {
            get
            {
                return Properties.Translated.Resources.StrOpenRevision;
            }
        }

        public string StrOpenSession
        {
            get
            {
                return Properties.Translated.Resources.StrOpenSession;
            }
        }

        public string StrOpenToPageColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenToPageColon;
            }
        }

        public string StrOpenWebPDFsInSplitview
        {
            get
            {
                return Properties.Translated.Resources.StrOpenWebPDFsInSplitview;
            }
        }

        public string StrOpenWhenEditedColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenWhenEditedColon;
            }
        }

        public string StrOpenEditedDocumentsColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenEditedDocumentsColon;
            }
        }

        public string StrOpenWith
        {
            get
            {
                return Properties.Translated.Resources.StrOpenWith;
            }
        }

        public string StrOperatingSystem
        {
            get
            {
                return Properties.Translated.Resources.StrOperatingSystem;
            }
        }

        public string StrOperation
        {
            get
            {
                return Properties.Translated.Resources.StrOperation;
            }
        }

        public string StrOptimizeForColon
        {
            get
            {
                return Properties.Translated.Resources.StrOptimizeForColon;
            }
        }

        public string StrOptimizeSolidColorImage
        {
            get
            {
                return Properties.Translated.Resources.StrOptimizeSolidColorImage;
            }
        }

        public string StrOptions
        {
            get
            {
                return Properties.Translated.Resources.StrOptions;
            }
        }

        public string StrOptionsColon
        {
            get
            {
                return Properties.Translated.Resources.StrOptionsColon;
            }
        }

        public string StrOptionsEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOptionsEllipsis;
            }
        }

        public string StrOrderColon
        {
            get
            {
                return Properties.Translated.Resources.StrOrderColon;
            }
        }

        public string StrOrderLargeFormatPrintsAndOtherProductsFromANumber
        {
            get
            {
                return Properties.Translated.Resources.StrOrderLargeFormatPrintsAndOtherProductsFromANumber;
            }
        }

        public string StrOrderTabsByColumn
        {
            get
            {
                return Properties.Translated.Resources.StrOrderTabsByColumn;
            }
        }

        public string StrOrderTabsByRow
        {
            get
            {
                return Properties.Translated.Resources.StrOrderTabsByRow;
            }
        }

        public string StrOrderTabsByStructure
        {
            get
            {
                return Properties.Translated.Resources.StrOrderTabsByStructure;
            }
        }

        public string StrOrderTabsManually
        {
            get
            {
                return Properties.Translated.Resources.StrOrderTabsManually;
            }
        }

        public string StrOrderTabsUnspecified
        {
            get
            {
                return Properties.Translated.Resources.StrOrderTabsUnspecified;
            }
        }

        public string StrOrganizationalUnitColon
        {
            get
            {
                return Properties.Translated.Resources.StrOrganizationalUnitColon;
            }
        }

        public string StrOrganizationNameColon
        {
            get
            {
                return Properties.Translated.Resources.StrOrganizationNameColon;
            }
        }

        public string StrOrientationColon
        {
            get
            {
                return Properties.Translated.Resources.StrOrientationColon;
            }
        }

        public string StrOrigin
        {
            get
            {
                return Properties.Translated.Resources.StrOrigin;
            }
        }

        public string StrOriginal
        {
            get
            {
                return Properties.Translated.Resources.StrOriginal;
            }
        }

        public string StrOriginalColon
        {
            get
            {
                return Properties.Translated.Resources.StrOriginalColon;
            }
        }

        public string StrOriginalLocationColon
        {
            get
            {
                return Properties.Translated.Resources.StrOriginalLocationColon;
            }
        }

        public string StrOrthogonal
        {
            get
            {
                return Properties.Translated.Resources.StrOrthogonal;
            }
        }

        public string StrOrthogonalLeftTopFrontIso
        {
            get
            {
                return Properties.Translated.Resources.StrOrthogonalLeftTopFrontIso;
            }
        }

        public string StrOrthogonalLeftTopFrontPerspectiveIso
        {
            get
            {
                return Properties.Translated.Resources.StrOrthogonalLeftTopFrontPerspectiveIso;
            }
        }

        public string StrOrthogonalLeftTopFrontRightBottomBack
        {
            get
            {
                return Properties.Translated.Resources.StrOrthogonalLeftTopFrontRightBottomBack;
            }
        }

        public string StrOtherDot3X
        {
            get
            {
                return Properties.Translated.Resources.StrOtherDot3X;
            }
        }

        public string StrOtherFileColon
        {
            get
            {
                return Properties.Translated.Resources.StrOtherFileColon;
            }
        }

        public string StrOtherOptionsColon
        {
            get
            {
                return Properties.Translated.Resources.StrOtherOptionsColon;
            }
        }

        public string StrOutboundCount
        {
            get
            {
                return Properties.Translated.Resources.StrOutboundCount;
            }
        }

        public string StrOutline
        {
            get
            {
                return Properties.Translated.Resources.StrOutline;
            }
        }

        public string StrOutOfMemory
        {
            get
            {
                return Properties.Translated.Resources.StrOutOfMemory;
            }
        }

        public string StrOutput
        {
            get
            {
                return Properties.Translated.Resources.StrOutput;
            }
        }

        public string StrOutputBinFull
        {
            get
            {
                return Properties.Translated.Resources.StrOutputBinFull;
            }
        }

        public string StrOutputFileList
        {
            get
            {
                return Properties.Translated.Resources.StrOutputFileList;
            }
        }

        public string StrOutputFileNameEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrOutputFileNameEllipsis;
            }
        }

        public string StrOutputFolderColon
        {
            get
            {
                return Properties.Translated.Resources.StrOutputFolderColon;
            }
        }

        public string StrOutputOptions
        {
            get
            {
                return Properties.Translated.Resources.StrOutputOptions;
            }
        }

        public string StrOverdue
        {
            get
            {
                return Properties.Translated.Resources.StrOverdue;
            }
        }

        public string StrOverlaidPagesColon
        {
            get
            {
                return Properties.Translated.Resources.StrOverlaidPagesColon;
            }
        }

        public string StrOverlapBehaviorColon
        {
            get
            {
                return Properties.Translated.Resources.StrOverlapBehaviorColon;
            }
        }

        public string StrOverlay
        {
            get
            {
                return Properties.Translated.Resources.StrOverlay;
            }
        }

        public string StrOverlayDefaults
        {
            get
            {
                return Properties.Translated.Resources.StrOverlayDefaults;
            }
        }

        public string StrOverlayDocument
        {
            get
            {
                return Properties.Translated.Resources.StrOverlayDocument;
            }
        }

        public string StrOverlayedPagesFormat
        {
            get
            {
                return Properties.Translated.Resources.StrOverlayedPagesFormat;
            }
        }

        public string StrOverlayedWith
        {
            get
            {
                return Properties.Translated.Resources.StrOverlayedWith;
            }
        }

        public string StrOverlayFont
        {
            get
            {
                return Properties.Translated.Resources.StrOverlayFont;
            }
        }

        public string StrOverlayingPages
        {
            get
            {
                return Properties.Translated.Resources.StrOverlayingPages;
            }
        }

        public string StrOverlayPages2
        {
            get
            {
                // The getter names the resource member exactly as the property is spelled,
                // including the trailing digit. Renaming the property without the resource member,
                // or the other way round, stops the build.
                return Properties.Translated.Resources.StrOverlayPages2;
            }
        }
    }
}
