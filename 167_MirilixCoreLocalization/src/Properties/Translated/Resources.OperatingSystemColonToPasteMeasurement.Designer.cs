namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrOperatingSystemColon {
            get {
                return ResourceManager.GetString("StrOperatingSystemColon", resourceCulture);
            }
        }
        
        public static string StrOperation {
            get {
                return ResourceManager.GetString("StrOperation", resourceCulture);
            }
        }

        public static string StrOptimizeForColon {
            get {
                return ResourceManager.GetString("StrOptimizeForColon", resourceCulture);
            }
        }
        
        public static string StrOptimizeSolidColorImage {
            get {
                return ResourceManager.GetString("StrOptimizeSolidColorImage", resourceCulture);
            }
        }
        
        public static string StrOptions {
            get {
                return ResourceManager.GetString("StrOptions", resourceCulture);
            }
        }
        
        public static string StrOptionsColon {
            get {
                return ResourceManager.GetString("StrOptionsColon", resourceCulture);
            }
        }

        public static string StrOptionsEllipsis {
            get {
                return ResourceManager.GetString("StrOptionsEllipsis", resourceCulture);
            }
        }
        
        public static string StrOrderColon {
            get {
                return ResourceManager.GetString("StrOrderColon", resourceCulture);
            }
        }

        public static string StrOrderLargeFormatPrintsAndOtherProductsFromANumber {
            get {
                return ResourceManager.GetString("StrOrderLargeFormatPrintsAndOtherProductsFromANumber", resourceCulture);
            }
        }
        
        public static string StrOrderTabsByColumn {
            get {
                return ResourceManager.GetString("StrOrderTabsByColumn", resourceCulture);
            }
        }

        public static string StrOrderTabsByRow {
            get {
                return ResourceManager.GetString("StrOrderTabsByRow", resourceCulture);
            }
        }
        
        public static string StrOrderTabsByStructure {
            get {
                return ResourceManager.GetString("StrOrderTabsByStructure", resourceCulture);
            }
        }
        
        public static string StrOrderTabsManually {
            get {
                return ResourceManager.GetString("StrOrderTabsManually", resourceCulture);
            }
        }
        
        public static string StrOrderTabsUnspecified {
            get {
                return ResourceManager.GetString("StrOrderTabsUnspecified", resourceCulture);
            }
        }

        public static string StrOrganizationalUnitColon {
            get {
                return ResourceManager.GetString("StrOrganizationalUnitColon", resourceCulture);
            }
        }

        public static string StrOrganizationNameColon {
            get {
                return ResourceManager.GetString("StrOrganizationNameColon", resourceCulture);
            }
        }

        public static string StrOrientationColon {
            get {
                return ResourceManager.GetString("StrOrientationColon", resourceCulture);
            }
        }
        
        public static string StrOrigin {
            get {
                return ResourceManager.GetString("StrOrigin", resourceCulture);
            }
        }
        
        public static string StrOriginal {
            get {
                return ResourceManager.GetString("StrOriginal", resourceCulture);
            }
        }

        public static string StrOriginalColon {
            get {
                return ResourceManager.GetString("StrOriginalColon", resourceCulture);
            }
        }

        public static string StrOriginalFileSizeColon {
            get {
                return ResourceManager.GetString("StrOriginalFileSizeColon", resourceCulture);
            }
        }

        public static string StrOriginalLocationColon {
            get {
                return ResourceManager.GetString("StrOriginalLocationColon", resourceCulture);
            }
        }

        public static string StrOrSelectOptionBelow {
            get {
                return ResourceManager.GetString("StrOrSelectOptionBelow", resourceCulture);
            }
        }

        public static string StrOrthogonal {
            get {
                return ResourceManager.GetString("StrOrthogonal", resourceCulture);
            }
        }

        public static string StrOrthogonalLeftTopFrontIso {
            get {
                return ResourceManager.GetString("StrOrthogonalLeftTopFrontIso", resourceCulture);
            }
        }

        public static string StrOrthogonalLeftTopFrontPerspectiveIso {
            get {
                return ResourceManager.GetString("StrOrthogonalLeftTopFrontPerspectiveIso", resourceCulture);
            }
        }

        public static string StrOrthogonalLeftTopFrontRightBottomBack {
            get {
                return ResourceManager.GetString("StrOrthogonalLeftTopFrontRightBottomBack", resourceCulture);
            }
        }

        public static string StrOtherDot3X {
            get {
                return ResourceManager.GetString("StrOtherDot3X", resourceCulture);
            }
        }

        public static string StrOtherFileColon {
            get {
                return ResourceManager.GetString("StrOtherFileColon", resourceCulture);
            }
        }

        public static string StrOtherOptionsColon {
            get {
                return ResourceManager.GetString("StrOtherOptionsColon", resourceCulture);
            }
        }

        public static string StrOutboundCount {
            get {
                return ResourceManager.GetString("StrOutboundCount", resourceCulture);
            }
        }

        public static string StrOutline {
            get {
                return ResourceManager.GetString("StrOutline", resourceCulture);
            }
        }

        public static string StrOutOfMemory {
            get {
                return ResourceManager.GetString("StrOutOfMemory", resourceCulture);
            }
        }

        public static string StrOutput {
            get {
                return ResourceManager.GetString("StrOutput", resourceCulture);
            }
        }
        
        public static string StrOutputBinFull {
            get {
                return ResourceManager.GetString("StrOutputBinFull", resourceCulture);
            }
        }

        public static string StrOutputFileList {
            get {
                return ResourceManager.GetString("StrOutputFileList", resourceCulture);
            }
        }

        public static string StrOutputFileNameEllipsis {
            get {
                return ResourceManager.GetString("StrOutputFileNameEllipsis", resourceCulture);
            }
        }
        
        public static string StrOutputFolderColon {
            get {
                return ResourceManager.GetString("StrOutputFolderColon", resourceCulture);
            }
        }

        public static string StrOutputOptions {
            get {
                return ResourceManager.GetString("StrOutputOptions", resourceCulture);
            }
        }

        public static string StrOverdue {
            get {
                return ResourceManager.GetString("StrOverdue", resourceCulture);
            }
        }
        
        public static string StrOverflow {
            get {
                return ResourceManager.GetString("StrOverflow", resourceCulture);
            }
        }

        public static string StrOverlaidPagesColon {
            get {
                return ResourceManager.GetString("StrOverlaidPagesColon", resourceCulture);
            }
        }

        public static string StrOverlapBehaviorColon {
            get {
                return ResourceManager.GetString("StrOverlapBehaviorColon", resourceCulture);
            }
        }

        public static string StrOverlay {
            get {
                return ResourceManager.GetString("StrOverlay", resourceCulture);
            }
        }

        public static string StrOverlayDefaults {
            get {
                return ResourceManager.GetString("StrOverlayDefaults", resourceCulture);
            }
        }

        public static string StrOverlayDocument {
            get {
                return ResourceManager.GetString("StrOverlayDocument", resourceCulture);
            }
        }

        public static string StrOverlayedPagesFormat {
            get {
                return ResourceManager.GetString("StrOverlayedPagesFormat", resourceCulture);
            }
        }

        public static string StrOverlayedWith {
            get {
                return ResourceManager.GetString("StrOverlayedWith", resourceCulture);
            }
        }

        public static string StrOverlayFont {
            get {
                return ResourceManager.GetString("StrOverlayFont", resourceCulture);
            }
        }

        public static string StrOverlayingPages {
            get {
                return ResourceManager.GetString("StrOverlayingPages", resourceCulture);
            }
        }

        public static string StrOverlayPages2 {
            get {
                return ResourceManager.GetString("StrOverlayPages2", resourceCulture);
            }
        }

        public static string StrOverlayPDF {
            get {
                return ResourceManager.GetString("StrOverlayPDF", resourceCulture);
            }
        }

        public static string StrOverlayPosition {
            get {
                return ResourceManager.GetString("StrOverlayPosition", resourceCulture);
            }
        }

        public static string StrOverlayRequiresAtLeastTwoLayers {
            get {
                return ResourceManager.GetString("StrOverlayRequiresAtLeastTwoLayers", resourceCulture);
            }
        }

        public static string StrOverlayText {
            get {
                return ResourceManager.GetString("StrOverlayText", resourceCulture);
            }
        }

        public static string StrOverlayVerb {
            get {
                return ResourceManager.GetString("StrOverlayVerb", resourceCulture);
            }
        }

        public static string StrOverrideClientId {
            get {
                return ResourceManager.GetString("StrOverrideClientId", resourceCulture);
            }
        }

        public static string StrOverrideTenantId {
            get {
                return ResourceManager.GetString("StrOverrideTenantId", resourceCulture);
            }
        }

        public static string StrOverriteSettingsQuestion {
            get {
                return ResourceManager.GetString("StrOverriteSettingsQuestion", resourceCulture);
            }
        }

        public static string StrOverwrite {
            get {
                return ResourceManager.GetString("StrOverwrite", resourceCulture);
            }
        }

        public static string StrOverwriteExisting {
            get {
                return ResourceManager.GetString("StrOverwriteExisting", resourceCulture);
            }
        }

        public static string StrOverwriteExistingFile {
            get {
                return ResourceManager.GetString("StrOverwriteExistingFile", resourceCulture);
            }
        }

        public static string StrOverwriteExistingFiles {
            get {
                return ResourceManager.GetString("StrOverwriteExistingFiles", resourceCulture);
            }
        }

        public static string StrOverwriteExistingFiles2 {
            get {
                return ResourceManager.GetString("StrOverwriteExistingFiles2", resourceCulture);
            }
        }

        public static string StrOverwriteExitingFileQuestion {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestion", resourceCulture);
            }
        }

        public static string StrOverwriteExitingFileQuestionSharePoint {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestionSharePoint", resourceCulture);
            }
        }

        public static string StrOverwriteExitingFileQuestionSharePoint2 {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestionSharePoint2", resourceCulture);
            }
        }

        public static string StrOverwriteFile {
            get {
                return ResourceManager.GetString("StrOverwriteFile", resourceCulture);
            }
        }

        public static string StrOverwriteHatchSet {
            get {
                return ResourceManager.GetString("StrOverwriteHatchSet", resourceCulture);
            }
        }

        public static string StrOverwriteLineSet {
            get {
                return ResourceManager.GetString("StrOverwriteLineSet", resourceCulture);
            }
        }

        public static string StrOverwriteLocalPDF {
            get {
                return ResourceManager.GetString("StrOverwriteLocalPDF", resourceCulture);
            }
        }
        
        public static string StrOverwriteProfile {
            get {
                return ResourceManager.GetString("StrOverwriteProfile", resourceCulture);
            }
        }
        
        public static string StrOverwriteStamp {
            get {
                return ResourceManager.GetString("StrOverwriteStamp", resourceCulture);
            }
        }
        
        public static string StrOverwriteStructure {
            get {
                return ResourceManager.GetString("StrOverwriteStructure", resourceCulture);
            }
        }

        public static string StrOverwriteToolSet {
            get {
                return ResourceManager.GetString("StrOverwriteToolSet", resourceCulture);
            }
        }

        public static string StrOwnerColon {
            get {
                return ResourceManager.GetString("StrOwnerColon", resourceCulture);
            }
        }

        public static string StrOwnerEmail {
            get {
                return ResourceManager.GetString("StrOwnerEmail", resourceCulture);
            }
        }
        
        public static string StrOwnerXAlreadyJoinedProject {
            get {
                return ResourceManager.GetString("StrOwnerXAlreadyJoinedProject", resourceCulture);
            }
        }
        
        public static string StrOwnerXAlreadyJoinedSession {
            get {
                return ResourceManager.GetString("StrOwnerXAlreadyJoinedSession", resourceCulture);
            }
        }
        
        public static string StrPackage {
            get {
                return ResourceManager.GetString("StrPackage", resourceCulture);
            }
        }
        
        public static string StrPackageMessage {
            get {
                return ResourceManager.GetString("StrPackageMessage", resourceCulture);
            }
        }
        
        public static string StrPackageMoveFiles {
            get {
                return ResourceManager.GetString("StrPackageMoveFiles", resourceCulture);
            }
        }

        public static string StrPackageUpdateFile {
            get {
                return ResourceManager.GetString("StrPackageUpdateFile", resourceCulture);
            }
        }

        public static string StrPadding {
            get {
                return ResourceManager.GetString("StrPadding", resourceCulture);
            }
        }
        
        public static string StrPaddingColon {
            get {
                return ResourceManager.GetString("StrPaddingColon", resourceCulture);
            }
        }
        
        public static string StrPage {
            get {
                return ResourceManager.GetString("StrPage", resourceCulture);
            }
        }

        public static string StrPage001 {
            get {
                return ResourceManager.GetString("StrPage001", resourceCulture);
            }
        }
        
        public static string StrPageAlign {
            get {
                return ResourceManager.GetString("StrPageAlign", resourceCulture);
            }
        }

        public static string StrPageChunkSize {
            get {
                return ResourceManager.GetString("StrPageChunkSize", resourceCulture);
            }
        }

        public static string StrPageColon {
            get {
                return ResourceManager.GetString("StrPageColon", resourceCulture);
            }
        }

        public static string StrPageColorIssues {
            get {
                return ResourceManager.GetString("StrPageColorIssues", resourceCulture);
            }
        }

        public static string StrPageCount {
            get {
                return ResourceManager.GetString("StrPageCount", resourceCulture);
            }
        }

        public static string StrPageCount1 {
            get {
                return ResourceManager.GetString("StrPageCount1", resourceCulture);
            }
        }

        public static string StrPageDimPercentColon {
            get {
                return ResourceManager.GetString("StrPageDimPercentColon", resourceCulture);
            }
        }
        
        public static string StrPageFilter {
            get {
                return ResourceManager.GetString("StrPageFilter", resourceCulture);
            }
        }

        public static string StrPageHandling {
            get {
                return ResourceManager.GetString("StrPageHandling", resourceCulture);
            }
        }

        public static string StrPageImpositionColon {
            get {
                return ResourceManager.GetString("StrPageImpositionColon", resourceCulture);
            }
        }

        public static string StrPageIn {
            get {
                return ResourceManager.GetString("StrPageIn", resourceCulture);
            }
        }

        public static string StrPageIndex {
            get {
                return ResourceManager.GetString("StrPageIndex", resourceCulture);
            }
        }

        public static string StrPageIndex1 {
            get {
                return ResourceManager.GetString("StrPageIndex1", resourceCulture);
            }
        }

        public static string StrPageInFile {
            get {
                return ResourceManager.GetString("StrPageInFile", resourceCulture);
            }
        }

        public static string StrPageLabel {
            get {
                return ResourceManager.GetString("StrPageLabel", resourceCulture);
            }
        }

        public static string StrPageLabelOnly {
            get {
                return ResourceManager.GetString("StrPageLabelOnly", resourceCulture);
            }
        }

        public static string StrPageLabels {
            get {
                return ResourceManager.GetString("StrPageLabels", resourceCulture);
            }
        }
        
        public static string StrPageLayout {
            get {
                return ResourceManager.GetString("StrPageLayout", resourceCulture);
            }
        }

        public static string StrPageLayoutColon {
            get {
                return ResourceManager.GetString("StrPageLayoutColon", resourceCulture);
            }
        }

        public static string StrPageLayoutColon1 {
            get {
                return ResourceManager.GetString("StrPageLayoutColon1", resourceCulture);
            }
        }

        public static string StrPageNotPresent {
            get {
                return ResourceManager.GetString("StrPageNotPresent", resourceCulture);
            }
        }

        public static string StrPageNumber {
            get {
                return ResourceManager.GetString("StrPageNumber", resourceCulture);
            }
        }

        public static string StrPageNumberColon {
            get {
                return ResourceManager.GetString("StrPageNumberColon", resourceCulture);
            }
        }
        
        public static string StrPageNumberColumnValue {
            get {
                return ResourceManager.GetString("StrPageNumberColumnValue", resourceCulture);
            }
        }

        public static string StrPageNumberFormat {
            get {
                return ResourceManager.GetString("StrPageNumberFormat", resourceCulture);
            }
        }

        public static string StrPageNumberingAndLabeling {
            get {
                return ResourceManager.GetString("StrPageNumberingAndLabeling", resourceCulture);
            }
        }

        public static string StrPageNumberTooBig {
            get {
                return ResourceManager.GetString("StrPageNumberTooBig", resourceCulture);
            }
        }
        
        public static string StrPageOf {
            get {
                return ResourceManager.GetString("StrPageOf", resourceCulture);
            }
        }

        public static string StrPageOnly {
            get {
                return ResourceManager.GetString("StrPageOnly", resourceCulture);
            }
        }

        public static string StrPageOptionalContentIssues {
            get {
                return ResourceManager.GetString("StrPageOptionalContentIssues", resourceCulture);
            }
        }
        
        public static string StrPageOptionalContentRemoved {
            get {
                return ResourceManager.GetString("StrPageOptionalContentRemoved", resourceCulture);
            }
        }
        
        public static string StrPagePunt {
            get {
                return ResourceManager.GetString("StrPagePunt", resourceCulture);
            }
        }

        public static string StrPageRange {
            get {
                return ResourceManager.GetString("StrPageRange", resourceCulture);
            }
        }
        
        public static string StrPageRange1 {
            get {
                return ResourceManager.GetString("StrPageRange1", resourceCulture);
            }
        }

        public static string StrPageRangeColon {
            get {
                return ResourceManager.GetString("StrPageRangeColon", resourceCulture);
            }
        }

        public static string StrPageRangeCustomPlaceholder {
            get {
                return ResourceManager.GetString("StrPageRangeCustomPlaceholder", resourceCulture);
            }
        }

        public static string StrPageRangeExample {
            get {
                return ResourceManager.GetString("StrPageRangeExample", resourceCulture);
            }
        }

        public static string StrPageRangeNoBatch {
            get {
                return ResourceManager.GetString("StrPageRangeNoBatch", resourceCulture);
            }
        }

        public static string StrPageRangeToApplyRedactions {
            get {
                return ResourceManager.GetString("StrPageRangeToApplyRedactions", resourceCulture);
            }
        }

        public static string StrPageRegion {
            get {
                return ResourceManager.GetString("StrPageRegion", resourceCulture);
            }
        }
        
        public static string StrPageRotation {
            get {
                return ResourceManager.GetString("StrPageRotation", resourceCulture);
            }
        }
        
        public static string StrPages {
            get {
                return ResourceManager.GetString("StrPages", resourceCulture);
            }
        }

        public static string StrPages1Of1 {
            get {
                return ResourceManager.GetString("StrPages1Of1", resourceCulture);
            }
        }
        
        public static string StrPageScale {
            get {
                return ResourceManager.GetString("StrPageScale", resourceCulture);
            }
        }
        
        public static string StrPageScaleColon {
            get {
                return ResourceManager.GetString("StrPageScaleColon", resourceCulture);
            }
        }

        public static string StrPageScaleIsProtected {
            get {
                return ResourceManager.GetString("StrPageScaleIsProtected", resourceCulture);
            }
        }

        public static string StrPageScalingColon {
            get {
                return ResourceManager.GetString("StrPageScalingColon", resourceCulture);
            }
        }

        public static string StrPagesColon {
            get {
                return ResourceManager.GetString("StrPagesColon", resourceCulture);
            }
        }
        
        public static string StrPageSet {
            get {
                return ResourceManager.GetString("StrPageSet", resourceCulture);
            }
        }

        public static string StrPageSetAddFiles {
            get {
                return ResourceManager.GetString("StrPageSetAddFiles", resourceCulture);
            }
        }

        public static string StrPageSetArchive {
            get {
                return ResourceManager.GetString("StrPageSetArchive", resourceCulture);
            }
        }

        public static string StrPageSetArchiveCombine {
            get {
                return ResourceManager.GetString("StrPageSetArchiveCombine", resourceCulture);
            }
        }

        public static string StrPageSetClose {
            get {
                return ResourceManager.GetString("StrPageSetClose", resourceCulture);
            }
        }

        public static string StrPageSetOpen {
            get {
                return ResourceManager.GetString("StrPageSetOpen", resourceCulture);
            }
        }

        public static string StrPageSetOpening {
            get {
                return ResourceManager.GetString("StrPageSetOpening", resourceCulture);
            }
        }

        public static string StrPageSetPrint {
            get {
                return ResourceManager.GetString("StrPageSetPrint", resourceCulture);
            }
        }

        public static string StrPageSetRemoveFiles {
            get {
                return ResourceManager.GetString("StrPageSetRemoveFiles", resourceCulture);
            }
        }

        public static string StrPageSetRemoveFilesQuestion {
            get {
                return ResourceManager.GetString("StrPageSetRemoveFilesQuestion", resourceCulture);
            }
        }

        public static string StrPageSetSave {
            get {
                return ResourceManager.GetString("StrPageSetSave", resourceCulture);
            }
        }

        public static string StrPageSetSaveAs {
            get {
                return ResourceManager.GetString("StrPageSetSaveAs", resourceCulture);
            }
        }

        public static string StrPageSetSaving {
            get {
                return ResourceManager.GetString("StrPageSetSaving", resourceCulture);
            }
        }

        public static string StrPageSetSearch {
            get {
                return ResourceManager.GetString("StrPageSetSearch", resourceCulture);
            }
        }
        
        public static string StrPageSetup {
            get {
                return ResourceManager.GetString("StrPageSetup", resourceCulture);
            }
        }
        
        public static string StrPageSetupColon {
            get {
                return ResourceManager.GetString("StrPageSetupColon", resourceCulture);
            }
        }
        
        public static string StrPageSetUpdating {
            get {
                return ResourceManager.GetString("StrPageSetUpdating", resourceCulture);
            }
        }
        
        public static string StrPageSetupEllipsis {
            get {
                return ResourceManager.GetString("StrPageSetupEllipsis", resourceCulture);
            }
        }

        public static string StrPageSetupManagement {
            get {
                return ResourceManager.GetString("StrPageSetupManagement", resourceCulture);
            }
        }

        public static string StrPageSetups {
            get {
                return ResourceManager.GetString("StrPageSetups", resourceCulture);
            }
        }

        public static string StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings {
            get {
                return ResourceManager.GetString("StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings", resourceCulture);
            }
        }

        public static string StrPagesFrom {
            get {
                return ResourceManager.GetString("StrPagesFrom", resourceCulture);
            }
        }

        public static string StrPagesFromDoc {
            get {
                return ResourceManager.GetString("StrPagesFromDoc", resourceCulture);
            }
        }
        
        public static string StrPagesFromDocEllipsis {
            get {
                return ResourceManager.GetString("StrPagesFromDocEllipsis", resourceCulture);
            }
        }

        public static string StrPageShaderErrors {
            get {
                return ResourceManager.GetString("StrPageShaderErrors", resourceCulture);
            }
        }
        
        public static string StrPageSize {
            get {
                return ResourceManager.GetString("StrPageSize", resourceCulture);
            }
        }
        
        public static string StrPageSizeColon {
            get {
                return ResourceManager.GetString("StrPageSizeColon", resourceCulture);
            }
        }

        public static string StrPageSizeFilter {
            get {
                return ResourceManager.GetString("StrPageSizeFilter", resourceCulture);
            }
        }
        
        public static string StrPageSizes {
            get {
                return ResourceManager.GetString("StrPageSizes", resourceCulture);
            }
        }

        public static string StrPagesMatchedXofY {
            get {
                return ResourceManager.GetString("StrPagesMatchedXofY", resourceCulture);
            }
        }
        
        public static string StrPagesPanelPlusPage {
            get {
                return ResourceManager.GetString("StrPagesPanelPlusPage", resourceCulture);
            }
        }

        public static string StrPagesPerColon {
            get {
                return ResourceManager.GetString("StrPagesPerColon", resourceCulture);
            }
        }

        public static string StrPageStage {
            get {
                return ResourceManager.GetString("StrPageStage", resourceCulture);
            }
        }
        
        public static string StrPageSuccess {
            get {
                return ResourceManager.GetString("StrPageSuccess", resourceCulture);
            }
        }

        public static string StrPagesWereSkipped {
            get {
                return ResourceManager.GetString("StrPagesWereSkipped", resourceCulture);
            }
        }
        
        public static string StrPagesWideBy {
            get {
                return ResourceManager.GetString("StrPagesWideBy", resourceCulture);
            }
        }

        public static string StrPagesWithoutText {
            get {
                return ResourceManager.GetString("StrPagesWithoutText", resourceCulture);
            }
        }

        public static string StrPageTab {
            get {
                return ResourceManager.GetString("StrPageTab", resourceCulture);
            }
        }

        public static string StrPageTags {
            get {
                return ResourceManager.GetString("StrPageTags", resourceCulture);
            }
        }

        public static string StrPageTransitionColon {
            get {
                return ResourceManager.GetString("StrPageTransitionColon", resourceCulture);
            }
        }

        public static string StrPageUnsupportedShaderErrors {
            get {
                return ResourceManager.GetString("StrPageUnsupportedShaderErrors", resourceCulture);
            }
        }

        public static string StrPageX {
            get {
                return ResourceManager.GetString("StrPageX", resourceCulture);
            }
        }
        
        public static string StrPageXofY {
            get {
                return ResourceManager.GetString("StrPageXofY", resourceCulture);
            }
        }

        public static string StrPaintFormat {
            get {
                return ResourceManager.GetString("StrPaintFormat", resourceCulture);
            }
        }

        public static string StrPanel {
            get {
                return ResourceManager.GetString("StrPanel", resourceCulture);
            }
        }

        public static string StrPanels {
            get {
                return ResourceManager.GetString("StrPanels", resourceCulture);
            }
        }
        
        public static string StrPanelTabs {
            get {
                return ResourceManager.GetString("StrPanelTabs", resourceCulture);
            }
        }

        public static string StrPaper {
            get {
                return ResourceManager.GetString("StrPaper", resourceCulture);
            }
        }

        public static string StrPaperclip {
            get {
                return ResourceManager.GetString("StrPaperclip", resourceCulture);
            }
        }

        public static string StrPaperColon {
            get {
                return ResourceManager.GetString("StrPaperColon", resourceCulture);
            }
        }
        
        public static string StrPaperJam {
            get {
                return ResourceManager.GetString("StrPaperJam", resourceCulture);
            }
        }

        public static string StrPaperMargins {
            get {
                return ResourceManager.GetString("StrPaperMargins", resourceCulture);
            }
        }

        public static string StrPaperOut {
            get {
                return ResourceManager.GetString("StrPaperOut", resourceCulture);
            }
        }

        public static string StrPaperPlacement {
            get {
                return ResourceManager.GetString("StrPaperPlacement", resourceCulture);
            }
        }
        
        public static string StrPaperProblem {
            get {
                return ResourceManager.GetString("StrPaperProblem", resourceCulture);
            }
        }

        public static string StrPaperSize {
            get {
                return ResourceManager.GetString("StrPaperSize", resourceCulture);
            }
        }
        
        public static string StrPaperSizeAndOrientation {
            get {
                return ResourceManager.GetString("StrPaperSizeAndOrientation", resourceCulture);
            }
        }

        public static string StrPaperSizeColon {
            get {
                return ResourceManager.GetString("StrPaperSizeColon", resourceCulture);
            }
        }

        public static string StrParagraph {
            get {
                return ResourceManager.GetString("StrParagraph", resourceCulture);
            }
        }

        public static string StrParenRecommended {
            get {
                return ResourceManager.GetString("StrParenRecommended", resourceCulture);
            }
        }

        public static string StrParensOnePerCADFilename {
            get {
                return ResourceManager.GetString("StrParensOnePerCADFilename", resourceCulture);
            }
        }
        
        public static string StrParensOnePerCADLayout {
            get {
                return ResourceManager.GetString("StrParensOnePerCADLayout", resourceCulture);
            }
        }

        public static string StrParensOnePerFilename {
            get {
                return ResourceManager.GetString("StrParensOnePerFilename", resourceCulture);
            }
        }
        
        public static string StrParensOnePerSheet {
            get {
                return ResourceManager.GetString("StrParensOnePerSheet", resourceCulture);
            }
        }

        public static string StrParensSourceFolder {
            get {
                return ResourceManager.GetString("StrParensSourceFolder", resourceCulture);
            }
        }

        public static string StrParentheses {
            get {
                return ResourceManager.GetString("StrParentheses", resourceCulture);
            }
        }
        
        public static string StrParsing {
            get {
                return ResourceManager.GetString("StrParsing", resourceCulture);
            }
        }

        public static string StrParsingSearchPathsForActions {
            get {
                return ResourceManager.GetString("StrParsingSearchPathsForActions", resourceCulture);
            }
        }

        public static string StrPart {
            get {
                return ResourceManager.GetString("StrPart", resourceCulture);
            }
        }
        
        public static string StrPartColon {
            get {
                return ResourceManager.GetString("StrPartColon", resourceCulture);
            }
        }

        public static string StrPartFilter {
            get {
                return ResourceManager.GetString("StrPartFilter", resourceCulture);
            }
        }
        
        public static string StrPartRenderMode {
            get {
                return ResourceManager.GetString("StrPartRenderMode", resourceCulture);
            }
        }

        public static string StrPartsAssemblies {
            get {
                return ResourceManager.GetString("StrPartsAssemblies", resourceCulture);
            }
        }
        
        public static string StrPassword {
            get {
                return ResourceManager.GetString("StrPassword", resourceCulture);
            }
        }
        
        public static string StrPasswordColon {
            get {
                return ResourceManager.GetString("StrPasswordColon", resourceCulture);
            }
        }

        public static string StrPasswordError {
            get {
                return ResourceManager.GetString("StrPasswordError", resourceCulture);
            }
        }
        
        public static string StrPasswordFailed {
            get {
                return ResourceManager.GetString("StrPasswordFailed", resourceCulture);
            }
        }

        public static string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff {
            get {
                return ResourceManager.GetString("StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff", resourceCulture);
            }
        }

        public static string StrPasswordNotLongEnough {
            get {
                return ResourceManager.GetString("StrPasswordNotLongEnough", resourceCulture);
            }
        }
        
        public static string StrPasswordRequired {
            get {
                return ResourceManager.GetString("StrPasswordRequired", resourceCulture);
            }
        }

        public static string StrPasswordRequiredToOpenPDF {
            get {
                return ResourceManager.GetString("StrPasswordRequiredToOpenPDF", resourceCulture);
            }
        }

        public static string StrPasswordTimeoutColon {
            get {
                return ResourceManager.GetString("StrPasswordTimeoutColon", resourceCulture);
            }
        }

        public static string StrPaste {
            get {
                return ResourceManager.GetString("StrPaste", resourceCulture);
            }
        }

        public static string StrPastedStudio {
            get {
                return ResourceManager.GetString("StrPastedStudio", resourceCulture);
            }
        }
        
        public static string StrPasteFormatted {
            get {
                return ResourceManager.GetString("StrPasteFormatted", resourceCulture);
            }
        }

        public static string StrPastelCyan {
            get {
                return ResourceManager.GetString("StrPastelCyan", resourceCulture);
            }
        }
        
        public static string StrPastelGreenCyan {
            get {
                return ResourceManager.GetString("StrPastelGreenCyan", resourceCulture);
            }
        }
        
        public static string StrPastelMagenta {
            get {
                return ResourceManager.GetString("StrPastelMagenta", resourceCulture);
            }
        }
        
        public static string StrPastelPeaGreen {
            get {
                return ResourceManager.GetString("StrPastelPeaGreen", resourceCulture);
            }
        }

        public static string StrPastelRed {
            get {
                return ResourceManager.GetString("StrPastelRed", resourceCulture);
            }
        }

        public static string StrPastelYellow {
            get {
                return ResourceManager.GetString("StrPastelYellow", resourceCulture);
            }
        }

        public static string StrPasteMeasurement {
            get {
                return ResourceManager.GetString("StrPasteMeasurement", resourceCulture);
            }
        }
    }
}
