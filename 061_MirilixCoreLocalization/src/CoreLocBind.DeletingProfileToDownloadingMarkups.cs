/*
 * Supplies user-interface text as read-only properties of the partial class CoreLocBind, one
 * property per entry of Properties.Resources. Each getter makes one member access on
 * Properties.Resources and returns the result unchanged, with no formatting, caching, joining of
 * strings or fallback text in between. This part of the class declares no fields, so the
 * properties share no state and can be read in any order, any number of times, from any instance,
 * with the same result. Every property name matches the Properties.Resources member it reads
 * character for character, which keeps the two lists in step when either one changes.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// The property has only a getter, so it is read-only: assigning to StrDeletingProfile does
        /// not compile, and a caller that tries to write a value back through it has nothing to
        /// write to. Every property in this part of the class has the same shape and the same
        /// limit.
        /// </summary>
        public string StrDeletingProfile
        {
            // The getter runs on every read and stores nothing in the instance. Two reads at
            // different moments each go to Properties.Resources and each see whatever that member
            // returns at that moment, so a change behind that member between the reads shows up on
            // the second one.
            get
            {
                // This is a compiled member access, not a lookup by a string key. Removing or
                // renaming StrDeletingProfile in Properties.Resources therefore makes this line
                // fail to build rather than fail at run time. Whatever the member returns, null
                // included, is passed straight to the caller with no default put in its place.
                return Properties.Resources.StrDeletingProfile;
            }
        }

        /// <summary>
        /// The delimiter text is read from its own resource entry instead of being written into
        /// code. Changing which character or spacing separates a label from its value means editing
        /// the resource text, and this getter stays as it is.
        /// </summary>
        public string StrDelimiterColon
        {
            get
            {
                return Properties.Resources.StrDelimiterColon;
            }
        }

        /// <summary>
        /// StrDenied and StrDeny read two different resource entries even though their names share
        /// a stem. Neither is derived from the other, so editing the text of one leaves the other
        /// unchanged.
        /// </summary>
        public string StrDenied
        {
            get
            {
                return Properties.Resources.StrDenied;
            }
        }

        /// <summary>
        /// The lower-case d in Strdensity is part of the name as it stands, on both this property
        /// and the resource member. C# names are case-sensitive, so a property called StrDensity
        /// would be a different member and would compile only if Properties.Resources had a member
        /// spelled exactly that way.
        /// </summary>
        public string Strdensity
        {
            get
            {
                return Properties.Resources.Strdensity;
            }
        }

        public string StrDeny
        {
            get
            {
                return Properties.Resources.StrDeny;
            }
        }

        public string StrDepartment
        {
            get
            {
                return Properties.Resources.StrDepartment;
            }
        }

        public string StrDepth
        {
            get
            {
                return Properties.Resources.StrDepth;
            }
        }

        /// <summary>
        /// StrDepthColon does not take StrDepth and append a colon; it reads a separate entry. The
        /// plain and the Colon forms can therefore differ, and changing one leaves the other as it
        /// was. The same pairing recurs with StrDescription and StrDescriptionColon, StrDial and
        /// StrDialColon, and the document width and height pairs further down.
        /// </summary>
        public string StrDepthColon
        {
            get
            {
                return Properties.Resources.StrDepthColon;
            }
        }

        /// <summary>
        /// StrDepthFirstLetter reads its own entry and does not take the first character of
        /// StrDepth. If one entry held "Depth" and the other "D", they would match only because the
        /// stored texts agree; nothing in this getter checks it. StrDiameterFirstLetter works the
        /// same way.
        /// </summary>
        public string StrDepthFirstLetter
        {
            get
            {
                return Properties.Resources.StrDepthFirstLetter;
            }
        }

        public string StrDereferenceNumberXRefs
        {
            get
            {
                return Properties.Resources.StrDereferenceNumberXRefs;
            }
        }

        public string StrDereferencingNumbers
        {
            get
            {
                return Properties.Resources.StrDereferencingNumbers;
            }
        }

        /// <summary>
        /// StrDescending returns text only and carries no sort direction. Comparing this string to
        /// decide an ordering would tie the result to whatever text the resource holds, which can
        /// differ from one resource set to another.
        /// </summary>
        public string StrDescending
        {
            get
            {
                return Properties.Resources.StrDescending;
            }
        }

        public string StrDescription
        {
            get
            {
                return Properties.Resources.StrDescription;
            }
        }

        /// <summary>
        /// StrDescription2 is a separate resource member from StrDescription, not an alias. The
        /// digit is just part of the name, and each property returns its own entry even when the
        /// two texts are equal. The same holds for StrDetectOrientation1, StrDetectTextInImages1,
        /// StrDialogBatchPageMatchBase2, StrDialogBatchSlipSheet2, StrDone1 and StrDownloading1.
        /// </summary>
        public string StrDescription2
        {
            get
            {
                return Properties.Resources.StrDescription2;
            }
        }

        public string StrDescriptionColon
        {
            get
            {
                return Properties.Resources.StrDescriptionColon;
            }
        }

        public string StrDescriptionLabel
        {
            get
            {
                return Properties.Resources.StrDescriptionLabel;
            }
        }

        /// <summary>
        /// The long name is copied exactly from the resource member, mixed casing included.
        /// Renaming only the property would still compile here but would break every C# caller that
        /// uses the old property name. Renaming only the resource member would break this line
        /// instead.
        /// </summary>
        public string StrDescriptionOfAllOrtopLevelOnly
        {
            get
            {
                return Properties.Resources.StrDescriptionOfAllOrtopLevelOnly;
            }
        }

        public string StrDescriptionOfTreeStyleorIndexStyle
        {
            get
            {
                return Properties.Resources.StrDescriptionOfTreeStyleorIndexStyle;
            }
        }

        /// <summary>
        /// Reading StrDeselectAll performs no selection change; it only returns the label text. The
        /// action a caller ties to this label is separate from this getter.
        /// </summary>
        public string StrDeselectAll
        {
            get
            {
                return Properties.Resources.StrDeselectAll;
            }
        }

        public string StrDesignReview
        {
            get
            {
                return Properties.Resources.StrDesignReview;
            }
        }

        public string StrDestinationColorColon
        {
            get
            {
                return Properties.Resources.StrDestinationColorColon;
            }
        }

        public string StrDestinationFolderColon
        {
            get
            {
                return Properties.Resources.StrDestinationFolderColon;
            }
        }

        public string StrDetail
        {
            get
            {
                return Properties.Resources.StrDetail;
            }
        }

        public string StrDetails
        {
            get
            {
                return Properties.Resources.StrDetails;
            }
        }

        public string StrDetectedProjectWise
        {
            get
            {
                return Properties.Resources.StrDetectedProjectWise;
            }
        }

        public string StrDetectedProjectWiseClientInstalled
        {
            get
            {
                return Properties.Resources.StrDetectedProjectWiseClientInstalled;
            }
        }

        public string StrDetectListsAndTables
        {
            get
            {
                return Properties.Resources.StrDetectListsAndTables;
            }
        }

        public string StrDetectOrientation
        {
            get
            {
                return Properties.Resources.StrDetectOrientation;
            }
        }

        public string StrDetectOrientation1
        {
            get
            {
                return Properties.Resources.StrDetectOrientation1;
            }
        }

        public string StrDetectTextInImages
        {
            get
            {
                return Properties.Resources.StrDetectTextInImages;
            }
        }

        public string StrDetectTextInImages1
        {
            get
            {
                return Properties.Resources.StrDetectTextInImages1;
            }
        }

        public string StrDetectVerticalText
        {
            get
            {
                return Properties.Resources.StrDetectVerticalText;
            }
        }

        /// <summary>
        /// The StrDevice properties, which run through StrDeviceWarmingUp, are independent lookups
        /// with no mapping from any status or error code to a message. This class only supplies the
        /// text, so choosing which message fits a given condition is left to the caller.
        /// </summary>
        public string StrDeviceCommunicationProblem
        {
            get
            {
                return Properties.Resources.StrDeviceCommunicationProblem;
            }
        }

        public string StrDeviceDataNotAvailable
        {
            get
            {
                return Properties.Resources.StrDeviceDataNotAvailable;
            }
        }

        public string StrDeviceExceptionInDriver
        {
            get
            {
                return Properties.Resources.StrDeviceExceptionInDriver;
            }
        }

        public string StrDeviceGeneralError
        {
            get
            {
                return Properties.Resources.StrDeviceGeneralError;
            }
        }

        public string StrDeviceIncorrectHardwareSetting
        {
            get
            {
                return Properties.Resources.StrDeviceIncorrectHardwareSetting;
            }
        }

        public string StrDeviceInfoNotSupported
        {
            get
            {
                return Properties.Resources.StrDeviceInfoNotSupported;
            }
        }

        public string StrDeviceInvalidCommand
        {
            get
            {
                return Properties.Resources.StrDeviceInvalidCommand;
            }
        }

        /// <summary>
        /// The name is used exactly as it stands on both sides of this getter. Changing it in this
        /// file alone breaks the build, because Properties.Resources must expose a member with
        /// exactly this name for the access to compile.
        /// </summary>
        public string StrDeviceInvalidDriverResponce
        {
            get
            {
                return Properties.Resources.StrDeviceInvalidDriverResponce;
            }
        }

        public string StrDeviceIsBusy
        {
            get
            {
                return Properties.Resources.StrDeviceIsBusy;
            }
        }

        public string StrDeviceItemDeleted
        {
            get
            {
                return Properties.Resources.StrDeviceItemDeleted;
            }
        }

        public string StrDeviceLocked
        {
            get
            {
                return Properties.Resources.StrDeviceLocked;
            }
        }

        public string StrDeviceLowMemory
        {
            get
            {
                return Properties.Resources.StrDeviceLowMemory;
            }
        }

        public string StrDeviceMaxConnections
        {
            get
            {
                return Properties.Resources.StrDeviceMaxConnections;
            }
        }

        public string StrDeviceNoDS
        {
            get
            {
                return Properties.Resources.StrDeviceNoDS;
            }
        }

        public string StrDeviceOffline
        {
            get
            {
                return Properties.Resources.StrDeviceOffline;
            }
        }

        /// <summary>
        /// The four StrDevicePaper properties read four separate entries. None of them falls back
        /// to StrDevicePaperProblem when its own text is missing, because each getter returns only
        /// its own member.
        /// </summary>
        public string StrDevicePaperEmpty
        {
            get
            {
                return Properties.Resources.StrDevicePaperEmpty;
            }
        }

        public string StrDevicePaperError
        {
            get
            {
                return Properties.Resources.StrDevicePaperError;
            }
        }

        public string StrDevicePaperJam
        {
            get
            {
                return Properties.Resources.StrDevicePaperJam;
            }
        }

        public string StrDevicePaperProblem
        {
            get
            {
                return Properties.Resources.StrDevicePaperProblem;
            }
        }

        public string StrDeviceUserCancel
        {
            get
            {
                return Properties.Resources.StrDeviceUserCancel;
            }
        }

        public string StrDeviceWarmingUp
        {
            get
            {
                return Properties.Resources.StrDeviceWarmingUp;
            }
        }

        public string StrDial
        {
            get
            {
                return Properties.Resources.StrDial;
            }
        }

        public string StrDialColon
        {
            get
            {
                return Properties.Resources.StrDialColon;
            }
        }

        /// <summary>
        /// The StrDialog properties return stored titles and labels unchanged. Reading one does not
        /// open, build or look up any dialog; it yields a string and nothing else.
        /// </summary>
        public string StrDialogBatchDocumentBase
        {
            get
            {
                return Properties.Resources.StrDialogBatchDocumentBase;
            }
        }

        public string StrDialogBatchOverlayPages
        {
            get
            {
                return Properties.Resources.StrDialogBatchOverlayPages;
            }
        }

        public string StrDialogBatchPageMatchBase2
        {
            get
            {
                return Properties.Resources.StrDialogBatchPageMatchBase2;
            }
        }

        public string StrDialogBatchSlipSheet
        {
            get
            {
                return Properties.Resources.StrDialogBatchSlipSheet;
            }
        }

        public string StrDialogBatchSlipSheet2
        {
            get
            {
                return Properties.Resources.StrDialogBatchSlipSheet2;
            }
        }

        public string StrDialogCompareBase
        {
            get
            {
                return Properties.Resources.StrDialogCompareBase;
            }
        }

        public string StrDialogFormFieldInput
        {
            get
            {
                return Properties.Resources.StrDialogFormFieldInput;
            }
        }

        public string StrDialogHelpList
        {
            get
            {
                return Properties.Resources.StrDialogHelpList;
            }
        }

        /// <summary>
        /// The getter returns the raw resource text, and no string.Format or interpolation is
        /// applied here. Any placeholders the stored text contains are left in the returned string
        /// for the caller to fill before showing it.
        /// </summary>
        public string StrDialogManageAppearancesTitleFormat
        {
            get
            {
                return Properties.Resources.StrDialogManageAppearancesTitleFormat;
            }
        }

        public string StrDialogMultilineTextbox
        {
            get
            {
                return Properties.Resources.StrDialogMultilineTextbox;
            }
        }

        public string StrDialogPreferences
        {
            get
            {
                return Properties.Resources.StrDialogPreferences;
            }
        }

        public string StrDialogReduceFileSize
        {
            get
            {
                return Properties.Resources.StrDialogReduceFileSize;
            }
        }

        public string StrDialogReduceFileSizeSimple
        {
            get
            {
                return Properties.Resources.StrDialogReduceFileSizeSimple;
            }
        }

        public string StrDialogSharePointBrowseBase
        {
            get
            {
                return Properties.Resources.StrDialogSharePointBrowseBase;
            }
        }

        /// <summary>
        /// The four StrDialogSharePointDocProps properties and StrDialogSharePointBrowseBase each
        /// read their own entry. None is composed from a shared prefix, so the texts can be changed
        /// one at a time without affecting the others.
        /// </summary>
        public string StrDialogSharePointDocPropsHyperlink
        {
            get
            {
                return Properties.Resources.StrDialogSharePointDocPropsHyperlink;
            }
        }

        public string StrDialogSharePointDocPropsMultiChoice
        {
            get
            {
                return Properties.Resources.StrDialogSharePointDocPropsMultiChoice;
            }
        }

        public string StrDialogSharePointDocPropsPeople
        {
            get
            {
                return Properties.Resources.StrDialogSharePointDocPropsPeople;
            }
        }

        public string StrDialogSharePointDocPropsText
        {
            get
            {
                return Properties.Resources.StrDialogSharePointDocPropsText;
            }
        }

        public string StrDialogTaskProgress
        {
            get
            {
                return Properties.Resources.StrDialogTaskProgress;
            }
        }

        /// <summary>
        /// StrDiameter, StrDiameterFirstLetter and StrDiameterMeasurementProperties are three
        /// independent entries. Changing the wording of StrDiameter does not change either of the
        /// other two, since none of them is computed from another.
        /// </summary>
        public string StrDiameter
        {
            get
            {
                return Properties.Resources.StrDiameter;
            }
        }

        public string StrDiameterFirstLetter
        {
            get
            {
                return Properties.Resources.StrDiameterFirstLetter;
            }
        }

        public string StrDiameterMeasurementProperties
        {
            get
            {
                return Properties.Resources.StrDiameterMeasurementProperties;
            }
        }

        public string StrDiamond
        {
            get
            {
                return Properties.Resources.StrDiamond;
            }
        }

        public string StrDictionaries
        {
            get
            {
                return Properties.Resources.StrDictionaries;
            }
        }

        public string StrDictionaryZipFiles
        {
            get
            {
                return Properties.Resources.StrDictionaryZipFiles;
            }
        }

        /// <summary>
        /// The hatch, line and general DidNotLoad messages are three separate entries. This code
        /// never uses StrDidNotLoadSetFileAlreadyExists as a fallback for the hatch or line
        /// variants; each property returns only its own member.
        /// </summary>
        public string StrDidNotLoadHatchSetFileAlreadyExists
        {
            get
            {
                return Properties.Resources.StrDidNotLoadHatchSetFileAlreadyExists;
            }
        }

        public string StrDidNotLoadLineSetFileAlreadyExists
        {
            get
            {
                return Properties.Resources.StrDidNotLoadLineSetFileAlreadyExists;
            }
        }

        public string StrDidNotLoadSetFileAlreadyExists
        {
            get
            {
                return Properties.Resources.StrDidNotLoadSetFileAlreadyExists;
            }
        }

        /// <summary>
        /// The singular and plural forms, StrDigitalIDColon and StrDigitalIDsColon, are stored
        /// separately. No pluralisation rule is applied in code, so a caller picks one property or
        /// the other and gets that entry's text.
        /// </summary>
        public string StrDigitalIDColon
        {
            get
            {
                return Properties.Resources.StrDigitalIDColon;
            }
        }

        public string StrDigitalIDsColon
        {
            get
            {
                return Properties.Resources.StrDigitalIDsColon;
            }
        }

        public string StrDigitallySignedBy
        {
            get
            {
                return Properties.Resources.StrDigitallySignedBy;
            }
        }

        public string StrDigitalSignatureField
        {
            get
            {
                return Properties.Resources.StrDigitalSignatureField;
            }
        }

        public string StrDigitalSignatureFields
        {
            get
            {
                return Properties.Resources.StrDigitalSignatureFields;
            }
        }

        public string StrDigitalSignatures
        {
            get
            {
                return Properties.Resources.StrDigitalSignatures;
            }
        }

        public string StrDigitalSignaturesAndDataEncryption
        {
            get
            {
                return Properties.Resources.StrDigitalSignaturesAndDataEncryption;
            }
        }

        public string StrDigitalSignaturesDetected
        {
            get
            {
                return Properties.Resources.StrDigitalSignaturesDetected;
            }
        }

        public string StrDimension
        {
            get
            {
                return Properties.Resources.StrDimension;
            }
        }

        public string StrDimensionProperties
        {
            get
            {
                return Properties.Resources.StrDimensionProperties;
            }
        }

        public string StrDimFilteredMarkups
        {
            get
            {
                return Properties.Resources.StrDimFilteredMarkups;
            }
        }

        /// <summary>
        /// StrDimmer and StrDimmerAmountColon read separate entries, the second with its colon
        /// already part of the stored text. Showing an amount after it means appending the value in
        /// the caller.
        /// </summary>
        public string StrDimmer
        {
            get
            {
                return Properties.Resources.StrDimmer;
            }
        }

        public string StrDimmerAmountColon
        {
            get
            {
                return Properties.Resources.StrDimmerAmountColon;
            }
        }

        public string StrDimPageContent
        {
            get
            {
                return Properties.Resources.StrDimPageContent;
            }
        }

        public string StrDirectionColon
        {
            get
            {
                return Properties.Resources.StrDirectionColon;
            }
        }

        public string StrDirectionCycle
        {
            get
            {
                return Properties.Resources.StrDirectionCycle;
            }
        }

        /// <summary>
        /// The compound directions such as StrDirectionDownLeft are not built from StrDirectionDown
        /// and StrDirectionLeft. Each reads one finished entry, so the wording inside a compound
        /// direction can differ from its two single-word parts.
        /// </summary>
        public string StrDirectionDown
        {
            get
            {
                return Properties.Resources.StrDirectionDown;
            }
        }

        public string StrDirectionDownLeft
        {
            get
            {
                return Properties.Resources.StrDirectionDownLeft;
            }
        }

        public string StrDirectionDownRight
        {
            get
            {
                return Properties.Resources.StrDirectionDownRight;
            }
        }

        public string StrDirectionHorizontal
        {
            get
            {
                return Properties.Resources.StrDirectionHorizontal;
            }
        }

        /// <summary>
        /// The In and Out variants of the horizontal and vertical directions are four separate
        /// entries alongside StrDirectionIn and StrDirectionOut. No prefixing or joining of words
        /// happens here.
        /// </summary>
        public string StrDirectionHorizontalIn
        {
            get
            {
                return Properties.Resources.StrDirectionHorizontalIn;
            }
        }

        public string StrDirectionHorizontalOut
        {
            get
            {
                return Properties.Resources.StrDirectionHorizontalOut;
            }
        }

        public string StrDirectionIn
        {
            get
            {
                return Properties.Resources.StrDirectionIn;
            }
        }

        public string StrDirectionLeft
        {
            get
            {
                return Properties.Resources.StrDirectionLeft;
            }
        }

        public string StrDirectionOut
        {
            get
            {
                return Properties.Resources.StrDirectionOut;
            }
        }

        public string StrDirectionRight
        {
            get
            {
                return Properties.Resources.StrDirectionRight;
            }
        }

        public string StrDirectionUp
        {
            get
            {
                return Properties.Resources.StrDirectionUp;
            }
        }

        public string StrDirectionUpLeft
        {
            get
            {
                return Properties.Resources.StrDirectionUpLeft;
            }
        }

        public string StrDirectionUpRight
        {
            get
            {
                return Properties.Resources.StrDirectionUpRight;
            }
        }

        public string StrDirectionVertical
        {
            get
            {
                return Properties.Resources.StrDirectionVertical;
            }
        }

        public string StrDirectionVerticalIn
        {
            get
            {
                return Properties.Resources.StrDirectionVerticalIn;
            }
        }

        public string StrDirectionVerticalOut
        {
            get
            {
                return Properties.Resources.StrDirectionVerticalOut;
            }
        }

        public string StrDirectoryNotFound
        {
            get
            {
                return Properties.Resources.StrDirectoryNotFound;
            }
        }

        public string StrDirectoryPermissionDenied
        {
            get
            {
                return Properties.Resources.StrDirectoryPermissionDenied;
            }
        }

        public string StrDirectX11Hardware
        {
            get
            {
                return Properties.Resources.StrDirectX11Hardware;
            }
        }

        public string StrDirectX11Software
        {
            get
            {
                return Properties.Resources.StrDirectX11Software;
            }
        }

        /// <summary>
        /// StrDisabled and StrDisconnected return words only. Reading them queries no control or
        /// connection and reflects no live state; the caller decides when each word applies.
        /// </summary>
        public string StrDisabled
        {
            get
            {
                return Properties.Resources.StrDisabled;
            }
        }

        public string StrDiscardChanges
        {
            get
            {
                return Properties.Resources.StrDiscardChanges;
            }
        }

        public string StrDiscipline
        {
            get
            {
                return Properties.Resources.StrDiscipline;
            }
        }

        public string StrDisconnected
        {
            get
            {
                return Properties.Resources.StrDisconnected;
            }
        }

        public string StrDismiss
        {
            get
            {
                return Properties.Resources.StrDismiss;
            }
        }

        public string StrDisplay
        {
            get
            {
                return Properties.Resources.StrDisplay;
            }
        }

        public string StrDisplayBookmarksInViewerByDefault
        {
            get
            {
                return Properties.Resources.StrDisplayBookmarksInViewerByDefault;
            }
        }

        public string StrDisplayBoundingBoxes
        {
            get
            {
                return Properties.Resources.StrDisplayBoundingBoxes;
            }
        }

        public string StrDisplayed
        {
            get
            {
                return Properties.Resources.StrDisplayed;
            }
        }

        public string StrDisplayFilePropertiesWhenCreatingNewModel
        {
            get
            {
                return Properties.Resources.StrDisplayFilePropertiesWhenCreatingNewModel;
            }
        }

        public string StrDisplayName
        {
            get
            {
                return Properties.Resources.StrDisplayName;
            }
        }

        public string StrDisplayNameColon
        {
            get
            {
                return Properties.Resources.StrDisplayNameColon;
            }
        }

        public string StrDisplayOrder
        {
            get
            {
                return Properties.Resources.StrDisplayOrder;
            }
        }

        /// <summary>
        /// Reading this property neither checks nor changes any browser setting. It returns the
        /// label text stored under this member and has no other effect.
        /// </summary>
        public string StrDisplayPDFInInternetExplorer
        {
            get
            {
                return Properties.Resources.StrDisplayPDFInInternetExplorer;
            }
        }

        public string StrDisplaySettings
        {
            get
            {
                return Properties.Resources.StrDisplaySettings;
            }
        }

        public string StrDisregardBorders
        {
            get
            {
                return Properties.Resources.StrDisregardBorders;
            }
        }

        public string StrDissolve
        {
            get
            {
                return Properties.Resources.StrDissolve;
            }
        }

        public string StrDistinguishedName
        {
            get
            {
                return Properties.Resources.StrDistinguishedName;
            }
        }

        /// <summary>
        /// StrDmmm, StrDmmmyy and StrDmmmyyyy return their stored text unchanged like the rest.
        /// Nothing in these getters applies that text to a value or checks what it contains.
        /// </summary>
        public string StrDmmm
        {
            get
            {
                return Properties.Resources.StrDmmm;
            }
        }

        public string StrDmmmyy
        {
            get
            {
                return Properties.Resources.StrDmmmyy;
            }
        }

        public string StrDmmmyyyy
        {
            get
            {
                return Properties.Resources.StrDmmmyyyy;
            }
        }

        /// <summary>
        /// The StrDMS properties follow the same rule of one entry per property. Each message or
        /// label is fetched by its own member access, with no shared prefix added in code.
        /// </summary>
        public string StrDMSBlankNameAlreadyExists
        {
            get
            {
                return Properties.Resources.StrDMSBlankNameAlreadyExists;
            }
        }

        public string StrDMSLogin
        {
            get
            {
                return Properties.Resources.StrDMSLogin;
            }
        }

        public string StrDMSLogout
        {
            get
            {
                return Properties.Resources.StrDMSLogout;
            }
        }

        public string StrDMSOpenFile
        {
            get
            {
                return Properties.Resources.StrDMSOpenFile;
            }
        }

        public string StrDMSSaveAs
        {
            get
            {
                return Properties.Resources.StrDMSSaveAs;
            }
        }

        public string StrDMSSiteNameAlreadyExists
        {
            get
            {
                return Properties.Resources.StrDMSSiteNameAlreadyExists;
            }
        }

        public string StrDMSSiteNotFound
        {
            get
            {
                return Properties.Resources.StrDMSSiteNotFound;
            }
        }

        public string StrDMSType
        {
            get
            {
                return Properties.Resources.StrDMSType;
            }
        }

        public string StrDMyy
        {
            get
            {
                return Properties.Resources.StrDMyy;
            }
        }

        public string StrDMyyyy
        {
            get
            {
                return Properties.Resources.StrDMyyyy;
            }
        }

        public string StrDN
        {
            get
            {
                return Properties.Resources.StrDN;
            }
        }

        public string StrDocProcReportTotals
        {
            get
            {
                return Properties.Resources.StrDocProcReportTotals;
            }
        }

        public string StrDocPropClient
        {
            get
            {
                return Properties.Resources.StrDocPropClient;
            }
        }

        public string StrDocPropProject
        {
            get
            {
                return Properties.Resources.StrDocPropProject;
            }
        }

        public string StrDocPropRevisor
        {
            get
            {
                return Properties.Resources.StrDocPropRevisor;
            }
        }

        public string StrDocPropTitle
        {
            get
            {
                return Properties.Resources.StrDocPropTitle;
            }
        }

        public string StrDocument
        {
            get
            {
                return Properties.Resources.StrDocument;
            }
        }

        /// <summary>
        /// StrDocument1Colon and StrDocument2Colon differ only by the digit in their names, yet
        /// each reads a separate entry. The digit is not inserted into a shared template at run
        /// time.
        /// </summary>
        public string StrDocument1Colon
        {
            get
            {
                return Properties.Resources.StrDocument1Colon;
            }
        }

        public string StrDocument2Colon
        {
            get
            {
                return Properties.Resources.StrDocument2Colon;
            }
        }

        public string StrDocumentAARemoved
        {
            get
            {
                return Properties.Resources.StrDocumentAARemoved;
            }
        }

        public string StrDocumentAlreadyExistsAsNewLayer
        {
            get
            {
                return Properties.Resources.StrDocumentAlreadyExistsAsNewLayer;
            }
        }

        /// <summary>
        /// The A and B variants, such as StrDocumentAOnly and StrDocumentBOnly, are stored
        /// separately. The letter is part of each stored text rather than a value passed in, so
        /// changing the wording of one variant does not change the other.
        /// </summary>
        public string StrDocumentAOnly
        {
            get
            {
                return Properties.Resources.StrDocumentAOnly;
            }
        }

        public string StrDocumentAPageRange
        {
            get
            {
                return Properties.Resources.StrDocumentAPageRange;
            }
        }

        public string StrDocumentBased
        {
            get
            {
                return Properties.Resources.StrDocumentBased;
            }
        }

        public string StrDocumentBOnly
        {
            get
            {
                return Properties.Resources.StrDocumentBOnly;
            }
        }

        public string StrDocumentBPageRange
        {
            get
            {
                return Properties.Resources.StrDocumentBPageRange;
            }
        }

        public string StrDocumentColon
        {
            get
            {
                return Properties.Resources.StrDocumentColon;
            }
        }

        public string StrDocumentContainsAA
        {
            get
            {
                return Properties.Resources.StrDocumentContainsAA;
            }
        }

        /// <summary>
        /// Reading StrDocumentHasChanged does not check whether any document has changed. It only
        /// returns the message, and deciding when to show it belongs to the caller.
        /// </summary>
        public string StrDocumentHasChanged
        {
            get
            {
                return Properties.Resources.StrDocumentHasChanged;
            }
        }

        public string StrDocumentHeight
        {
            get
            {
                return Properties.Resources.StrDocumentHeight;
            }
        }

        public string StrDocumentHeightColon
        {
            get
            {
                return Properties.Resources.StrDocumentHeightColon;
            }
        }

        public string StrDocumentIsCertified
        {
            get
            {
                return Properties.Resources.StrDocumentIsCertified;
            }
        }

        public string StrDocumentIsPDFA
        {
            get
            {
                return Properties.Resources.StrDocumentIsPDFA;
            }
        }

        public string StrDocumentManagement
        {
            get
            {
                return Properties.Resources.StrDocumentManagement;
            }
        }

        public string StrDocumentManagementSystems
        {
            get
            {
                return Properties.Resources.StrDocumentManagementSystems;
            }
        }

        public string StrDocumentMarkup
        {
            get
            {
                return Properties.Resources.StrDocumentMarkup;
            }
        }

        public string StrDocumentOnly
        {
            get
            {
                return Properties.Resources.StrDocumentOnly;
            }
        }

        public string StrDocumentOptions
        {
            get
            {
                return Properties.Resources.StrDocumentOptions;
            }
        }

        public string StrDocumentPathColon
        {
            get
            {
                return Properties.Resources.StrDocumentPathColon;
            }
        }

        public string StrDocumentProperties
        {
            get
            {
                return Properties.Resources.StrDocumentProperties;
            }
        }

        /// <summary>
        /// Any shortcut wording in this text is part of the resource string. This getter neither
        /// builds nor registers a key binding, so changing the shortcut text has no effect on the
        /// shortcut itself.
        /// </summary>
        public string StrDocumentPropertiesCtrlD
        {
            get
            {
                return Properties.Resources.StrDocumentPropertiesCtrlD;
            }
        }

        public string StrDocumentRestrictionsSummary
        {
            get
            {
                return Properties.Resources.StrDocumentRestrictionsSummary;
            }
        }

        public string StrDocuments
        {
            get
            {
                return Properties.Resources.StrDocuments;
            }
        }

        public string StrDocumentSecurity
        {
            get
            {
                return Properties.Resources.StrDocumentSecurity;
            }
        }

        public string StrDocumentStructure
        {
            get
            {
                return Properties.Resources.StrDocumentStructure;
            }
        }

        public string StrDocumentSuccess
        {
            get
            {
                return Properties.Resources.StrDocumentSuccess;
            }
        }

        public string StrDocumentTitle
        {
            get
            {
                return Properties.Resources.StrDocumentTitle;
            }
        }

        public string StrDocumentTypeColon
        {
            get
            {
                return Properties.Resources.StrDocumentTypeColon;
            }
        }

        public string StrDocumentUploadPermissionDenied
        {
            get
            {
                return Properties.Resources.StrDocumentUploadPermissionDenied;
            }
        }

        public string StrDocumentWidth
        {
            get
            {
                return Properties.Resources.StrDocumentWidth;
            }
        }

        public string StrDocumentWidthColon
        {
            get
            {
                return Properties.Resources.StrDocumentWidthColon;
            }
        }

        public string StrDomainEmailColon
        {
            get
            {
                return Properties.Resources.StrDomainEmailColon;
            }
        }

        public string StrDone1
        {
            get
            {
                return Properties.Resources.StrDone1;
            }
        }

        public string StrDoNothing
        {
            get
            {
                return Properties.Resources.StrDoNothing;
            }
        }

        public string StrDoNotProcess
        {
            get
            {
                return Properties.Resources.StrDoNotProcess;
            }
        }

        public string StrDoNotSaveFiles
        {
            get
            {
                return Properties.Resources.StrDoNotSaveFiles;
            }
        }

        /// <summary>
        /// This property returns the checkbox label only. It stores no user choice, so reading it
        /// never shows or hides any message.
        /// </summary>
        public string StrDoNotShowThisMessageAgain
        {
            get
            {
                return Properties.Resources.StrDoNotShowThisMessageAgain;
            }
        }

        /// <summary>
        /// StrDontUpdate comes before StrDontSave here, which breaks the alphabetical run of the
        /// file. The order in which members are declared has no effect on the compiled class or on
        /// any lookup.
        /// </summary>
        public string StrDontUpdate
        {
            get
            {
                return Properties.Resources.StrDontUpdate;
            }
        }

        public string StrDontSave
        {
            get
            {
                return Properties.Resources.StrDontSave;
            }
        }

        public string StrDoorOpen
        {
            get
            {
                return Properties.Resources.StrDoorOpen;
            }
        }

        public string StrDotStudioTitle
        {
            get
            {
                return Properties.Resources.StrDotStudioTitle;
            }
        }

        public string StrDoubleClickModifyPageRange
        {
            get
            {
                return Properties.Resources.StrDoubleClickModifyPageRange;
            }
        }

        /// <summary>
        /// The download-related properties from here to the end of the class report nothing about
        /// an actual transfer. Each one returns fixed text from its resource member, and the caller
        /// chooses which to show for the state it is tracking.
        /// </summary>
        public string StrDownloadCanceled
        {
            get
            {
                return Properties.Resources.StrDownloadCanceled;
            }
        }

        public string StrDownloadCopy
        {
            get
            {
                return Properties.Resources.StrDownloadCopy;
            }
        }

        public string StrDownloadFailed
        {
            get
            {
                return Properties.Resources.StrDownloadFailed;
            }
        }

        public string StrDownloading
        {
            get
            {
                return Properties.Resources.StrDownloading;
            }
        }

        public string StrDownloading1
        {
            get
            {
                return Properties.Resources.StrDownloading1;
            }
        }

        public string StrDownloadingDocuments
        {
            get
            {
                return Properties.Resources.StrDownloadingDocuments;
            }
        }

        /// <summary>
        /// The getter returns the stored text as it is. Nothing is appended to the string here, so
        /// any trailing characters a caller sees come from the resource entry itself.
        /// </summary>
        public string StrDownloadingDot3X
        {
            get
            {
                return Properties.Resources.StrDownloadingDot3X;
            }
        }

        public string StrDownloadingMarkupResources
        {
            get
            {
                return Properties.Resources.StrDownloadingMarkupResources;
            }
        }

        public string StrDownloadingMarkups
        {
            get
            {
                return Properties.Resources.StrDownloadingMarkups;
            }
        }

        /// <summary>
        /// Adding another string means adding a member with the same name to Properties.Resources
        /// and a getter of this same shape here. Until both exist, the member access fails to
        /// compile.
        /// </summary>
        public string StrDownloadingMarkupsDot3X
        {
            get
            {
                return Properties.Resources.StrDownloadingMarkupsDot3X;
            }
        }
    }
}
