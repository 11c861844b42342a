namespace Mirilix.Core.Localization {
    public sealed partial class Translated {
        
        public string ErrStrStudioSessionLostAccess1 => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrStudioSessionLostAccess1;
        public string StrStudioShutdownForMaintenance => Mirilix.Core.Localization.Properties.Translated.Resources.StrStudioShutdownForMaintenance;
        
        public string ErrStrSubjectNameContainsInvalidCharacters => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrSubjectNameContainsInvalidCharacters;
        
        public string ErrStrTheAccountDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheAccountDoesNotExist;
        
        public string ErrStrTheAttendeeDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheAttendeeDoesNotExist;
        
        public string ErrStrTheAttendeeHasAlreadyBeenRestricted => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheAttendeeHasAlreadyBeenRestricted;
        
        public string ErrStrTheAuthorCannotBeBlank => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheAuthorCannotBeBlank;
        
        public string ErrStrTheMirilixStudioServerTrialHasExpired => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMirilixStudioServerTrialHasExpired;
        
        public string ErrStrTheChosenNameContainsInvalidCharacters => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheChosenNameContainsInvalidCharacters;
        
        public string ErrStrTheCredentialsAreInvalid => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheCredentialsAreInvalid;
        
        public string ErrStrTheDocumentAlreadyExists => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheDocumentAlreadyExists;
        
        public string ErrStrTheDocumentAlreadyExists1 => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheDocumentAlreadyExists1;
        
        public string ErrStrTheDocumentDoesNotBelongToTheSession => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheDocumentDoesNotBelongToTheSession;
        
        public string ErrStrTheDocumentDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheDocumentDoesNotExist;
        
        public string ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect;
        
        public string ErrStrTheEmailDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheEmailDoesNotExist;
        
        public string ErrStrTheEmailTemplateDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheEmailTemplateDoesNotExist;
        
        public string ErrStrTheGroupDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheGroupDoesNotExist;
        
        public string ErrStrTheHostIsFinishingTheSession => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheHostIsFinishingTheSession;
        
        public string ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession;
        
        public string ErrStrTheLocalCopyOfFileIsMissing => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheLocalCopyOfFileIsMissing;
        
        public string ErrStrTheMarkupDataIsEmpty => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupDataIsEmpty;
        
        public string ErrStrTheMarkupDoesNotBelongToTheAttendee => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupDoesNotBelongToTheAttendee;
        
        public string ErrStrTheMarkupDoesNotBelongToTheDocument => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupDoesNotBelongToTheDocument;
        
        public string ErrStrTheMarkupDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupDoesNotExist;
        
        public string ErrStrTheMarkupResourceDataIsEmpty => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupResourceDataIsEmpty;
        
        public string ErrStrTheMarkupResourceDoesNotBelongToAttendee => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupResourceDoesNotBelongToAttendee;
        
        public string ErrStrTheMarkupResourceDoesNotBelongToTheMarkup => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupResourceDoesNotBelongToTheMarkup;
        
        public string ErrStrTheMarkupResourceDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMarkupResourceDoesNotExist;
        
        public string ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession;
        
        public string ErrStrTheNameCannotBeBlank => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheNameCannotBeBlank;
        
        public string ErrStrTheNameMustBeUnique => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheNameMustBeUnique;
        
        public string ErrStrTheNameXIsTooLongPleaseTryAShorterName => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheNameXIsTooLongPleaseTryAShorterName;
        
        public string ErrStrTheProjectDoesNotContainTheSpecifiedFile => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectDoesNotContainTheSpecifiedFile;
        
        public string ErrStrTheProjectDoesNotContainTheSpecifiedFolder => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectDoesNotContainTheSpecifiedFolder;
        
        public string ErrStrTheProjectDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectDoesNotExist;
        
        public string ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest;
        
        public string ErrStrTheProjectFileIsCurrentlyLockedForEditing => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectFileIsCurrentlyLockedForEditing;
        
        public string ErrStrTheProjectFileXHasAConflict => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectFileXHasAConflict;
        
        public string ErrStrTheProjectFileXHasAnOfflineEdit => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectFileXHasAnOfflineEdit;
        
        public string ErrStrTheProjectOwnerCannotBeSpecified => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheProjectOwnerCannotBeSpecified;
        
        public string ErrStrTheRequestedOperationFailed => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheRequestedOperationFailed;
        
        public string ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater;
        
        public string ErrStrTheSequenceDoesNotBelongToTheAttendee => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSequenceDoesNotBelongToTheAttendee;
        
        public string ErrStrTheSequenceDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSequenceDoesNotExist;
        
        public string ErrStrTheSessionDoesNotContainTheActiveDocument => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSessionDoesNotContainTheActiveDocument;
        
        public string ErrStrTheSessionDoesNotSupportTheRequestedOperation => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSessionDoesNotSupportTheRequestedOperation;
        
        public string ErrStrTheSessionHostCannotBeSpecified => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSessionHostCannotBeSpecified;
        
        public string ErrStrTheSessionIsInactive => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSessionIsInactive;
        
        public string ErrStrTheSessionIsInvalid => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSessionIsInvalid;
        
        public string ErrStrTheSessionNoLongerExists => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSessionNoLongerExists;
        
        public string ErrStrTheSubjectCannotBeBlank => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheSubjectCannotBeBlank;
        
        public string ErrStrTheTranslationServiceCouldNotBeReached => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheTranslationServiceCouldNotBeReached;
        
        public string ErrStrTheWorkingCopyForXDoesNotExist => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTheWorkingCopyForXDoesNotExist;
        
        public string ErrStrThisAccountHasBeenClosed => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrThisAccountHasBeenClosed;
        
        public string ErrStrThisAccountHasBeenSuspended => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrThisAccountHasBeenSuspended;
        
        public string ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware;
        
        public string ErrStrTitleIsRequired => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTitleIsRequired;
        
        public string ErrStrTitleMustBeUnique => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTitleMustBeUnique;
        
        public string ErrStrToWorkOfflineYouMustFirstSignInOnline => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrToWorkOfflineYouMustFirstSignInOnline;
        
        public string ErrStrTranslationRequiresNewVersion => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrTranslationRequiresNewVersion;
        
        public string ErrStrUnableAccessDrive => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableAccessDrive;
        
        public string ErrStrUnableToCopyMarkupsTo3D => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToCopyMarkupsTo3D;
        
        public string ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong;
        
        public string ErrStrUnableToFindAProjectOrSessionByThatID => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToFindAProjectOrSessionByThatID;
        
        public string ErrStrUnableToMigrateData => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToMigrateData;
        
        public string ErrStrUnableToPerformCheckIn => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToPerformCheckIn;
        
        public string ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound;
        
        public string ErrStrUnableToRevokeCheckout => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToRevokeCheckout;
        
        public string ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit;
        
        public string ErrStrUnableToUndoCheckout => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnableToUndoCheckout;
        
        public string ErrStrUnexpectedError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUnexpectedError;
        
        public string ErrStrUserDoesNotExistInSession => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrUserDoesNotExistInSession;
        
        public string ErrStrVectorData => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrVectorData;
        
        public string ErrStrViewTooSmallToSplit => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrViewTooSmallToSplit;
        
        public string ErrStrWorkOfflineNoCacheProjectException => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrWorkOfflineNoCacheProjectException;
        
        public string ErrStrYouDoNotHaveAccessToJoinTheSession => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrYouDoNotHaveAccessToJoinTheSession;
        
        public string ErrStrYouDontCurrentlyHaveThisItemCheckedOut => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrYouDontCurrentlyHaveThisItemCheckedOut;
        
        public string ErrStrYouNoLongerHaveTheAbilityToManagePermissions => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrYouNoLongerHaveTheAbilityToManagePermissions;
        
        public string ErrStrYourConnectionToMirilixStudioHasBeenLost => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost;
        
        public string ErrStudioFileLimitExceeded => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStudioFileLimitExceeded;
        
        public string ErrStudioMarkupLimitExceeded => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStudioMarkupLimitExceeded;
        
        public string ErrTheDestinationFileAlreadyExistsInTheCache => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheDestinationFileAlreadyExistsInTheCache;
        
        public string ErrTheDestinationFileXAlreadyExistsInTheCache => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheDestinationFileXAlreadyExistsInTheCache;
        
        public string ErrTheProjectFileXHasAPendingChange => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheProjectFileXHasAPendingChange;
        
        public string ErrTheRevisionIsNotAvailable => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheRevisionIsNotAvailable;
        
        public string ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument;
        
        public string ErrTheSourceFileDoesNotExistInTheCache => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheSourceFileDoesNotExistInTheCache;
        
        public string ErrTheSourceFileXDoesNotExistInTheCache => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTheSourceFileXDoesNotExistInTheCache;
        
        public string ErrThisFileWasModifiedByAUserAfterItsPendingChangeWasCreated => Mirilix.Core.Localization.Properties.Translated.Resources.ErrThisFileWasModifiedByAUserAfterItsPendingChangeWasCreated;
        
        public string ErrTitleAddPageSizeError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleAddPageSizeError;
        
        public string ErrTitleAppendPrepend => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleAppendPrepend;
        
        public string ErrTitleDeleteFormName => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleDeleteFormName;
        
        public string ErrTitleEditPageSizeError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleEditPageSizeError;
        
        public string ErrTitleFileAccessDeny => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleFileAccessDeny;
        
        public string ErrTitleFileReadonly => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleFileReadonly;
        
        public string ErrTitleFormError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleFormError;
        
        public string ErrTitleSaveForms => Mirilix.Core.Localization.Properties.Translated.Resources.ErrTitleSaveForms;
        
        public string ErrUnableToCreateAPendingChangeForThisFileBecauseAPendingChangeAlreadyExists => Mirilix.Core.Localization.Properties.Translated.Resources.ErrUnableToCreateAPendingChangeForThisFileBecauseAPendingChangeAlreadyExists;
        
        public string ErrUnableToEditXOffline => Mirilix.Core.Localization.Properties.Translated.Resources.ErrUnableToEditXOffline;
        
        public string Estimator => Mirilix.Core.Localization.Properties.Translated.Resources.Estimator;
        
        public string ExecutiveSlashDirector => Mirilix.Core.Localization.Properties.Translated.Resources.ExecutiveSlashDirector;
        
        public string FieldPersonnel => Mirilix.Core.Localization.Properties.Translated.Resources.FieldPersonnel;
        
        public string FileDescriptionBMP => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionBMP;
        
        public string FileDescriptionDWF => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionDWF;
        
        public string FileDescriptionEPS => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionEPS;
        
        public string FileDescriptionEXIF => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionEXIF;
        
        public string FileDescriptionGIF => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionGIF;
        
        public string FileDescriptionHPGL => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionHPGL;
        
        public string FileDescriptionJPG => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionJPG;
        
        public string FileDescriptionPCX => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionPCX;
        
        public string FileDescriptionPNG => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionPNG;
        
        public string FileDescriptionPNM => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionPNM;
        
        public string FileDescriptionPS => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionPS;
        
        public string FileDescriptionTIFF => Mirilix.Core.Localization.Properties.Translated.Resources.FileDescriptionTIFF;
        
        public string FileTypeDescBMP => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescBMP;
        
        public string FileTypeDescDWF => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescDWF;
        
        public string FileTypeDescEPS => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescEPS;
        
        public string FileTypeDescEXIF => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescEXIF;
        
        public string FileTypeDescGIF => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescGIF;
        
        public string FileTypeDescHPGL => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescHPGL;
        
        public string FileTypeDescJPEG => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescJPEG;
        
        public string FileTypeDescPCX => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescPCX;
        
        public string FileTypeDescPNG => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescPNG;
        
        public string FileTypeDescPNM => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescPNM;
        
        public string FileTypeDescPostscript => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescPostscript;
        
        public string FileTypeDescTIFF => Mirilix.Core.Localization.Properties.Translated.Resources.FileTypeDescTIFF;
        
        public string FilterConfigurationCreatedWithAnEarlierVersionOfRevuWarning => Mirilix.Core.Localization.Properties.Translated.Resources.FilterConfigurationCreatedWithAnEarlierVersionOfRevuWarning;
        
        public string FilterConfigurationCreatedWithALaterVersionOfRevuWarning => Mirilix.Core.Localization.Properties.Translated.Resources.FilterConfigurationCreatedWithALaterVersionOfRevuWarning;
        
        public string FitBox => Mirilix.Core.Localization.Properties.Translated.Resources.FitBox;
        
        public string FitBoxHorizontal => Mirilix.Core.Localization.Properties.Translated.Resources.FitBoxHorizontal;
        
        public string FitBoxVertical => Mirilix.Core.Localization.Properties.Translated.Resources.FitBoxVertical;
        
        public string FitLocationAndZoom => Mirilix.Core.Localization.Properties.Translated.Resources.FitLocationAndZoom;
        
        public string FTPMsgAnonymous => Mirilix.Core.Localization.Properties.Translated.Resources.FTPMsgAnonymous;
        
        public string FTPMsgButtonText => Mirilix.Core.Localization.Properties.Translated.Resources.FTPMsgButtonText;
        
        public string FTPMsgEnterFTPPassword => Mirilix.Core.Localization.Properties.Translated.Resources.FTPMsgEnterFTPPassword;
        
        public string FTPMsgServer => Mirilix.Core.Localization.Properties.Translated.Resources.FTPMsgServer;
        
        public string FTPQuestionAreYouSurePermDelete => Mirilix.Core.Localization.Properties.Translated.Resources.FTPQuestionAreYouSurePermDelete;
        
        public string FTPQuestionAreYouSureYouWantToDelete => Mirilix.Core.Localization.Properties.Translated.Resources.FTPQuestionAreYouSureYouWantToDelete;
        
        public string GovernmentHyphenCityStateLocal => Mirilix.Core.Localization.Properties.Translated.Resources.GovernmentHyphenCityStateLocal;
        
        public string GovernmentHypenFederal => Mirilix.Core.Localization.Properties.Translated.Resources.GovernmentHypenFederal;
        
        public string HelpMakeRevuBetter => Mirilix.Core.Localization.Properties.Translated.Resources.HelpMakeRevuBetter;
        
        public string ImageDPI => Mirilix.Core.Localization.Properties.Translated.Resources.ImageDPI;
        
        public string Industry => Mirilix.Core.Localization.Properties.Translated.Resources.Industry;
        
        public string InvalidFolderFileName => Mirilix.Core.Localization.Properties.Translated.Resources.InvalidFolderFileName;
        
        public string InvalidPageRanges => Mirilix.Core.Localization.Properties.Translated.Resources.InvalidPageRanges;
        
        public string ITManagerSlashTechnology => Mirilix.Core.Localization.Properties.Translated.Resources.ITManagerSlashTechnology;
        
        public string jobOptsCaption => Mirilix.Core.Localization.Properties.Translated.Resources.jobOptsCaption;
        
        public string jobOptsDescription => Mirilix.Core.Localization.Properties.Translated.Resources.jobOptsDescription;
        
        public string JPEGQuality => Mirilix.Core.Localization.Properties.Translated.Resources.JPEGQuality;
        
        public string JScript_IDS_GREATER_THAN => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_GREATER_THAN;
        
        public string JScript_IDS_GT_AND_LT => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_GT_AND_LT;
        
        public string JScript_IDS_INVALID_DATE => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_INVALID_DATE;
        
        public string JScript_IDS_INVALID_DATE2 => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_INVALID_DATE2;
        
        public string JScript_IDS_INVALID_MONTH => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_INVALID_MONTH;
        
        public string JScript_IDS_INVALID_VALUE => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_INVALID_VALUE;
        
        public string JScript_IDS_LESS_THAN => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_LESS_THAN;
        
        public string JScript_IDS_MONTH_INFO => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_MONTH_INFO;
        
        public string JScript_IDS_STARTUP_CONSOLE_MSG => Mirilix.Core.Localization.Properties.Translated.Resources.JScript_IDS_STARTUP_CONSOLE_MSG;
        
        public string LegacyAuthenticationSettings => Mirilix.Core.Localization.Properties.Translated.Resources.LegacyAuthenticationSettings;
        
        public string Manufacturing => Mirilix.Core.Localization.Properties.Translated.Resources.Manufacturing;
        
        public string MarketingSlashSales => Mirilix.Core.Localization.Properties.Translated.Resources.MarketingSlashSales;
        
        public string MenuBatch => Mirilix.Core.Localization.Properties.Translated.Resources.MenuBatch;
        
        public string MenuChangeSettings => Mirilix.Core.Localization.Properties.Translated.Resources.MenuChangeSettings;
        
        public string MenuCreatePDF => Mirilix.Core.Localization.Properties.Translated.Resources.MenuCreatePDF;
        
        public string MenuMoreOptions => Mirilix.Core.Localization.Properties.Translated.Resources.MenuMoreOptions;
        
        public string StrFolderProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrFolderProperties;
    }
}
