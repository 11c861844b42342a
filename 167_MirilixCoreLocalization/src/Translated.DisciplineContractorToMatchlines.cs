/*
 * Exposes a batch of user-facing text values as read-only instance properties. Each property
 * forwards to the member of the same name on the static Properties.Translated.Resources type. No
 * state lives in this part of the class: each getter re-reads the static member on every access,
 * and two instances of Translated yield the same value because no instance data is involved. The
 * class is partial, so these properties sit beside members declared in its other parts, and a name
 * declared twice across parts fails to compile. Nothing here formats, caches, combines or
 * substitutes any text.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every member below follows this same pattern: an expression-bodied getter with no
        /// backing field, so nothing is stored per instance. The property name must match a member
        /// on Resources. Renaming the Resources side alone stops this line compiling, and renaming
        /// the public side alone breaks every caller that reads the old name.
        /// </summary>
        public string DisciplineContractorShop => Properties.Translated.Resources.DisciplineContractorShop;

        public string DisciplineOperations => Properties.Translated.Resources.DisciplineOperations;

        /// <summary>
        /// The three Discipline entries are separate properties with no shared lookup, so adding
        /// another discipline label means adding both a new Resources member and a new forwarding
        /// property here.
        /// </summary>
        public string DisciplineOtherDiscipline => Properties.Translated.Resources.DisciplineOtherDiscipline;
        
        /// <summary>
        /// The text comes back exactly as Resources supplies it. The getter takes no arguments, so
        /// a document name or count that the message needs is inserted by the caller.
        /// </summary>
        public string PendingDocumentAddMessage => Properties.Translated.Resources.PendingDocumentAddMessage;

        public string PendingDocumentDeletionMessage => Properties.Translated.Resources.PendingDocumentDeletionMessage;


        /// <summary>
        /// Splitting the expression body over two lines is only layout. The getter behaves the same
        /// as the single-line ones around it.
        /// </summary>
        public string ErrStrWorkOfflineNoCacheSessionException =>
            Properties.Translated.Resources.ErrStrWorkOfflineNoCacheSessionException;

        public string StrComparisonOutputFolderNotSelected =>
            Properties.Translated.Resources.StrComparisonOutputFolderNotSelected;

        public string StrCompareDocumentsNoDifferences => Properties.Translated.Resources.StrCompareDocumentsNoDifferences;

        /// <summary>
        /// The Compare entries are independent lookups. Reading one does not load or check the
        /// others, so any of them can be renamed or removed without affecting the rest, provided
        /// both sides change together.
        /// </summary>
        public string StrCompareDocumentsApplyRegionToBothDocuments =>
            Properties.Translated.Resources.StrCompareDocumentsApplyRegionToBothDocuments;

        public string StrCompareDocumentsPickPointsInstructions =>
            Properties.Translated.Resources.StrCompareDocumentsPickPointsInstructions;

        public string StrUnableToSaveCheckLoc => Properties.Translated.Resources.StrUnableToSaveCheckLoc;

        /// <summary>
        /// StrNone1 and StrBlankNone further down are distinct properties reading distinct
        /// Resources members. Merging them into one would change what callers of either receive
        /// whenever the two entries differ.
        /// </summary>
        public string StrNone1 => Properties.Translated.Resources.StrNone1;

        public string StrErrorRestoringDefaultShortcuts => Properties.Translated.Resources.StrErrorRestoringDefaultShortcuts;

        public string StrErrorExportingShortcutTextFile => Properties.Translated.Resources.StrErrorExportingShortcutTextFile;

        public string StrText => Properties.Translated.Resources.StrText;

        /// <summary>
        /// This page entry and the document entry on the next property are two separate members
        /// rather than one value with a scope parameter. The caller picks the property that matches
        /// the scope it is asking about.
        /// </summary>
        public string StrAreYouSureYouWantToDeleteAllViewportsPage => Properties.Translated.Resources.StrAreYouSureYouWantToDeleteAllViewportsPage;

        public string StrAreYouSureYouWantToDeleteAllViewportsDocument => Properties.Translated.Resources.StrAreYouSureYouWantToDeleteAllViewportsDocument;

        public string StrSetScaleStudioDrawingNote => Properties.Translated.Resources.StrSetScaleStudioDrawingNote;

        public string StrPageRangeCustomPlaceholder => Properties.Translated.Resources.StrPageRangeCustomPlaceholder;

        public string StrBlankNone => Properties.Translated.Resources.StrBlankNone;

        /// <summary>
        /// The Invalid and EnterValid entries only return message text. No width, height, opacity
        /// or rotation value is parsed or range-checked in this class, so a change to accepted
        /// limits is made in the validating code and, where the wording mentions a limit, in the
        /// resource text as well.
        /// </summary>
        public string StrInvalidAuthor => Properties.Translated.Resources.StrInvalidAuthor;

        public string StrInvalidSubject => Properties.Translated.Resources.StrInvalidSubject;

        /// <summary>
        /// This class holds no list of characters. It returns only the message text, so the
        /// characters shown to the user or tested against come from the code that reads this
        /// property.
        /// </summary>
        public string StrValueCannotContainTheFollowingCharacters => Properties.Translated.Resources.StrValueCannotContainTheFollowingCharacters;

        public string StrInvalidWidth => Properties.Translated.Resources.StrInvalidWidth;

        public string StrEnterValidWidth => Properties.Translated.Resources.StrEnterValidWidth;

        public string StrInvalidHeight => Properties.Translated.Resources.StrInvalidHeight;

        public string StrEnterValidHeight => Properties.Translated.Resources.StrEnterValidHeight;

        public string StrInvalidOpacity => Properties.Translated.Resources.StrInvalidOpacity;

        public string StrFieldMustBeFilledIn => Properties.Translated.Resources.StrFieldMustBeFilledIn;

        public string StrInvalidRotation => Properties.Translated.Resources.StrInvalidRotation;

        public string StrLastCheckedInBy => Properties.Translated.Resources.StrLastCheckedInBy;

        public string StrDrawingNumber => Properties.Translated.Resources.StrDrawingNumber;

        public string StrRightClickToShowHideColumns => Properties.Translated.Resources.StrRightClickToShowHideColumns;

        public string StrUnableToEditDrawingProperties => Properties.Translated.Resources.StrUnableToEditDrawingProperties;

        /// <summary>
        /// These are twelve separate properties, one per month, with no array or index lookup. Code
        /// that turns a month number such as 3 into text has to select StrMarch itself, and any
        /// extra calendar text needs its own Resources member and property.
        /// </summary>
        public string StrJanuary => Properties.Translated.Resources.StrJanuary;
        public string StrFebruary => Properties.Translated.Resources.StrFebruary;
        public string StrMarch => Properties.Translated.Resources.StrMarch;
        public string StrApril => Properties.Translated.Resources.StrApril;
        public string StrMay => Properties.Translated.Resources.StrMay;
        public string StrJune => Properties.Translated.Resources.StrJune;
        public string StrJuly => Properties.Translated.Resources.StrJuly;
        public string StrAugust => Properties.Translated.Resources.StrAugust;
        public string StrSeptember => Properties.Translated.Resources.StrSeptember;
        public string StrOctober => Properties.Translated.Resources.StrOctober;
        public string StrNovember => Properties.Translated.Resources.StrNovember;
        public string StrDecember => Properties.Translated.Resources.StrDecember;

        /// <summary>
        /// This entry and the one after it are plain text. The getter does not inspect any drawing
        /// number, so requiredness and forbidden characters are enforced by the code that shows
        /// these messages.
        /// </summary>
        public string StrDrawingNumberIsRequired => Properties.Translated.Resources.StrDrawingNumberIsRequired;

        public string StrDrawingNumberCannotContain => Properties.Translated.Resources.StrDrawingNumberCannotContain;

        public string StrAddToDrawings => Properties.Translated.Resources.StrAddToDrawings;

        public string StrFilesWillNotBeAdded => Properties.Translated.Resources.StrFilesWillNotBeAdded;

        public string StrDocumentWasMovedOrDeleted => Properties.Translated.Resources.StrDocumentWasMovedOrDeleted;

        /// <summary>
        /// The file and folder variants are kept apart, so a caller reporting a limit chooses the
        /// entry by what was checked. No size value reaches this getter.
        /// </summary>
        public string StrFileExceedsAllowedLimit => Properties.Translated.Resources.StrFileExceedsAllowedLimit;

        public string StrFolderExceedsAllowedLimit => Properties.Translated.Resources.StrFolderExceedsAllowedLimit;

        public string StrSelectProjectDocuments => Properties.Translated.Resources.StrSelectProjectDocuments;

        public string StrSelectProjectDocument => Properties.Translated.Resources.StrSelectProjectDocument;

        /// <summary>
        /// StrHour1 and StrHours1 are two independent entries. Choosing between them for a count,
        /// for example 1 against 2, is the caller's job, because this class sees no number.
        /// </summary>
        public string StrHour1 => Properties.Translated.Resources.StrHour1;

        public string StrHours1 => Properties.Translated.Resources.StrHours1;

        public string StrExpired => Properties.Translated.Resources.StrExpired;

        /// <summary>
        /// No remaining time is passed in. Any duration shown with this text is joined to it by the
        /// caller, and whether the text has a placeholder for it depends only on the resource
        /// entry.
        /// </summary>
        public string StrSessionWillExpireIn => Properties.Translated.Resources.StrSessionWillExpireIn;

        public string StrAllProjects => Properties.Translated.Resources.StrAllProjects;

        public string StrAllSessions => Properties.Translated.Resources.StrAllSessions;

        public string StrAddToExistingSession => Properties.Translated.Resources.StrAddToExistingSession;

        public string StrProjectActivityUploadingFiles => Properties.Translated.Resources.StrProjectActivityUploadingFiles;

        public string StrProjectActivityUploadedFiles => Properties.Translated.Resources.StrProjectActivityUploadedFiles;

        public string StrExporting => Properties.Translated.Resources.StrExporting;

        public string StrUpdateAvailable => Properties.Translated.Resources.StrUpdateAvailable;

        public string StrFilesReadyForReview => Properties.Translated.Resources.StrFilesReadyForReview;

        /// <summary>
        /// The plural and singular delete entries are separate members. A caller deleting one
        /// version and a caller deleting several read different properties, and nothing here counts
        /// the selection.
        /// </summary>
        public string StrDeleteDrawingVersions => Properties.Translated.Resources.StrDeleteDrawingVersions;

        public string StrDeleteDrawingVersion => Properties.Translated.Resources.StrDeleteDrawingVersion;

        public string StrUnableToDeleteDrawingVersion => Properties.Translated.Resources.StrUnableToDeleteDrawingVersion;

        public string StrAllVersions => Properties.Translated.Resources.StrAllVersions;

        public string StrThisMayTakeAFew => Properties.Translated.Resources.StrThisMayTakeAFew;

        public string StrExportDrawingEmail => Properties.Translated.Resources.StrExportDrawingEmail;

        /// <summary>
        /// Identifiers are used exactly as they stand. Any suffix, such as the trailing digit here,
        /// is part of the key and must be identical on both sides of the arrow.
        /// </summary>
        public string StrExportToPDF2 => Properties.Translated.Resources.StrExportToPDF2;

        public string StrLatestVersions => Properties.Translated.Resources.StrLatestVersions;

        public string StrDownloadSettings => Properties.Translated.Resources.StrDownloadSettings;

        public string StrEmailWithDash => Properties.Translated.Resources.StrEmailWithDash;

        public string StrNotCurrent => Properties.Translated.Resources.StrNotCurrent;

        public string StrSheetNumberDeletedOrMoved => Properties.Translated.Resources.StrSheetNumberDeletedOrMoved;

        public string StrEditedMarkup => Properties.Translated.Resources.StrEditedMarkup;

        public string StrDeletedMarkup => Properties.Translated.Resources.StrDeletedMarkup;

        public string StrSheetLink => Properties.Translated.Resources.StrSheetLink;

        public string StrDocumentLink => Properties.Translated.Resources.StrDocumentLink;

        public string StrAddLink => Properties.Translated.Resources.StrAddLink;

        public string StrLinkTypeColon => Properties.Translated.Resources.StrLinkTypeColon;

        public string StrDestinationColon => Properties.Translated.Resources.StrDestinationColon;

        public string StrPleaseWaitDot3X => Properties.Translated.Resources.StrPleaseWaitDot3X;

        public string WarnStrStudioSlow => Properties.Translated.Resources.WarnStrStudioSlow;

        /// <summary>
        /// This entry and StrPleaseChooseDifferentName are separate values. If a caller shows them
        /// together, it concatenates them itself, so their order and separator are decided outside
        /// this class.
        /// </summary>
        public string StrDisplayNameAlreadyExistsInThisSession => Properties.Translated.Resources.StrDisplayNameAlreadyExistsInThisSession;

        public string StrPleaseChooseDifferentName => Properties.Translated.Resources.StrPleaseChooseDifferentName;

        public string StrDisplayNameEmpty => Properties.Translated.Resources.StrDisplayNameEmpty;

        /// <summary>
        /// The number appears only in the identifier. This getter enforces no length, so a
        /// different limit elsewhere would leave this name and its text unchanged until both are
        /// edited.
        /// </summary>
        public string StrDisplayNameOver50Chars => Properties.Translated.Resources.StrDisplayNameOver50Chars;

        public string StrWarnDeletedSessionDoucmentHasBeenModified => Properties.Translated.Resources.StrWarnDeletedSessionDoucmentHasBeenModified;

        public string StrCloseAndReopenDocuments => Properties.Translated.Resources.StrCloseAndReopenDocuments;

        public string StrCloseRelatedFilesToProject => Properties.Translated.Resources.StrCloseRelatedFilesToProject;

        public string StrConnect => Properties.Translated.Resources.StrConnect;

        public string MsgThisActionRequiresAConnection => Properties.Translated.Resources.MsgThisActionRequiresAConnection;

        /// <summary>
        /// Another two-line expression body. It reads a single member like every other property in
        /// this part.
        /// </summary>
        public string WarnSomeFilesCouldNotBeAddedD2D =>
            Properties.Translated.Resources.WarnSomeFilesCouldNotBeAddedD2D;

        public string StrProcessingFiles => Properties.Translated.Resources.StrProcessingFiles;

        public string StrProcessingFilesD2DMessage =>
            Properties.Translated.Resources.StrProcessingFilesD2DMessage;

        public string StrMarkupOnDeletedDocument =>
            Properties.Translated.Resources.StrMarkupOnDeletedDocument;

        public string StrReconnect => Properties.Translated.Resources.StrReconnect;

        public string StrSessionReset => Properties.Translated.Resources.StrSessionReset;

        /// <summary>
        /// The colour entries return names only, not colour values. Mapping a name to an actual
        /// colour, and keeping that mapping in step with this list, belongs to whatever code reads
        /// these properties.
        /// </summary>
        public string StrPastelRed => Properties.Translated.Resources.StrPastelRed;

        public string StrPastelYellow => Properties.Translated.Resources.StrPastelYellow;

        public string StrPastelPeaGreen => Properties.Translated.Resources.StrPastelPeaGreen;

        public string StrPastelGreenCyan => Properties.Translated.Resources.StrPastelGreenCyan;

        public string StrPastelCyan => Properties.Translated.Resources.StrPastelCyan;

        public string StrLightCyanBlue => Properties.Translated.Resources.StrLightCyanBlue;

        public string StrPastelMagenta => Properties.Translated.Resources.StrPastelMagenta;

        public string StrLightMagenta => Properties.Translated.Resources.StrLightMagenta;

        public string StrYellow => Properties.Translated.Resources.StrYellow;

        public string StrPeaGreen => Properties.Translated.Resources.StrPeaGreen;

        public string StrGreenCyan => Properties.Translated.Resources.StrGreenCyan;

        public string StrCyan => Properties.Translated.Resources.StrCyan;

        public string StrDarkCyan => Properties.Translated.Resources.StrDarkCyan;

        public string StrDarkBlueViolet => Properties.Translated.Resources.StrDarkBlueViolet;

        public string StrMagenta => Properties.Translated.Resources.StrMagenta;

        public string StrDarkPastelRed => Properties.Translated.Resources.StrDarkPastelRed;

        public string StrLightYellowOrange => Properties.Translated.Resources.StrLightYellowOrange;

        public string StrGreen => Properties.Translated.Resources.StrGreen;

        public string StrDarkCyanBlue => Properties.Translated.Resources.StrDarkCyanBlue;

        public string StrBlueViolet => Properties.Translated.Resources.StrBlueViolet;

        public string StrMagentaRed => Properties.Translated.Resources.StrMagentaRed;

        public string StrVioletMagenta => Properties.Translated.Resources.StrVioletMagenta;

        public string StrDarkRed => Properties.Translated.Resources.StrDarkRed;

        public string StrRedOrange => Properties.Translated.Resources.StrRedOrange;

        public string StrDarkGreen => Properties.Translated.Resources.StrDarkGreen;

        public string StrDarkGreenCyan => Properties.Translated.Resources.StrDarkGreenCyan;

        public string StrDarkBlue => Properties.Translated.Resources.StrDarkBlue;

        public string StrDarkMagenta => Properties.Translated.Resources.StrDarkMagenta;

        public string StrLightViolet => Properties.Translated.Resources.StrLightViolet;

        public string StrDarkerRed => Properties.Translated.Resources.StrDarkerRed;

        public string StrDarkRedOrange => Properties.Translated.Resources.StrDarkRedOrange;

        public string StrDarkerGreen => Properties.Translated.Resources.StrDarkerGreen;

        public string StrDarkerCyan => Properties.Translated.Resources.StrDarkerCyan;

        public string StrDarkerBlue => Properties.Translated.Resources.StrDarkerBlue;

        public string StrMidnightBlue => Properties.Translated.Resources.StrMidnightBlue;

        public string StrDarkerMagenta => Properties.Translated.Resources.StrDarkerMagenta;

        public string StrViolet => Properties.Translated.Resources.StrViolet;

        public string StrBlack => Properties.Translated.Resources.StrBlack;

        /// <summary>
        /// The four gray entries are independent and take no percentage parameter. A gray level
        /// other than the four listed would need a new Resources member and a matching property.
        /// </summary>
        public string Str80PercentGray => Properties.Translated.Resources.Str80PercentGray;

        public string Str60PercenGray => Properties.Translated.Resources.Str60PercenGray;

        public string Str40PercentGray => Properties.Translated.Resources.Str40PercentGray;

        public string Str20PercentGray => Properties.Translated.Resources.Str20PercentGray;

        public string WarnStrTheSelectedFolderCantBeUsed =>
            Properties.Translated.Resources.WarnStrTheSelectedFolderCantBeUsed;

        public string StrSearchPageInFile => Properties.Translated.Resources.StrSearchPageInFile;

        public string StrPageInFile => Properties.Translated.Resources.StrPageInFile;

        public string StrProcessResultsForFile => Properties.Translated.Resources.StrProcessResultsForFile;

        public string StrNoBookmarksInFile => Properties.Translated.Resources.StrNoBookmarksInFile;

        public string DefaultAngleBracketed => Properties.Translated.Resources.DefaultAngleBracketed;

        /// <summary>
        /// If the resource text holds composite-format placeholders, the caller applies
        /// string.Format. A mismatch between placeholders and arguments then throws FormatException
        /// at that call, not when this getter runs.
        /// </summary>
        public string ErrChangeSecurityErrorFmt => Properties.Translated.Resources.ErrChangeSecurityErrorFmt;
        /// <summary>
        /// These members are packed without blank lines. That is layout only, and each still reads
        /// its own member independently.
        /// </summary>
        public string StrReleaseNotes => Properties.Translated.Resources.StrReleaseNotes;
        public string StrSavedFilterOverwrite => Properties.Translated.Resources.StrSavedFilterOverwrite;
        public string StrHardware => Properties.Translated.Resources.StrHardware;
        public string StrSoftware => Properties.Translated.Resources.StrSoftware;
        public string StrLegacyRendering => Properties.Translated.Resources.StrLegacyRendering;
        public string StrDownloadingUpdate => Properties.Translated.Resources.StrDownloadingUpdate;
        public string StrPrinterCommunicationError => Properties.Translated.Resources.StrPrinterCommunicationError;

        /// <summary>
        /// Only the message is returned here. The condition the wording describes is not tested by
        /// this getter, so changing that behaviour does not touch this line unless the text must
        /// change too.
        /// </summary>
        public string CantChangeAnnotationColorWhenItHasACustomStatusInASession =>
            Properties.Translated.Resources.CantChangeAnnotationColorWhenItHasACustomStatusInASession;

        public string StrPlaceInFile => Properties.Translated.Resources.StrPlaceInFile;
        public string StrShowMoreHistory => Properties.Translated.Resources.StrShowMoreHistory;

        public string StrClearAllTooltip => Properties.Translated.Resources.StrClearAllTooltip;
        public string StrSaveFilter => Properties.Translated.Resources.StrSaveFilter;

        /// <summary>
        /// The confirmation text and the action label are separate entries. A dialog that needs
        /// both reads two properties, and renaming one leaves the other untouched.
        /// </summary>
        public string StrDeleteSavedFilterConfirm => Properties.Translated.Resources.StrDeleteSavedFilterConfirm;
        public string StrDeleteSavedFilter => Properties.Translated.Resources.StrDeleteSavedFilter;

        /// <summary>
        /// Each saved-filter message is its own property. Whichever mismatch case a caller detects,
        /// it selects the text by property, and this class makes no decision between the cases.
        /// </summary>
        public string StrSavedFilterNoColTypeMatch => Properties.Translated.Resources.StrSavedFilterNoColTypeMatch;
        public string StrSavedFilterWillNotApply => Properties.Translated.Resources.StrSavedFilterWillNotApply;

        public string StrSavedFilterCannotApply => Properties.Translated.Resources.StrSavedFilterCannotApply;

        public string StrSavedFilterNoColMatch => Properties.Translated.Resources.StrSavedFilterNoColMatch;

        public string StrSavedFilterHasChanges => Properties.Translated.Resources.StrSavedFilterHasChanges;

        public string ErrStrMarkupListRebuild => Properties.Translated.Resources.ErrStrMarkupListRebuild;

        public string StrVerifyingAllSignaturesEllipsis => Properties.Translated.Resources.StrVerifyingAllSignaturesEllipsis;

        /// <summary>
        /// The Added and Removed entries split the single-item, single-page and many-page wordings
        /// into separate members. Any choice by count, and any filling of values into the text,
        /// happens in the caller before display.
        /// </summary>
        public string StrAddedXOnPageY => Properties.Translated.Resources.StrAddedXOnPageY;

        public string StrRemovedX => Properties.Translated.Resources.StrRemovedX;

        public string StrRemovedXOnPageY => Properties.Translated.Resources.StrRemovedXOnPageY;

        public string StrAdded1Page => Properties.Translated.Resources.StrAdded1Page;

        public string StrAddedXPages => Properties.Translated.Resources.StrAddedXPages;

        public string StrRemoved1Page => Properties.Translated.Resources.StrRemoved1Page;

        public string StrRemovedXPages => Properties.Translated.Resources.StrRemovedXPages;
        public string StrTheDocumentHasBeenModified => Properties.Translated.Resources.StrTheDocumentHasBeenModified;

        public string StrErrorLoadingPreview => Properties.Translated.Resources.StrErrorLoadingPreview;

        public string StrEditCategory => Properties.Translated.Resources.StrEditCategory;

        public string StrStudioRevisionHistoryAdded => Properties.Translated.Resources.StrStudioRevisionHistoryAdded;

        public string StrStudioRevisonHistroyMoved => Properties.Translated.Resources.StrStudioRevisonHistroyMoved;

        /// <summary>
        /// The first-try and second-try entries are distinct members. The caller tracks which
        /// attempt failed and picks the property, since no attempt counter exists here.
        /// </summary>
        public string StrUploadFailedMessageFirstTry => Properties.Translated.Resources.StrUploadFailedMessageFirstTry;

        public string StrUploadFailedMessageSecondTry => Properties.Translated.Resources.StrUploadFailedMessageSecondTry;

        public string StrManageDrawings => Properties.Translated.Resources.StrManageDrawings;

        public string StrMyStatusColon => Properties.Translated.Resources.StrMyStatusColon;

        public string StrProjectSplitViewPrompt => Properties.Translated.Resources.StrProjectSplitViewPrompt;

        public string StrPendingMediaFeaturePack => Properties.Translated.Resources.StrPendingMediaFeaturePack;

        public string StrPendingUpLoadingStudio => Properties.Translated.Resources.StrPendingUpLoadingStudio;

        public string StrOverflow => Properties.Translated.Resources.StrOverflow;
        
        /// <summary>
        /// The Transaction entries are plain lookups like the rest. Adding another transaction
        /// label means adding a Resources member with the same identifier and a forwarding property
        /// beside these.
        /// </summary>
        public string StrTransactionCountSplitBySpace => Properties.Translated.Resources.StrTransactionCountSplitBySpace;

        public string StrTransactionAssignMeasureToCount => Properties.Translated.Resources.StrTransactionAssignMeasureToCount;

        public string StrTransactionEditCount => Properties.Translated.Resources.StrTransactionEditCount;

        public string StrTransactionCountSplitByPage => Properties.Translated.Resources.StrTransactionCountSplitByPage;

        /// <summary>
        /// This value is read afresh on each access, like every property here. If the underlying
        /// text depends on the current UI culture, a culture change appears on the next read
        /// without any refresh step in this class.
        /// </summary>
        public string StrPendingUpload => Properties.Translated.Resources.StrPendingUpload;

        // Read by the stitching screen and the BRX stamp's matchlines
        public string StrAllMatchlinesWithinSpaceMustHaveUniqueNames => Properties.Translated.Resources.StrAllMatchlinesWithinSpaceMustHaveUniqueNames;
    }
}
