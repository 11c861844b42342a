namespace Mirilix.Studio.Client.Properties {
    /// <summary>
    ///   The client's message texts by name, read from its Mirilix.Studio.Client.Properties.Resources resource.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Studio.Client.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ErrStrAGroupWithThatNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAGroupWithThatNameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string ErrStrAProjectFileOrFolderByThatNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAProjectFileOrFolderByThatNameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string ErrStrASQLErrorHasOccured {
            get {
                return ResourceManager.GetString("ErrStrASQLErrorHasOccured", resourceCulture);
            }
        }
        
        internal static string ErrStrAValidatedEmailAddressIsRequiredToLogin {
            get {
                return ResourceManager.GetString("ErrStrAValidatedEmailAddressIsRequiredToLogin", resourceCulture);
            }
        }
        
        internal static string ErrStrActiveDirectoryUserNotFound {
            get {
                return ResourceManager.GetString("ErrStrActiveDirectoryUserNotFound", resourceCulture);
            }
        }
        
        internal static string ErrStrAnAttendeeWithTheProvidedNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAnAttendeeWithTheProvidedNameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string ErrStrAnUnknownErrorHasOccured {
            get {
                return ResourceManager.GetString("ErrStrAnUnknownErrorHasOccured", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou {
            get {
                return ResourceManager.GetString("ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotPerformStudioOperationTheSessionAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrCannotPerformStudioOperationTheSessionAlreadyExists", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotPerformStudioOperationTheSessionDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrCannotPerformStudioOperationTheSessionDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost {
            get {
                return ResourceManager.GetString("ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost", resourceCulture);
            }
        }
        
        internal static string ErrStrCannotRecoverAnAccountThatHasNotBeenClosed {
            get {
                return ResourceManager.GetString("ErrStrCannotRecoverAnAccountThatHasNotBeenClosed", resourceCulture);
            }
        }
        
        internal static string ErrStrInvalidPassword {
            get {
                return ResourceManager.GetString("ErrStrInvalidPassword", resourceCulture);
            }
        }
        
        internal static string ErrStrInvalidPasswordRelaxed {
            get {
                return ResourceManager.GetString("ErrStrInvalidPasswordRelaxed", resourceCulture);
            }
        }
        
        internal static string ErrStrMissingDomainEmail {
            get {
                return ResourceManager.GetString("ErrStrMissingDomainEmail", resourceCulture);
            }
        }
        
        internal static string ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid {
            get {
                return ResourceManager.GetString("ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid", resourceCulture);
            }
        }
        
        internal static string ErrStrPermissionDenied {
            get {
                return ResourceManager.GetString("ErrStrPermissionDenied", resourceCulture);
            }
        }
        
        internal static string ErrStrProjectItemPathTooLong {
            get {
                return ResourceManager.GetString("ErrStrProjectItemPathTooLong", resourceCulture);
            }
        }
        
        internal static string ErrStrRequestIsNotSupportedInOfflineMode {
            get {
                return ResourceManager.GetString("ErrStrRequestIsNotSupportedInOfflineMode", resourceCulture);
            }
        }
        
        internal static string ErrStrServerNotSupportedByClient {
            get {
                return ResourceManager.GetString("ErrStrServerNotSupportedByClient", resourceCulture);
            }
        }
        
        internal static string ErrStrTheAccountDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheAccountDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheAttendeeDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheAttendeeDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheAttendeeHasAlreadyBeenRestricted {
            get {
                return ResourceManager.GetString("ErrStrTheAttendeeHasAlreadyBeenRestricted", resourceCulture);
            }
        }
        
        internal static string ErrStrTheCredentialsAreInvalid {
            get {
                return ResourceManager.GetString("ErrStrTheCredentialsAreInvalid", resourceCulture);
            }
        }
        
        internal static string ErrStrTheDocumentAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentAlreadyExists", resourceCulture);
            }
        }
        
        internal static string ErrStrTheDocumentDoesNotBelongToTheSession {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentDoesNotBelongToTheSession", resourceCulture);
            }
        }
        
        internal static string ErrStrTheDocumentDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect {
            get {
                return ResourceManager.GetString("ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect", resourceCulture);
            }
        }
        
        internal static string ErrStrTheEmailDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheEmailDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheEmailTemplateDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheEmailTemplateDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheGroupDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheGroupDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheHostIsFinishingTheSession {
            get {
                return ResourceManager.GetString("ErrStrTheHostIsFinishingTheSession", resourceCulture);
            }
        }
        
        internal static string ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession {
            get {
                return ResourceManager.GetString("ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupDataIsEmpty {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDataIsEmpty", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupDoesNotBelongToTheAttendee {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDoesNotBelongToTheAttendee", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupDoesNotBelongToTheDocument {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDoesNotBelongToTheDocument", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupResourceDataIsEmpty {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDataIsEmpty", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupResourceDoesNotBelongToAttendee {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDoesNotBelongToAttendee", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMarkupResourceDoesNotBelongToTheMarkup {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDoesNotBelongToTheMarkup", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession {
            get {
                return ResourceManager.GetString("ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession", resourceCulture);
            }
        }
        
        internal static string ErrStrTheMirilixStudioServerTrialHasExpired {
            get {
                return ResourceManager.GetString("ErrStrTheMirilixStudioServerTrialHasExpired", resourceCulture);
            }
        }
        
        internal static string ErrStrTheProjectDoesNotContainTheSpecifiedFile {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotContainTheSpecifiedFile", resourceCulture);
            }
        }
        
        internal static string ErrStrTheProjectDoesNotContainTheSpecifiedFolder {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotContainTheSpecifiedFolder", resourceCulture);
            }
        }
        
        internal static string ErrStrTheProjectDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest", resourceCulture);
            }
        }
        
        internal static string ErrStrTheProjectFileIsCurrentlyLockedForEditing {
            get {
                return ResourceManager.GetString("ErrStrTheProjectFileIsCurrentlyLockedForEditing", resourceCulture);
            }
        }
        
        internal static string ErrStrTheRequestedOperationFailed {
            get {
                return ResourceManager.GetString("ErrStrTheRequestedOperationFailed", resourceCulture);
            }
        }
        
        internal static string ErrStrTheSequenceDoesNotBelongToTheAttendee {
            get {
                return ResourceManager.GetString("ErrStrTheSequenceDoesNotBelongToTheAttendee", resourceCulture);
            }
        }
        
        internal static string ErrStrTheSequenceDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheSequenceDoesNotExist", resourceCulture);
            }
        }
        
        internal static string ErrStrTheSessionDoesNotSupportTheRequestedOperation {
            get {
                return ResourceManager.GetString("ErrStrTheSessionDoesNotSupportTheRequestedOperation", resourceCulture);
            }
        }
        
        internal static string ErrStrTheSessionIsInactive {
            get {
                return ResourceManager.GetString("ErrStrTheSessionIsInactive", resourceCulture);
            }
        }
        
        internal static string ErrStrTheSessionIsInvalid {
            get {
                return ResourceManager.GetString("ErrStrTheSessionIsInvalid", resourceCulture);
            }
        }
        
        internal static string ErrStrTheSessionNoLongerExists {
            get {
                return ResourceManager.GetString("ErrStrTheSessionNoLongerExists", resourceCulture);
            }
        }
        
        internal static string ErrStrThisAccountHasBeenClosed {
            get {
                return ResourceManager.GetString("ErrStrThisAccountHasBeenClosed", resourceCulture);
            }
        }
        
        internal static string ErrStrThisAccountHasBeenSuspended {
            get {
                return ResourceManager.GetString("ErrStrThisAccountHasBeenSuspended", resourceCulture);
            }
        }
        
        internal static string ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware {
            get {
                return ResourceManager.GetString("ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware", resourceCulture);
            }
        }
        
        internal static string ErrStrToWorkOfflineYouMustFirstSignInOnline {
            get {
                return ResourceManager.GetString("ErrStrToWorkOfflineYouMustFirstSignInOnline", resourceCulture);
            }
        }
        
        internal static string ErrStrUnexpectedError {
            get {
                return ResourceManager.GetString("ErrStrUnexpectedError", resourceCulture);
            }
        }
        
        internal static string ErrStrYouDoNotHaveAccessToJoinTheSession {
            get {
                return ResourceManager.GetString("ErrStrYouDoNotHaveAccessToJoinTheSession", resourceCulture);
            }
        }
        
        internal static string ErrStrYouDontCurrentlyHaveThisItemCheckedOut {
            get {
                return ResourceManager.GetString("ErrStrYouDontCurrentlyHaveThisItemCheckedOut", resourceCulture);
            }
        }
        
        internal static string ErrTheSourceFileDoesNotExistInTheCache {
            get {
                return ResourceManager.GetString("ErrTheSourceFileDoesNotExistInTheCache", resourceCulture);
            }
        }
        
        internal static string ErrTheSourceFileXDoesNotExistInTheCache {
            get {
                return ResourceManager.GetString("ErrTheSourceFileXDoesNotExistInTheCache", resourceCulture);
            }
        }
        
        internal static string StrActiveDirectoryUnreachable {
            get {
                return ResourceManager.GetString("StrActiveDirectoryUnreachable", resourceCulture);
            }
        }
        
        internal static string StrUserAccountTemporarilyBlocked {
            get {
                return ResourceManager.GetString("StrUserAccountTemporarilyBlocked", resourceCulture);
            }
        }
        
        internal static string ErrDestinationPathIsTooLongForX {
            get {
                return ResourceManager.GetString("ErrDestinationPathIsTooLongForX", resourceCulture);
            }
        }
        
        internal static string StrEveryone {
            get {
                return ResourceManager.GetString("StrEveryone", resourceCulture);
            }
        }
        
        internal static string StrProjectRoot {
            get {
                return ResourceManager.GetString("StrProjectRoot", resourceCulture);
            }
        }
        
        internal static string StrYourSystemClockIsNotSetToTheCorrectTime {
            get {
                return ResourceManager.GetString("StrYourSystemClockIsNotSetToTheCorrectTime", resourceCulture);
            }
        }
    }
}
