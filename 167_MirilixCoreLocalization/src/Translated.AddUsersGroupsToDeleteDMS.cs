/*
 * Exposes a block of text entries as read-only string properties, each getter returning the member
 * of the same name on Resources, which the using directive above brings into scope. This part of
 * the class holds no state, so every read goes straight to Resources, and a caller gets whatever
 * Resources yields at that moment, with no caching, fallback or change of the text. The getters
 * are instance members, so callers need a Translated object even though no getter reads instance
 * data. Because the class is partial, these members join those declared in its other parts to form
 * one type, and every member name must be unique across all parts.
 */
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Wrapper for the string resources.
    /// </summary>
    public sealed partial class Translated
    {
        /// <summary>
        /// Every getter in this block has the same shape. It reads one member on Resources and
        /// returns it exactly as it is. Nothing is stored, so two reads can return different text
        /// if what Resources returns changes between them. A null from Resources reaches the caller
        /// as null, because this class does no check and puts no default in its place.
        /// </summary>
        public string StrAddUsersGroups { get { return Resources.StrAddUsersGroups; } }
        public string StrAddViewport { get { return Resources.StrAddViewport; } }
        public string StrAddViewportMsg { get { return Resources.StrAddViewportMsg; } }
        public string StrAddViewsColon { get { return Resources.StrAddViewsColon; } }
        public string StrAddWall { get { return Resources.StrAddWall; } }
        /// <summary>
        /// Each lookup is a compiled member access, not a string key looked up at run time. If a
        /// property here and its Resources member stop sharing a name, for example after renaming
        /// only one of them, the build fails at this line. It does not fail quietly with missing
        /// text when the program runs.
        /// </summary>
        public string StrAddX { get { return Resources.StrAddX; } }
        public string StrAdjustToColon { get { return Resources.StrAdjustToColon; } }
        public string StrAdmin { get { return Resources.StrAdmin; } }
        public string StrAdministratorHelp { get { return Resources.StrAdministratorHelp; } }
        public string StrAdvanced { get { return Resources.StrAdvanced; } }
        /// <summary>
        /// The property name and the Resources member name match one to one throughout this block.
        /// A caller that binds to a property by its name, rather than through compiled code,
        /// depends on that exact spelling. Renaming a property here can therefore break such
        /// callers even though this file still compiles.
        /// </summary>
        public string StrAdvancedApplyRedactions { get { return Resources.StrAdvancedApplyRedactions; } }
        public string StrAdvancedColorShading { get { return Resources.StrAdvancedColorShading; } }
        public string StrAdvancedComparisonOptions { get { return Resources.StrAdvancedComparisonOptions; } }
        public string StrAdvancedEllipses { get { return Resources.StrAdvancedEllipses; } }
        public string StrAdvancedOptions { get { return Resources.StrAdvancedOptions; } }
        public string StrAdvancedPrinting { get { return Resources.StrAdvancedPrinting; } }
        public string StrAdvancedSettings { get { return Resources.StrAdvancedSettings; } }
        /// <summary>
        /// StrAdvancedSettings and StrAdvancedSettingsEllipsis are separate properties backed by
        /// separate Resources members. The code creates no link between them, so editing the text
        /// behind one leaves the other unchanged. Callers must pick the member whose stored text
        /// they want.
        /// </summary>
        public string StrAdvancedSettingsEllipsis { get { return Resources.StrAdvancedSettingsEllipsis; } }
        public string StrAfter { get { return Resources.StrAfter; } }
        public string StrAfterColon { get { return Resources.StrAfterColon; } }
        public string StrAfterNoSpace { get { return Resources.StrAfterNoSpace; } }
        /// <summary>
        /// Whatever spacing a name suggests, such as NoSpace or WithSpace, this getter adds and
        /// trims nothing. The exact characters come from Resources, so code that joins these pieces
        /// to other text gets the whitespace exactly as Resources holds it.
        /// </summary>
        public string StrAfterWithSpace { get { return Resources.StrAfterWithSpace; } }
        public string StrAgreeAmp { get { return Resources.StrAgreeAmp; } }
        public string StrAlert { get { return Resources.StrAlert; } }
        public string StrAlertAttendee { get { return Resources.StrAlertAttendee; } }
        public string StrAlertAttendeeOrGroup { get { return Resources.StrAlertAttendeeOrGroup; } }
        public string StrAlertedYouTo { get { return Resources.StrAlertedYouTo; } }
        public string StrAlerts { get { return Resources.StrAlerts; } }
        public string StrAlertVerb { get { return Resources.StrAlertVerb; } }
        public string StrAlgorithmColon { get { return Resources.StrAlgorithmColon; } }
        public string StrAlignBottom { get { return Resources.StrAlignBottom; } }
        /// <summary>
        /// Declaration order has no effect on behaviour. Lookups go by member name, so a property
        /// placed outside the alphabetical run, as this one is, resolves exactly as it would
        /// anywhere else in the class.
        /// </summary>
        public string StrRealign { get { return Resources.StrRealign; } }
        public string StrAlignCamaraWithCuttingPlane { get { return Resources.StrAlignCamaraWithCuttingPlane; } }
        public string StrAlignCenter { get { return Resources.StrAlignCenter; } }
        public string StrAlignCenterDocument { get { return Resources.StrAlignCenterDocument; } }
        public string StrAlignHeight { get { return Resources.StrAlignHeight; } }
        public string StrAlignHorizontally { get { return Resources.StrAlignHorizontally; } }
        public string StrAlignHorizontalSpacing { get { return Resources.StrAlignHorizontalSpacing; } }
        public string StrAlignLeft { get { return Resources.StrAlignLeft; } }
        public string StrAlignment { get { return Resources.StrAlignment; } }
        public string StrAlignmentColon { get { return Resources.StrAlignmentColon; } }
        public string StrAlignmentSetColon { get { return Resources.StrAlignmentSetColon; } }
        public string StrAlignMiddle { get { return Resources.StrAlignMiddle; } }
        public string StrAlignPoints { get { return Resources.StrAlignPoints; } }
        public string StrAlignRight { get { return Resources.StrAlignRight; } }
        public string StrAlignSize { get { return Resources.StrAlignSize; } }
        public string StrAlignTop { get { return Resources.StrAlignTop; } }
        public string StrAlignToFrame { get { return Resources.StrAlignToFrame; } }
        public string StrAlignToFrameToolTip { get { return Resources.StrAlignToFrameToolTip; } }
        public string StrAlignToSegment { get { return Resources.StrAlignToSegment; } }
        public string StrAlignVerticalSpacing { get { return Resources.StrAlignVerticalSpacing; } }
        public string StrAlignWidth { get { return Resources.StrAlignWidth; } }
        public string StrAll { get { return Resources.StrAll; } }
        public string StrAllBlendModesPDFA { get { return Resources.StrAllBlendModesPDFA; } }
        public string StrAllBookmarks { get { return Resources.StrAllBookmarks; } }
        /// <summary>
        /// A numeric suffix, as in StrAllBookmarks1, makes a separate member with its own backing
        /// entry on Resources. The code does not tie it to the unsuffixed StrAllBookmarks. The two
        /// can hold the same or different text, and only Resources decides which.
        /// </summary>
        public string StrAllBookmarks1 { get { return Resources.StrAllBookmarks1; } }
        /// <summary>
        /// This getter and its Resources member both begin with a lower-case letter, as
        /// strAllElementsGenerated does below. C# names are case-sensitive, so callers must use
        /// this exact spelling. A property spelled StrAllCategoriesGenerated would be a different
        /// member that does not exist in this part of the class.
        /// </summary>
        public string strAllCategoriesGenerated { get { return Resources.strAllCategoriesGenerated; } }
        public string StrAllDocumentProperties { get { return Resources.StrAllDocumentProperties; } }
        public string strAllElementsGenerated { get { return Resources.strAllElementsGenerated; } }
        public string StrAllElementsProcessed { get { return Resources.StrAllElementsProcessed; } }
        public string StrAllFiles { get { return Resources.StrAllFiles; } }
        public string StrAllFiles1 { get { return Resources.StrAllFiles1; } }
        /// <summary>
        /// StrAllFilesFilter, StrAllFilesFilter1 and StrAllFilesFilter2 each forward to their own
        /// Resources member. Any difference in their content lives only in Resources, and this
        /// class passes each one through untouched.
        /// </summary>
        public string StrAllFilesFilter { get { return Resources.StrAllFilesFilter; } }
        public string StrAllFilesFilter1 { get { return Resources.StrAllFilesFilter1; } }
        public string StrAllFilesFilter2 { get { return Resources.StrAllFilesFilter2; } }
        public string StrAllFillOpacityPDFA { get { return Resources.StrAllFillOpacityPDFA; } }
        public string StrAllFormFields { get { return Resources.StrAllFormFields; } }
        public string StrAllHyperlinks { get { return Resources.StrAllHyperlinks; } }
        public string StrAllLayouts { get { return Resources.StrAllLayouts; } }
        public string StrAllLayoutsByName { get { return Resources.StrAllLayoutsByName; } }
        public string StrAllLayoutTabs { get { return Resources.StrAllLayoutTabs; } }
        public string StrAllMarkups { get { return Resources.StrAllMarkups; } }
        public string StrAllMetadata { get { return Resources.StrAllMetadata; } }
        public string StrAllModelViews { get { return Resources.StrAllModelViews; } }
        /// <summary>
        /// Long names such as this one follow the same rule as short ones. The getter name and the
        /// Resources member name must be identical character for character, or the file stops
        /// compiling.
        /// </summary>
        public string StrAllModificationsExceptExtractingPages { get { return Resources.StrAllModificationsExceptExtractingPages; } }
        public string StrAllOpenDocuments { get { return Resources.StrAllOpenDocuments; } }
        public string StrAllow { get { return Resources.StrAllow; } }
        public string StrAllowChangesColon { get { return Resources.StrAllowChangesColon; } }
        public string StrAllowCopyingTextOrGraphics { get { return Resources.StrAllowCopyingTextOrGraphics; } }
        public string StrAllowCustomText { get { return Resources.StrAllowCustomText; } }
        public string StrAllowed { get { return Resources.StrAllowed; } }
        public string StrAllowExtractingContentForAccessibility { get { return Resources.StrAllowExtractingContentForAccessibility; } }
        public string StrAllowFilteringByUnselectedColumns { get { return Resources.StrAllowFilteringByUnselectedColumns; } }
        public string StrAllowMarkupRecoveryUnflatten { get { return Resources.StrAllowMarkupRecoveryUnflatten; } }
        public string StrAllowMultipleInstances { get { return Resources.StrAllowMultipleInstances; } }
        public string StrAllowPrintingColon { get { return Resources.StrAllowPrintingColon; } }
        public string StrAllowRichTextFormatting { get { return Resources.StrAllowRichTextFormatting; } }
        public string StrAllowUserEnterCustomText { get { return Resources.StrAllowUserEnterCustomText; } }
        public string StrAllPages { get { return Resources.StrAllPages; } }
        public string StrAllPagesByName { get { return Resources.StrAllPagesByName; } }
        public string StrAllSheets { get { return Resources.StrAllSheets; } }
        public string StrAllSheetsByName { get { return Resources.StrAllSheetsByName; } }
        public string StrAllSheetTabs { get { return Resources.StrAllSheetTabs; } }
        public string StrAllSlides { get { return Resources.StrAllSlides; } }
        public string StrAllSlidesByName { get { return Resources.StrAllSlidesByName; } }
        public string StrAllStrokeOpacityPDFA { get { return Resources.StrAllStrokeOpacityPDFA; } }
        public string StrAllViews { get { return Resources.StrAllViews; } }
        public string StrAllViewsByName { get { return Resources.StrAllViewsByName; } }
        public string StrAlphabeticalOrder { get { return Resources.StrAlphabeticalOrder; } }
        public string StrAlphabeticAscending { get { return Resources.StrAlphabeticAscending; } }
        public string StrAlphabeticDescending { get { return Resources.StrAlphabeticDescending; } }
        public string StrAlphanumericAscending { get { return Resources.StrAlphanumericAscending; } }
        public string StrAlphanumericDescending { get { return Resources.StrAlphanumericDescending; } }
        public string StrAlreadyExists { get { return Resources.StrAlreadyExists; } }
        public string StrAlways { get { return Resources.StrAlways; } }
        public string StrAlwaysHide { get { return Resources.StrAlwaysHide; } }
        public string StrAlwaysPromptForLoginCredentials { get { return Resources.StrAlwaysPromptForLoginCredentials; } }
        public string StrAlwaysPromptForTemplateSelection { get { return Resources.StrAlwaysPromptForTemplateSelection; } }
        public string StrAlwaysRaster { get { return Resources.StrAlwaysRaster; } }
        public string StrAlwaysShowSelectionDialog { get { return Resources.StrAlwaysShowSelectionDialog; } }
        public string StrAlwaysShowSelectionDialog1 { get { return Resources.StrAlwaysShowSelectionDialog1; } }
        public string StrAlwaysSwitchNewWebTabsWhenTheyAreCreated { get { return Resources.StrAlwaysSwitchNewWebTabsWhenTheyAreCreated; } }
        public string StrAlwaysVisible { get { return Resources.StrAlwaysVisible; } }
        public string StrAnalyzingFile { get { return Resources.StrAnalyzingFile; } }
        public string StrAnamorphic { get { return Resources.StrAnamorphic; } }
        public string StrAnchorColon { get { return Resources.StrAnchorColon; } }
        public string StrAnd { get { return Resources.StrAnd; } }
        /// <summary>
        /// StrAND_1 and StrAnd above it are distinct members because their names differ in letter
        /// case and suffix. Each reads its own Resources member, so a caller using one never sees
        /// the text of the other.
        /// </summary>
        public string StrAND_1 { get { return Resources.StrAND_1; } }
        public string StrAngle { get { return Resources.StrAngle; } }
        public string StrAngleMeasurementProperties { get { return Resources.StrAngleMeasurementProperties; } }
        public string StrAnimation { get { return Resources.StrAnimation; } }
        public string StrAnimationFrameRateColon { get { return Resources.StrAnimationFrameRateColon; } }
        public string StrAnnotation { get { return Resources.StrAnnotation; } }
        public string StrAnnotationColorIssues { get { return Resources.StrAnnotationColorIssues; } }
        public string StrAnnotationComplexAppearance { get { return Resources.StrAnnotationComplexAppearance; } }
        public string StrAnnotationDeleteRequired { get { return Resources.StrAnnotationDeleteRequired; } }
        public string StrAnnotationFileAttachmentDeleted { get { return Resources.StrAnnotationFileAttachmentDeleted; } }
        public string StrAnnotationHasInvalidFlags { get { return Resources.StrAnnotationHasInvalidFlags; } }
        public string StrAnnotationInlineImageColorIssues { get { return Resources.StrAnnotationInlineImageColorIssues; } }
        public string StrAnnotationIssues { get { return Resources.StrAnnotationIssues; } }
        public string StrAnnotationNotSupported { get { return Resources.StrAnnotationNotSupported; } }
        public string StrAnnotationNotSupportedDeleted { get { return Resources.StrAnnotationNotSupportedDeleted; } }
        public string StrAnnotationNotSupportedFlattened { get { return Resources.StrAnnotationNotSupportedFlattened; } }
        public string StrAnnotationOpacityLessThanOne { get { return Resources.StrAnnotationOpacityLessThanOne; } }
        public string StrAnnotationOptionalContentIssues { get { return Resources.StrAnnotationOptionalContentIssues; } }
        public string StrAnnotationProperties { get { return Resources.StrAnnotationProperties; } }
        public string StrAnnotations { get { return Resources.StrAnnotations; } }
        public string StrAnonymous { get { return Resources.StrAnonymous; } }
        public string StrAppearance { get { return Resources.StrAppearance; } }
        public string StrAppearanceColon { get { return Resources.StrAppearanceColon; } }
        public string StrAppearances { get { return Resources.StrAppearances; } }
        public string StrAppendDateToTitle { get { return Resources.StrAppendDateToTitle; } }
        /// <summary>
        /// The getter returns the stored text only. If a caller passes it to a formatting call, any
        /// placeholders in it are filled by that caller, not here. A mismatch between placeholders
        /// and the arguments given would show up at that call site, not in this class.
        /// </summary>
        public string StrAppendedPagesFormat { get { return Resources.StrAppendedPagesFormat; } }
        public string StrAppendedWith { get { return Resources.StrAppendedWith; } }
        public string StrAppendFileEllipsis { get { return Resources.StrAppendFileEllipsis; } }
        public string StrAppendFilename { get { return Resources.StrAppendFilename; } }
        public string StrAppendLayoutName { get { return Resources.StrAppendLayoutName; } }
        public string StrAppendNewEllipsis { get { return Resources.StrAppendNewEllipsis; } }
        public string StrAppendToCurrentPDF { get { return Resources.StrAppendToCurrentPDF; } }
        public string StrApplication { get { return Resources.StrApplication; } }
        public string StrApplicationColon { get { return Resources.StrApplicationColon; } }
        public string StrApplicationDescriptionRevu { get { return Resources.StrApplicationDescriptionRevu; } }
        public string StrApplicationDescriptionVu { get { return Resources.StrApplicationDescriptionVu; } }
        public string StrApplicationLogsColon { get { return Resources.StrApplicationLogsColon; } }
        public string StrAppliedPermissions { get { return Resources.StrAppliedPermissions; } }
        public string StrApply { get { return Resources.StrApply; } }
        public string StrApplyAmp { get { return Resources.StrApplyAmp; } }
        public string StrApplyCellFillColorColon { get { return Resources.StrApplyCellFillColorColon; } }
        public string StrApplyColumnTemplate { get { return Resources.StrApplyColumnTemplate; } }
        public string StrApplyCountMeasurement { get { return Resources.StrApplyCountMeasurement; } }
        public string StrApplyCountMeasurementToChecked { get { return Resources.StrApplyCountMeasurementToChecked; } }
        public string StrApplyDynamicFill { get { return Resources.StrApplyDynamicFill; } }
        public string StrApplyMarkupsToPages { get { return Resources.StrApplyMarkupsToPages; } }
        public string StrApplyingMarkups { get { return Resources.StrApplyingMarkups; } }
        public string StrApplyingRedactionsWillPermanentlyRemoveAllContent { get { return Resources.StrApplyingRedactionsWillPermanentlyRemoveAllContent; } }
        public string StrApplyingStamp { get { return Resources.StrApplyingStamp; } }
        public string StrApplyingTags { get { return Resources.StrApplyingTags; } }
        /// <summary>
        /// Names written like templates, with X and Y standing in for values, get no arguments in
        /// this class. The returned text is the raw entry, and any substitution of counts or names
        /// is left to the code that uses it.
        /// </summary>
        public string StrApplyingXMarkupResourcesToY { get { return Resources.StrApplyingXMarkupResourcesToY; } }
        public string StrApplyingXMarkupsToY { get { return Resources.StrApplyingXMarkupsToY; } }
        public string StrApplyingXSequencesToY { get { return Resources.StrApplyingXSequencesToY; } }
        public string StrApplyingXViewsToY { get { return Resources.StrApplyingXViewsToY; } }
        public string StrApplyMarkupsToAllPages { get { return Resources.StrApplyMarkupsToAllPages; } }
        public string StrApplyRedaction { get { return Resources.StrApplyRedaction; } }
        public string StrApplyRedactionNow { get { return Resources.StrApplyRedactionNow; } }
        public string StrApplyRedactions { get { return Resources.StrApplyRedactions; } }
        public string StrApplyScaleToPages { get { return Resources.StrApplyScaleToPages; } }
        public string StrApplyScaleToAllPages { get { return Resources.StrApplyScaleToAllPages; } }
        public string StrApplyScaleToPageRange { get { return Resources.StrApplyScaleToPageRange; } }
        public string StrApplyScaleToViewport { get { return Resources.StrApplyScaleToViewport; } }
        public string StrApplyStamp { get { return Resources.StrApplyStamp; } }
        public string StrApplyToColon { get { return Resources.StrApplyToColon; } }
        public string StrApplyToColon1 { get { return Resources.StrApplyToColon1; } }
        public string StrApplyToPages { get { return Resources.StrApplyToPages; } }
        /// <summary>
        /// This member forwards by exact name like every other one. Its unusual suffix must
        /// therefore match the Resources member exactly, and changing either spelling alone breaks
        /// the build.
        /// </summary>
        public string StrAppNameYgjqp { get { return Resources.StrAppNameYgjqp; } }
        public string StrArc { get { return Resources.StrArc; } }
        public string StrARCH { get { return Resources.StrARCH; } }
        public string StrArchived { get { return Resources.StrArchived; } }
        public string StrArcProperties { get { return Resources.StrArcProperties; } }
        public string StrArea { get { return Resources.StrArea; } }
        public string StrAreaMeasurement { get { return Resources.StrAreaMeasurement; } }
        public string StrAreaMeasurementProperties { get { return Resources.StrAreaMeasurementProperties; } }
        public string StrAreaUnit { get { return Resources.StrAreaUnit; } }
        /// <summary>
        /// Prompt texts such as this one are returned as plain strings. Showing the question,
        /// reading the user's answer and acting on it all happen in code that uses this property,
        /// since nothing here does more than read Resources.
        /// </summary>
        public string StrAreSureDeleteXFromSession { get { return Resources.StrAreSureDeleteXFromSession; } }
        public string StrAreYouSureClearPinnedCategories { get { return Resources.StrAreYouSureClearPinnedCategories; } }
        public string StrAreYouSureClearPinnedFiles { get { return Resources.StrAreYouSureClearPinnedFiles; } }
        public string StrAreYouSureClearRecentHistory { get { return Resources.StrAreYouSureClearRecentHistory; } }
        public string StrAreYouSureClearRecents { get { return Resources.StrAreYouSureClearRecents; } }
        public string StrAreYouSureDelete3DView { get { return Resources.StrAreYouSureDelete3DView; } }
        /// <summary>
        /// To add an entry, add the matching member to Resources and then a getter here with the
        /// same name. A getter that names a member missing from Resources does not compile. A
        /// member present in Resources but without a getter stays reachable only through Resources
        /// directly.
        /// </summary>
        public string StrAreYouSureDeleteDMS { get { return Resources.StrAreYouSureDeleteDMS; } }
    }
}
