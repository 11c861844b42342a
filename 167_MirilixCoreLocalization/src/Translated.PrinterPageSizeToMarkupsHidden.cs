/*
 * Exposes localized text as read-only string properties on the sealed partial class Translated,
 * and each property forwards to a member of Resources from
 * Mirilix.Core.Localization.Properties.Translated. This part of the class stores nothing. Every
 * getter is an expression body, so each read goes back to Resources and returns whatever it yields
 * at that moment, with no caching in between. Because the class is partial, these members merge
 * with any declared in other parts of Translated into one type, so property names must stay unique
 * across all parts or compilation fails. Callers reach the text through an instance of Translated
 * rather than through Resources.
 */
using System;
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Error
        /// <summary>
        /// The Error region only groups properties for reading the source. #region has no effect on
        /// the compiled type, so moving a property between regions changes nothing for callers.
        /// </summary>
        public string DefaultPrinterPageSize => Resources.DefaultPrinterPageSize;
        public string ErrMsg => Resources.ErrMsg;
        public string ErrorAutoCADRestart => Resources.ErrorAutoCADRestart;
        public string ErrorSettingFolder => Resources.ErrorSettingFolder;
        public string MSG_ERR_APPLICATION_OPEN => Resources.MSG_ERR_APPLICATION_OPEN;
        #endregion

        #region Message
        /// <summary>
        /// These properties follow the same pass-through pattern. They are get-only with no setter,
        /// so callers cannot replace a text through Translated, and any change of wording is made
        /// in Resources rather than here.
        /// </summary>
        public string MsgClosing => Resources.MsgClosing;
        public string MsgBtnYes => Resources.MsgBtnYes;
        public string MsgErrorSettingContextMenuHandler => Resources.MsgErrorSettingContextMenuHandler;
        #endregion

        #region String
        /// <summary>
        /// This is the largest group. Each value comes from Resources unchanged, with no
        /// formatting, trimming or null handling applied here. If Resources yields null or an empty
        /// string for a member, the caller receives exactly that.
        /// </summary>
        public string StrCopyFiles => Resources.StrCopyFiles;
        public string StrCopyAll => Resources.StrCopyAll;
        public string StrMerge => Resources.StrMerge;
        public string StrNoCopy => Resources.StrNoCopy;
        public string StrCopyToColon => Resources.StrCopyToColon;
        public string StrCopyOrMergeFiles => Resources.StrCopyOrMergeFiles;
        public string StrRebootRequiredMediaFeaturePack => Resources.StrRebootRequiredMediaFeaturePack;
        public string StrRebuildMedia => Resources.StrRebuildMedia;
        public string StrRefresh => Resources.StrRefresh;
        public string StrCheckoutSharePointFilesOnOpen => Resources.StrCheckoutSharePointFilesOnOpen;
        public string StrInternetExplorer => Resources.StrInternetExplorer;
        public string StrApplicationsNeedToBeRestarted => Resources.StrApplicationsNeedToBeRestarted;
        public string StrZipFiles => Resources.StrZipFiles;
        public string StrDeleteTemporaryFiles => Resources.StrDeleteTemporaryFiles;
        public string StrResetAllValuesToDefault => Resources.StrResetAllValuesToDefault;
        public string StrDoubleClickToResetPath => Resources.StrDoubleClickToResetPath;
        public string StrManageAllNetworkSettingsInOnePlace => Resources.StrManageAllNetworkSettingsInOnePlace;
        public string StrIndependentSettings => Resources.StrIndependentSettings;
        public string StrDoubleClickToExplore => Resources.StrDoubleClickToExplore;
        public string StrSelectItem => Resources.StrSelectItem;
        public string StrIncludeRecordItems => Resources.StrIncludeRecordItems;
        public string StrFilteredItemsOnly => Resources.StrFilteredItemsOnly;
        public string StrShow360 => Resources.StrShow360;
        public string StrShow2D => Resources.StrShow2D;
        public string StrChooseServer => Resources.StrChooseServer;
        public string StrNotJoinedComeOnlineNote => Resources.StrNotJoinedComeOnlineNote;
        public string StrActionsNotShownColon => Resources.StrActionsNotShownColon;
        public string StrOnceYouVerifyYourEmail => Resources.StrOnceYouVerifyYourEmail;
        public string StrPleaseVerifyYourEmailBeforeAddingPeople => Resources.StrPleaseVerifyYourEmailBeforeAddingPeople;
        /// <summary>
        /// Removing or renaming any property here breaks every caller that refers to it by name,
        /// even though the property holds no logic. Adding a property needs a matching member on
        /// Resources, or the build fails.
        /// </summary>
        public string Submit => Resources.Submit;
        public string Superintendent => Resources.Superintendent;
        public string UseLegacyAuthentication => Resources.UseLegacyAuthentication;
        public string VDCSlashBIMManager => Resources.VDCSlashBIMManager;
        public string WarnMissingOCRTitle => Resources.WarnMissingOCRTitle;
        public string WarnMissingOCRMsg => Resources.WarnMissingOCRMsg;
        public string WarnMissingOCRAutomarkMsg => Resources.WarnMissingOCRAutomarkMsg;
        public string StrSegment => Resources.StrSegment;
        public string StrXNowEditableByY => Resources.StrXNowEditableByY;
        public string StrConversionReport => Resources.StrConversionReport;
        public string StrRetryFailed => Resources.StrRetryFailed;
        public string StrFailedCommWithRevit => Resources.StrFailedCommWithRevit;
        public string StrSuccess => Resources.StrSuccess;
        public string StrRequestedAccess => Resources.StrRequestedAccess;
        public string StrWeveRequestedAccessFromHost => Resources.StrWeveRequestedAccessFromHost;
        public string StrYouCanContinueToWaitHere => Resources.StrYouCanContinueToWaitHere;
        public string StrNotLicensedForSubscription => Resources.StrNotLicensedForSubscription;
        public string StrManageSubscription => Resources.StrManageSubscription;
        public string StrMirilixAccount => Resources.StrMirilixAccount;
        public string StrPackage => Resources.StrPackage;
        public string StrPlan => Resources.StrPlan;
        public string StrAccountInformation => Resources.StrAccountInformation;
        public string StrClickToSignInToRevu => Resources.StrClickToSignInToRevu;
        public string StrSignIn => Resources.StrSignIn;
        public string StrCloudToolsetsOptInHeader => Resources.StrCloudToolsetsOptInHeader;
        public string StrCloudToolsetsOptInLongNote => Resources.StrCloudToolsetsOptInLongNote;
        public string StrMaybeLater => Resources.StrMaybeLater;
        public string StrSendMyToolChest => Resources.StrSendMyToolChest;
        public string StrUnableToSendYourToolSets => Resources.StrUnableToSendYourToolSets;
        public string StrCheckYourToolSets => Resources.StrCheckYourToolSets;
        public string StrTrialExpiredPleaseSubscribe => Resources.StrTrialExpiredPleaseSubscribe;
        public string StrUpgradeNow => Resources.StrUpgradeNow;
        public string StrRenewNow => Resources.StrRenewNow;
        public string StrMirilixSubscription => Resources.StrMirilixSubscription;
        public string StrSubscriptionExpiredPleaseSubscribe => Resources.StrSubscriptionExpiredPleaseSubscribe;
        public string StrApplicationNameColon => Resources.StrApplicationNameColon;
        public string StrApplicationVersionColon => Resources.StrApplicationVersionColon;
        public string StrClientIdColon => Resources.StrClientIdColon;
        public string StrTenantIdColon => Resources.StrTenantIdColon;
        public string StrIsMultiTenant => Resources.StrIsMultiTenant;
        public string StrMipConfig => Resources.StrMipConfig;
        public string StrRecipientsColon => Resources.StrRecipientsColon;
        public string StrCustomPermissionsColon => Resources.StrCustomPermissionsColon;
        public string StrAllowedOfflineAccessColon => Resources.StrAllowedOfflineAccessColon;
        public string StrExpireAccessColon => Resources.StrExpireAccessColon;
        /// <summary>
        /// These properties are plain strings like the rest. Any text that needs values filled in
        /// is completed by the caller after reading it, since nothing here takes arguments.
        /// </summary>
        public string ErrStrUploadTimeout => Resources.ErrStrUploadTimeout;
        public string ErrStrUnableToSaveMarkupsIntoX => Resources.ErrStrUnableToSaveMarkupsIntoX;
        public string ErrStrAccessMipDocument => Resources.ErrStrAccessMipDocument;
        public string ErrStrDecryptMipDocument => Resources.ErrStrDecryptMipDocument;
        public string ErrStrLoadMipProtDetailsFromCache => Resources.ErrStrLoadMipProtDetailsFromCache;
        public string StrAppendCapitalSecuredInBrackets => Resources.StrAppendCapitalSecuredInBrackets;
        public string StrDocHasBeenModifiedSinceSearch => Resources.StrDocHasBeenModifiedSinceSearch;
        public string StrOverrideClientId => Resources.StrOverrideClientId;
        public string StrOverrideTenantId => Resources.StrOverrideTenantId;
        public string StrRememberMe => Resources.StrRememberMe;
        public string StrLegacyAuthentication => Resources.StrLegacyAuthentication;
        public string StrWebLoginAuthentication => Resources.StrWebLoginAuthentication;
        public string StrAzureIdentityAuthentication => Resources.StrAzureIdentityAuthentication;
        public string StrFeatureMIPDocument => Resources.StrFeatureMIPDocument;
        public string StrErrorExpiredContent => Resources.StrErrorExpiredContent;
        public string StrZeroOffsetMessage => Resources.StrZeroOffsetMessage;
        public string StrNoOffsetFitMessage => Resources.StrNoOffsetFitMessage;
        public string StrOnlySomeCopiesWillFitMessage => Resources.StrOnlySomeCopiesWillFitMessage;
        public string StrDistanceColon => Resources.StrDistanceColor;
        public string StrPageAlign => Resources.StrPageAlign;
        public string StrManualAlign => Resources.StrManualAlign;
        public string StrSelectedPagedDontMatch => Resources.StrSelectedPagedDontMatch;
        public string StrTwoLayersSameDocumentAndPageSet => Resources.StrTwoLayersSameDocumentAndPageSet;
        public string StrNoTargetDocument => Resources.StrNoTargetDocument;
        public string StrMustHaveAtLeastOneLayer => Resources.StrMustHaveAtLeastOneLayer;
        public string StrOverlayRequiresAtLeastTwoLayers => Resources.StrOverlayRequiresAtLeastTwoLayers;
        public string StrAutoAlignmentFailed => Resources.StrAutoAlignmentFailed;
        public string StrAutoAlignmentError => Resources.StrAutoAlignmentError;
        public string StrShowManualAlignPoints => Resources.StrShowManualAlignPoints;
        public string StrCurrentPreviewPage => Resources.StrCurrentPreviewPage;
        public string StrManualAlignResetPageRangeMessage => Resources.StrManualAlignResetPageRangeMessage;
        public string StrSaveLanguageSettingIntoDocuments => Resources.StrSaveLanguageSettingIntoDocuments;
        public string StrDefaultAuthenticationMode => Resources.StrDefaultAuthenticationMode;
        public string StrCloudSearchToolTip => Resources.StrCloudSearchToolTip;
        /// <summary>
        /// These three are separate properties with no count logic here. Choosing among them for a
        /// given number of hidden markups, such as zero, one or many, is left entirely to the
        /// caller.
        /// </summary>
        public string StrAllMarkupsHidden => Resources.StrAllMarkupsHidden;
        public string StrOneMarkupHidden => Resources.StrOneMarkupHidden;
        public string StrNMarkupsHidden => Resources.StrNMarkupsHidden;
        #endregion
    }
}
