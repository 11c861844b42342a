namespace Mirilix.Windows.Properties {
    public partial class Resources {
        
        public static string StrHeaderFooterPageNumberFormatPage1ofn {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormatPage1ofn", resourceCulture);
            }
        }
        
        public static string StrHeaderInitialize {
            get {
                return ResourceManager.GetString("StrHeaderInitialize", resourceCulture);
            }
        }
        
        public static string StrHeadersAndFooters {
            get {
                return ResourceManager.GetString("StrHeadersAndFooters", resourceCulture);
            }
        }
        
        public static string StrHeadingAndSubheader {
            get {
                return ResourceManager.GetString("StrHeadingAndSubheader", resourceCulture);
            }
        }
        
        public static string StrHeadlampLights {
            get {
                return ResourceManager.GetString("StrHeadlampLights", resourceCulture);
            }
        }
        
        public static string StrHeight {
            get {
                return ResourceManager.GetString("StrHeight", resourceCulture);
            }
        }
        
        public static string StrHelp {
            get {
                return ResourceManager.GetString("StrHelp", resourceCulture);
            }
        }
        
        public static string StrHidden {
            get {
                return ResourceManager.GetString("StrHidden", resourceCulture);
            }
        }
        
        public static string StrHiddenDesc {
            get {
                return ResourceManager.GetString("StrHiddenDesc", resourceCulture);
            }
        }
        
        public static string StrHiddenWireframe {
            get {
                return ResourceManager.GetString("StrHiddenWireframe", resourceCulture);
            }
        }
        
        public static string StrHide {
            get {
                return ResourceManager.GetString("StrHide", resourceCulture);
            }
        }
        
        public static string StrHide3DHoverToolbar {
            get {
                return ResourceManager.GetString("StrHide3DHoverToolbar", resourceCulture);
            }
        }
        
        public static string StrHideCrossSection {
            get {
                return ResourceManager.GetString("StrHideCrossSection", resourceCulture);
            }
        }
        
        public static string StrHideMarkups {
            get {
                return ResourceManager.GetString("StrHideMarkups", resourceCulture);
            }
        }
        
        public static string StrHideSectionBox {
            get {
                return ResourceManager.GetString("StrHideSectionBox", resourceCulture);
            }
        }
        
        public static string StrHideToolbar {
            get {
                return ResourceManager.GetString("StrHideToolbar", resourceCulture);
            }
        }
        
        public static string StrHighlight {
            get {
                return ResourceManager.GetString("StrHighlight", resourceCulture);
            }
        }
        
        public static string StrHighlightProperties {
            get {
                return ResourceManager.GetString("StrHighlightProperties", resourceCulture);
            }
        }
        
        public static string StrHighResolution {
            get {
                return ResourceManager.GetString("StrHighResolution", resourceCulture);
            }
        }
        
        public static string StrHistory {
            get {
                return ResourceManager.GetString("StrHistory", resourceCulture);
            }
        }
        
        public static string StrHome {
            get {
                return ResourceManager.GetString("StrHome", resourceCulture);
            }
        }
        
        public static string StrHorizontal {
            get {
                return ResourceManager.GetString("StrHorizontal", resourceCulture);
            }
        }
        
        public static string StrHost {
            get {
                return ResourceManager.GetString("StrHost", resourceCulture);
            }
        }
        
        public static string StrHour {
            get {
                return ResourceManager.GetString("StrHour", resourceCulture);
            }
        }
        
        public static string StrHue {
            get {
                return ResourceManager.GetString("StrHue", resourceCulture);
            }
        }
        
        public static string StrHyperlinkProperties {
            get {
                return ResourceManager.GetString("StrHyperlinkProperties", resourceCulture);
            }
        }
        
        public static string StrIgnore {
            get {
                return ResourceManager.GetString("StrIgnore", resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap strikeout {
            get {
                object obj = ResourceManager.GetObject("strikeout", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap strikeout_40x40 {
            get {
                object obj = ResourceManager.GetObject("strikeout_40x40", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string StrIllustration {
            get {
                return ResourceManager.GetString("StrIllustration", resourceCulture);
            }
        }
        
        public static string StrImageFromFile {
            get {
                return ResourceManager.GetString("StrImageFromFile", resourceCulture);
            }
        }
        
        public static string StrImageProperties {
            get {
                return ResourceManager.GetString("StrImageProperties", resourceCulture);
            }
        }
        
        public static string StrImportComments {
            get {
                return ResourceManager.GetString("StrImportComments", resourceCulture);
            }
        }
        
        public static string StrImportFDF {
            get {
                return ResourceManager.GetString("StrImportFDF", resourceCulture);
            }
        }
        
        public static string StrImportLayer {
            get {
                return ResourceManager.GetString("StrImportLayer", resourceCulture);
            }
        }
        
        public static string StrImportLayerFromPage {
            get {
                return ResourceManager.GetString("StrImportLayerFromPage", resourceCulture);
            }
        }
        
        public static string StrImportStamp {
            get {
                return ResourceManager.GetString("StrImportStamp", resourceCulture);
            }
        }
        
        public static string StrImportTemplateFiles {
            get {
                return ResourceManager.GetString("StrImportTemplateFiles", resourceCulture);
            }
        }
        
        public static string StrImportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrImportUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrInactive {
            get {
                return ResourceManager.GetString("StrInactive", resourceCulture);
            }
        }
        
        public static string StrInactiveSession {
            get {
                return ResourceManager.GetString("StrInactiveSession", resourceCulture);
            }
        }
        
        public static string StrInboundCount {
            get {
                return ResourceManager.GetString("StrInboundCount", resourceCulture);
            }
        }
        
        public static string StrInch {
            get {
                return ResourceManager.GetString("StrInch", resourceCulture);
            }
        }
        
        public static string StrInches {
            get {
                return ResourceManager.GetString("StrInches", resourceCulture);
            }
        }
        
        public static string StrIncludingXImages {
            get {
                return ResourceManager.GetString("StrIncludingXImages", resourceCulture);
            }
        }
        
        public static string StrIncorrectPassword {
            get {
                return ResourceManager.GetString("StrIncorrectPassword", resourceCulture);
            }
        }
        
        public static string StrIncreaseThumbnailSize {
            get {
                return ResourceManager.GetString("StrIncreaseThumbnailSize", resourceCulture);
            }
        }
        
        public static string StrInheritDesc {
            get {
                return ResourceManager.GetString("StrInheritDesc", resourceCulture);
            }
        }
        
        public static string StrInheritFromParent {
            get {
                return ResourceManager.GetString("StrInheritFromParent", resourceCulture);
            }
        }
        
        public static string StrInheritZoom {
            get {
                return ResourceManager.GetString("StrInheritZoom", resourceCulture);
            }
        }
        
        public static string StrInitializeCustomColumns {
            get {
                return ResourceManager.GetString("StrInitializeCustomColumns", resourceCulture);
            }
        }
        
        public static string StrInitializeCustomStatus {
            get {
                return ResourceManager.GetString("StrInitializeCustomStatus", resourceCulture);
            }
        }
        
        public static string StrInitializing {
            get {
                return ResourceManager.GetString("StrInitializing", resourceCulture);
            }
        }
        
        public static string StrInProgress {
            get {
                return ResourceManager.GetString("StrInProgress", resourceCulture);
            }
        }
        
        public static string StrInsert {
            get {
                return ResourceManager.GetString("StrInsert", resourceCulture);
            }
        }
        
        public static string StrInsert3DPDFPage {
            get {
                return ResourceManager.GetString("StrInsert3DPDFPage", resourceCulture);
            }
        }
        
        public static string StrInsertBlankPage {
            get {
                return ResourceManager.GetString("StrInsertBlankPage", resourceCulture);
            }
        }
        
        public static string StrInsertedTextProperties {
            get {
                return ResourceManager.GetString("StrInsertedTextProperties", resourceCulture);
            }
        }
        
        public static string StrInsertingPages {
            get {
                return ResourceManager.GetString("StrInsertingPages", resourceCulture);
            }
        }
        
        public static string StrInsertLayeredPage {
            get {
                return ResourceManager.GetString("StrInsertLayeredPage", resourceCulture);
            }
        }
        
        public static string StrInsertPages {
            get {
                return ResourceManager.GetString("StrInsertPages", resourceCulture);
            }
        }
        
        public static string StrInsertPagesFrom {
            get {
                return ResourceManager.GetString("StrInsertPagesFrom", resourceCulture);
            }
        }
        
        public static string StrInsertPagesFromScanner {
            get {
                return ResourceManager.GetString("StrInsertPagesFromScanner", resourceCulture);
            }
        }
        
        public static string StrInsertReorderDeletePages {
            get {
                return ResourceManager.GetString("StrInsertReorderDeletePages", resourceCulture);
            }
        }
        
        public static string StrInto {
            get {
                return ResourceManager.GetString("StrInto", resourceCulture);
            }
        }
        
        public static string StrInvalidActionsScheduled {
            get {
                return ResourceManager.GetString("StrInvalidActionsScheduled", resourceCulture);
            }
        }
        
        public static string StrInvalidateRemoveDigitalSignatures {
            get {
                return ResourceManager.GetString("StrInvalidateRemoveDigitalSignatures", resourceCulture);
            }
        }
        
        public static string StrInvalidCharacterSave {
            get {
                return ResourceManager.GetString("StrInvalidCharacterSave", resourceCulture);
            }
        }
        
        public static string StrInvalidDestination {
            get {
                return ResourceManager.GetString("StrInvalidDestination", resourceCulture);
            }
        }
        
        public static string StrInvalidName {
            get {
                return ResourceManager.GetString("StrInvalidName", resourceCulture);
            }
        }
        
        public static string StrInvalidPageRange {
            get {
                return ResourceManager.GetString("StrInvalidPageRange", resourceCulture);
            }
        }
        
        public static string StrInvalidSearches {
            get {
                return ResourceManager.GetString("StrInvalidSearches", resourceCulture);
            }
        }
        
        public static string StrInvalidSearchLocations {
            get {
                return ResourceManager.GetString("StrInvalidSearchLocations", resourceCulture);
            }
        }
        
        public static string StrInvalidSyntax {
            get {
                return ResourceManager.GetString("StrInvalidSyntax", resourceCulture);
            }
        }
        
        public static string StrInvitationsHaveBeenSent {
            get {
                return ResourceManager.GetString("StrInvitationsHaveBeenSent", resourceCulture);
            }
        }
        
        public static string StrInvite {
            get {
                return ResourceManager.GetString("StrInvite", resourceCulture);
            }
        }
        
        public static string StrInvited {
            get {
                return ResourceManager.GetString("StrInvited", resourceCulture);
            }
        }
        
        public static string StrIsCurrentlyLockedBy {
            get {
                return ResourceManager.GetString("StrIsCurrentlyLockedBy", resourceCulture);
            }
        }
        
        public static string StrIsLockedByAnotherProgramUnableToSave {
            get {
                return ResourceManager.GetString("StrIsLockedByAnotherProgramUnableToSave", resourceCulture);
            }
        }
        
        public static string StrIsNotAValidEmail {
            get {
                return ResourceManager.GetString("StrIsNotAValidEmail", resourceCulture);
            }
        }
        
        public static string StrIso {
            get {
                return ResourceManager.GetString("StrIso", resourceCulture);
            }
        }
        
        public static string StrIsOffline {
            get {
                return ResourceManager.GetString("StrIsOffline", resourceCulture);
            }
        }
        
        public static string StrIsolate {
            get {
                return ResourceManager.GetString("StrIsolate", resourceCulture);
            }
        }
        
        public static string StrIsolatePart {
            get {
                return ResourceManager.GetString("StrIsolatePart", resourceCulture);
            }
        }
        
        public static string StrIsProtectedPleaseEnterAPassword {
            get {
                return ResourceManager.GetString("StrIsProtectedPleaseEnterAPassword", resourceCulture);
            }
        }
        
        public static string StrIsReadOnly {
            get {
                return ResourceManager.GetString("StrIsReadOnly", resourceCulture);
            }
        }
        
        public static string StrIsReadonlyYouWillNotBeAbleToLock {
            get {
                return ResourceManager.GetString("StrIsReadonlyYouWillNotBeAbleToLock", resourceCulture);
            }
        }
        
        public static string StrIssuedBy {
            get {
                return ResourceManager.GetString("StrIssuedBy", resourceCulture);
            }
        }
        
        public static string StrIssuedByColon {
            get {
                return ResourceManager.GetString("StrIssuedByColon", resourceCulture);
            }
        }
        
        public static string StrIssuesVerifingPDFA {
            get {
                return ResourceManager.GetString("StrIssuesVerifingPDFA", resourceCulture);
            }
        }
        
        public static string StrJavaScriptDisabled {
            get {
                return ResourceManager.GetString("StrJavaScriptDisabled", resourceCulture);
            }
        }
        
        public static string StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable {
            get {
                return ResourceManager.GetString("StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable", resourceCulture);
            }
        }
        
        public static string StrJoin {
            get {
                return ResourceManager.GetString("StrJoin", resourceCulture);
            }
        }
        
        public static string StrJoined {
            get {
                return ResourceManager.GetString("StrJoined", resourceCulture);
            }
        }
        
        public static string StrJoinedSession {
            get {
                return ResourceManager.GetString("StrJoinedSession", resourceCulture);
            }
        }
        
        public static string StrJoiningSession {
            get {
                return ResourceManager.GetString("StrJoiningSession", resourceCulture);
            }
        }
        
        public static string StrJoiningSessionX {
            get {
                return ResourceManager.GetString("StrJoiningSessionX", resourceCulture);
            }
        }
        
        public static string StrJoiningX {
            get {
                return ResourceManager.GetString("StrJoiningX", resourceCulture);
            }
        }
        
        public static string StrJoinX {
            get {
                return ResourceManager.GetString("StrJoinX", resourceCulture);
            }
        }
        
        public static string StrKB {
            get {
                return ResourceManager.GetString("StrKB", resourceCulture);
            }
        }
        
        public static string StrKey {
            get {
                return ResourceManager.GetString("StrKey", resourceCulture);
            }
        }
        
        public static string StrLabel {
            get {
                return ResourceManager.GetString("StrLabel", resourceCulture);
            }
        }
        
        public static string StrLabelColumnName {
            get {
                return ResourceManager.GetString("StrLabelColumnName", resourceCulture);
            }
        }
        
        public static string StrLarge {
            get {
                return ResourceManager.GetString("StrLarge", resourceCulture);
            }
        }
        
        public static string StrLastMonth {
            get {
                return ResourceManager.GetString("StrLastMonth", resourceCulture);
            }
        }
        
        public static string StrLayer {
            get {
                return ResourceManager.GetString("StrLayer", resourceCulture);
            }
        }
        
        public static string StrLayerPages {
            get {
                return ResourceManager.GetString("StrLayerPages", resourceCulture);
            }
        }
        
        public static string StrLayerProperties {
            get {
                return ResourceManager.GetString("StrLayerProperties", resourceCulture);
            }
        }
        
        public static string StrLayers {
            get {
                return ResourceManager.GetString("StrLayers", resourceCulture);
            }
        }
        
        public static string StrLayersPlusPage {
            get {
                return ResourceManager.GetString("StrLayersPlusPage", resourceCulture);
            }
        }
        
        public static string StrLeave {
            get {
                return ResourceManager.GetString("StrLeave", resourceCulture);
            }
        }
        
        public static string StrLeaveSession {
            get {
                return ResourceManager.GetString("StrLeaveSession", resourceCulture);
            }
        }
        
        public static string StrLeft {
            get {
                return ResourceManager.GetString("StrLeft", resourceCulture);
            }
        }
        
        public static string StrLeftSession {
            get {
                return ResourceManager.GetString("StrLeftSession", resourceCulture);
            }
        }
        
        public static string StrLegend {
            get {
                return ResourceManager.GetString("StrLegend", resourceCulture);
            }
        }
        
        public static string StrLegendColumn {
            get {
                return ResourceManager.GetString("StrLegendColumn", resourceCulture);
            }
        }
        
        public static string StrLength {
            get {
                return ResourceManager.GetString("StrLength", resourceCulture);
            }
        }
        
        public static string StrLengthFormatedIncorrectly {
            get {
                return ResourceManager.GetString("StrLengthFormatedIncorrectly", resourceCulture);
            }
        }
        
        public static string StrLengthMeasurementProperties {
            get {
                return ResourceManager.GetString("StrLengthMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrLighten {
            get {
                return ResourceManager.GetString("StrLighten", resourceCulture);
            }
        }
        
        public static string StrLighting {
            get {
                return ResourceManager.GetString("StrLighting", resourceCulture);
            }
        }
        
        public static string StrLine {
            get {
                return ResourceManager.GetString("StrLine", resourceCulture);
            }
        }
        
        public static string StrLineColor {
            get {
                return ResourceManager.GetString("StrLineColor", resourceCulture);
            }
        }
        
        public static string StrLineEnd {
            get {
                return ResourceManager.GetString("StrLineEnd", resourceCulture);
            }
        }
        
        public static string StrLineNumber {
            get {
                return ResourceManager.GetString("StrLineNumber", resourceCulture);
            }
        }
        
        public static string StrLinePreview {
            get {
                return ResourceManager.GetString("StrLinePreview", resourceCulture);
            }
        }
        
        public static string StrLineProperties {
            get {
                return ResourceManager.GetString("StrLineProperties", resourceCulture);
            }
        }
        
        public static string StrLineSetAlreadyExistsWouldYouLikeToOverwrite {
            get {
                return ResourceManager.GetString("StrLineSetAlreadyExistsWouldYouLikeToOverwrite", resourceCulture);
            }
        }
        
        public static string StrLineSetAlreadyLoaded {
            get {
                return ResourceManager.GetString("StrLineSetAlreadyLoaded", resourceCulture);
            }
        }
        
        public static string StrLineStart {
            get {
                return ResourceManager.GetString("StrLineStart", resourceCulture);
            }
        }
        
        public static string StrLineStyle {
            get {
                return ResourceManager.GetString("StrLineStyle", resourceCulture);
            }
        }
        
        public static string StrLineStyleCloud {
            get {
                return ResourceManager.GetString("StrLineStyleCloud", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed1 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed1", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed2 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed2", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed3 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed3", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed4 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed4", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed5 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed5", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed6 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed6", resourceCulture);
            }
        }
        
        public static string StrLineStyleSolid {
            get {
                return ResourceManager.GetString("StrLineStyleSolid", resourceCulture);
            }
        }
        
        public static string StrLineWidth {
            get {
                return ResourceManager.GetString("StrLineWidth", resourceCulture);
            }
        }
        
        public static string StrLink {
            get {
                return ResourceManager.GetString("StrLink", resourceCulture);
            }
        }
        
        public static string StrLinkIsToAnotherServer {
            get {
                return ResourceManager.GetString("StrLinkIsToAnotherServer", resourceCulture);
            }
        }
        
        public static string StrListBoxEditScript {
            get {
                return ResourceManager.GetString("StrListBoxEditScript", resourceCulture);
            }
        }
        
        public static string StrLoading {
            get {
                return ResourceManager.GetString("StrLoading", resourceCulture);
            }
        }
        
        public static string StrLoadingDocumentDot3X {
            get {
                return ResourceManager.GetString("StrLoadingDocumentDot3X", resourceCulture);
            }
        }
        
        public static string StrLoadingDocumentsForSigning {
            get {
                return ResourceManager.GetString("StrLoadingDocumentsForSigning", resourceCulture);
            }
        }
        
        public static string StrLoadingModel {
            get {
                return ResourceManager.GetString("StrLoadingModel", resourceCulture);
            }
        }
        
        public static string StrLoadingNoDots {
            get {
                return ResourceManager.GetString("StrLoadingNoDots", resourceCulture);
            }
        }
        
        public static string StrLoadingRecordDot3X {
            get {
                return ResourceManager.GetString("StrLoadingRecordDot3X", resourceCulture);
            }
        }
        
        public static string StrLoadMoreItems {
            get {
                return ResourceManager.GetString("StrLoadMoreItems", resourceCulture);
            }
        }
        
        public static string StrLocalFileCopyNotFound {
            get {
                return ResourceManager.GetString("StrLocalFileCopyNotFound", resourceCulture);
            }
        }
        
        public static string StrLocation {
            get {
                return ResourceManager.GetString("StrLocation", resourceCulture);
            }
        }
        
        public static string StrLocationColon {
            get {
                return ResourceManager.GetString("StrLocationColon", resourceCulture);
            }
        }
        
        public static string StrLocationColumnName {
            get {
                return ResourceManager.GetString("StrLocationColumnName", resourceCulture);
            }
        }
        
        public static string StrLock {
            get {
                return ResourceManager.GetString("StrLock", resourceCulture);
            }
        }
        
        public static string StrLocked {
            get {
                return ResourceManager.GetString("StrLocked", resourceCulture);
            }
        }
        
        public static string StrLockedBy {
            get {
                return ResourceManager.GetString("StrLockedBy", resourceCulture);
            }
        }
        
        public static string StrLockedByOtherUser {
            get {
                return ResourceManager.GetString("StrLockedByOtherUser", resourceCulture);
            }
        }
        
        public static string StrLockedBySession {
            get {
                return ResourceManager.GetString("StrLockedBySession", resourceCulture);
            }
        }
        
        public static string StrLockFileIsCorrupt {
            get {
                return ResourceManager.GetString("StrLockFileIsCorrupt", resourceCulture);
            }
        }
        
        public static string StrLockFileIsCorruptDelete {
            get {
                return ResourceManager.GetString("StrLockFileIsCorruptDelete", resourceCulture);
            }
        }
        
        public static string StrLoggedIn {
            get {
                return ResourceManager.GetString("StrLoggedIn", resourceCulture);
            }
        }
        
        public static string StrLoggedOut {
            get {
                return ResourceManager.GetString("StrLoggedOut", resourceCulture);
            }
        }
        
        public static string StrLogin {
            get {
                return ResourceManager.GetString("StrLogin", resourceCulture);
            }
        }
        
        public static string StrLoginToSeeTheNameDOT3X {
            get {
                return ResourceManager.GetString("StrLoginToSeeTheNameDOT3X", resourceCulture);
            }
        }
        
        public static string StrLogout {
            get {
                return ResourceManager.GetString("StrLogout", resourceCulture);
            }
        }
        
        public static string StrLookUp {
            get {
                return ResourceManager.GetString("StrLookUp", resourceCulture);
            }
        }
        
        public static string StrLostPasswordMessage {
            get {
                return ResourceManager.GetString("StrLostPasswordMessage", resourceCulture);
            }
        }
        
        public static string StrLowResolution {
            get {
                return ResourceManager.GetString("StrLowResolution", resourceCulture);
            }
        }
        
        public static string StrLuminosity {
            get {
                return ResourceManager.GetString("StrLuminosity", resourceCulture);
            }
        }
        
        public static string StrMaintainedCount {
            get {
                return ResourceManager.GetString("StrMaintainedCount", resourceCulture);
            }
        }
        
        public static string StrMaintainExisting {
            get {
                return ResourceManager.GetString("StrMaintainExisting", resourceCulture);
            }
        }
        
        public static string StrMajor {
            get {
                return ResourceManager.GetString("StrMajor", resourceCulture);
            }
        }
        
        public static string StrManageColumns {
            get {
                return ResourceManager.GetString("StrManageColumns", resourceCulture);
            }
        }
        
        public static string StrManageColumnsEllipsis {
            get {
                return ResourceManager.GetString("StrManageColumnsEllipsis", resourceCulture);
            }
        }
        
        public static string StrManageDotDotDot {
            get {
                return ResourceManager.GetString("StrManageDotDotDot", resourceCulture);
            }
        }
        
        public static string StrManageEmailTemplates {
            get {
                return ResourceManager.GetString("StrManageEmailTemplates", resourceCulture);
            }
        }
        
        public static string StrManageGroups {
            get {
                return ResourceManager.GetString("StrManageGroups", resourceCulture);
            }
        }
        
        public static string StrManageHatchSets {
            get {
                return ResourceManager.GetString("StrManageHatchSets", resourceCulture);
            }
        }
        
        public static string StrManageLineSets {
            get {
                return ResourceManager.GetString("StrManageLineSets", resourceCulture);
            }
        }
        
        public static string StrManageNotifications {
            get {
                return ResourceManager.GetString("StrManageNotifications", resourceCulture);
            }
        }
        
        public static string StrManageParticipants {
            get {
                return ResourceManager.GetString("StrManageParticipants", resourceCulture);
            }
        }
        
        public static string StrManagePermissions {
            get {
                return ResourceManager.GetString("StrManagePermissions", resourceCulture);
            }
        }
        
        public static string StrManageProfiles {
            get {
                return ResourceManager.GetString("StrManageProfiles", resourceCulture);
            }
        }
        
        public static string StrManageServersDot3X {
            get {
                return ResourceManager.GetString("StrManageServersDot3X", resourceCulture);
            }
        }
        
        public static string StrManageSettings {
            get {
                return ResourceManager.GetString("StrManageSettings", resourceCulture);
            }
        }
        
        public static string StrManageStates {
            get {
                return ResourceManager.GetString("StrManageStates", resourceCulture);
            }
        }
        
        public static string StrManageStatus {
            get {
                return ResourceManager.GetString("StrManageStatus", resourceCulture);
            }
        }
        
        public static string StrManageToolSets {
            get {
                return ResourceManager.GetString("StrManageToolSets", resourceCulture);
            }
        }
        
        public static string StrManageUserAccess {
            get {
                return ResourceManager.GetString("StrManageUserAccess", resourceCulture);
            }
        }
        
        public static string StrManageViews {
            get {
                return ResourceManager.GetString("StrManageViews", resourceCulture);
            }
        }
        
        public static string StrManualCompareInstructions {
            get {
                return ResourceManager.GetString("StrManualCompareInstructions", resourceCulture);
            }
        }
        
        public static string StrManualPlacement {
            get {
                return ResourceManager.GetString("StrManualPlacement", resourceCulture);
            }
        }
        
        public static string StrMargins {
            get {
                return ResourceManager.GetString("StrMargins", resourceCulture);
            }
        }
        
        public static string StrMarkAsRead {
            get {
                return ResourceManager.GetString("StrMarkAsRead", resourceCulture);
            }
        }
        
        public static string StrMarkAsUnread {
            get {
                return ResourceManager.GetString("StrMarkAsUnread", resourceCulture);
            }
        }
        
        public static string StrMarkingUpSpellingMistakes {
            get {
                return ResourceManager.GetString("StrMarkingUpSpellingMistakes", resourceCulture);
            }
        }
        
        public static string StrMarkTextForRedaction {
            get {
                return ResourceManager.GetString("StrMarkTextForRedaction", resourceCulture);
            }
        }
        
        public static string StrMarkup {
            get {
                return ResourceManager.GetString("StrMarkup", resourceCulture);
            }
        }
        
        public static string StrMarkupAlert {
            get {
                return ResourceManager.GetString("StrMarkupAlert", resourceCulture);
            }
        }
        
        public static string StrMarkupAlertPermissionDenied {
            get {
                return ResourceManager.GetString("StrMarkupAlertPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrMarkupCaptureXofX {
            get {
                return ResourceManager.GetString("StrMarkupCaptureXofX", resourceCulture);
            }
        }
        
        public static string StrMarkupIndicators {
            get {
                return ResourceManager.GetString("StrMarkupIndicators", resourceCulture);
            }
        }
        
        public static string StrMarkupLayer {
            get {
                return ResourceManager.GetString("StrMarkupLayer", resourceCulture);
            }
        }
        
        public static string StrMarkupLegend {
            get {
                return ResourceManager.GetString("StrMarkupLegend", resourceCulture);
            }
        }
        
        public static string StrMarkupLegendProperties {
            get {
                return ResourceManager.GetString("StrMarkupLegendProperties", resourceCulture);
            }
        }
        
        public static string StrMarkups {
            get {
                return ResourceManager.GetString("StrMarkups", resourceCulture);
            }
        }
        
        public static string StrMarkupsAndTotals {
            get {
                return ResourceManager.GetString("StrMarkupsAndTotals", resourceCulture);
            }
        }
        
        public static string StrMarkupsFillInFormsAndDigitalSignatures {
            get {
                return ResourceManager.GetString("StrMarkupsFillInFormsAndDigitalSignatures", resourceCulture);
            }
        }
        
        public static string StrMarkupsFormsSignatures {
            get {
                return ResourceManager.GetString("StrMarkupsFormsSignatures", resourceCulture);
            }
        }
        
        public static string StrMarkupsOn3DContentCanNotBeflattened {
            get {
                return ResourceManager.GetString("StrMarkupsOn3DContentCanNotBeflattened", resourceCulture);
            }
        }
        
        public static string StrMarkupSpellingMistakes {
            get {
                return ResourceManager.GetString("StrMarkupSpellingMistakes", resourceCulture);
            }
        }
        
        public static string StrMarkupSummary {
            get {
                return ResourceManager.GetString("StrMarkupSummary", resourceCulture);
            }
        }
        
        public static string StrMarkupsWillBeLost {
            get {
                return ResourceManager.GetString("StrMarkupsWillBeLost", resourceCulture);
            }
        }
        
        public static string StrMarkupType {
            get {
                return ResourceManager.GetString("StrMarkupType", resourceCulture);
            }
        }
        
        public static string StrMarkupUploadPermissionDenied {
            get {
                return ResourceManager.GetString("StrMarkupUploadPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrMarkupUploadPermissionDeniedNoSave {
            get {
                return ResourceManager.GetString("StrMarkupUploadPermissionDeniedNoSave", resourceCulture);
            }
        }
        
        public static string StrMatch {
            get {
                return ResourceManager.GetString("StrMatch", resourceCulture);
            }
        }
        
        public static string StrMatchedPages {
            get {
                return ResourceManager.GetString("StrMatchedPages", resourceCulture);
            }
        }
        
        public static string StrMatchingPages {
            get {
                return ResourceManager.GetString("StrMatchingPages", resourceCulture);
            }
        }
        
        public static string StrMaximumRecents {
            get {
                return ResourceManager.GetString("StrMaximumRecents", resourceCulture);
            }
        }
        
        public static string StrMB {
            get {
                return ResourceManager.GetString("StrMB", resourceCulture);
            }
        }
        
        public static string StrMeasure {
            get {
                return ResourceManager.GetString("StrMeasure", resourceCulture);
            }
        }
        
        public static string StrMeasureAngleMsg {
            get {
                return ResourceManager.GetString("StrMeasureAngleMsg", resourceCulture);
            }
        }
        
        public static string StrMeasureAreaFormatDefault {
            get {
                return ResourceManager.GetString("StrMeasureAreaFormatDefault", resourceCulture);
            }
        }
        
        public static string StrMeasureAreaFormatFeet {
            get {
                return ResourceManager.GetString("StrMeasureAreaFormatFeet", resourceCulture);
            }
        }
        
        public static string StrMeasureAreaMsg {
            get {
                return ResourceManager.GetString("StrMeasureAreaMsg", resourceCulture);
            }
        }
        
        public static string StrMeasured {
            get {
                return ResourceManager.GetString("StrMeasured", resourceCulture);
            }
        }
        
        public static string StrMeasureLengthMsg {
            get {
                return ResourceManager.GetString("StrMeasureLengthMsg", resourceCulture);
            }
        }
        
        public static string StrMeasurement {
            get {
                return ResourceManager.GetString("StrMeasurement", resourceCulture);
            }
        }
        
        public static string StrMeasurePerimeterMsg {
            get {
                return ResourceManager.GetString("StrMeasurePerimeterMsg", resourceCulture);
            }
        }
    }
}
