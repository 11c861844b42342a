#pragma warning disable 1591

namespace Mirilix.Core.Registration.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Core.Registration.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CompanyURL {
            get {
                return ResourceManager.GetString("CompanyURL", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_PRODUCT_CODE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PRODUCT_CODE", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_VERSION {
            get {
                return ResourceManager.GetString("ERR_INVALID_VERSION", resourceCulture);
            }
        }
        
        internal static string ERR_LICENCE_FAILED_TO_UNREGISTER {
            get {
                return ResourceManager.GetString("ERR_LICENCE_FAILED_TO_UNREGISTER", resourceCulture);
            }
        }
        
        internal static string ERR_USER_PRIVILEGES {
            get {
                return ResourceManager.GetString("ERR_USER_PRIVILEGES", resourceCulture);
            }
        }
        
        internal static string ErrInvalidCompKeyLength {
            get {
                return ResourceManager.GetString("ErrInvalidCompKeyLength", resourceCulture);
            }
        }
        
        internal static string ErrInvalidResponse {
            get {
                return ResourceManager.GetString("ErrInvalidResponse", resourceCulture);
            }
        }
        
        internal static string ErrLicenseFailedToUnregister {
            get {
                return ResourceManager.GetString("ErrLicenseFailedToUnregister", resourceCulture);
            }
        }
        
        internal static string ErrLicenseNotAvailableOk {
            get {
                return ResourceManager.GetString("ErrLicenseNotAvailableOk", resourceCulture);
            }
        }
        
        internal static string ErrLicenseNotAvailableRetry {
            get {
                return ResourceManager.GetString("ErrLicenseNotAvailableRetry", resourceCulture);
            }
        }
        
        internal static string ErrNotRevoked {
            get {
                return ResourceManager.GetString("ErrNotRevoked", resourceCulture);
            }
        }
        
        internal static string ErrServerErrorOffline {
            get {
                return ResourceManager.GetString("ErrServerErrorOffline", resourceCulture);
            }
        }
        
        internal static string ErrServerErrorOfflineReconnect {
            get {
                return ResourceManager.GetString("ErrServerErrorOfflineReconnect", resourceCulture);
            }
        }
        
        internal static string ErrServerErrorOfflineTimedout {
            get {
                return ResourceManager.GetString("ErrServerErrorOfflineTimedout", resourceCulture);
            }
        }
        
        internal static string ErrSockError {
            get {
                return ResourceManager.GetString("ErrSockError", resourceCulture);
            }
        }
        
        internal static string ErrUnknownError {
            get {
                return ResourceManager.GetString("ErrUnknownError", resourceCulture);
            }
        }
        
        internal static string ErrUserPriviledges {
            get {
                return ResourceManager.GetString("ErrUserPriviledges", resourceCulture);
            }
        }
        
        internal static string LicensingAndRegistrationSupportEmail {
            get {
                return ResourceManager.GetString("LicensingAndRegistrationSupportEmail", resourceCulture);
            }
        }
        
        internal static string MsgAuthSuccessful {
            get {
                return ResourceManager.GetString("MsgAuthSuccessful", resourceCulture);
            }
        }
        
        internal static string MsgBtnAbort {
            get {
                return ResourceManager.GetString("MsgBtnAbort", resourceCulture);
            }
        }
        
        internal static string MsgBtnCancel {
            get {
                return ResourceManager.GetString("MsgBtnCancel", resourceCulture);
            }
        }
        
        internal static string MsgBtnHelp {
            get {
                return ResourceManager.GetString("MsgBtnHelp", resourceCulture);
            }
        }
        
        internal static string MsgBtnIgnore {
            get {
                return ResourceManager.GetString("MsgBtnIgnore", resourceCulture);
            }
        }
        
        internal static string MsgBtnNo {
            get {
                return ResourceManager.GetString("MsgBtnNo", resourceCulture);
            }
        }
        
        internal static string MsgBtnOK {
            get {
                return ResourceManager.GetString("MsgBtnOK", resourceCulture);
            }
        }
        
        internal static string MsgBtnRetry {
            get {
                return ResourceManager.GetString("MsgBtnRetry", resourceCulture);
            }
        }
        
        internal static string MsgBtnYes {
            get {
                return ResourceManager.GetString("MsgBtnYes", resourceCulture);
            }
        }
        
        internal static string MsgEnterSNToRegister {
            get {
                return ResourceManager.GetString("MsgEnterSNToRegister", resourceCulture);
            }
        }
        
        internal static string MsgLicenseSeat {
            get {
                return ResourceManager.GetString("MsgLicenseSeat", resourceCulture);
            }
        }
        
        internal static string MsgLicSeatRelease {
            get {
                return ResourceManager.GetString("MsgLicSeatRelease", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusConnected {
            get {
                return ResourceManager.GetString("MsgLicStatusConnected", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusNotVerified {
            get {
                return ResourceManager.GetString("MsgLicStatusNotVerified", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusOffline {
            get {
                return ResourceManager.GetString("MsgLicStatusOffline", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusOfflineTimedout {
            get {
                return ResourceManager.GetString("MsgLicStatusOfflineTimedout", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusRegistered {
            get {
                return ResourceManager.GetString("MsgLicStatusRegistered", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusRevoked {
            get {
                return ResourceManager.GetString("MsgLicStatusRevoked", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusUnknown {
            get {
                return ResourceManager.GetString("MsgLicStatusUnknown", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusUnregistered {
            get {
                return ResourceManager.GetString("MsgLicStatusUnregistered", resourceCulture);
            }
        }
        
        internal static string MsgLicStatusVerified {
            get {
                return ResourceManager.GetString("MsgLicStatusVerified", resourceCulture);
            }
        }
        
        internal static string MsgNoVersion {
            get {
                return ResourceManager.GetString("MsgNoVersion", resourceCulture);
            }
        }
        
        internal static string MsgOnlineAuthorization {
            get {
                return ResourceManager.GetString("MsgOnlineAuthorization", resourceCulture);
            }
        }
        
        internal static string MsgPingLogPart {
            get {
                return ResourceManager.GetString("MsgPingLogPart", resourceCulture);
            }
        }
        
        internal static string MsgRegisteredLogPart {
            get {
                return ResourceManager.GetString("MsgRegisteredLogPart", resourceCulture);
            }
        }
        
        internal static string MsgRegistration {
            get {
                return ResourceManager.GetString("MsgRegistration", resourceCulture);
            }
        }
        
        internal static string MsgRevokeLogPart {
            get {
                return ResourceManager.GetString("MsgRevokeLogPart", resourceCulture);
            }
        }
        
        internal static string MsgTimeout2MsgParam {
            get {
                return ResourceManager.GetString("MsgTimeout2MsgParam", resourceCulture);
            }
        }
        
        internal static string MsgTimeoutMsgParam {
            get {
                return ResourceManager.GetString("MsgTimeoutMsgParam", resourceCulture);
            }
        }
        
        internal static string MsgToAuthorize {
            get {
                return ResourceManager.GetString("MsgToAuthorize", resourceCulture);
            }
        }
        
        internal static string MsgUnregister {
            get {
                return ResourceManager.GetString("MsgUnregister", resourceCulture);
            }
        }
        
        internal static string MsgUnregisteredLogPart {
            get {
                return ResourceManager.GetString("MsgUnregisteredLogPart", resourceCulture);
            }
        }
        
        internal static string MsgVersion {
            get {
                return ResourceManager.GetString("MsgVersion", resourceCulture);
            }
        }
        
        internal static string RegTrialExpiredInfo {
            get {
                return ResourceManager.GetString("RegTrialExpiredInfo", resourceCulture);
            }
        }
        
        internal static string RegTrialExpiredInfo_Beta {
            get {
                return ResourceManager.GetString("RegTrialExpiredInfo_Beta", resourceCulture);
            }
        }
        
        internal static string RegTrialLastInfo {
            get {
                return ResourceManager.GetString("RegTrialLastInfo", resourceCulture);
            }
        }
        
        internal static string RegTrialLastInfo_Beta {
            get {
                return ResourceManager.GetString("RegTrialLastInfo_Beta", resourceCulture);
            }
        }
        
        internal static string RegTrialNormalInfo {
            get {
                return ResourceManager.GetString("RegTrialNormalInfo", resourceCulture);
            }
        }
        
        internal static string RegTrialNormalInfo_Beta {
            get {
                return ResourceManager.GetString("RegTrialNormalInfo_Beta", resourceCulture);
            }
        }
        
        internal static string RegTrialSubtitle {
            get {
                return ResourceManager.GetString("RegTrialSubtitle", resourceCulture);
            }
        }
        
        internal static string RegTrialSubtitle_Beta {
            get {
                return ResourceManager.GetString("RegTrialSubtitle_Beta", resourceCulture);
            }
        }
        
        internal static string RegTypeError {
            get {
                return ResourceManager.GetString("RegTypeError", resourceCulture);
            }
        }
        
        internal static string StrAuthorization {
            get {
                return ResourceManager.GetString("StrAuthorization", resourceCulture);
            }
        }
        
        internal static string StrAuthorizationCode {
            get {
                return ResourceManager.GetString("StrAuthorizationCode", resourceCulture);
            }
        }
        
        internal static string StrAuthorizeManually {
            get {
                return ResourceManager.GetString("StrAuthorizeManually", resourceCulture);
            }
        }
        
        internal static string StrAuthorizeOnline {
            get {
                return ResourceManager.GetString("StrAuthorizeOnline", resourceCulture);
            }
        }
        
        internal static string StrAuthPhoneLabel {
            get {
                return ResourceManager.GetString("StrAuthPhoneLabel", resourceCulture);
            }
        }
        
        internal static string StrAuthPhoneNumber {
            get {
                return ResourceManager.GetString("StrAuthPhoneNumber", resourceCulture);
            }
        }
        
        internal static string StrBack {
            get {
                return ResourceManager.GetString("StrBack", resourceCulture);
            }
        }
        
        internal static string StrBtnFinish {
            get {
                return ResourceManager.GetString("StrBtnFinish", resourceCulture);
            }
        }
        
        internal static string StrBtnStartBeta {
            get {
                return ResourceManager.GetString("StrBtnStartBeta", resourceCulture);
            }
        }
        
        internal static string StrBtnStartTrial {
            get {
                return ResourceManager.GetString("StrBtnStartTrial", resourceCulture);
            }
        }
        
        internal static string StrBtnUnregister {
            get {
                return ResourceManager.GetString("StrBtnUnregister", resourceCulture);
            }
        }
        
        internal static string StrButtonRegister {
            get {
                return ResourceManager.GetString("StrButtonRegister", resourceCulture);
            }
        }
        
        internal static string StrContinue {
            get {
                return ResourceManager.GetString("StrContinue", resourceCulture);
            }
        }
        
        internal static string StrDlgAuthTitle {
            get {
                return ResourceManager.GetString("StrDlgAuthTitle", resourceCulture);
            }
        }
        
        internal static string StrDlgFinishTitle {
            get {
                return ResourceManager.GetString("StrDlgFinishTitle", resourceCulture);
            }
        }
        
        internal static string StrDlgManualTitle {
            get {
                return ResourceManager.GetString("StrDlgManualTitle", resourceCulture);
            }
        }
        
        internal static string StrDlgRegistrationTitle {
            get {
                return ResourceManager.GetString("StrDlgRegistrationTitle", resourceCulture);
            }
        }
        
        internal static string StrEMail {
            get {
                return ResourceManager.GetString("StrEMail", resourceCulture);
            }
        }
        
        internal static string StrLabelProductKey {
            get {
                return ResourceManager.GetString("StrLabelProductKey", resourceCulture);
            }
        }
        
        internal static string StrLabelSecurityID {
            get {
                return ResourceManager.GetString("StrLabelSecurityID", resourceCulture);
            }
        }
        
        internal static string StrLabelSerialNumber {
            get {
                return ResourceManager.GetString("StrLabelSerialNumber", resourceCulture);
            }
        }
        
        internal static string StrLinkSupportLicensePage {
            get {
                return ResourceManager.GetString("StrLinkSupportLicensePage", resourceCulture);
            }
        }
        
        internal static string StrManualAuthDescription {
            get {
                return ResourceManager.GetString("StrManualAuthDescription", resourceCulture);
            }
        }
        
        internal static string StrMsgAuthSuccessful {
            get {
                return ResourceManager.GetString("StrMsgAuthSuccessful", resourceCulture);
            }
        }
        
        internal static string StrMsgThankYou {
            get {
                return ResourceManager.GetString("StrMsgThankYou", resourceCulture);
            }
        }
        
        internal static string StrMsgToAuthorize {
            get {
                return ResourceManager.GetString("StrMsgToAuthorize", resourceCulture);
            }
        }
        
        internal static string StrRegLinkHelpRegistering {
            get {
                return ResourceManager.GetString("StrRegLinkHelpRegistering", resourceCulture);
            }
        }
        
        internal static string StrRegMailFormat {
            get {
                return ResourceManager.GetString("StrRegMailFormat", resourceCulture);
            }
        }
        
        internal static string StrRegProductAndVersionFormat {
            get {
                return ResourceManager.GetString("StrRegProductAndVersionFormat", resourceCulture);
            }
        }
        
        // read by Strings / RegistrationStrings (title of the registration dialog: {0} company, {1} "Registration")
        internal static string StrRegDialogTitleFormat {
            get {
                return ResourceManager.GetString("StrRegDialogTitleFormat", resourceCulture);
            }
        }
        
        internal static string StrRequestAuthComputer {
            get {
                return ResourceManager.GetString("StrRequestAuthComputer", resourceCulture);
            }
        }
        
        internal static string StrUnregistered {
            get {
                return ResourceManager.GetString("StrUnregistered", resourceCulture);
            }
        }
        
        internal static string StrWeb {
            get {
                return ResourceManager.GetString("StrWeb", resourceCulture);
            }
        }
        
        internal static string WARN_INVALID_AUTH {
            get {
                return ResourceManager.GetString("WARN_INVALID_AUTH", resourceCulture);
            }
        }
        
        internal static string WARN_INVALID_REGISTRATION {
            get {
                return ResourceManager.GetString("WARN_INVALID_REGISTRATION", resourceCulture);
            }
        }
        
        internal static string WARN_PROC_LICENSE_FILE {
            get {
                return ResourceManager.GetString("WARN_PROC_LICENSE_FILE", resourceCulture);
            }
        }
        
        internal static string WARN_UNREG_KEY {
            get {
                return ResourceManager.GetString("WARN_UNREG_KEY", resourceCulture);
            }
        }
        
        internal static string WarnCustomMsg {
            get {
                return ResourceManager.GetString("WarnCustomMsg", resourceCulture);
            }
        }
        
        internal static string WarnLicenseFileMissing {
            get {
                return ResourceManager.GetString("WarnLicenseFileMissing", resourceCulture);
            }
        }
        
        internal static string WarnUnregKey {
            get {
                return ResourceManager.GetString("WarnUnregKey", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
