/*
 * Exposes localized interface text as read-only instance properties, each getter returning the
 * value of the member of the same name on Properties.Resources. No state is held in this class.
 * Every read asks Properties.Resources again, so the caller always gets whatever that class
 * returns at the moment of the read. Because the properties are instance members with getters
 * only, a caller needs a CoreLocBind object to read them and can never assign through them.
 * Nothing is checked or changed on the way through, so any handling of null or empty text is left
 * to the caller.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Shows the pattern every property below repeats. The getter takes no arguments, keeps no
        /// cached copy, applies no fallback and returns the resource member unchanged. The member
        /// is referenced by name in code, so renaming or removing it in Properties.Resources shows
        /// up as a build error here rather than as a failure at run time.
        /// </summary>
        public string StrCenterPart
        {
            get
            {
                return Properties.Resources.StrCenterPart;
            }
        }

        public string StrCenterPoint
        {
            get
            {
                return Properties.Resources.StrCenterPoint;
            }
        }

        public string StrCenterThePlot
        {
            get
            {
                return Properties.Resources.StrCenterThePlot;
            }
        }

        public string StrCenterWindowOnScreen
        {
            get
            {
                return Properties.Resources.StrCenterWindowOnScreen;
            }
        }

        public string StrCentimeters
        {
            get
            {
                return Properties.Resources.StrCentimeters;
            }
        }

        /// <summary>
        /// Reads its own resource member, separate from StrCentimeters. Nothing here links the two,
        /// so changing the text behind one leaves the other as it is.
        /// </summary>
        public string StrCentimeters1
        {
            get
            {
                return Properties.Resources.StrCentimeters1;
            }
        }

        /// <summary>
        /// The getter only supplies text. It makes no check of any certificate, and the choice of
        /// when to show this message is made by the caller.
        /// </summary>
        public string StrCertificateHasExpiredOrNotYetValid
        {
            get
            {
                return Properties.Resources.StrCertificateHasExpiredOrNotYetValid;
            }
        }

        public string StrCertificatesAreExportedAllowTheRecipientsValidate
        {
            get
            {
                return Properties.Resources.StrCertificatesAreExportedAllowTheRecipientsValidate;
            }
        }

        public string StrCertification
        {
            get
            {
                return Properties.Resources.StrCertification;
            }
        }

        public string StrCertificationInvalidCertificateRevoked
        {
            get
            {
                return Properties.Resources.StrCertificationInvalidCertificateRevoked;
            }
        }

        public string StrCertificationInvalidDocumentAltered
        {
            get
            {
                return Properties.Resources.StrCertificationInvalidDocumentAltered;
            }
        }

        public string StrCertifyDocumentInvisible
        {
            get
            {
                return Properties.Resources.StrCertifyDocumentInvisible;
            }
        }

        public string StrCertifyDocumentVisible
        {
            get
            {
                return Properties.Resources.StrCertifyDocumentVisible;
            }
        }

        public string StrChange
        {
            get
            {
                return Properties.Resources.StrChange;
            }
        }

        public string StrChangeAll
        {
            get
            {
                return Properties.Resources.StrChangeAll;
            }
        }

        public string StrChangeColors
        {
            get
            {
                return Properties.Resources.StrChangeColors;
            }
        }

        public string StrChangeColorsEllipsis
        {
            get
            {
                return Properties.Resources.StrChangeColorsEllipsis;
            }
        }

        public string StrChangedCustomColumns
        {
            get
            {
                return Properties.Resources.StrChangedCustomColumns;
            }
        }

        public string StrChangeEllipsis
        {
            get
            {
                return Properties.Resources.StrChangeEllipsis;
            }
        }

        public string StrChangeFileNameOrType
        {
            get
            {
                return Properties.Resources.StrChangeFileNameOrType;
            }
        }

        public string StrChangeFileNameOrTypeEllipsis
        {
            get
            {
                return Properties.Resources.StrChangeFileNameOrTypeEllipsis;
            }
        }

        public string StrChangeFolder
        {
            get
            {
                return Properties.Resources.StrChangeFolder;
            }
        }

        public string StrChangeMediaSize
        {
            get
            {
                return Properties.Resources.StrChangeMediaSize;
            }
        }

        public string StrChangeMultipleColors
        {
            get
            {
                return Properties.Resources.StrChangeMultipleColors;
            }
        }

        public string StrChangeNameOfProfile
        {
            get
            {
                return Properties.Resources.StrChangeNameOfProfile;
            }
        }

        public string StrChangePassword
        {
            get
            {
                return Properties.Resources.StrChangePassword;
            }
        }

        public string StrChangePasswordEllipsis
        {
            get
            {
                return Properties.Resources.StrChangePasswordEllipsis;
            }
        }

        public string StrChangePermissions
        {
            get
            {
                return Properties.Resources.StrChangePermissions;
            }
        }

        public string StrChangePermissionsEllipsis
        {
            get
            {
                return Properties.Resources.StrChangePermissionsEllipsis;
            }
        }

        public string StrChangeSequenceNumber
        {
            get
            {
                return Properties.Resources.StrChangeSequenceNumber;
            }
        }

        public string StrChangeStampFolder
        {
            get
            {
                return Properties.Resources.StrChangeStampFolder;
            }
        }

        /// <summary>
        /// A long message reaches the caller through the same one-line getter as short labels.
        /// Length and wording live entirely in Properties.Resources.
        /// </summary>
        public string StrChangeTheSourcePageAndPressScanNextContinueScanning
        {
            get
            {
                return Properties.Resources.StrChangeTheSourcePageAndPressScanNextContinueScanning;
            }
        }

        public string StrChangingTheDocumentColon
        {
            get
            {
                return Properties.Resources.StrChangingTheDocumentColon;
            }
        }

        public string StrCharacters
        {
            get
            {
                return Properties.Resources.StrCharacters;
            }
        }

        public string StrCharacterSpacingColon
        {
            get
            {
                return Properties.Resources.StrCharacterSpacingColon;
            }
        }

        public string StrChat
        {
            get
            {
                return Properties.Resources.StrChat;
            }
        }

        public string StrCheck
        {
            get
            {
                return Properties.Resources.StrCheck;
            }
        }

        public string StrCheckAll
        {
            get
            {
                return Properties.Resources.StrCheckAll;
            }
        }

        /// <summary>
        /// Kept apart from StrCheckAll. Each of the two properties reads its own resource member,
        /// and callers pick one by name.
        /// </summary>
        public string StrCheckAll1
        {
            get
            {
                return Properties.Resources.StrCheckAll1;
            }
        }

        public string StrCheckBlank
        {
            get
            {
                return Properties.Resources.StrCheckBlank;
            }
        }

        /// <summary>
        /// Differs from StrCheckBoxBoolean below in the casing of its name as well as in its
        /// resource member. C# names are case-sensitive, so the two are separate properties and
        /// cannot be swapped by a caller that gets the casing wrong.
        /// </summary>
        public string StrCheckbox
        {
            get
            {
                return Properties.Resources.StrCheckbox;
            }
        }

        public string StrCheckBoxBoolean
        {
            get
            {
                return Properties.Resources.StrCheckBoxBoolean;
            }
        }

        public string StrCheckDependencies
        {
            get
            {
                return Properties.Resources.StrCheckDependencies;
            }
        }

        public string StrCheckedByDefault
        {
            get
            {
                return Properties.Resources.StrCheckedByDefault;
            }
        }

        public string StrCheckedIn
        {
            get
            {
                return Properties.Resources.StrCheckedIn;
            }
        }

        public string StrCheckedOut
        {
            get
            {
                return Properties.Resources.StrCheckedOut;
            }
        }

        public string StrCheckedOutBy
        {
            get
            {
                return Properties.Resources.StrCheckedOutBy;
            }
        }

        public string StrCheckFormCalculationOrder
        {
            get
            {
                return Properties.Resources.StrCheckFormCalculationOrder;
            }
        }

        public string StrCheckin
        {
            get
            {
                return Properties.Resources.StrCheckin;
            }
        }

        /// <summary>
        /// StrCheckin, StrCheckin1, StrCheckIn3 and StrCheckInAmp each read a different resource
        /// member. Their names differ in casing and suffix, and each must be used exactly as
        /// written.
        /// </summary>
        public string StrCheckin1
        {
            get
            {
                return Properties.Resources.StrCheckin1;
            }
        }

        public string StrCheckIn3
        {
            get
            {
                return Properties.Resources.StrCheckIn3;
            }
        }

        public string StrCheckInAmp
        {
            get
            {
                return Properties.Resources.StrCheckInAmp;
            }
        }

        public string StrCheckinCommentsoptionalColon
        {
            get
            {
                return Properties.Resources.StrCheckinCommentsoptionalColon;
            }
        }

        /// <summary>
        /// The getter hands back the stored text as it is and does no formatting. If the text holds
        /// placeholders, filling them in is the caller's job.
        /// </summary>
        public string StrCheckingInXFiles
        {
            get
            {
                return Properties.Resources.StrCheckingInXFiles;
            }
        }

        public string StrCheckingOut
        {
            get
            {
                return Properties.Resources.StrCheckingOut;
            }
        }

        /// <summary>
        /// Like the other getters, this returns raw resource text with no argument substitution.
        /// </summary>
        public string StrCheckingOutX
        {
            get
            {
                return Properties.Resources.StrCheckingOutX;
            }
        }

        public string StrCheckingOutXFiles
        {
            get
            {
                return Properties.Resources.StrCheckingOutXFiles;
            }
        }

        public string StrCheckmark
        {
            get
            {
                return Properties.Resources.StrCheckmark;
            }
        }

        public string StrCheckNone
        {
            get
            {
                return Properties.Resources.StrCheckNone;
            }
        }

        public string StrCheckOptions
        {
            get
            {
                return Properties.Resources.StrCheckOptions;
            }
        }

        public string StrCheckout
        {
            get
            {
                return Properties.Resources.StrCheckout;
            }
        }

        public string StrCheckoutConflict
        {
            get
            {
                return Properties.Resources.StrCheckoutConflict;
            }
        }

        public string StrCheckoutOnOpen
        {
            get
            {
                return Properties.Resources.StrCheckoutOnOpen;
            }
        }

        public string StrCheckoutOnOpenFromHyperlinks
        {
            get
            {
                return Properties.Resources.StrCheckoutOnOpenFromHyperlinks;
            }
        }

        public string StrCheckOutOpen
        {
            get
            {
                return Properties.Resources.StrCheckOutOpen;
            }
        }

        public string StrCheckoutReview
        {
            get
            {
                return Properties.Resources.StrCheckoutReview;
            }
        }

        public string StrCheckServerName
        {
            get
            {
                return Properties.Resources.StrCheckServerName;
            }
        }

        public string StrCheckSpelling
        {
            get
            {
                return Properties.Resources.StrCheckSpelling;
            }
        }

        /// <summary>
        /// Separate from StrCheckSpelling. Each reads its own resource member, with no fallback
        /// from one to the other.
        /// </summary>
        public string StrCheckSpelling1
        {
            get
            {
                return Properties.Resources.StrCheckSpelling1;
            }
        }

        public string StrCheckSpellingOfUppercaseWords
        {
            get
            {
                return Properties.Resources.StrCheckSpellingOfUppercaseWords;
            }
        }

        public string StrCHF
        {
            get
            {
                return Properties.Resources.StrCHF;
            }
        }

        public string StrChoiceColon
        {
            get
            {
                return Properties.Resources.StrChoiceColon;
            }
        }

        /// <summary>
        /// Returns the stored text unformatted. Any use of it as a format pattern, and any
        /// arguments it needs, belong to the caller.
        /// </summary>
        public string StrChoiceFormat
        {
            get
            {
                return Properties.Resources.StrChoiceFormat;
            }
        }

        public string StrChoices
        {
            get
            {
                return Properties.Resources.StrChoices;
            }
        }

        public string StrChooseALocationSaveStandardFavorites
        {
            get
            {
                return Properties.Resources.StrChooseALocationSaveStandardFavorites;
            }
        }

        public string StrChooseComponentType
        {
            get
            {
                return Properties.Resources.StrChooseComponentType;
            }
        }

        public string StrChooseDot3X
        {
            get
            {
                return Properties.Resources.StrChooseDot3X;
            }
        }

        /// <summary>
        /// Returns the resource text only. It performs no check-in and reads no file state.
        /// </summary>
        public string StrChooseHowCheckInEachCurrentlyUnopenedFile
        {
            get
            {
                return Properties.Resources.StrChooseHowCheckInEachCurrentlyUnopenedFile;
            }
        }

        public string StrChooseName
        {
            get
            {
                return Properties.Resources.StrChooseName;
            }
        }

        public string StrChooseSharePointSite
        {
            get
            {
                return Properties.Resources.StrChooseSharePointSite;
            }
        }

        public string StrChooseTheTextForTheChoiceItemInTheItemFieldYou
        {
            get
            {
                return Properties.Resources.StrChooseTheTextForTheChoiceItemInTheItemFieldYou;
            }
        }

        public string StrChooseYourLook
        {
            get
            {
                return Properties.Resources.StrChooseYourLook;
            }
        }

        public string StrChooseYourProfile
        {
            get
            {
                return Properties.Resources.StrChooseYourProfile;
            }
        }

        public string StrCircle
        {
            get
            {
                return Properties.Resources.StrCircle;
            }
        }

        public string StrCircumference
        {
            get
            {
                return Properties.Resources.StrCircumference;
            }
        }

        public string StrCircumferenceFirstLetter
        {
            get
            {
                return Properties.Resources.StrCircumferenceFirstLetter;
            }
        }

        public string StrClassicMenu
        {
            get
            {
                return Properties.Resources.StrClassicMenu;
            }
        }

        public string StrClassicMode
        {
            get
            {
                return Properties.Resources.StrClassicMode;
            }
        }

        /// <summary>
        /// This and the other StrCleanConverter properties below each read their own resource
        /// member. None shares text with another, so adding a converter label means adding both a
        /// resource member and a matching property of the same name.
        /// </summary>
        public string StrCleanConverterCopy
        {
            get
            {
                return Properties.Resources.StrCleanConverterCopy;
            }
        }

        public string StrCleanConverterDWF
        {
            get
            {
                return Properties.Resources.StrCleanConverterDWF;
            }
        }

        public string StrCleanConverterExcel
        {
            get
            {
                return Properties.Resources.StrCleanConverterExcel;
            }
        }

        public string StrCleanConverterImage
        {
            get
            {
                return Properties.Resources.StrCleanConverterImage;
            }
        }

        public string StrCleanConverterMime
        {
            get
            {
                return Properties.Resources.StrCleanConverterMime;
            }
        }

        public string StrCleanConverterPostScript
        {
            get
            {
                return Properties.Resources.StrCleanConverterPostScript;
            }
        }

        public string StrCleanConverterPowerPoint
        {
            get
            {
                return Properties.Resources.StrCleanConverterPowerPoint;
            }
        }

        public string StrCleanConverterRevit
        {
            get
            {
                return Properties.Resources.StrCleanConverterRevit;
            }
        }

        public string StrCleanConverterSolidWorks
        {
            get
            {
                return Properties.Resources.StrCleanConverterSolidWorks;
            }
        }

        public string StrCleanConverterWord
        {
            get
            {
                return Properties.Resources.StrCleanConverterWord;
            }
        }

        public string StrCleansePageContents
        {
            get
            {
                return Properties.Resources.StrCleansePageContents;
            }
        }

        public string StrCleansePages
        {
            get
            {
                return Properties.Resources.StrCleansePages;
            }
        }

        public string StrCleanTemp
        {
            get
            {
                return Properties.Resources.StrCleanTemp;
            }
        }

        public string StrClear
        {
            get
            {
                return Properties.Resources.StrClear;
            }
        }

        /// <summary>
        /// Distinct from StrClear. Each maps to its own resource member, and callers pick one by
        /// name.
        /// </summary>
        public string StrClear3
        {
            get
            {
                return Properties.Resources.StrClear3;
            }
        }

        public string StrClearAccount
        {
            get
            {
                return Properties.Resources.StrClearAccount;
            }
        }

        public string StrClearAlignment
        {
            get
            {
                return Properties.Resources.StrClearAlignment;
            }
        }

        public string StrClearAll
        {
            get
            {
                return Properties.Resources.StrClearAll;
            }
        }

        public string StrClearAllBoxes
        {
            get
            {
                return Properties.Resources.StrClearAllBoxes;
            }
        }

        public string StrClearAllCategories
        {
            get
            {
                return Properties.Resources.StrClearAllCategories;
            }
        }

        public string StrClearAllCheckmarks
        {
            get
            {
                return Properties.Resources.StrClearAllCheckmarks;
            }
        }

        public string StrClearAllPinnedFiles
        {
            get
            {
                return Properties.Resources.StrClearAllPinnedFiles;
            }
        }

        public string StrClearAllRecents
        {
            get
            {
                return Properties.Resources.StrClearAllRecents;
            }
        }

        public string StrClearAllSignatures
        {
            get
            {
                return Properties.Resources.StrClearAllSignatures;
            }
        }

        public string StrClearAllViewports
        {
            get
            {
                return Properties.Resources.StrClearAllViewports;
            }
        }

        public string StrClearBatchProcess
        {
            get
            {
                return Properties.Resources.StrClearBatchProcess;
            }
        }

        public string StrClearColumnTemplate
        {
            get
            {
                return Properties.Resources.StrClearColumnTemplate;
            }
        }

        public string StrClearDate
        {
            get
            {
                return Properties.Resources.StrClearDate;
            }
        }

        public string StrClearFilters
        {
            get
            {
                return Properties.Resources.StrClearFilters;
            }
        }

        public string StrClearGlobalStamps
        {
            get
            {
                return Properties.Resources.StrClearGlobalStamps;
            }
        }

        public string StrClearHistory
        {
            get
            {
                return Properties.Resources.StrClearHistory;
            }
        }

        public string StrClearLogs
        {
            get
            {
                return Properties.Resources.StrClearLogs;
            }
        }

        public string StrClearPageNumbering
        {
            get
            {
                return Properties.Resources.StrClearPageNumbering;
            }
        }

        public string StrClearRecentHistory
        {
            get
            {
                return Properties.Resources.StrClearRecentHistory;
            }
        }

        public string StrClearRecents
        {
            get
            {
                return Properties.Resources.StrClearRecents;
            }
        }

        public string StrClearRegion
        {
            get
            {
                return Properties.Resources.StrClearRegion;
            }
        }

        public string StrClearRex
        {
            get
            {
                return Properties.Resources.StrClearRex;
            }
        }

        public string StrClearRooms
        {
            get
            {
                return Properties.Resources.StrClearRooms;
            }
        }

        public string StrClearSearch
        {
            get
            {
                return Properties.Resources.StrClearSearch;
            }
        }

        public string StrClearSearchResults
        {
            get
            {
                return Properties.Resources.StrClearSearchResults;
            }
        }

        public string StrClearSelectedStamps
        {
            get
            {
                return Properties.Resources.StrClearSelectedStamps;
            }
        }

        public string StrClearSignature
        {
            get
            {
                return Properties.Resources.StrClearSignature;
            }
        }

        public string StrClearStatus
        {
            get
            {
                return Properties.Resources.StrClearStatus;
            }
        }

        public string StrClearToolSet
        {
            get
            {
                return Properties.Resources.StrClearToolSet;
            }
        }

        public string StrClearWalls
        {
            get
            {
                return Properties.Resources.StrClearWalls;
            }
        }

        public string StrClickForWizard
        {
            get
            {
                return Properties.Resources.StrClickForWizard;
            }
        }

        public string StrClickOKToApplyTheUserDefinedColumns
        {
            get
            {
                return Properties.Resources.StrClickOKToApplyTheUserDefinedColumns;
            }
        }

        /// <summary>
        /// A whole sentence of prompt text is served by the same getter shape as a one-word label.
        /// Nothing here splits, trims or changes it.
        /// </summary>
        public string StrClickOkToRevertBackToUsingOnlyTheStandardColumns
        {
            get
            {
                return Properties.Resources.StrClickOkToRevertBackToUsingOnlyTheStandardColumns;
            }
        }

        public string StrClickToAddMoreHatchPatterns
        {
            get
            {
                return Properties.Resources.StrClickToAddMoreHatchPatterns;
            }
        }

        public string StrClickToAddMoreLineStyles
        {
            get
            {
                return Properties.Resources.StrClickToAddMoreLineStyles;
            }
        }

        public string StrClickToSign
        {
            get
            {
                return Properties.Resources.StrClickToSign;
            }
        }

        public string StrClickToViewThisVersion
        {
            get
            {
                return Properties.Resources.StrClickToViewThisVersion;
            }
        }

        public string StrClockwise90Degrees
        {
            get
            {
                return Properties.Resources.StrClockwise90Degrees;
            }
        }

        public string StrClose
        {
            get
            {
                return Properties.Resources.StrClose;
            }
        }

        public string StrCloseAllDocumentsDMS
        {
            get
            {
                return Properties.Resources.StrCloseAllDocumentsDMS;
            }
        }

        public string StrClosed
        {
            get
            {
                return Properties.Resources.StrClosed;
            }
        }

        public string StrClosedReversed
        {
            get
            {
                return Properties.Resources.StrClosedReversed;
            }
        }

        public string StrCloseFilesAfterFinishing
        {
            get
            {
                return Properties.Resources.StrCloseFilesAfterFinishing;
            }
        }

        public string StrClosePopupNote
        {
            get
            {
                return Properties.Resources.StrClosePopupNote;
            }
        }

        public string StrCloseSharePointDocument
        {
            get
            {
                return Properties.Resources.StrCloseSharePointDocument;
            }
        }

        public string StrCloud
        {
            get
            {
                return Properties.Resources.StrCloud;
            }
        }

        public string StrCloud9Properties
        {
            get
            {
                return Properties.Resources.StrCloud9Properties;
            }
        }

        public string StrCloudProperties
        {
            get
            {
                return Properties.Resources.StrCloudProperties;
            }
        }

        /// <summary>
        /// The only name in this class that starts with a lower-case letter. It matches the
        /// resource member strCM exactly, so callers must use this casing. Renaming the resource
        /// member alone breaks this getter's build, and renaming the property alone breaks callers
        /// that use it by name.
        /// </summary>
        public string strCM
        {
            get
            {
                return Properties.Resources.strCM;
            }
        }

        public string StrCMyDocumentsEllipsis
        {
            get
            {
                return Properties.Resources.StrCMyDocumentsEllipsis;
            }
        }

        /// <summary>
        /// Separate from StrCMyDocumentsEllipsis. The two read different resource members, and
        /// nothing here keeps their texts in step.
        /// </summary>
        public string StrCMyDocumentsEllipsis1
        {
            get
            {
                return Properties.Resources.StrCMyDocumentsEllipsis1;
            }
        }

        public string StrCMYKColorCalibration
        {
            get
            {
                return Properties.Resources.StrCMYKColorCalibration;
            }
        }

        public string StrCode
        {
            get
            {
                return Properties.Resources.StrCode;
            }
        }

        public string StrCollapse
        {
            get
            {
                return Properties.Resources.StrCollapse;
            }
        }

        public string StrCollapseAll
        {
            get
            {
                return Properties.Resources.StrCollapseAll;
            }
        }

        public string StrCollate
        {
            get
            {
                return Properties.Resources.StrCollate;
            }
        }

        /// <summary>
        /// Separator text comes from resources rather than from a literal in code, so it follows
        /// whatever Properties.Resources returns.
        /// </summary>
        public string StrColon
        {
            get
            {
                return Properties.Resources.StrColon;
            }
        }

        public string StrColor8Bit
        {
            get
            {
                return Properties.Resources.StrColor8Bit;
            }
        }

        /// <summary>
        /// Reads its own resource member. No property here is named without the 1 suffix, so
        /// callers use this name as it stands.
        /// </summary>
        public string StrColorBurn1
        {
            get
            {
                return Properties.Resources.StrColorBurn1;
            }
        }

        public string StrColorColon
        {
            get
            {
                return Properties.Resources.StrColorColon;
            }
        }

        /// <summary>
        /// As with StrColorBurn1, the suffixed name is the only one here for this label.
        /// </summary>
        public string StrColorDodge1
        {
            get
            {
                return Properties.Resources.StrColorDodge1;
            }
        }

        public string StrColorGrayScale
        {
            get
            {
                return Properties.Resources.StrColorGrayScale;
            }
        }

        public string StrColorize
        {
            get
            {
                return Properties.Resources.StrColorize;
            }
        }

        public string StrColorProcessing
        {
            get
            {
                return Properties.Resources.StrColorProcessing;
            }
        }

        /// <summary>
        /// Separate from StrColorProcessing. Each reads its own resource member, with no fallback
        /// between them.
        /// </summary>
        public string StrColorProcessing1
        {
            get
            {
                return Properties.Resources.StrColorProcessing1;
            }
        }

        public string StrColors
        {
            get
            {
                return Properties.Resources.StrColors;
            }
        }

        public string StrColorsColon
        {
            get
            {
                return Properties.Resources.StrColorsColon;
            }
        }

        public string StrColorSensitivityColon
        {
            get
            {
                return Properties.Resources.StrColorSensitivityColon;
            }
        }

        public string StrColorSettings
        {
            get
            {
                return Properties.Resources.StrColorSettings;
            }
        }

        public string StrColorspaceColon
        {
            get
            {
                return Properties.Resources.StrColorspaceColon;
            }
        }

        public string StrColorspaces
        {
            get
            {
                return Properties.Resources.StrColorspaces;
            }
        }

        public string StrColorsVectorSpace
        {
            get
            {
                return Properties.Resources.StrColorsVectorSpace;
            }
        }

        public string StrColumnDate
        {
            get
            {
                return Properties.Resources.StrColumnDate;
            }
        }

        public string StrColumnDisplayOrder
        {
            get
            {
                return Properties.Resources.StrColumnDisplayOrder;
            }
        }

        public string StrColumnFilename
        {
            get
            {
                return Properties.Resources.StrColumnFilename;
            }
        }

        public string StrColumnPath
        {
            get
            {
                return Properties.Resources.StrColumnPath;
            }
        }

        public string StrColumns
        {
            get
            {
                return Properties.Resources.StrColumns;
            }
        }

        public string StrColumnTemplate
        {
            get
            {
                return Properties.Resources.StrColumnTemplate;
            }
        }

        public string StrComb
        {
            get
            {
                return Properties.Resources.StrComb;
            }
        }

        public string StrCombineAdjacentImages
        {
            get
            {
                return Properties.Resources.StrCombineAdjacentImages;
            }
        }

        public string StrCombineFilesReport
        {
            get
            {
                return Properties.Resources.StrCombineFilesReport;
            }
        }

        public string StrCombineIdenticalIndexedColorspaces
        {
            get
            {
                return Properties.Resources.StrCombineIdenticalIndexedColorspaces;
            }
        }

        public string StrCombinePDFFiles
        {
            get
            {
                return Properties.Resources.StrCombinePDFFiles;
            }
        }

        public string StrCombineTables
        {
            get
            {
                return Properties.Resources.StrCombineTables;
            }
        }

        public string StrCombiningColorspaces
        {
            get
            {
                return Properties.Resources.StrCombiningColorspaces;
            }
        }

        public string StrComboBox
        {
            get
            {
                return Properties.Resources.StrComboBox;
            }
        }

        public string StrCombOf
        {
            get
            {
                return Properties.Resources.StrCombOf;
            }
        }

        /// <summary>
        /// Like StrColon, this separator text is looked up on each read rather than fixed in code.
        /// </summary>
        public string StrComma
        {
            get
            {
                return Properties.Resources.StrComma;
            }
        }

        public string StrCommand
        {
            get
            {
                return Properties.Resources.StrCommand;
            }
        }

        public string StrCommandBar
        {
            get
            {
                return Properties.Resources.StrCommandBar;
            }
        }

        public string StrCommandLineOptionsEllipsis
        {
            get
            {
                return Properties.Resources.StrCommandLineOptionsEllipsis;
            }
        }

        public string StrCommandsColon
        {
            get
            {
                return Properties.Resources.StrCommandsColon;
            }
        }

        public string StrComment
        {
            get
            {
                return Properties.Resources.StrComment;
            }
        }

        public string StrCommentColon
        {
            get
            {
                return Properties.Resources.StrCommentColon;
            }
        }

        public string StrComments
        {
            get
            {
                return Properties.Resources.StrComments;
            }
        }

        public string StrCommentsColon
        {
            get
            {
                return Properties.Resources.StrCommentsColon;
            }
        }

        public string StrCommitChangesAfterRunningScript
        {
            get
            {
                return Properties.Resources.StrCommitChangesAfterRunningScript;
            }
        }

        public string StrCommitSelectedValueImmediately
        {
            get
            {
                return Properties.Resources.StrCommitSelectedValueImmediately;
            }
        }

        /// <summary>
        /// The name is all capitals, unlike StrCompanyColon below. The two are distinct properties
        /// reading distinct resource members.
        /// </summary>
        public string StrCOMPANY
        {
            get
            {
                return Properties.Resources.StrCOMPANY;
            }
        }

        public string StrCompanyColon
        {
            get
            {
                return Properties.Resources.StrCompanyColon;
            }
        }

        public string StrCompare
        {
            get
            {
                return Properties.Resources.StrCompare;
            }
        }

        public string StrCompareAborted
        {
            get
            {
                return Properties.Resources.StrCompareAborted;
            }
        }

        /// <summary>
        /// The upper-case part of the name matches the resource member exactly. The getter does not
        /// change the case of the text it returns.
        /// </summary>
        public string StrCompareCANCELLED
        {
            get
            {
                return Properties.Resources.StrCompareCANCELLED;
            }
        }

        public string StrCompareComparisonDocument
        {
            get
            {
                return Properties.Resources.StrCompareComparisonDocument;
            }
        }

        public string StrCompareConfigPrintedDifferent
        {
            get
            {
                return Properties.Resources.StrCompareConfigPrintedDifferent;
            }
        }

        public string StrCompareConfigPrintedSame
        {
            get
            {
                return Properties.Resources.StrCompareConfigPrintedSame;
            }
        }

        public string StrCompareConfigScanned
        {
            get
            {
                return Properties.Resources.StrCompareConfigScanned;
            }
        }

        public string StrCompareDifferencesFound
        {
            get
            {
                return Properties.Resources.StrCompareDifferencesFound;
            }
        }

        public string StrCompareDifferencesIdentified
        {
            get
            {
                return Properties.Resources.StrCompareDifferencesIdentified;
            }
        }

        public string StrCompareDocumentA
        {
            get
            {
                return Properties.Resources.StrCompareDocumentA;
            }
        }

        public string StrCompareDocumentB
        {
            get
            {
                return Properties.Resources.StrCompareDocumentB;
            }
        }

        public string StrCompareDocuments
        {
            get
            {
                return Properties.Resources.StrCompareDocuments;
            }
        }

        public string StrComparedPagesColon
        {
            get
            {
                return Properties.Resources.StrComparedPagesColon;
            }
        }

        /// <summary>
        /// Returns the stored text as is, with no formatting. Supplying any values it is meant to
        /// carry falls to the caller.
        /// </summary>
        public string StrComparedPagesFormat
        {
            get
            {
                return Properties.Resources.StrComparedPagesFormat;
            }
        }

        /// <summary>
        /// The last property here keeps the same shape as the rest. It reports no comparison result
        /// itself and only supplies the text to show when the caller decides a comparison has
        /// failed.
        /// </summary>
        public string StrCompareFAILED
        {
            get
            {
                return Properties.Resources.StrCompareFAILED;
            }
        }
    }
}
