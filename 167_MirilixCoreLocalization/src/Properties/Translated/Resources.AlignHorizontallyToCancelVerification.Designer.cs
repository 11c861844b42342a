#pragma warning disable 1591

namespace Mirilix.Core.Localization.Properties.Translated {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string StrAlignHorizontally {
            get {
                return ResourceManager.GetString("StrAlignHorizontally", resourceCulture);
            }
        }

        public static string StrAlignHorizontalSpacing {
            get {
                return ResourceManager.GetString("StrAlignHorizontalSpacing", resourceCulture);
            }
        }

        public static string StrAlignLeft {
            get {
                return ResourceManager.GetString("StrAlignLeft", resourceCulture);
            }
        }

        public static string StrAlignment {
            get {
                return ResourceManager.GetString("StrAlignment", resourceCulture);
            }
        }

        public static string StrAlignmentColon {
            get {
                return ResourceManager.GetString("StrAlignmentColon", resourceCulture);
            }
        }

        public static string StrAlignmentSetColon {
            get {
                return ResourceManager.GetString("StrAlignmentSetColon", resourceCulture);
            }
        }

        public static string StrAlignMiddle {
            get {
                return ResourceManager.GetString("StrAlignMiddle", resourceCulture);
            }
        }

        public static string StrAlignPoints {
            get {
                return ResourceManager.GetString("StrAlignPoints", resourceCulture);
            }
        }

        public static string StrAlignRight {
            get {
                return ResourceManager.GetString("StrAlignRight", resourceCulture);
            }
        }

        public static string StrAlignSize {
            get {
                return ResourceManager.GetString("StrAlignSize", resourceCulture);
            }
        }

        public static string StrAlignToFrame {
            get {
                return ResourceManager.GetString("StrAlignToFrame", resourceCulture);
            }
        }

        public static string StrAlignToFrameToolTip {
            get {
                return ResourceManager.GetString("StrAlignToFrameToolTip", resourceCulture);
            }
        }

        public static string StrAlignTop {
            get {
                return ResourceManager.GetString("StrAlignTop", resourceCulture);
            }
        }

        public static string StrAlignToSegment {
            get {
                return ResourceManager.GetString("StrAlignToSegment", resourceCulture);
            }
        }

        public static string StrAlignVerticalSpacing {
            get {
                return ResourceManager.GetString("StrAlignVerticalSpacing", resourceCulture);
            }
        }

        public static string StrAlignWidth {
            get {
                return ResourceManager.GetString("StrAlignWidth", resourceCulture);
            }
        }

        public static string StrAll {
            get {
                return ResourceManager.GetString("StrAll", resourceCulture);
            }
        }

        public static string StrAllBlendModesPDFA {
            get {
                return ResourceManager.GetString("StrAllBlendModesPDFA", resourceCulture);
            }
        }

        public static string StrAllBookmarks {
            get {
                return ResourceManager.GetString("StrAllBookmarks", resourceCulture);
            }
        }

        public static string StrAllBookmarks1 {
            get {
                return ResourceManager.GetString("StrAllBookmarks1", resourceCulture);
            }
        }

        public static string strAllCategoriesGenerated {
            get {
                return ResourceManager.GetString("strAllCategoriesGenerated", resourceCulture);
            }
        }

        public static string StrAllDocumentProperties {
            get {
                return ResourceManager.GetString("StrAllDocumentProperties", resourceCulture);
            }
        }

        public static string strAllElementsGenerated {
            get {
                return ResourceManager.GetString("strAllElementsGenerated", resourceCulture);
            }
        }

        public static string StrAllElementsProcessed {
            get {
                return ResourceManager.GetString("StrAllElementsProcessed", resourceCulture);
            }
        }

        public static string StrAllFiles {
            get {
                return ResourceManager.GetString("StrAllFiles", resourceCulture);
            }
        }

        public static string StrAllFiles1 {
            get {
                return ResourceManager.GetString("StrAllFiles1", resourceCulture);
            }
        }

        public static string StrAllFilesFilter {
            get {
                return ResourceManager.GetString("StrAllFilesFilter", resourceCulture);
            }
        }

        public static string StrAllFilesFilter1 {
            get {
                return ResourceManager.GetString("StrAllFilesFilter1", resourceCulture);
            }
        }

        public static string StrAllFilesFilter2 {
            get {
                return ResourceManager.GetString("StrAllFilesFilter2", resourceCulture);
            }
        }

        public static string StrAllFillOpacityPDFA {
            get {
                return ResourceManager.GetString("StrAllFillOpacityPDFA", resourceCulture);
            }
        }

        public static string StrAllFormFields {
            get {
                return ResourceManager.GetString("StrAllFormFields", resourceCulture);
            }
        }

        public static string StrAllHyperlinks {
            get {
                return ResourceManager.GetString("StrAllHyperlinks", resourceCulture);
            }
        }

        public static string StrAllInvitedAttendeesHaveJoined {
            get {
                return ResourceManager.GetString("StrAllInvitedAttendeesHaveJoined", resourceCulture);
            }
        }

        public static string StrAllLayouts {
            get {
                return ResourceManager.GetString("StrAllLayouts", resourceCulture);
            }
        }

        public static string StrAllLayoutsByName {
            get {
                return ResourceManager.GetString("StrAllLayoutsByName", resourceCulture);
            }
        }

        public static string StrAllLayoutTabs {
            get {
                return ResourceManager.GetString("StrAllLayoutTabs", resourceCulture);
            }
        }

        public static string StrAllMarkups {
            get {
                return ResourceManager.GetString("StrAllMarkups", resourceCulture);
            }
        }

        public static string StrAllMarkupsHidden {
            get {
                return ResourceManager.GetString("StrAllMarkupsHidden", resourceCulture);
            }
        }

        public static string StrAllMeasurementMarkupsOnPageWillBeUpdated {
            get {
                return ResourceManager.GetString("StrAllMeasurementMarkupsOnPageWillBeUpdated", resourceCulture);
            }
        }

        public static string StrAllMetadata {
            get {
                return ResourceManager.GetString("StrAllMetadata", resourceCulture);
            }
        }

        public static string StrAllModelViews {
            get {
                return ResourceManager.GetString("StrAllModelViews", resourceCulture);
            }
        }

        public static string StrAllModificationsExceptExtractingPages {
            get {
                return ResourceManager.GetString("StrAllModificationsExceptExtractingPages", resourceCulture);
            }
        }

        public static string StrAllofXTemplate {
            get {
                return ResourceManager.GetString("StrAllofXTemplate", resourceCulture);
            }
        }

        public static string StrAllOpenDocuments {
            get {
                return ResourceManager.GetString("StrAllOpenDocuments", resourceCulture);
            }
        }

        public static string StrAllow {
            get {
                return ResourceManager.GetString("StrAllow", resourceCulture);
            }
        }

        public static string StrAllowChangesColon {
            get {
                return ResourceManager.GetString("StrAllowChangesColon", resourceCulture);
            }
        }

        public static string StrAllowCopyingTextOrGraphics {
            get {
                return ResourceManager.GetString("StrAllowCopyingTextOrGraphics", resourceCulture);
            }
        }

        public static string StrAllowCustomText {
            get {
                return ResourceManager.GetString("StrAllowCustomText", resourceCulture);
            }
        }

        public static string StrAllowed {
            get {
                return ResourceManager.GetString("StrAllowed", resourceCulture);
            }
        }

        public static string StrAllowedOfflineAccessColon {
            get {
                return ResourceManager.GetString("StrAllowedOfflineAccessColon", resourceCulture);
            }
        }

        public static string StrAllowExtractingContentForAccessibility {
            get {
                return ResourceManager.GetString("StrAllowExtractingContentForAccessibility", resourceCulture);
            }
        }

        public static string StrAllowFilteringByUnselectedColumns {
            get {
                return ResourceManager.GetString("StrAllowFilteringByUnselectedColumns", resourceCulture);
            }
        }

        public static string StrAllowMarkupRecoveryUnflatten {
            get {
                return ResourceManager.GetString("StrAllowMarkupRecoveryUnflatten", resourceCulture);
            }
        }

        public static string StrAllowMultipleInstances {
            get {
                return ResourceManager.GetString("StrAllowMultipleInstances", resourceCulture);
            }
        }

        public static string StrAllowPrintingColon {
            get {
                return ResourceManager.GetString("StrAllowPrintingColon", resourceCulture);
            }
        }

        public static string StrAllowRichTextFormatting {
            get {
                return ResourceManager.GetString("StrAllowRichTextFormatting", resourceCulture);
            }
        }

        public static string StrAllowUserEnterCustomText {
            get {
                return ResourceManager.GetString("StrAllowUserEnterCustomText", resourceCulture);
            }
        }

        public static string StrAllPages {
            get {
                return ResourceManager.GetString("StrAllPages", resourceCulture);
            }
        }

        public static string StrAllPagesByName {
            get {
                return ResourceManager.GetString("StrAllPagesByName", resourceCulture);
            }
        }

        public static string StrAllProjects {
            get {
                return ResourceManager.GetString("StrAllProjects", resourceCulture);
            }
        }

        public static string StrAllSessions {
            get {
                return ResourceManager.GetString("StrAllSessions", resourceCulture);
            }
        }

        public static string StrAllSheets {
            get {
                return ResourceManager.GetString("StrAllSheets", resourceCulture);
            }
        }

        public static string StrAllSheetsByName {
            get {
                return ResourceManager.GetString("StrAllSheetsByName", resourceCulture);
            }
        }

        public static string StrAllSheetTabs {
            get {
                return ResourceManager.GetString("StrAllSheetTabs", resourceCulture);
            }
        }

        public static string StrAllSlides {
            get {
                return ResourceManager.GetString("StrAllSlides", resourceCulture);
            }
        }

        public static string StrAllSlidesByName {
            get {
                return ResourceManager.GetString("StrAllSlidesByName", resourceCulture);
            }
        }

        public static string StrAllStrokeOpacityPDFA {
            get {
                return ResourceManager.GetString("StrAllStrokeOpacityPDFA", resourceCulture);
            }
        }

        public static string StrAllVersions {
            get {
                return ResourceManager.GetString("StrAllVersions", resourceCulture);
            }
        }

        public static string StrAllViews {
            get {
                return ResourceManager.GetString("StrAllViews", resourceCulture);
            }
        }

        public static string StrAllViewsByName {
            get {
                return ResourceManager.GetString("StrAllViewsByName", resourceCulture);
            }
        }

        public static string StrAlphabeticalOrder {
            get {
                return ResourceManager.GetString("StrAlphabeticalOrder", resourceCulture);
            }
        }

        public static string StrAlphabeticAscending {
            get {
                return ResourceManager.GetString("StrAlphabeticAscending", resourceCulture);
            }
        }

        public static string StrAlphabeticDescending {
            get {
                return ResourceManager.GetString("StrAlphabeticDescending", resourceCulture);
            }
        }

        public static string StrAlphanumericAscending {
            get {
                return ResourceManager.GetString("StrAlphanumericAscending", resourceCulture);
            }
        }

        public static string StrAlphanumericDescending {
            get {
                return ResourceManager.GetString("StrAlphanumericDescending", resourceCulture);
            }
        }

        public static string StrAlreadyExists {
            get {
                return ResourceManager.GetString("StrAlreadyExists", resourceCulture);
            }
        }

        public static string StrAlways {
            get {
                return ResourceManager.GetString("StrAlways", resourceCulture);
            }
        }

        public static string StrAlwaysHide {
            get {
                return ResourceManager.GetString("StrAlwaysHide", resourceCulture);
            }
        }

        public static string StrAlwaysPromptForLoginCredentials {
            get {
                return ResourceManager.GetString("StrAlwaysPromptForLoginCredentials", resourceCulture);
            }
        }

        public static string StrAlwaysPromptForTemplateSelection {
            get {
                return ResourceManager.GetString("StrAlwaysPromptForTemplateSelection", resourceCulture);
            }
        }

        public static string StrAlwaysRaster {
            get {
                return ResourceManager.GetString("StrAlwaysRaster", resourceCulture);
            }
        }

        public static string StrAlwaysShowSelectionDialog {
            get {
                return ResourceManager.GetString("StrAlwaysShowSelectionDialog", resourceCulture);
            }
        }

        public static string StrAlwaysShowSelectionDialog1 {
            get {
                return ResourceManager.GetString("StrAlwaysShowSelectionDialog1", resourceCulture);
            }
        }

        public static string StrAlwaysSwitchNewWebTabsWhenTheyAreCreated {
            get {
                return ResourceManager.GetString("StrAlwaysSwitchNewWebTabsWhenTheyAreCreated", resourceCulture);
            }
        }

        public static string StrAlwaysVisible {
            get {
                return ResourceManager.GetString("StrAlwaysVisible", resourceCulture);
            }
        }

        public static string StrAnalyzing {
            get {
                return ResourceManager.GetString("StrAnalyzing", resourceCulture);
            }
        }

        public static string StrAnalyzingFile {
            get {
                return ResourceManager.GetString("StrAnalyzingFile", resourceCulture);
            }
        }

        public static string StrAnalyzingStatusMsg {
            get {
                return ResourceManager.GetString("StrAnalyzingStatusMsg", resourceCulture);
            }
        }

        public static string StrAnamorphic {
            get {
                return ResourceManager.GetString("StrAnamorphic", resourceCulture);
            }
        }

        public static string StrAnchorColon {
            get {
                return ResourceManager.GetString("StrAnchorColon", resourceCulture);
            }
        }

        public static string StrAnd {
            get {
                return ResourceManager.GetString("StrAnd", resourceCulture);
            }
        }

        public static string StrAND_1 {
            get {
                return ResourceManager.GetString("StrAND_1", resourceCulture);
            }
        }

        public static string StrAngle {
            get {
                return ResourceManager.GetString("StrAngle", resourceCulture);
            }
        }

        public static string StrAngleColon {
            get {
                return ResourceManager.GetString("StrAngleColon", resourceCulture);
            }
        }

        public static string StrAngleMeasurementProperties {
            get {
                return ResourceManager.GetString("StrAngleMeasurementProperties", resourceCulture);
            }
        }

        public static string StrAnimation {
            get {
                return ResourceManager.GetString("StrAnimation", resourceCulture);
            }
        }

        public static string StrAnimationFrameRateColon {
            get {
                return ResourceManager.GetString("StrAnimationFrameRateColon", resourceCulture);
            }
        }

        public static string StrAnnotation {
            get {
                return ResourceManager.GetString("StrAnnotation", resourceCulture);
            }
        }

        public static string StrAnnotationColorIssues {
            get {
                return ResourceManager.GetString("StrAnnotationColorIssues", resourceCulture);
            }
        }

        public static string StrAnnotationComplexAppearance {
            get {
                return ResourceManager.GetString("StrAnnotationComplexAppearance", resourceCulture);
            }
        }

        public static string StrAnnotationDeleteRequired {
            get {
                return ResourceManager.GetString("StrAnnotationDeleteRequired", resourceCulture);
            }
        }

        public static string StrAnnotationEraser {
            get {
                return ResourceManager.GetString("StrAnnotationEraser", resourceCulture);
            }
        }

        public static string StrAnnotationFileAttachmentDeleted {
            get {
                return ResourceManager.GetString("StrAnnotationFileAttachmentDeleted", resourceCulture);
            }
        }

        public static string StrAnnotationHasInvalidFlags {
            get {
                return ResourceManager.GetString("StrAnnotationHasInvalidFlags", resourceCulture);
            }
        }

        public static string StrAnnotationInlineImageColorIssues {
            get {
                return ResourceManager.GetString("StrAnnotationInlineImageColorIssues", resourceCulture);
            }
        }

        public static string StrAnnotationIssues {
            get {
                return ResourceManager.GetString("StrAnnotationIssues", resourceCulture);
            }
        }

        public static string StrAnnotationNotSupported {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupported", resourceCulture);
            }
        }

        public static string StrAnnotationNotSupportedDeleted {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupportedDeleted", resourceCulture);
            }
        }

        public static string StrAnnotationNotSupportedFlattened {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupportedFlattened", resourceCulture);
            }
        }

        public static string StrAnnotationOpacityLessThanOne {
            get {
                return ResourceManager.GetString("StrAnnotationOpacityLessThanOne", resourceCulture);
            }
        }

        public static string StrAnnotationOptionalContentIssues {
            get {
                return ResourceManager.GetString("StrAnnotationOptionalContentIssues", resourceCulture);
            }
        }

        public static string StrAnnotationProperties {
            get {
                return ResourceManager.GetString("StrAnnotationProperties", resourceCulture);
            }
        }

        public static string StrAnnotations {
            get {
                return ResourceManager.GetString("StrAnnotations", resourceCulture);
            }
        }

        public static string StrAnonymous {
            get {
                return ResourceManager.GetString("StrAnonymous", resourceCulture);
            }
        }

        public static string StrAppearance {
            get {
                return ResourceManager.GetString("StrAppearance", resourceCulture);
            }
        }

        public static string StrAppearanceColon {
            get {
                return ResourceManager.GetString("StrAppearanceColon", resourceCulture);
            }
        }

        public static string StrAppearances {
            get {
                return ResourceManager.GetString("StrAppearances", resourceCulture);
            }
        }

        public static string StrAppendCapitalSecuredInBrackets {
            get {
                return ResourceManager.GetString("StrAppendCapitalSecuredInBrackets", resourceCulture);
            }
        }

        public static string StrAppendDateToTitle {
            get {
                return ResourceManager.GetString("StrAppendDateToTitle", resourceCulture);
            }
        }

        public static string StrAppendedPagesFormat {
            get {
                return ResourceManager.GetString("StrAppendedPagesFormat", resourceCulture);
            }
        }

        public static string StrAppendedWith {
            get {
                return ResourceManager.GetString("StrAppendedWith", resourceCulture);
            }
        }

        public static string StrAppendFileEllipsis {
            get {
                return ResourceManager.GetString("StrAppendFileEllipsis", resourceCulture);
            }
        }

        public static string StrAppendFilename {
            get {
                return ResourceManager.GetString("StrAppendFilename", resourceCulture);
            }
        }

        public static string StrAppendLayoutName {
            get {
                return ResourceManager.GetString("StrAppendLayoutName", resourceCulture);
            }
        }

        public static string StrAppendNewEllipsis {
            get {
                return ResourceManager.GetString("StrAppendNewEllipsis", resourceCulture);
            }
        }

        public static string StrAppendToCurrentPDF {
            get {
                return ResourceManager.GetString("StrAppendToCurrentPDF", resourceCulture);
            }
        }

        public static string StrAppendToCurrentPDF_1 {
            get {
                return ResourceManager.GetString("StrAppendToCurrentPDF_1", resourceCulture);
            }
        }

        public static string StrApplication {
            get {
                return ResourceManager.GetString("StrApplication", resourceCulture);
            }
        }

        public static string StrApplicationColon {
            get {
                return ResourceManager.GetString("StrApplicationColon", resourceCulture);
            }
        }

        public static string StrApplicationDescriptionRevu {
            get {
                return ResourceManager.GetString("StrApplicationDescriptionRevu", resourceCulture);
            }
        }

        public static string StrApplicationDescriptionVu {
            get {
                return ResourceManager.GetString("StrApplicationDescriptionVu", resourceCulture);
            }
        }

        public static string StrApplicationLogsColon {
            get {
                return ResourceManager.GetString("StrApplicationLogsColon", resourceCulture);
            }
        }

        public static string StrApplicationNameColon {
            get {
                return ResourceManager.GetString("StrApplicationNameColon", resourceCulture);
            }
        }

        public static string StrApplicationsNeedToBeRestarted {
            get {
                return ResourceManager.GetString("StrApplicationsNeedToBeRestarted", resourceCulture);
            }
        }

        public static string StrApplicationVersionColon {
            get {
                return ResourceManager.GetString("StrApplicationVersionColon", resourceCulture);
            }
        }

        public static string StrAppliedPermissions {
            get {
                return ResourceManager.GetString("StrAppliedPermissions", resourceCulture);
            }
        }

        public static string StrApply {
            get {
                return ResourceManager.GetString("StrApply", resourceCulture);
            }
        }

        public static string StrApplyAmp {
            get {
                return ResourceManager.GetString("StrApplyAmp", resourceCulture);
            }
        }

        public static string StrApplyAScaleManually {
            get {
                return ResourceManager.GetString("StrApplyAScaleManually", resourceCulture);
            }
        }

        public static string StrApplyCellFillColorColon {
            get {
                return ResourceManager.GetString("StrApplyCellFillColorColon", resourceCulture);
            }
        }

        public static string StrApplyColumnTemplate {
            get {
                return ResourceManager.GetString("StrApplyColumnTemplate", resourceCulture);
            }
        }

        public static string StrApplyCountMeasurement {
            get {
                return ResourceManager.GetString("StrApplyCountMeasurement", resourceCulture);
            }
        }

        public static string StrApplyCountMeasurementToChecked {
            get {
                return ResourceManager.GetString("StrApplyCountMeasurementToChecked", resourceCulture);
            }
        }

        public static string StrApplyDynamicFill {
            get {
                return ResourceManager.GetString("StrApplyDynamicFill", resourceCulture);
            }
        }

        public static string StrApplyHeadersAndFooters {
            get {
                return ResourceManager.GetString("StrApplyHeadersAndFooters", resourceCulture);
            }
        }

        public static string StrApplyingMarkups {
            get {
                return ResourceManager.GetString("StrApplyingMarkups", resourceCulture);
            }
        }

        public static string StrApplyingRedactionsWillPermanentlyRemoveAllContent {
            get {
                return ResourceManager.GetString("StrApplyingRedactionsWillPermanentlyRemoveAllContent", resourceCulture);
            }
        }

        public static string StrApplyingStamp {
            get {
                return ResourceManager.GetString("StrApplyingStamp", resourceCulture);
            }
        }

        public static string StrApplyingTags {
            get {
                return ResourceManager.GetString("StrApplyingTags", resourceCulture);
            }
        }

        public static string StrApplyingXMarkupResourcesToY {
            get {
                return ResourceManager.GetString("StrApplyingXMarkupResourcesToY", resourceCulture);
            }
        }

        public static string StrApplyingXMarkupsToY {
            get {
                return ResourceManager.GetString("StrApplyingXMarkupsToY", resourceCulture);
            }
        }

        public static string StrApplyingXSequencesToY {
            get {
                return ResourceManager.GetString("StrApplyingXSequencesToY", resourceCulture);
            }
        }

        public static string StrApplyingXViewsToY {
            get {
                return ResourceManager.GetString("StrApplyingXViewsToY", resourceCulture);
            }
        }

        public static string StrApplyMarkupsToAllPages {
            get {
                return ResourceManager.GetString("StrApplyMarkupsToAllPages", resourceCulture);
            }
        }

        public static string StrApplyMarkupsToPages {
            get {
                return ResourceManager.GetString("StrApplyMarkupsToPages", resourceCulture);
            }
        }

        public static string StrApplyPresetOrCustomScale {
            get {
                return ResourceManager.GetString("StrApplyPresetOrCustomScale", resourceCulture);
            }
        }

        public static string StrApplyPresetOrCustomScaleToSetBaselineScale {
            get {
                return ResourceManager.GetString("StrApplyPresetOrCustomScaleToSetBaselineScale", resourceCulture);
            }
        }

        public static string StrApplyRedaction {
            get {
                return ResourceManager.GetString("StrApplyRedaction", resourceCulture);
            }
        }

        public static string StrApplyRedactionNow {
            get {
                return ResourceManager.GetString("StrApplyRedactionNow", resourceCulture);
            }
        }

        public static string StrApplyRedactions {
            get {
                return ResourceManager.GetString("StrApplyRedactions", resourceCulture);
            }
        }

        public static string StrApplyScale {
            get {
                return ResourceManager.GetString("StrApplyScale", resourceCulture);
            }
        }

        public static string StrApplyScaleToAllPages {
            get {
                return ResourceManager.GetString("StrApplyScaleToAllPages", resourceCulture);
            }
        }

        public static string StrApplyScaleToPageRange {
            get {
                return ResourceManager.GetString("StrApplyScaleToPageRange", resourceCulture);
            }
        }

        public static string StrApplyScaleToPages {
            get {
                return ResourceManager.GetString("StrApplyScaleToPages", resourceCulture);
            }
        }

        public static string StrApplyScaleToViewport {
            get {
                return ResourceManager.GetString("StrApplyScaleToViewport", resourceCulture);
            }
        }

        public static string StrApplyStamp {
            get {
                return ResourceManager.GetString("StrApplyStamp", resourceCulture);
            }
        }

        public static string StrApplyToAll {
            get {
                return ResourceManager.GetString("StrApplyToAll", resourceCulture);
            }
        }

        public static string StrApplyToColon {
            get {
                return ResourceManager.GetString("StrApplyToColon", resourceCulture);
            }
        }

        public static string StrApplyToColon1 {
            get {
                return ResourceManager.GetString("StrApplyToColon1", resourceCulture);
            }
        }

        public static string StrApplyToPageRange {
            get {
                return ResourceManager.GetString("StrApplyToPageRange", resourceCulture);
            }
        }

        public static string StrApplyToPages {
            get {
                return ResourceManager.GetString("StrApplyToPages", resourceCulture);
            }
        }

        public static string StrApplyUnsavedChanges {
            get {
                return ResourceManager.GetString("StrApplyUnsavedChanges", resourceCulture);
            }
        }

        public static string StrAppNameYgjqp {
            get {
                return ResourceManager.GetString("StrAppNameYgjqp", resourceCulture);
            }
        }

        public static string StrApproachingLimit {
            get {
                return ResourceManager.GetString("StrApproachingLimit", resourceCulture);
            }
        }

        public static string StrApril {
            get {
                return ResourceManager.GetString("StrApril", resourceCulture);
            }
        }

        public static string StrArc {
            get {
                return ResourceManager.GetString("StrArc", resourceCulture);
            }
        }

        public static string StrARCH {
            get {
                return ResourceManager.GetString("StrARCH", resourceCulture);
            }
        }

        public static string StrArchiveAsPdfEllipsis {
            get {
                return ResourceManager.GetString("StrArchiveAsPdfEllipsis", resourceCulture);
            }
        }

        public static string StrArchived {
            get {
                return ResourceManager.GetString("StrArchived", resourceCulture);
            }
        }

        public static string StrArcProperties {
            get {
                return ResourceManager.GetString("StrArcProperties", resourceCulture);
            }
        }

        public static string StrArea {
            get {
                return ResourceManager.GetString("StrArea", resourceCulture);
            }
        }

        public static string StrAreaColon {
            get {
                return ResourceManager.GetString("StrAreaColon", resourceCulture);
            }
        }

        public static string StrAreaMeasurement {
            get {
                return ResourceManager.GetString("StrAreaMeasurement", resourceCulture);
            }
        }

        public static string StrAreaMeasurementProperties {
            get {
                return ResourceManager.GetString("StrAreaMeasurementProperties", resourceCulture);
            }
        }

        public static string StrAreaUnit {
            get {
                return ResourceManager.GetString("StrAreaUnit", resourceCulture);
            }
        }

        public static string StrAreSureDeleteXFromSession {
            get {
                return ResourceManager.GetString("StrAreSureDeleteXFromSession", resourceCulture);
            }
        }

        public static string StrAreYouSureClearPinnedCategories {
            get {
                return ResourceManager.GetString("StrAreYouSureClearPinnedCategories", resourceCulture);
            }
        }

        public static string StrAreYouSureClearPinnedFiles {
            get {
                return ResourceManager.GetString("StrAreYouSureClearPinnedFiles", resourceCulture);
            }
        }

        public static string StrAreYouSureClearRecentHistory {
            get {
                return ResourceManager.GetString("StrAreYouSureClearRecentHistory", resourceCulture);
            }
        }

        public static string StrAreYouSureClearRecents {
            get {
                return ResourceManager.GetString("StrAreYouSureClearRecents", resourceCulture);
            }
        }

        public static string StrAreYouSureDelete3DView {
            get {
                return ResourceManager.GetString("StrAreYouSureDelete3DView", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteDMS {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteDMS", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteMultipleDMSItems {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteMultipleDMSItems", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteSaveComparisonSettings {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveComparisonSettings", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteSaveDocumentSecurityPolicy {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveDocumentSecurityPolicy", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteSaveHeaderFooterSettings {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveHeaderFooterSettings", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteSaveRFSOptions {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveRFSOptions", resourceCulture);
            }
        }

        public static string StrAreYouSureDeleteSession {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSession", resourceCulture);
            }
        }

        public static string StrAreYouSureModAndSave {
            get {
                return ResourceManager.GetString("StrAreYouSureModAndSave", resourceCulture);
            }
        }

        public static string StrAreYouSureOverwriteLocalPDFs {
            get {
                return ResourceManager.GetString("StrAreYouSureOverwriteLocalPDFs", resourceCulture);
            }
        }

        public static string StrAreYouSureOverwriteMultipleFiles {
            get {
                return ResourceManager.GetString("StrAreYouSureOverwriteMultipleFiles", resourceCulture);
            }
        }

        public static string StrAreYouSureRecalculate {
            get {
                return ResourceManager.GetString("StrAreYouSureRecalculate", resourceCulture);
            }
        }

        public static string StrAreYouSureReplaceFile {
            get {
                return ResourceManager.GetString("StrAreYouSureReplaceFile", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancel {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancel", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelCheckOut {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelCheckOut", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelDownloading {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelDownloading", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelFinalizingTheSession {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelFinalizingTheSession", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelMigration {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelMigration", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelTheVerification {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelTheVerification", resourceCulture);
            }
        }
    }
}
