#pragma warning disable 1591

namespace Mirilix.Core.Localization {
    
    
    public sealed partial class Translated {
        
        public string StrEditMeasureAreaMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditMeasureAreaMsg;
            }
        }
        
        public string StrEditMetadataColumn {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditMetadataColumn;
            }
        }
        
        public string StrEditOffline {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditOffline;
            }
        }
        
        public string StrEditPageLabel {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPageLabel;
            }
        }
        
        public string StrEditPartColor {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPartColor;
            }
        }
        
        public string StrEditPartMetadata {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPartMetadata;
            }
        }
        
        public string StrEditPartName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPartName;
            }
        }
        
        public string StrEditPolygonMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPolygonMsg;
            }
        }
        
        public string StrEditPolylineMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPolylineMsg;
            }
        }
        
        public string StrEditPreset {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPreset;
            }
        }
        
        public string StrEditProfile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditProfile;
            }
        }
        
        public string StrEditProperties {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditProperties;
            }
        }
        
        public string StrEditPropertiesMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditPropertiesMsg;
            }
        }
        
        public string StrEditRectangleMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditRectangleMsg;
            }
        }
        
        public string StrEditRelativePaths {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditRelativePaths;
            }
        }
        
        public string StrEditRiseDrop {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditRiseDrop;
            }
        }
        
        public string StrEditServer {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditServer;
            }
        }
        
        public string StrEditServerProfile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditServerProfile;
            }
        }
        
        public string StrEditSlope {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditSlope;
            }
        }
        
        public string StrEditSpace {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditSpace;
            }
        }
        
        public string StrEditSpaceName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditSpaceName;
            }
        }
        
        public string StrEditStamp {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditStamp;
            }
        }
        
        public string StrEditStampProperties {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditStampProperties;
            }
        }
        
        public string StrEditStructure {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditStructure;
            }
        }
        
        public string StrEditSubject {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditSubject;
            }
        }
        
        public string StrEditTag {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditTag;
            }
        }
        
        public string StrEditTagValuesHere {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditTagValuesHere;
            }
        }
        
        public string StrEditText {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditText;
            }
        }
        
        public string StrEditViewport {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditViewport;
            }
        }
        
        public string StrEditViews {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditViews;
            }
        }
        
        public string StrEditWebFavorites {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditWebFavorites;
            }
        }
        
        public string StrEditWebFavoritesEllipsis {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditWebFavoritesEllipsis;
            }
        }
        
        public string StrEditX {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEditX;
            }
        }
        
        public string StrElement {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrElement;
            }
        }
        
        public string StrElements {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrElements;
            }
        }
        
        public string StrEllipseCutout {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEllipseCutout;
            }
        }
        
        public string StrEllipseModeColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEllipseModeColon;
            }
        }
        
        public string StrEllipseProperties {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEllipseProperties;
            }
        }
        
        public string StrEllipseSketchToScaleProperties {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEllipseSketchToScaleProperties;
            }
        }
        
        public string StrEmail {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmail;
            }
        }
        
        public string StrEmail3 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmail3;
            }
        }
        
        public string StrEmailAddress {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailAddress;
            }
        }
        
        public string StrEmailAddressColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailAddressColon;
            }
        }
        
        public string StrEmailColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailColon;
            }
        }
        
        public string StrEmailConfiguration {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailConfiguration;
            }
        }
        
        public string StrEmailConfirmation {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailConfirmation;
            }
        }
        
        public string StrEmailForResetPassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailForResetPassword;
            }
        }
        
        public string StrEmailLogsToSupport {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailLogsToSupport;
            }
        }
        
        public string StrEmailManager {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailManager;
            }
        }
        
        public string StrEmailOrDomainUsername {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailOrDomainUsername;
            }
        }
        
        public string StrEmailTemplates {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailTemplates;
            }
        }
        
        public string StrEmailTemplatesColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailTemplatesColon;
            }
        }
        
        public string StrEmailTemplatesEllipsis {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailTemplatesEllipsis;
            }
        }
        
        public string StrEmailTheCertificate {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailTheCertificate;
            }
        }
        
        public string StrEmbed {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmbed;
            }
        }
        
        public string StrEmbedded {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmbedded;
            }
        }
        
        public string StrStatus {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrStatus;
            }
        }
        
        public string StrStoreScale {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrStoreScale;
            }
        }
        
        public string StrSubset {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrSubset;
            }
        }
        
        public string StrEmbeddedFilesColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmbeddedFilesColon;
            }
        }
        
        public string StrEmbedFile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmbedFile;
            }
        }
        
        public string StrEmbedFonts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmbedFonts;
            }
        }
        
        public string StrEmbedSolidWorksModel {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmbedSolidWorksModel;
            }
        }
        
        public string StrEmpty {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEmpty;
            }
        }
        
        public string StrEnable {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnable;
            }
        }
        
        public string StrEnable3DContentRendering {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnable3DContentRendering;
            }
        }
        
        public string StrEnable3DMouse {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnable3DMouse;
            }
        }
        
        public string StrEnableAccessMenusViaKeyboardAccelerators {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableAccessMenusViaKeyboardAccelerators;
            }
        }
        
        public string StrEnableAutoComplete {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableAutoComplete;
            }
        }
        
        public string StrEnableBacksideLighting {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableBacksideLighting;
            }
        }
        
        public string StrEnableBatchCheckinWhenClosingSets {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableBatchCheckinWhenClosingSets;
            }
        }
        
        public string StrEnableBatchCheckinWhenClosingSets1 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableBatchCheckinWhenClosingSets1;
            }
        }
        
        public string StrEnableBookmarks {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableBookmarks;
            }
        }
        
        public string StrEnabled {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnabled;
            }
        }
        
        public string StrEnableDocumentRecovery {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableDocumentRecovery;
            }
        }
        
        public string StrEnableDoubleSidedRendering {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableDoubleSidedRendering;
            }
        }
        
        public string StrEnableFlashingOnSessionAlerts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableFlashingOnSessionAlerts;
            }
        }
        
        public string StrEnableFlashingEffectOnStudioAlerts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableFlashingEffectOnStudioAlerts;
            }
        }
        
        public string StrEnableGlobalBookmarkOptions {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableGlobalBookmarkOptions;
            }
        }
        
        public string StrEnableGlobalSettings {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableGlobalSettings;
            }
        }
        
        public string StrEnableHorizontalMouseWheel {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableHorizontalMouseWheel;
            }
        }
        
        public string StrEnableHorizontalScrollbar {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableHorizontalScrollbar;
            }
        }
        
        public string StrEnableVerticalScrollbar {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableVerticalScrollbar;
            }
        }
        
        public string StrEnableJavaScript {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableJavaScript;
            }
        }
        
        public string StrEnablePermissionsLimitPrintingAndEditing {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnablePermissionsLimitPrintingAndEditing;
            }
        }
        
        public string StrEnablePressureSensitivity {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnablePressureSensitivity;
            }
        }
        
        public string StrEnableRecentFiles {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableRecentFiles;
            }
        }
        
        public string StrEnableRenderPreviewWhenPanning {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableRenderPreviewWhenPanning;
            }
        }
        
        public string StrEnableRightClickLassoWhileInking {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableRightClickLassoWhileInking;
            }
        }
        
        public string StrEnableSingleKeyShortcuts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableSingleKeyShortcuts;
            }
        }
        
        public string StrEnableSingleKeyShortcutsWithFormFields {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableSingleKeyShortcutsWithFormFields;
            }
        }
        
        public string StrEnableSpellCheck {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableSpellCheck;
            }
        }
        
        public string StrEnableTabletZoomFeature {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableTabletZoomFeature;
            }
        }
        
        public string StrEnableTextHighlighting {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnableTextHighlighting;
            }
        }
        
        public string StrEncoding {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEncoding;
            }
        }
        
        public string StrEncodingColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEncodingColon;
            }
        }
        
        public string StrEncryptionColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEncryptionColon;
            }
        }
        
        public string StrEnd {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnd;
            }
        }
        
        public string StrEndColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEndColon;
            }
        }
        
        public string StrEnglish {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnglish;
            }
        }
        
        public string StrEnhanceThinLines {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnhanceThinLines;
            }
        }
        
        public string StrEnter {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnter;
            }
        }
        
        public string StrEnterAMasterPassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterAMasterPassword;
            }
        }
        
        public string StrEnterAURLForTheLinkColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterAURLForTheLinkColon;
            }
        }
        
        public string StrEnterAUserPassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterAUserPassword;
            }
        }
        
        public string StrEnterEmailAddress {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterEmailAddress;
            }
        }
        
        public string StrEnterGroupName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterGroupName;
            }
        }
        
        public string StrEnterInviteesEmail {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterInviteesEmail;
            }
        }
        
        public string StrEnterLayerName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterLayerName;
            }
        }
        
        public string StrEnterMeasurementBetweenTheTwoPoints {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterMeasurementBetweenTheTwoPoints;
            }
        }
        
        public string StrEnterModel {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterModel;
            }
        }
        
        public string StrEnterName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterName;
            }
        }
        
        public string StrEnterNameForSession {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterNameForSession;
            }
        }
        
        public string StrEnterNameOfNewPinnedCategory {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterNameOfNewPinnedCategory;
            }
        }
        
        public string StrEnterNewDescription {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterNewDescription;
            }
        }
        
        public string StrEnterNewFolderName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterNewFolderName;
            }
        }
        
        public string StrEnterNewFolderNameAs {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterNewFolderNameAs;
            }
        }
        
        public string StrEnterOwnerPasswordToChangeSecurity {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterOwnerPasswordToChangeSecurity;
            }
        }
        
        public string StrEnterPassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterPassword;
            }
        }
        
        public string StrEnterPassword1 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterPassword1;
            }
        }
        
        public string StrEnterPasswordColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterPasswordColon;
            }
        }
        
        public string StrEnterPasswords {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterPasswords;
            }
        }
        
        public string StrEnterProjectName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterProjectName;
            }
        }
        
        public string StrEnterReplyTextForTheSelectedMarkup {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterReplyTextForTheSelectedMarkup;
            }
        }
        
        public string StrEnterSessionID {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterSessionID;
            }
        }
        
        public string StrEnterTemplateName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterTemplateName;
            }
        }
        
        public string StrEnterYourEmail {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEnterYourEmail;
            }
        }
        
        public string StrEntireWorkbook {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntireWorkbook;
            }
        }
        
        public string StrEntitlementMissingTitleFeatureUnavailable {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntitlementMissingTitleFeatureUnavailable;
            }
        }
        
        public string StrEntitlementMissing3DViews {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntitlementMissing3DViews;
            }
        }
        
        public string StrEntitlementMissing360ImageCaptureHeader {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntitlementMissing360ImageCaptureHeader;
            }
        }
        
        public string StrEntitlementMissing360ImageCaptureMessage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntitlementMissing360ImageCaptureMessage;
            }
        }
        
        public string StrEntries {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntries;
            }
        }
        
        public string StrEntriesColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntriesColon;
            }
        }
        
        public string StrEntry {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntry;
            }
        }
        
        public string StrEntryType {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEntryType;
            }
        }
        
        public string StrEquivalentQueriesScheduled {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEquivalentQueriesScheduled;
            }
        }
        
        public string StrErase {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErase;
            }
        }
        
        public string StrEraseContent {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrEraseContent;
            }
        }
        
        public string StrErasingContent {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErasingContent;
            }
        }
        
        public string StrErrBadRexSpaces {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrBadRexSpaces;
            }
        }
        
        public string StrErrCannotPostComments {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrCannotPostComments;
            }
        }
        
        public string StrErrCaptionCritical {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrCaptionCritical;
            }
        }
        
        public string StrErrCaptionPrinter {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrCaptionPrinter;
            }
        }
        
        public string StrErrCaptionUnhandled {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrCaptionUnhandled;
            }
        }
        
        public string StrErrClearJobs {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrClearJobs;
            }
        }
        
        public string StrErrCombining {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrCombining;
            }
        }
        
        public string StrErrConfigure {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrConfigure;
            }
        }
        
        public string StrErrConverting {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrConverting;
            }
        }
        
        public string StrErrConvertingAfter {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrConvertingAfter;
            }
        }
        
        public string StrErrConvertingBefore {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrConvertingBefore;
            }
        }
        
        public string StrErrConvertingFileNotFound {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrConvertingFileNotFound;
            }
        }
        
        public string StrErrCreatingDirectory {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrCreatingDirectory;
            }
        }
        
        public string StrErrDirectoryCouldNotBeFound {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDirectoryCouldNotBeFound;
            }
        }
        
        public string StrErrDirectoryNotRooted {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDirectoryNotRooted;
            }
        }
        
        public string StrErrDirectoryWizard {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDirectoryWizard;
            }
        }
        
        public string StrErrDirectoryWizardFailed {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDirectoryWizardFailed;
            }
        }
        
        public string StrErrDocument1EqualsDocument2 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDocument1EqualsDocument2;
            }
        }
        
        public string StrErrDocument1IsNotSet {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDocument1IsNotSet;
            }
        }
        
        public string StrErrDocument2IsNotSet {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDocument2IsNotSet;
            }
        }
        
        public string StrErrDuplicateStapler {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDuplicateStapler;
            }
        }
        
        public string StrErrDWFViewerNotAvailable {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDWFViewerNotAvailable;
            }
        }
        
        public string StrErrDwgDwf {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrDwgDwf;
            }
        }
        
        public string StrErrEmptyFile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrEmptyFile;
            }
        }
        
        public string StrErrEnterFilename {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrEnterFilename;
            }
        }
        
        public string StrErrEnterFiletype {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrEnterFiletype;
            }
        }
        
        public string StrErrFileIsOpen {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrFileIsOpen;
            }
        }
        
        public string StrErrFileIsReadOnly {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrFileIsReadOnly;
            }
        }
        
        public string StrErrGeneric {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrGeneric;
            }
        }
        
        public string StrErrGenericContinue {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrGenericContinue;
            }
        }
        
        public string StrErrInputFileMissing {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrInputFileMissing;
            }
        }
        
        public string StrErrInvalidFileTypes {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrInvalidFileTypes;
            }
        }
        
        public string StrErrInvalidPath {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrInvalidPath;
            }
        }
        
        public string StrErrMain {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrMain;
            }
        }
        
        public string StrErrNoDocumentsToOverlay {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrNoDocumentsToOverlay;
            }
        }
        
        public string StrErrNoPagesToRedact {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrNoPagesToRedact;
            }
        }
        
        public string StrErrNoPagesToSummarize {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrNoPagesToSummarize;
            }
        }
        
        public string StrErrOnlyOneDocumentSelectedForOverlay {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrOnlyOneDocumentSelectedForOverlay;
            }
        }
        
        public string StrErrOnlyOneProjectWiseVersionCanBeUsed {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrOnlyOneProjectWiseVersionCanBeUsed;
            }
        }
        
        public string StrErrOpeningFile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrOpeningFile;
            }
        }
        
        public string StrErrOpenJobs {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrOpenJobs;
            }
        }
        
        public string strError {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.strError;
            }
        }
        
        public string StrErrorAddingHatchset {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorAddingHatchset;
            }
        }
        
        public string StrErrorAddingStructure {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorAddingStructure;
            }
        }
        
        public string StrErrorAddingToolset {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorAddingToolset;
            }
        }
        
        public string StrErrorCanNotAddAToolsetNamed {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorCanNotAddAToolsetNamed;
            }
        }
        
        public string StrErrorCaptionColumnCalculationOrder {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorCaptionColumnCalculationOrder;
            }
        }
        
        public string StrErrorColumnCalculationOrder {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorColumnCalculationOrder;
            }
        }
        
        public string StrErrorCreateImagePageSizeTooLarge {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorCreateImagePageSizeTooLarge;
            }
        }
        
        public string StrErrorDeployingDefaults {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorDeployingDefaults;
            }
        }
        
        public string StrErrorEditingProfile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorEditingProfile;
            }
        }
        
        public string StrErrorExportingHatchSet {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorExportingHatchSet;
            }
        }
        
        public string StrErrorExportingProfile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorExportingProfile;
            }
        }
        
        public string StrErrorExportingStructure {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorExportingStructure;
            }
        }
        
        public string StrErrorExportingToolSet {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorExportingToolSet;
            }
        }
        
        public string StrErrorFileIsCurrentlyOpened {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFileIsCurrentlyOpened;
            }
        }
        
        public string StrErrorFileLockedByAnotherUser {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFileLockedByAnotherUser;
            }
        }
        
        public string StrErrorFormatIndirectRefs {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFormatIndirectRefs;
            }
        }
    }
}
