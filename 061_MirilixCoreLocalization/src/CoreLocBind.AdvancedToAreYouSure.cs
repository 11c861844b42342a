/*
 * Exposes localized display text as read-only instance string properties, each of which forwards
 * to the member of Properties.Resources with the same name every time it is read. None of these
 * members stores or caches a value, so the text returned depends on what Properties.Resources
 * yields at the moment of the get, including whatever culture lookup it applies. Callers reach the
 * strings through a CoreLocBind object rather than through the resources type directly, so the
 * text can be read wherever an object instance is expected. Entries run in roughly alphabetical
 * order by resource name, from the Advanced entries through the AreYouSure confirmation prompts.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property here has the same shape: a getter with no setter, whose body returns the
        /// resource member spelled exactly like the property. The getter names that member
        /// directly, so renaming or removing a resource entry stops this code from compiling until
        /// the property is changed to match. That keeps the property list and the resource list in
        /// step.
        /// </summary>
        public string StrAdvancedEllipses { get { return Properties.Resources.StrAdvancedEllipses; } }
        /// <summary>
        /// None of the getters reads instance data. Any two CoreLocBind objects therefore return
        /// whatever the same Properties.Resources member returns, and they cannot differ from each
        /// other.
        /// </summary>
        public string StrAdvancedOptions { get { return Properties.Resources.StrAdvancedOptions; } }
        public string StrAdvancedPrinting { get { return Properties.Resources.StrAdvancedPrinting; } }
        public string StrAdvancedSettings { get { return Properties.Resources.StrAdvancedSettings; } }
        public string StrAdvancedSettingsEllipsis { get { return Properties.Resources.StrAdvancedSettingsEllipsis; } }
        /// <summary>
        /// StrAfter, StrAfterColon, StrAfterNoSpace and StrAfterWithSpace are independent entries,
        /// and each is returned exactly as stored. Whatever distinguishes them lives in the
        /// resource text itself, because nothing here trims, pads or joins strings.
        /// </summary>
        public string StrAfter { get { return Properties.Resources.StrAfter; } }
        public string StrAfterColon { get { return Properties.Resources.StrAfterColon; } }
        public string StrAfterNoSpace { get { return Properties.Resources.StrAfterNoSpace; } }
        public string StrAfterWithSpace { get { return Properties.Resources.StrAfterWithSpace; } }
        public string StrAgreeAmp { get { return Properties.Resources.StrAgreeAmp; } }
        public string StrAlert { get { return Properties.Resources.StrAlert; } }
        public string StrAlertAttendee { get { return Properties.Resources.StrAlertAttendee; } }
        public string StrAlertAttendeeOrGroup { get { return Properties.Resources.StrAlertAttendeeOrGroup; } }
        public string StrAlertedYouTo { get { return Properties.Resources.StrAlertedYouTo; } }
        public string StrAlerts { get { return Properties.Resources.StrAlerts; } }
        public string StrAlgorithmColon { get { return Properties.Resources.StrAlgorithmColon; } }
        /// <summary>
        /// Each read makes a fresh call into Properties.Resources. Code that reads one of these
        /// properties repeatedly, for example inside a loop, repeats that call every time. Holding
        /// the result in a local variable avoids the repeated reads.
        /// </summary>
        public string StrAlignBottom { get { return Properties.Resources.StrAlignBottom; } }
        public string StrAlignCamaraWithCuttingPlane { get { return Properties.Resources.StrAlignCamaraWithCuttingPlane; } }
        public string StrAlignCenter { get { return Properties.Resources.StrAlignCenter; } }
        public string StrAlignCenterDocument { get { return Properties.Resources.StrAlignCenterDocument; } }
        public string StrAlignHeight { get { return Properties.Resources.StrAlignHeight; } }
        public string StrAlignHorizontally { get { return Properties.Resources.StrAlignHorizontally; } }
        public string StrAlignHorizontalSpacing { get { return Properties.Resources.StrAlignHorizontalSpacing; } }
        public string StrAlignLeft { get { return Properties.Resources.StrAlignLeft; } }
        public string StrAlignment { get { return Properties.Resources.StrAlignment; } }
        public string StrAlignmentColon { get { return Properties.Resources.StrAlignmentColon; } }
        public string StrAlignmentSetColon { get { return Properties.Resources.StrAlignmentSetColon; } }
        public string StrAlignMiddle { get { return Properties.Resources.StrAlignMiddle; } }
        public string StrAlignPoints { get { return Properties.Resources.StrAlignPoints; } }
        public string StrAlignRight { get { return Properties.Resources.StrAlignRight; } }
        public string StrAlignSize { get { return Properties.Resources.StrAlignSize; } }
        public string StrAlignTop { get { return Properties.Resources.StrAlignTop; } }
        public string StrAlignToSegment { get { return Properties.Resources.StrAlignToSegment; } }
        public string StrAlignVerticalSpacing { get { return Properties.Resources.StrAlignVerticalSpacing; } }
        public string StrAlignWidth { get { return Properties.Resources.StrAlignWidth; } }
        public string StrAll { get { return Properties.Resources.StrAll; } }
        public string StrAllBlendModesPDFA { get { return Properties.Resources.StrAllBlendModesPDFA; } }
        public string StrAllBookmarks { get { return Properties.Resources.StrAllBookmarks; } }
        /// <summary>
        /// A name ending in a digit, such as StrAllBookmarks1, maps to its own resource entry and
        /// is not an alias of the name without the digit. The getter returns only the member it
        /// names, so changing the text of one entry never changes the other.
        /// </summary>
        public string StrAllBookmarks1 { get { return Properties.Resources.StrAllBookmarks1; } }
        /// <summary>
        /// strAllCategoriesGenerated and strAllElementsGenerated begin with a lowercase letter,
        /// unlike their neighbours. The property must keep that exact casing because C# member
        /// names are case-sensitive and the getter reads the resource member with the same
        /// spelling.
        /// </summary>
        public string strAllCategoriesGenerated { get { return Properties.Resources.strAllCategoriesGenerated; } }
        public string StrAllDocumentProperties { get { return Properties.Resources.StrAllDocumentProperties; } }
        public string strAllElementsGenerated { get { return Properties.Resources.strAllElementsGenerated; } }
        public string StrAllElementsProcessed { get { return Properties.Resources.StrAllElementsProcessed; } }
        public string StrAllFiles { get { return Properties.Resources.StrAllFiles; } }
        public string StrAllFiles1 { get { return Properties.Resources.StrAllFiles1; } }
        /// <summary>
        /// StrAllFilesFilter, StrAllFilesFilter1 and StrAllFilesFilter2 are separate members. A
        /// caller that needs a particular one must pick it by name, because nothing in these
        /// getters chooses among them.
        /// </summary>
        public string StrAllFilesFilter { get { return Properties.Resources.StrAllFilesFilter; } }
        public string StrAllFilesFilter1 { get { return Properties.Resources.StrAllFilesFilter1; } }
        public string StrAllFilesFilter2 { get { return Properties.Resources.StrAllFilesFilter2; } }
        public string StrAllFillOpacityPDFA { get { return Properties.Resources.StrAllFillOpacityPDFA; } }
        public string StrAllFormFields { get { return Properties.Resources.StrAllFormFields; } }
        public string StrAllHyperlinks { get { return Properties.Resources.StrAllHyperlinks; } }
        public string StrAllLayouts { get { return Properties.Resources.StrAllLayouts; } }
        public string StrAllLayoutsByName { get { return Properties.Resources.StrAllLayoutsByName; } }
        public string StrAllLayoutTabs { get { return Properties.Resources.StrAllLayoutTabs; } }
        public string StrAllMarkups { get { return Properties.Resources.StrAllMarkups; } }
        public string StrAllMetadata { get { return Properties.Resources.StrAllMetadata; } }
        public string StrAllModelViews { get { return Properties.Resources.StrAllModelViews; } }
        public string StrAllModificationsExceptExtractingPages { get { return Properties.Resources.StrAllModificationsExceptExtractingPages; } }
        public string StrAllOpenDocuments { get { return Properties.Resources.StrAllOpenDocuments; } }
        /// <summary>
        /// StrAllow, StrAllowed and the Allow entries ending in Colon are each read independently.
        /// A colon form is not built from its base text here, so updating one resource text leaves
        /// its siblings unchanged.
        /// </summary>
        public string StrAllow { get { return Properties.Resources.StrAllow; } }
        public string StrAllowChangesColon { get { return Properties.Resources.StrAllowChangesColon; } }
        public string StrAllowCopyingTextOrGraphics { get { return Properties.Resources.StrAllowCopyingTextOrGraphics; } }
        public string StrAllowCustomText { get { return Properties.Resources.StrAllowCustomText; } }
        public string StrAllowed { get { return Properties.Resources.StrAllowed; } }
        public string StrAllowExtractingContentForAccessibility { get { return Properties.Resources.StrAllowExtractingContentForAccessibility; } }
        public string StrAllowFilteringByUnselectedColumns { get { return Properties.Resources.StrAllowFilteringByUnselectedColumns; } }
        public string StrAllowMarkupRecoveryUnflatten { get { return Properties.Resources.StrAllowMarkupRecoveryUnflatten; } }
        public string StrAllowMultipleInstances { get { return Properties.Resources.StrAllowMultipleInstances; } }
        public string StrAllowPrintingColon { get { return Properties.Resources.StrAllowPrintingColon; } }
        public string StrAllowRichTextFormatting { get { return Properties.Resources.StrAllowRichTextFormatting; } }
        public string StrAllowUserEnterCustomText { get { return Properties.Resources.StrAllowUserEnterCustomText; } }
        public string StrAllPages { get { return Properties.Resources.StrAllPages; } }
        public string StrAllPagesByName { get { return Properties.Resources.StrAllPagesByName; } }
        public string StrAllSheets { get { return Properties.Resources.StrAllSheets; } }
        public string StrAllSheetsByName { get { return Properties.Resources.StrAllSheetsByName; } }
        public string StrAllSheetTabs { get { return Properties.Resources.StrAllSheetTabs; } }
        public string StrAllSlides { get { return Properties.Resources.StrAllSlides; } }
        public string StrAllSlidesByName { get { return Properties.Resources.StrAllSlidesByName; } }
        public string StrAllStrokeOpacityPDFA { get { return Properties.Resources.StrAllStrokeOpacityPDFA; } }
        public string StrAllViews { get { return Properties.Resources.StrAllViews; } }
        public string StrAllViewsByName { get { return Properties.Resources.StrAllViewsByName; } }
        public string StrAlphabeticalOrder { get { return Properties.Resources.StrAlphabeticalOrder; } }
        public string StrAlphabeticAscending { get { return Properties.Resources.StrAlphabeticAscending; } }
        public string StrAlphabeticDescending { get { return Properties.Resources.StrAlphabeticDescending; } }
        public string StrAlphanumericAscending { get { return Properties.Resources.StrAlphanumericAscending; } }
        public string StrAlphanumericDescending { get { return Properties.Resources.StrAlphanumericDescending; } }
        public string StrAlreadyExists { get { return Properties.Resources.StrAlreadyExists; } }
        public string StrAlways { get { return Properties.Resources.StrAlways; } }
        public string StrAlwaysHide { get { return Properties.Resources.StrAlwaysHide; } }
        public string StrAlwaysPromptForLoginCredentials { get { return Properties.Resources.StrAlwaysPromptForLoginCredentials; } }
        public string StrAlwaysPromptForTemplateSelection { get { return Properties.Resources.StrAlwaysPromptForTemplateSelection; } }
        public string StrAlwaysRaster { get { return Properties.Resources.StrAlwaysRaster; } }
        public string StrAlwaysShowSelectionDialog { get { return Properties.Resources.StrAlwaysShowSelectionDialog; } }
        public string StrAlwaysShowSelectionDialog1 { get { return Properties.Resources.StrAlwaysShowSelectionDialog1; } }
        public string StrAlwaysSwitchNewWebTabsWhenTheyAreCreated { get { return Properties.Resources.StrAlwaysSwitchNewWebTabsWhenTheyAreCreated; } }
        public string StrAlwaysVisible { get { return Properties.Resources.StrAlwaysVisible; } }
        public string StrAnalyzingFile { get { return Properties.Resources.StrAnalyzingFile; } }
        public string StrAnamorphic { get { return Properties.Resources.StrAnamorphic; } }
        public string StrAnchorColon { get { return Properties.Resources.StrAnchorColon; } }
        /// <summary>
        /// StrAnd and StrAND_1 are distinct members even though their names differ only by case and
        /// suffix. A case-insensitive search for either name finds both, so check the exact
        /// spelling when tracing where each one is used.
        /// </summary>
        public string StrAnd { get { return Properties.Resources.StrAnd; } }
        public string StrAND_1 { get { return Properties.Resources.StrAND_1; } }
        public string StrAngle { get { return Properties.Resources.StrAngle; } }
        public string StrAngleMeasurementProperties { get { return Properties.Resources.StrAngleMeasurementProperties; } }
        public string StrAnimation { get { return Properties.Resources.StrAnimation; } }
        public string StrAnimationFrameRateColon { get { return Properties.Resources.StrAnimationFrameRateColon; } }
        public string StrAnnotation { get { return Properties.Resources.StrAnnotation; } }
        public string StrAnnotationColorIssues { get { return Properties.Resources.StrAnnotationColorIssues; } }
        public string StrAnnotationComplexAppearance { get { return Properties.Resources.StrAnnotationComplexAppearance; } }
        public string StrAnnotationDeleteRequired { get { return Properties.Resources.StrAnnotationDeleteRequired; } }
        public string StrAnnotationFileAttachmentDeleted { get { return Properties.Resources.StrAnnotationFileAttachmentDeleted; } }
        public string StrAnnotationHasInvalidFlags { get { return Properties.Resources.StrAnnotationHasInvalidFlags; } }
        public string StrAnnotationInlineImageColorIssues { get { return Properties.Resources.StrAnnotationInlineImageColorIssues; } }
        public string StrAnnotationIssues { get { return Properties.Resources.StrAnnotationIssues; } }
        public string StrAnnotationNotSupported { get { return Properties.Resources.StrAnnotationNotSupported; } }
        public string StrAnnotationNotSupportedDeleted { get { return Properties.Resources.StrAnnotationNotSupportedDeleted; } }
        public string StrAnnotationNotSupportedFlattened { get { return Properties.Resources.StrAnnotationNotSupportedFlattened; } }
        public string StrAnnotationOpacityLessThanOne { get { return Properties.Resources.StrAnnotationOpacityLessThanOne; } }
        public string StrAnnotationOptionalContentIssues { get { return Properties.Resources.StrAnnotationOptionalContentIssues; } }
        public string StrAnnotationProperties { get { return Properties.Resources.StrAnnotationProperties; } }
        public string StrAnnotations { get { return Properties.Resources.StrAnnotations; } }
        public string StrAnonymous { get { return Properties.Resources.StrAnonymous; } }
        public string StrANSI { get { return Properties.Resources.StrANSI; } }
        public string StrAppearance { get { return Properties.Resources.StrAppearance; } }
        public string StrAppearanceColon { get { return Properties.Resources.StrAppearanceColon; } }
        public string StrAppearances { get { return Properties.Resources.StrAppearances; } }
        public string StrAppendDateToTitle { get { return Properties.Resources.StrAppendDateToTitle; } }
        /// <summary>
        /// StrAppendedPagesFormat is handed back as stored, with no call to string.Format. Any
        /// placeholders the text holds are filled by the caller, and a mismatch between those
        /// placeholders and the caller's arguments surfaces at the caller's formatting call, not in
        /// this getter.
        /// </summary>
        public string StrAppendedPagesFormat { get { return Properties.Resources.StrAppendedPagesFormat; } }
        public string StrAppendedWith { get { return Properties.Resources.StrAppendedWith; } }
        public string StrAppendFileEllipsis { get { return Properties.Resources.StrAppendFileEllipsis; } }
        public string StrAppendFilename { get { return Properties.Resources.StrAppendFilename; } }
        public string StrAppendLayoutName { get { return Properties.Resources.StrAppendLayoutName; } }
        public string StrAppendNewEllipsis { get { return Properties.Resources.StrAppendNewEllipsis; } }
        public string StrAppendToCurrentPDF { get { return Properties.Resources.StrAppendToCurrentPDF; } }
        public string StrApplication { get { return Properties.Resources.StrApplication; } }
        public string StrApplicationColon { get { return Properties.Resources.StrApplicationColon; } }
        /// <summary>
        /// StrApplicationDescriptionRevu and StrApplicationDescriptionVu are two separate entries.
        /// Choosing between them is left to whoever reads them, because this code applies no
        /// condition.
        /// </summary>
        public string StrApplicationDescriptionRevu { get { return Properties.Resources.StrApplicationDescriptionRevu; } }
        public string StrApplicationDescriptionVu { get { return Properties.Resources.StrApplicationDescriptionVu; } }
        public string StrApplicationLogsColon { get { return Properties.Resources.StrApplicationLogsColon; } }
        public string StrAppliedPermissions { get { return Properties.Resources.StrAppliedPermissions; } }
        public string StrApply { get { return Properties.Resources.StrApply; } }
        public string StrApplyAmp { get { return Properties.Resources.StrApplyAmp; } }
        public string StrApplyCellFillColorColon { get { return Properties.Resources.StrApplyCellFillColorColon; } }
        public string StrApplyColumnTemplate { get { return Properties.Resources.StrApplyColumnTemplate; } }
        public string StrApplyCountMeasurement { get { return Properties.Resources.StrApplyCountMeasurement; } }
        public string StrApplyCountMeasurementToChecked { get { return Properties.Resources.StrApplyCountMeasurementToChecked; } }
        public string StrApplyDynamicFill { get { return Properties.Resources.StrApplyDynamicFill; } }
        public string StrApplyingRedactionsWillPermanentlyRemoveAllContent { get { return Properties.Resources.StrApplyingRedactionsWillPermanentlyRemoveAllContent; } }
        public string StrApplyingStamp { get { return Properties.Resources.StrApplyingStamp; } }
        public string StrApplyingTags { get { return Properties.Resources.StrApplyingTags; } }
        /// <summary>
        /// StrApplyingXMarkupResourcesToY, StrApplyingXMarkupsToY, StrApplyingXSequencesToY and
        /// StrApplyingXViewsToY perform no substitution here either. They return the raw resource
        /// text, and any filling-in of values happens wherever the string is used.
        /// </summary>
        public string StrApplyingXMarkupResourcesToY { get { return Properties.Resources.StrApplyingXMarkupResourcesToY; } }
        public string StrApplyingXMarkupsToY { get { return Properties.Resources.StrApplyingXMarkupsToY; } }
        public string StrApplyingXSequencesToY { get { return Properties.Resources.StrApplyingXSequencesToY; } }
        public string StrApplyingXViewsToY { get { return Properties.Resources.StrApplyingXViewsToY; } }
        public string StrApplyMarkupsToAllPages { get { return Properties.Resources.StrApplyMarkupsToAllPages; } }
        public string StrApplyRedaction { get { return Properties.Resources.StrApplyRedaction; } }
        public string StrApplyRedactionNow { get { return Properties.Resources.StrApplyRedactionNow; } }
        public string StrApplyRedactions { get { return Properties.Resources.StrApplyRedactions; } }
        public string StrApplyScaleToAllPages { get { return Properties.Resources.StrApplyScaleToAllPages; } }
        public string StrApplyScaleToPageRange { get { return Properties.Resources.StrApplyScaleToPageRange; } }
        public string StrApplyStamp { get { return Properties.Resources.StrApplyStamp; } }
        public string StrApplyToColon { get { return Properties.Resources.StrApplyToColon; } }
        public string StrApplyToColon1 { get { return Properties.Resources.StrApplyToColon1; } }
        /// <summary>
        /// StrAppNameYgjqp follows the same rule as its neighbours: it returns the member of the
        /// same name unchanged and adds nothing to the text.
        /// </summary>
        public string StrAppNameYgjqp { get { return Properties.Resources.StrAppNameYgjqp; } }
        public string StrArc { get { return Properties.Resources.StrArc; } }
        public string StrARCH { get { return Properties.Resources.StrARCH; } }
        public string StrArchived { get { return Properties.Resources.StrArchived; } }
        public string StrArcProperties { get { return Properties.Resources.StrArcProperties; } }
        public string StrArea { get { return Properties.Resources.StrArea; } }
        public string StrAreaFirstLetter { get { return Properties.Resources.StrAreaFirstLetter; } }
        public string StrAreaMeasurement { get { return Properties.Resources.StrAreaMeasurement; } }
        public string StrAreaMeasurementProperties { get { return Properties.Resources.StrAreaMeasurementProperties; } }
        public string StrAreaUnit { get { return Properties.Resources.StrAreaUnit; } }
        /// <summary>
        /// StrAreSureDeleteXFromSession does not follow the AreYouSure naming used by the entries
        /// after it. Its property name still has to match the resource member's spelling exactly,
        /// so renaming it on only one side breaks compilation.
        /// </summary>
        public string StrAreSureDeleteXFromSession { get { return Properties.Resources.StrAreSureDeleteXFromSession; } }
        public string StrAreYouSureClearPinnedCategories { get { return Properties.Resources.StrAreYouSureClearPinnedCategories; } }
        public string StrAreYouSureClearPinnedFiles { get { return Properties.Resources.StrAreYouSureClearPinnedFiles; } }
        public string StrAreYouSureClearRecentHistory { get { return Properties.Resources.StrAreYouSureClearRecentHistory; } }
        public string StrAreYouSureClearRecents { get { return Properties.Resources.StrAreYouSureClearRecents; } }
        public string StrAreYouSureDelete3DView { get { return Properties.Resources.StrAreYouSureDelete3DView; } }
        public string StrAreYouSureDeleteDMS { get { return Properties.Resources.StrAreYouSureDeleteDMS; } }
        public string StrAreYouSureDeleteMultipleDMSItems { get { return Properties.Resources.StrAreYouSureDeleteMultipleDMSItems; } }
        public string StrAreYouSureDeleteSaveComparisonSettings { get { return Properties.Resources.StrAreYouSureDeleteSaveComparisonSettings; } }
        public string StrAreYouSureDeleteSaveDocumentSecurityPolicy { get { return Properties.Resources.StrAreYouSureDeleteSaveDocumentSecurityPolicy; } }
        public string StrAreYouSureDeleteSaveHeaderFooterSettings { get { return Properties.Resources.StrAreYouSureDeleteSaveHeaderFooterSettings; } }
        public string StrAreYouSureDeleteSaveRFSOptions { get { return Properties.Resources.StrAreYouSureDeleteSaveRFSOptions; } }
        public string StrAreYouSureDeleteSession { get { return Properties.Resources.StrAreYouSureDeleteSession; } }
        public string StrAreYouSureModAndSave { get { return Properties.Resources.StrAreYouSureModAndSave; } }
        /// <summary>
        /// StrAreYouSureOverwriteMultipleFiles comes before StrAreYouSureOverwriteLocalPDFs, which
        /// is out of alphabetical order. Declaration order has no effect on behaviour, so entries
        /// can be reordered freely. When adding an entry, its place in the list matters only for
        /// readability.
        /// </summary>
        public string StrAreYouSureOverwriteMultipleFiles { get { return Properties.Resources.StrAreYouSureOverwriteMultipleFiles; } }
        public string StrAreYouSureOverwriteLocalPDFs { get { return Properties.Resources.StrAreYouSureOverwriteLocalPDFs; } }
        public string StrAreYouSureReplaceFile { get { return Properties.Resources.StrAreYouSureReplaceFile; } }
        public string StrAreYouSureYouWantToCancelCheckOut { get { return Properties.Resources.StrAreYouSureYouWantToCancelCheckOut; } }
        public string StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders { get { return Properties.Resources.StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders; } }
        public string StrAreYouSureYouWantToCancelDownloading { get { return Properties.Resources.StrAreYouSureYouWantToCancelDownloading; } }
        public string StrAreYouSureYouWantToCancelFinalizingTheSession { get { return Properties.Resources.StrAreYouSureYouWantToCancelFinalizingTheSession; } }
        public string StrAreYouSureYouWantToCancelMigration { get { return Properties.Resources.StrAreYouSureYouWantToCancelMigration; } }
        public string StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders { get { return Properties.Resources.StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders; } }
        public string StrAreYouSureYouWantToCancelTheVerification { get { return Properties.Resources.StrAreYouSureYouWantToCancelTheVerification; } }
        public string StrAreYouSureYouWantToCancelUndoingYourCheckOut { get { return Properties.Resources.StrAreYouSureYouWantToCancelUndoingYourCheckOut; } }
        public string StrAreYouSureYouWantToCancelUploading { get { return Properties.Resources.StrAreYouSureYouWantToCancelUploading; } }
        public string StrAreYouSureYouWantToClearTheToolSet { get { return Properties.Resources.StrAreYouSureYouWantToClearTheToolSet; } }
        public string StrAreYouSureYouWantToClearYourAccountInformation { get { return Properties.Resources.StrAreYouSureYouWantToClearYourAccountInformation; } }
        public string StrAreYouSureYouWantToClearYourRecentTools { get { return Properties.Resources.StrAreYouSureYouWantToClearYourRecentTools; } }
        public string StrAreYouSureYouWantToCutPages { get { return Properties.Resources.StrAreYouSureYouWantToCutPages; } }
        /// <summary>
        /// The getters never check what Properties.Resources returns. If a lookup ever yields null,
        /// these properties pass the null straight through, and callers that concatenate or measure
        /// the text receive it as is.
        /// </summary>
        public string StrAreYouSureYouWantToDelete { get { return Properties.Resources.StrAreYouSureYouWantToDelete; } }
    }
}
