namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrCategoriesColon {
            get {
                return ResourceManager.GetString("StrCategoriesColon", resourceCulture);
            }
        }
        
        public static string StrCategoriesTemplate {
            get {
                return ResourceManager.GetString("StrCategoriesTemplate", resourceCulture);
            }
        }
        
        public static string StrCategorizeByColon {
            get {
                return ResourceManager.GetString("StrCategorizeByColon", resourceCulture);
            }
        }
        
        public static string StrCategory {
            get {
                return ResourceManager.GetString("StrCategory", resourceCulture);
            }
        }
        
        public static string StrCategoryColon {
            get {
                return ResourceManager.GetString("StrCategoryColon", resourceCulture);
            }
        }
        
        public static string StrCcColon {
            get {
                return ResourceManager.GetString("StrCcColon", resourceCulture);
            }
        }
        
        public static string StrCCITTG41bit {
            get {
                return ResourceManager.GetString("StrCCITTG41bit", resourceCulture);
            }
        }
        
        public static string StrCDRom {
            get {
                return ResourceManager.GetString("StrCDRom", resourceCulture);
            }
        }
        
        public static string StrCell {
            get {
                return ResourceManager.GetString("StrCell", resourceCulture);
            }
        }
        
        public static string StrCellErrorsAsColon {
            get {
                return ResourceManager.GetString("StrCellErrorsAsColon", resourceCulture);
            }
        }
        
        public static string StrCellName {
            get {
                return ResourceManager.GetString("StrCellName", resourceCulture);
            }
        }
        
        public static string StrCellNameColon {
            get {
                return ResourceManager.GetString("StrCellNameColon", resourceCulture);
            }
        }
        
        public static string StrCenter {
            get {
                return ResourceManager.GetString("StrCenter", resourceCulture);
            }
        }
        
        public static string StrCenterAlignment {
            get {
                return ResourceManager.GetString("StrCenterAlignment", resourceCulture);
            }
        }
        
        public static string StrCenterContent {
            get {
                return ResourceManager.GetString("StrCenterContent", resourceCulture);
            }
        }
        
        public static string StrCenterPart {
            get {
                return ResourceManager.GetString("StrCenterPart", resourceCulture);
            }
        }
        
        public static string StrCenterPoint {
            get {
                return ResourceManager.GetString("StrCenterPoint", resourceCulture);
            }
        }
        
        public static string StrCenterThePlot {
            get {
                return ResourceManager.GetString("StrCenterThePlot", resourceCulture);
            }
        }
        
        public static string StrCenterWindowOnScreen {
            get {
                return ResourceManager.GetString("StrCenterWindowOnScreen", resourceCulture);
            }
        }
        
        public static string StrCentimeters {
            get {
                return ResourceManager.GetString("StrCentimeters", resourceCulture);
            }
        }
        
        public static string StrCentimeters1 {
            get {
                return ResourceManager.GetString("StrCentimeters1", resourceCulture);
            }
        }
        
        public static string StrCertificateHasExpiredOrNotYetValid {
            get {
                return ResourceManager.GetString("StrCertificateHasExpiredOrNotYetValid", resourceCulture);
            }
        }
        
        public static string StrCertificatesAreExportedAllowTheRecipientsValidate {
            get {
                return ResourceManager.GetString("StrCertificatesAreExportedAllowTheRecipientsValidate", resourceCulture);
            }
        }
        
        public static string StrCertification {
            get {
                return ResourceManager.GetString("StrCertification", resourceCulture);
            }
        }
        
        public static string StrCertificationInvalidCertificateRevoked {
            get {
                return ResourceManager.GetString("StrCertificationInvalidCertificateRevoked", resourceCulture);
            }
        }
        
        public static string StrCertificationInvalidDocumentAltered {
            get {
                return ResourceManager.GetString("StrCertificationInvalidDocumentAltered", resourceCulture);
            }
        }
        
        public static string StrCertifyDocumentInvisible {
            get {
                return ResourceManager.GetString("StrCertifyDocumentInvisible", resourceCulture);
            }
        }
        
        public static string StrCertifyDocumentVisible {
            get {
                return ResourceManager.GetString("StrCertifyDocumentVisible", resourceCulture);
            }
        }
        
        public static string StrChange {
            get {
                return ResourceManager.GetString("StrChange", resourceCulture);
            }
        }
        
        public static string StrChangeAll {
            get {
                return ResourceManager.GetString("StrChangeAll", resourceCulture);
            }
        }
        
        public static string StrChangeColors {
            get {
                return ResourceManager.GetString("StrChangeColors", resourceCulture);
            }
        }
        
        public static string StrChangeColorsEllipsis {
            get {
                return ResourceManager.GetString("StrChangeColorsEllipsis", resourceCulture);
            }
        }
        
        public static string StrChangedCustomColumns {
            get {
                return ResourceManager.GetString("StrChangedCustomColumns", resourceCulture);
            }
        }
        
        public static string StrChangeEllipsis {
            get {
                return ResourceManager.GetString("StrChangeEllipsis", resourceCulture);
            }
        }
        
        public static string StrChangeFileNameOrType {
            get {
                return ResourceManager.GetString("StrChangeFileNameOrType", resourceCulture);
            }
        }
        
        public static string StrChangeFileNameOrTypeEllipsis {
            get {
                return ResourceManager.GetString("StrChangeFileNameOrTypeEllipsis", resourceCulture);
            }
        }
        
        public static string StrChangeFolder {
            get {
                return ResourceManager.GetString("StrChangeFolder", resourceCulture);
            }
        }
        
        public static string StrChangeMediaSize {
            get {
                return ResourceManager.GetString("StrChangeMediaSize", resourceCulture);
            }
        }
        
        public static string StrChangeMultipleColors {
            get {
                return ResourceManager.GetString("StrChangeMultipleColors", resourceCulture);
            }
        }
        
        public static string StrChangeNameOfProfile {
            get {
                return ResourceManager.GetString("StrChangeNameOfProfile", resourceCulture);
            }
        }
        
        public static string StrChangePassword {
            get {
                return ResourceManager.GetString("StrChangePassword", resourceCulture);
            }
        }
        
        public static string StrChangePasswordEllipsis {
            get {
                return ResourceManager.GetString("StrChangePasswordEllipsis", resourceCulture);
            }
        }
        
        public static string StrChangePermissions {
            get {
                return ResourceManager.GetString("StrChangePermissions", resourceCulture);
            }
        }
        
        public static string StrChangePermissionsEllipsis {
            get {
                return ResourceManager.GetString("StrChangePermissionsEllipsis", resourceCulture);
            }
        }
        
        public static string StrChangeSequenceNumber {
            get {
                return ResourceManager.GetString("StrChangeSequenceNumber", resourceCulture);
            }
        }
        
        public static string StrChangeStampFolder {
            get {
                return ResourceManager.GetString("StrChangeStampFolder", resourceCulture);
            }
        }
        
        public static string StrChangeTheSourcePageAndPressScanNextContinueScanning {
            get {
                return ResourceManager.GetString("StrChangeTheSourcePageAndPressScanNextContinueScanning", resourceCulture);
            }
        }
        
        public static string StrChangingTheDocumentColon {
            get {
                return ResourceManager.GetString("StrChangingTheDocumentColon", resourceCulture);
            }
        }
        
        public static string StrCharacters {
            get {
                return ResourceManager.GetString("StrCharacters", resourceCulture);
            }
        }
        
        public static string StrCharacterSpacingColon {
            get {
                return ResourceManager.GetString("StrCharacterSpacingColon", resourceCulture);
            }
        }
        
        public static string StrChat {
            get {
                return ResourceManager.GetString("StrChat", resourceCulture);
            }
        }
        
        public static string StrCheck {
            get {
                return ResourceManager.GetString("StrCheck", resourceCulture);
            }
        }
        
        public static string StrCheckAll {
            get {
                return ResourceManager.GetString("StrCheckAll", resourceCulture);
            }
        }
        
        public static string StrCheckAll1 {
            get {
                return ResourceManager.GetString("StrCheckAll1", resourceCulture);
            }
        }
        
        public static string StrCheckAndIncludeEmails {
            get {
                return ResourceManager.GetString("StrCheckAndIncludeEmails", resourceCulture);
            }
        }
        
        public static string StrCheckBlank {
            get {
                return ResourceManager.GetString("StrCheckBlank", resourceCulture);
            }
        }
        
        public static string StrCheckbox {
            get {
                return ResourceManager.GetString("StrCheckbox", resourceCulture);
            }
        }
        
        public static string StrCheckDependencies {
            get {
                return ResourceManager.GetString("StrCheckDependencies", resourceCulture);
            }
        }
        
        public static string StrCheckedByDefault {
            get {
                return ResourceManager.GetString("StrCheckedByDefault", resourceCulture);
            }
        }
        
        public static string StrCheckedIn {
            get {
                return ResourceManager.GetString("StrCheckedIn", resourceCulture);
            }
        }
        
        public static string StrCheckedOut {
            get {
                return ResourceManager.GetString("StrCheckedOut", resourceCulture);
            }
        }
        
        public static string StrCheckedOutBy {
            get {
                return ResourceManager.GetString("StrCheckedOutBy", resourceCulture);
            }
        }
        
        public static string StrCheckedStudio {
            get {
                return ResourceManager.GetString("StrCheckedStudio", resourceCulture);
            }
        }
        
        public static string StrCheckFormCalculationOrder {
            get {
                return ResourceManager.GetString("StrCheckFormCalculationOrder", resourceCulture);
            }
        }
        
        public static string StrCheckForUpdates {
            get {
                return ResourceManager.GetString("StrCheckForUpdates", resourceCulture);
            }
        }
        
        public static string StrCheckin {
            get {
                return ResourceManager.GetString("StrCheckin", resourceCulture);
            }
        }
        
        public static string StrCheckin1 {
            get {
                return ResourceManager.GetString("StrCheckin1", resourceCulture);
            }
        }
        
        public static string StrCheckIn3 {
            get {
                return ResourceManager.GetString("StrCheckIn3", resourceCulture);
            }
        }
        
        public static string StrCheckInAmp {
            get {
                return ResourceManager.GetString("StrCheckInAmp", resourceCulture);
            }
        }
        
        public static string StrCheckinCommentsoptionalColon {
            get {
                return ResourceManager.GetString("StrCheckinCommentsoptionalColon", resourceCulture);
            }
        }
        
        public static string StrCheckingForUpdates {
            get {
                return ResourceManager.GetString("StrCheckingForUpdates", resourceCulture);
            }
        }
        
        public static string StrCheckingInXFiles {
            get {
                return ResourceManager.GetString("StrCheckingInXFiles", resourceCulture);
            }
        }
        
        public static string StrCheckingMarkupData {
            get {
                return ResourceManager.GetString("StrCheckingMarkupData", resourceCulture);
            }
        }
        
        public static string StrCheckingOut {
            get {
                return ResourceManager.GetString("StrCheckingOut", resourceCulture);
            }
        }
        
        public static string StrCheckingOutX {
            get {
                return ResourceManager.GetString("StrCheckingOutX", resourceCulture);
            }
        }
        
        public static string StrCheckingOutXFiles {
            get {
                return ResourceManager.GetString("StrCheckingOutXFiles", resourceCulture);
            }
        }
        
        public static string StrCheckmark {
            get {
                return ResourceManager.GetString("StrCheckmark", resourceCulture);
            }
        }
        
        public static string StrCheckmarkColon {
            get {
                return ResourceManager.GetString("StrCheckmarkColon", resourceCulture);
            }
        }
        
        public static string StrCheckNone {
            get {
                return ResourceManager.GetString("StrCheckNone", resourceCulture);
            }
        }
        
        public static string StrCheckOptions {
            get {
                return ResourceManager.GetString("StrCheckOptions", resourceCulture);
            }
        }
        
        public static string StrCheckout {
            get {
                return ResourceManager.GetString("StrCheckout", resourceCulture);
            }
        }
        
        public static string StrCheckoutConflict {
            get {
                return ResourceManager.GetString("StrCheckoutConflict", resourceCulture);
            }
        }
        
        public static string StrCheckoutOnOpen {
            get {
                return ResourceManager.GetString("StrCheckoutOnOpen", resourceCulture);
            }
        }
        
        public static string StrCheckoutOnOpenFromHyperlinks {
            get {
                return ResourceManager.GetString("StrCheckoutOnOpenFromHyperlinks", resourceCulture);
            }
        }
        
        public static string StrCheckOutOpen {
            get {
                return ResourceManager.GetString("StrCheckOutOpen", resourceCulture);
            }
        }
        
        public static string StrCheckoutReview {
            get {
                return ResourceManager.GetString("StrCheckoutReview", resourceCulture);
            }
        }
        
        public static string StrCheckOutSelectedFiles {
            get {
                return ResourceManager.GetString("StrCheckOutSelectedFiles", resourceCulture);
            }
        }
        
        public static string StrCheckoutSharePointFilesOnOpen {
            get {
                return ResourceManager.GetString("StrCheckoutSharePointFilesOnOpen", resourceCulture);
            }
        }
        
        public static string StrCheckServerName {
            get {
                return ResourceManager.GetString("StrCheckServerName", resourceCulture);
            }
        }
        
        public static string StrCheckSpelling {
            get {
                return ResourceManager.GetString("StrCheckSpelling", resourceCulture);
            }
        }
        
        public static string StrCheckSpelling1 {
            get {
                return ResourceManager.GetString("StrCheckSpelling1", resourceCulture);
            }
        }
        
        public static string StrCheckSpellingOfUppercaseWords {
            get {
                return ResourceManager.GetString("StrCheckSpellingOfUppercaseWords", resourceCulture);
            }
        }
        
        public static string StrCheckYourToolSets {
            get {
                return ResourceManager.GetString("StrCheckYourToolSets", resourceCulture);
            }
        }
        
        public static string StrChoiceColon {
            get {
                return ResourceManager.GetString("StrChoiceColon", resourceCulture);
            }
        }
        
        public static string StrChoiceFormat {
            get {
                return ResourceManager.GetString("StrChoiceFormat", resourceCulture);
            }
        }
        
        public static string StrChoices {
            get {
                return ResourceManager.GetString("StrChoices", resourceCulture);
            }
        }
        
        public static string StrChooseADateRange {
            get {
                return ResourceManager.GetString("StrChooseADateRange", resourceCulture);
            }
        }
        
        public static string StrChooseAFilteringRule {
            get {
                return ResourceManager.GetString("StrChooseAFilteringRule", resourceCulture);
            }
        }
        
        public static string StrChooseAFilteringValue {
            get {
                return ResourceManager.GetString("StrChooseAFilteringValue", resourceCulture);
            }
        }
        
        public static string StrChooseALocationSaveStandardFavorites {
            get {
                return ResourceManager.GetString("StrChooseALocationSaveStandardFavorites", resourceCulture);
            }
        }
        
        public static string StrChooseComponentType {
            get {
                return ResourceManager.GetString("StrChooseComponentType", resourceCulture);
            }
        }
        
        public static string StrChooseDot3X {
            get {
                return ResourceManager.GetString("StrChooseDot3X", resourceCulture);
            }
        }
        
        public static string StrChooseFiles {
            get {
                return ResourceManager.GetString("StrChooseFiles", resourceCulture);
            }
        }
        
        public static string StrChooseHowCheckInEachCurrentlyUnopenedFile {
            get {
                return ResourceManager.GetString("StrChooseHowCheckInEachCurrentlyUnopenedFile", resourceCulture);
            }
        }
        
        public static string StrChooseName {
            get {
                return ResourceManager.GetString("StrChooseName", resourceCulture);
            }
        }
        
        public static string StrChooseServer {
            get {
                return ResourceManager.GetString("StrChooseServer", resourceCulture);
            }
        }
        
        public static string StrChooseSharePointSite {
            get {
                return ResourceManager.GetString("StrChooseSharePointSite", resourceCulture);
            }
        }
        
        public static string StrChooseTheTextForTheChoiceItemInTheItemFieldYou {
            get {
                return ResourceManager.GetString("StrChooseTheTextForTheChoiceItemInTheItemFieldYou", resourceCulture);
            }
        }
        
        public static string StrChooseYourLook {
            get {
                return ResourceManager.GetString("StrChooseYourLook", resourceCulture);
            }
        }
        
        public static string StrChooseYourProfile {
            get {
                return ResourceManager.GetString("StrChooseYourProfile", resourceCulture);
            }
        }
        
        public static string StrCircle {
            get {
                return ResourceManager.GetString("StrCircle", resourceCulture);
            }
        }
        
        public static string StrCircumference {
            get {
                return ResourceManager.GetString("StrCircumference", resourceCulture);
            }
        }
        
        public static string StrClassicMenu {
            get {
                return ResourceManager.GetString("StrClassicMenu", resourceCulture);
            }
        }
        
        public static string StrClassicMode {
            get {
                return ResourceManager.GetString("StrClassicMode", resourceCulture);
            }
        }
        
        public static string StrCleanConverterCopy {
            get {
                return ResourceManager.GetString("StrCleanConverterCopy", resourceCulture);
            }
        }
        
        public static string StrCleanConverterImage {
            get {
                return ResourceManager.GetString("StrCleanConverterImage", resourceCulture);
            }
        }
        
        public static string StrCleansePageContents {
            get {
                return ResourceManager.GetString("StrCleansePageContents", resourceCulture);
            }
        }
        
        public static string StrCleansePages {
            get {
                return ResourceManager.GetString("StrCleansePages", resourceCulture);
            }
        }
        
        public static string StrCleanTemp {
            get {
                return ResourceManager.GetString("StrCleanTemp", resourceCulture);
            }
        }
        
        public static string StrClear {
            get {
                return ResourceManager.GetString("StrClear", resourceCulture);
            }
        }
        
        public static string StrClear3 {
            get {
                return ResourceManager.GetString("StrClear3", resourceCulture);
            }
        }
        
        public static string StrClearAccount {
            get {
                return ResourceManager.GetString("StrClearAccount", resourceCulture);
            }
        }
        
        public static string StrClearAlignment {
            get {
                return ResourceManager.GetString("StrClearAlignment", resourceCulture);
            }
        }
        
        public static string StrClearAll {
            get {
                return ResourceManager.GetString("StrClearAll", resourceCulture);
            }
        }
        
        public static string StrClearAllBoxes {
            get {
                return ResourceManager.GetString("StrClearAllBoxes", resourceCulture);
            }
        }
        
        public static string StrClearAllCategories {
            get {
                return ResourceManager.GetString("StrClearAllCategories", resourceCulture);
            }
        }
        
        public static string StrClearAllCheckmarks {
            get {
                return ResourceManager.GetString("StrClearAllCheckmarks", resourceCulture);
            }
        }
        
        public static string StrClearAllFromDocument {
            get {
                return ResourceManager.GetString("StrClearAllFromDocument", resourceCulture);
            }
        }
        
        public static string StrClearAllFromPage {
            get {
                return ResourceManager.GetString("StrClearAllFromPage", resourceCulture);
            }
        }
        
        public static string StrClearAllPinnedFiles {
            get {
                return ResourceManager.GetString("StrClearAllPinnedFiles", resourceCulture);
            }
        }
        
        public static string StrClearAllRecents {
            get {
                return ResourceManager.GetString("StrClearAllRecents", resourceCulture);
            }
        }
        
        public static string StrClearAllSignatures {
            get {
                return ResourceManager.GetString("StrClearAllSignatures", resourceCulture);
            }
        }
        
        public static string StrClearAllTooltip {
            get {
                return ResourceManager.GetString("StrClearAllTooltip", resourceCulture);
            }
        }
        
        public static string StrClearAllViewports {
            get {
                return ResourceManager.GetString("StrClearAllViewports", resourceCulture);
            }
        }
        
        public static string StrClearBatchProcess {
            get {
                return ResourceManager.GetString("StrClearBatchProcess", resourceCulture);
            }
        }
        
        public static string StrClearColumnTemplate {
            get {
                return ResourceManager.GetString("StrClearColumnTemplate", resourceCulture);
            }
        }
        
        public static string StrClearDate {
            get {
                return ResourceManager.GetString("StrClearDate", resourceCulture);
            }
        }
        
        public static string StrClearFilters {
            get {
                return ResourceManager.GetString("StrClearFilters", resourceCulture);
            }
        }
        
        public static string StrClearGlobalStamps {
            get {
                return ResourceManager.GetString("StrClearGlobalStamps", resourceCulture);
            }
        }
        
        public static string StrClearHistory {
            get {
                return ResourceManager.GetString("StrClearHistory", resourceCulture);
            }
        }
        
        public static string StrClearLogs {
            get {
                return ResourceManager.GetString("StrClearLogs", resourceCulture);
            }
        }
        
        public static string StrClearPageNumbering {
            get {
                return ResourceManager.GetString("StrClearPageNumbering", resourceCulture);
            }
        }
        
        public static string StrClearRecentHistory {
            get {
                return ResourceManager.GetString("StrClearRecentHistory", resourceCulture);
            }
        }
        
        public static string StrClearRecents {
            get {
                return ResourceManager.GetString("StrClearRecents", resourceCulture);
            }
        }
        
        public static string StrClearRegion {
            get {
                return ResourceManager.GetString("StrClearRegion", resourceCulture);
            }
        }
        
        public static string StrClearRex {
            get {
                return ResourceManager.GetString("StrClearRex", resourceCulture);
            }
        }
        
        public static string StrClearRooms {
            get {
                return ResourceManager.GetString("StrClearRooms", resourceCulture);
            }
        }
        
        public static string StrClearSearch {
            get {
                return ResourceManager.GetString("StrClearSearch", resourceCulture);
            }
        }
        
        public static string StrClearSearchResults {
            get {
                return ResourceManager.GetString("StrClearSearchResults", resourceCulture);
            }
        }
        
        public static string StrClearSelectedStamps {
            get {
                return ResourceManager.GetString("StrClearSelectedStamps", resourceCulture);
            }
        }
        
        public static string StrClearSignature {
            get {
                return ResourceManager.GetString("StrClearSignature", resourceCulture);
            }
        }
        
        public static string StrClearStatus {
            get {
                return ResourceManager.GetString("StrClearStatus", resourceCulture);
            }
        }
        
        public static string StrClearToolSet {
            get {
                return ResourceManager.GetString("StrClearToolSet", resourceCulture);
            }
        }
        
        public static string StrClearViewports {
            get {
                return ResourceManager.GetString("StrClearViewports", resourceCulture);
            }
        }
        
        public static string StrClearWalls {
            get {
                return ResourceManager.GetString("StrClearWalls", resourceCulture);
            }
        }
        
        public static string StrClickForWizard {
            get {
                return ResourceManager.GetString("StrClickForWizard", resourceCulture);
            }
        }
        
        public static string StrClickOKToApplyTheUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrClickOKToApplyTheUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrClickOkToRevertBackToUsingOnlyTheStandardColumns {
            get {
                return ResourceManager.GetString("StrClickOkToRevertBackToUsingOnlyTheStandardColumns", resourceCulture);
            }
        }
        
        public static string StrClickToAddMoreHatchPatterns {
            get {
                return ResourceManager.GetString("StrClickToAddMoreHatchPatterns", resourceCulture);
            }
        }
        
        public static string StrClickToAddMoreLineStyles {
            get {
                return ResourceManager.GetString("StrClickToAddMoreLineStyles", resourceCulture);
            }
        }
        
        public static string StrClickToSign {
            get {
                return ResourceManager.GetString("StrClickToSign", resourceCulture);
            }
        }
        
        public static string StrClickToSignInToRevu {
            get {
                return ResourceManager.GetString("StrClickToSignInToRevu", resourceCulture);
            }
        }
        
        public static string StrClickToViewThisVersion {
            get {
                return ResourceManager.GetString("StrClickToViewThisVersion", resourceCulture);
            }
        }
        
        public static string StrClientIdColon {
            get {
                return ResourceManager.GetString("StrClientIdColon", resourceCulture);
            }
        }
        
        public static string StrClipboard {
            get {
                return ResourceManager.GetString("StrClipboard", resourceCulture);
            }
        }
        
        public static string StrClockwise90Degrees {
            get {
                return ResourceManager.GetString("StrClockwise90Degrees", resourceCulture);
            }
        }
        
        public static string StrClose {
            get {
                return ResourceManager.GetString("StrClose", resourceCulture);
            }
        }
        
        public static string StrCloseAllDocumentsDMS {
            get {
                return ResourceManager.GetString("StrCloseAllDocumentsDMS", resourceCulture);
            }
        }
        
        public static string StrCloseAndReopenDocuments {
            get {
                return ResourceManager.GetString("StrCloseAndReopenDocuments", resourceCulture);
            }
        }
        
        public static string StrClosed {
            get {
                return ResourceManager.GetString("StrClosed", resourceCulture);
            }
        }
        
        public static string StrClosedReversed {
            get {
                return ResourceManager.GetString("StrClosedReversed", resourceCulture);
            }
        }
        
        public static string StrCloseFile {
            get {
                return ResourceManager.GetString("StrCloseFile", resourceCulture);
            }
        }
        
        public static string StrCloseFilesAfterFinishing {
            get {
                return ResourceManager.GetString("StrCloseFilesAfterFinishing", resourceCulture);
            }
        }
        
        public static string StrCloseFilesAfterFinishing1 {
            get {
                return ResourceManager.GetString("StrCloseFilesAfterFinishing1", resourceCulture);
            }
        }
        
        public static string StrClosePopupNote {
            get {
                return ResourceManager.GetString("StrClosePopupNote", resourceCulture);
            }
        }
        
        public static string StrCloseProjectDocWithProjectTab {
            get {
                return ResourceManager.GetString("StrCloseProjectDocWithProjectTab", resourceCulture);
            }
        }
        
        public static string StrCloseRelatedFilesToProject {
            get {
                return ResourceManager.GetString("StrCloseRelatedFilesToProject", resourceCulture);
            }
        }
        
        public static string StrCloseSharePointDocument {
            get {
                return ResourceManager.GetString("StrCloseSharePointDocument", resourceCulture);
            }
        }
        
        public static string StrCloud {
            get {
                return ResourceManager.GetString("StrCloud", resourceCulture);
            }
        }
        
        public static string StrCloud9Properties {
            get {
                return ResourceManager.GetString("StrCloud9Properties", resourceCulture);
            }
        }
        
        public static string StrCloudProperties {
            get {
                return ResourceManager.GetString("StrCloudProperties", resourceCulture);
            }
        }
        
        public static string StrCloudSearchToolTip {
            get {
                return ResourceManager.GetString("StrCloudSearchToolTip", resourceCulture);
            }
        }
        
        public static string StrCloudSizeAndInvert {
            get {
                return ResourceManager.GetString("StrCloudSizeAndInvert", resourceCulture);
            }
        }
        
        public static string StrCloudToolsetsOptInHeader {
            get {
                return ResourceManager.GetString("StrCloudToolsetsOptInHeader", resourceCulture);
            }
        }
        
        public static string StrCloudToolsetsOptInLongNote {
            get {
                return ResourceManager.GetString("StrCloudToolsetsOptInLongNote", resourceCulture);
            }
        }
        
        public static string strCM {
            get {
                return ResourceManager.GetString("strCM", resourceCulture);
            }
        }
        
        public static string StrCMyDocumentsEllipsis {
            get {
                return ResourceManager.GetString("StrCMyDocumentsEllipsis", resourceCulture);
            }
        }
        
        public static string StrCMyDocumentsEllipsis1 {
            get {
                return ResourceManager.GetString("StrCMyDocumentsEllipsis1", resourceCulture);
            }
        }
        
        public static string StrCMYKColorCalibration {
            get {
                return ResourceManager.GetString("StrCMYKColorCalibration", resourceCulture);
            }
        }
        
        public static string StrCode {
            get {
                return ResourceManager.GetString("StrCode", resourceCulture);
            }
        }
        
        public static string StrColDataOutsideMinMaxRange {
            get {
                return ResourceManager.GetString("StrColDataOutsideMinMaxRange", resourceCulture);
            }
        }
        
        public static string StrColExistingDataOutsideRange {
            get {
                return ResourceManager.GetString("StrColExistingDataOutsideRange", resourceCulture);
            }
        }
        
        public static string StrCollapse {
            get {
                return ResourceManager.GetString("StrCollapse", resourceCulture);
            }
        }
        
        public static string StrCollapseAll {
            get {
                return ResourceManager.GetString("StrCollapseAll", resourceCulture);
            }
        }
        
        public static string StrCollate {
            get {
                return ResourceManager.GetString("StrCollate", resourceCulture);
            }
        }
        
        public static string StrColor {
            get {
                return ResourceManager.GetString("StrColor", resourceCulture);
            }
        }
        
        public static string StrColor8Bit {
            get {
                return ResourceManager.GetString("StrColor8Bit", resourceCulture);
            }
        }
        
        public static string StrColorBurn1 {
            get {
                return ResourceManager.GetString("StrColorBurn1", resourceCulture);
            }
        }
        
        public static string StrColorColon {
            get {
                return ResourceManager.GetString("StrColorColon", resourceCulture);
            }
        }
        
        public static string StrColorDodge1 {
            get {
                return ResourceManager.GetString("StrColorDodge1", resourceCulture);
            }
        }
        
        public static string StrColorGrayScale {
            get {
                return ResourceManager.GetString("StrColorGrayScale", resourceCulture);
            }
        }
        
        public static string StrColorize {
            get {
                return ResourceManager.GetString("StrColorize", resourceCulture);
            }
        }
        
        public static string StrColorProcessing {
            get {
                return ResourceManager.GetString("StrColorProcessing", resourceCulture);
            }
        }
        
        public static string StrColorProcessing1 {
            get {
                return ResourceManager.GetString("StrColorProcessing1", resourceCulture);
            }
        }
        
        public static string StrColors {
            get {
                return ResourceManager.GetString("StrColors", resourceCulture);
            }
        }
        
        public static string StrColorsColon {
            get {
                return ResourceManager.GetString("StrColorsColon", resourceCulture);
            }
        }
        
        public static string StrColorSensitivityColon {
            get {
                return ResourceManager.GetString("StrColorSensitivityColon", resourceCulture);
            }
        }
        
        public static string StrColorSettings {
            get {
                return ResourceManager.GetString("StrColorSettings", resourceCulture);
            }
        }
        
        public static string StrColorspaceColon {
            get {
                return ResourceManager.GetString("StrColorspaceColon", resourceCulture);
            }
        }
        
        public static string StrColorspaces {
            get {
                return ResourceManager.GetString("StrColorspaces", resourceCulture);
            }
        }
        
        public static string StrColorsVectorSpace {
            get {
                return ResourceManager.GetString("StrColorsVectorSpace", resourceCulture);
            }
        }
        
        public static string StrColumnDate {
            get {
                return ResourceManager.GetString("StrColumnDate", resourceCulture);
            }
        }
        
        public static string StrColumnDisplayOrder {
            get {
                return ResourceManager.GetString("StrColumnDisplayOrder", resourceCulture);
            }
        }
        
        public static string StrColumnFilename {
            get {
                return ResourceManager.GetString("StrColumnFilename", resourceCulture);
            }
        }
        
        public static string StrColumnHeaders {
            get {
                return ResourceManager.GetString("StrColumnHeaders", resourceCulture);
            }
        }
        
        public static string StrColumnPath {
            get {
                return ResourceManager.GetString("StrColumnPath", resourceCulture);
            }
        }
        
        public static string StrColumns {
            get {
                return ResourceManager.GetString("StrColumns", resourceCulture);
            }
        }
        
        public static string StrColumnsColon {
            get {
                return ResourceManager.GetString("StrColumnsColon", resourceCulture);
            }
        }
        
        public static string StrColumnTemplate {
            get {
                return ResourceManager.GetString("StrColumnTemplate", resourceCulture);
            }
        }
        
        public static string StrComb {
            get {
                return ResourceManager.GetString("StrComb", resourceCulture);
            }
        }
        
        public static string StrCombine {
            get {
                return ResourceManager.GetString("StrCombine", resourceCulture);
            }
        }
        
        public static string StrCombineAdjacentImages {
            get {
                return ResourceManager.GetString("StrCombineAdjacentImages", resourceCulture);
            }
        }
        
        public static string StrCombineFileReport {
            get {
                return ResourceManager.GetString("StrCombineFileReport", resourceCulture);
            }
        }
        
        public static string StrCombineFilesReport {
            get {
                return ResourceManager.GetString("StrCombineFilesReport", resourceCulture);
            }
        }
        
        public static string StrCombineIdenticalIndexedColorspaces {
            get {
                return ResourceManager.GetString("StrCombineIdenticalIndexedColorspaces", resourceCulture);
            }
        }
        
        public static string StrCombinePDFFiles {
            get {
                return ResourceManager.GetString("StrCombinePDFFiles", resourceCulture);
            }
        }
        
        public static string StrCombinePDFWarning {
            get {
                return ResourceManager.GetString("StrCombinePDFWarning", resourceCulture);
            }
        }
    }
}
