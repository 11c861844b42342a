namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        public string StrSwitchServers1
        {
            get { return Properties.Translated.Resources.StrSwitchServers1; }
        }

        public string StrSwitchToOrthogonal
        {
            get { return Properties.Translated.Resources.StrSwitchToOrthogonal; }
        }

        public string StrSwitchToPerspective
        {
            get { return Properties.Translated.Resources.StrSwitchToPerspective; }
        }

        public string StrSwitchUser
        {
            get { return Properties.Translated.Resources.StrSwitchUser; }
        }

        public string StrSymbol
        {
            get { return Properties.Translated.Resources.StrSymbol; }
        }

        public string StrSymbolLocationColon
        {
            get { return Properties.Translated.Resources.StrSymbolLocationColon; }
        }

        public string StrSymbolSizeColon
        {
            get { return Properties.Translated.Resources.StrSymbolSizeColon; }
        }

        public string StrSync
        {
            get { return Properties.Translated.Resources.StrSync; }
        }

        public string StrSyncExclude
        {
            get { return Properties.Translated.Resources.StrSyncExclude; }
        }

        public string StrSynchronizationModeColon
        {
            get { return Properties.Translated.Resources.StrSynchronizationModeColon; }
        }

        public string StrSynchronizeAllBoxes
        {
            get { return Properties.Translated.Resources.StrSynchronizeAllBoxes; }
        }

        public string StrSynchronizingXFiles
        {
            get { return Properties.Translated.Resources.StrSynchronizingXFiles; }
        }

        public string StrSyncInclude
        {
            get { return Properties.Translated.Resources.StrSyncInclude; }
        }

        public string StrSyntaxProblemStreamDict
        {
            get { return Properties.Translated.Resources.StrSyntaxProblemStreamDict; }
        }

        public string StrSyntaxProblemStreamDictExternalRefernce
        {
            get { return Properties.Translated.Resources.StrSyntaxProblemStreamDictExternalRefernce; }
        }

        public string StrSyntaxProblemStreamDictLength
        {
            get { return Properties.Translated.Resources.StrSyntaxProblemStreamDictLength; }
        }

        public string StrSystem
        {
            get { return Properties.Translated.Resources.StrSystem; }
        }

        public string StrSystem120
        {
            get { return Properties.Translated.Resources.StrSystem120; }
        }

        public string StrSystemResolution
        {
            get { return Properties.Translated.Resources.StrSystemResolution; }
        }

        public string StrTab
        {
            get { return Properties.Translated.Resources.StrTab; }
        }

        public string StrTabAccess
        {
            get { return Properties.Translated.Resources.StrTabAccess; }
        }

        public string StrTable
        {
            get { return Properties.Translated.Resources.StrTable; }
        }

        public string StrTablesAndForms
        {
            get { return Properties.Translated.Resources.StrTablesAndForms; }
        }

        public string StrTableStyleColon
        {
            get { return Properties.Translated.Resources.StrTableStyleColon; }
        }

        public string StrTabletPC
        {
            get { return Properties.Translated.Resources.StrTabletPC; }
        }

        public string StrTabLinks
        {
            get { return Properties.Translated.Resources.StrTabLinks; }
        }

        public string StrTabs
        {
            get { return Properties.Translated.Resources.StrTabs; }
        }

        public string StrTabSet
        {
            get { return Properties.Translated.Resources.StrTabSet; }
        }

        public string StrTabThumbnails
        {
            get { return Properties.Translated.Resources.StrTabThumbnails; }
        }

        public string StrTabTruncationColon
        {
            get { return Properties.Translated.Resources.StrTabTruncationColon; }
        }

        public string StrTag
        {
            get { return Properties.Translated.Resources.StrTag; }
        }

        public string StrTagColon
        {
            get { return Properties.Translated.Resources.StrTagColon; }
        }

        public string StrTagDrawingNumber
        {
            get { return Properties.Translated.Resources.StrTagDrawingNumber; }
        }

        public string StrTagFieldEditor
        {
            get { return Properties.Translated.Resources.StrTagFieldEditor; }
        }

        public string StrTaggedPDFColon
        {
            get { return Properties.Translated.Resources.StrTaggedPDFColon; }
        }

        public string StrTagName
        {
            get { return Properties.Translated.Resources.StrTagName; }
        }

        public string StrTagNameColon
        {
            get { return Properties.Translated.Resources.StrTagNameColon; }
        }

        public string StrTagPreferences
        {
            get { return Properties.Translated.Resources.StrTagPreferences; }
        }

        public string StrTags
        {
            get { return Properties.Translated.Resources.StrTags; }
        }

        public string StrTagTypeColon
        {
            get { return Properties.Translated.Resources.StrTagTypeColon; }
        }

        public string StrTakeoff
        {
            get { return Properties.Translated.Resources.StrTakeoff; }
        }

        public string StrTakeVectorSnapshots
        {
            get { return Properties.Translated.Resources.StrTakeVectorSnapshots; }
        }

        public string StrTall
        {
            get { return Properties.Translated.Resources.StrTall; }
        }

        public string StrTargetColon
        {
            get { return Properties.Translated.Resources.StrTargetColon; }
        }

        public string StrTechnicalSupportInquirty
        {
            get { return Properties.Translated.Resources.StrTechnicalSupportInquirty; }
        }

        public string StrTemplate
        {
            get { return Properties.Translated.Resources.StrTemplate; }
        }

        public string StrTemplateColon
        {
            get { return Properties.Translated.Resources.StrTemplateColon; }
        }

        public string StrTemplateOverwrite
        {
            get { return Properties.Translated.Resources.StrTemplateOverwrite; }
        }

        public string StrTemplates
        {
            get { return Properties.Translated.Resources.StrTemplates; }
        }

        public string StrTemplatesEllipsis
        {
            get { return Properties.Translated.Resources.StrTemplatesEllipsis; }
        }

        public string StrTerms
        {
            get { return Properties.Translated.Resources.StrTerms; }
        }

        public string StrTermsEllipses
        {
            get { return Properties.Translated.Resources.StrTermsEllipses; }
        }

        public string StrTermsOfUse
        {
            get { return Properties.Translated.Resources.StrTermsOfUse; }
        }

        public string StrTextBox
        {
            get { return Properties.Translated.Resources.StrTextBox; }
        }

        public string StrTextColon
        {
            get { return Properties.Translated.Resources.StrTextColon; }
        }

        public string StrTextColor
        {
            get { return Properties.Translated.Resources.StrTextColor; }
        }

        public string StrTextColorColon
        {
            get { return Properties.Translated.Resources.StrTextColorColon; }
        }

        public string StrTextContentRecovery
        {
            get { return Properties.Translated.Resources.StrTextContentRecovery; }
        }

        public string StrTextDocuments
        {
            get { return Properties.Translated.Resources.StrTextDocuments; }
        }

        public string StrTextField
        {
            get { return Properties.Translated.Resources.StrTextField; }
        }

        public string StrTextInput
        {
            get { return Properties.Translated.Resources.StrTextInput; }
        }

        public string StrTextlikeContentRecoveryColon
        {
            get { return Properties.Translated.Resources.StrTextlikeContentRecoveryColon; }
        }

        public string StrTextOutlineColorColon
        {
            get { return Properties.Translated.Resources.StrTextOutlineColorColon; }
        }

        public string StrTextOutlineWidthColon
        {
            get { return Properties.Translated.Resources.StrTextOutlineWidthColon; }
        }

        public string StrTextStamps
        {
            get { return Properties.Translated.Resources.StrTextStamps; }
        }

        public string StrTheBFXFileExchangeTabTracksAndManagesPDFMarkups
        {
            get { return Properties.Translated.Resources.StrTheBFXFileExchangeTabTracksAndManagesPDFMarkups; }
        }

        public string StrTheDocumentNoLongerContainsTheMarkups
        {
            get { return Properties.Translated.Resources.StrTheDocumentNoLongerContainsTheMarkups; }
        }

        public string StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges
        {
            get { return Properties.Translated.Resources.StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges; }
        }

        public string StrTheFileAlreadyExists
        {
            get { return Properties.Translated.Resources.StrTheFileAlreadyExists; }
        }

        public string StrTheFileCouldNotBeSaved
        {
            get { return Properties.Translated.Resources.StrTheFileCouldNotBeSaved; }
        }

        public string StrTheFileIsAlreadyInList
        {
            get { return Properties.Translated.Resources.StrTheFileIsAlreadyInList; }
        }

        public string StrTheFileIsDirtyBatch
        {
            get { return Properties.Translated.Resources.StrTheFileIsDirtyBatch; }
        }

        public string StrTheFileIsProtected
        {
            get { return Properties.Translated.Resources.StrTheFileIsProtected; }
        }

        public string StrTheFileIsProtectedBatch
        {
            get { return Properties.Translated.Resources.StrTheFileIsProtectedBatch; }
        }

        public string StrTheFollowingIssuesMayPreventStaplerFromSuccessfully
        {
            get { return Properties.Translated.Resources.StrTheFollowingIssuesMayPreventStaplerFromSuccessfully; }
        }

        public string StrThemeColon
        {
            get { return Properties.Translated.Resources.StrThemeColon; }
        }

        public string StrThenBy
        {
            get { return Properties.Translated.Resources.StrThenBy; }
        }

        public string StrThereAreDifferencesBetweenTheMeasurementTotalsIn
        {
            get { return Properties.Translated.Resources.StrThereAreDifferencesBetweenTheMeasurementTotalsIn; }
        }

        public string StrThereAreNoPagesToCreateBookmarks
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToCreateBookmarks; }
        }

        public string StrThereAreNoPagesToCreateHyperlinks
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToCreateHyperlinks; }
        }

        public string StrThereAreNoPagesToMarkupSpellingMistakes
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToMarkupSpellingMistakes; }
        }

        public string StrThereAreNoPagesToMigrateTypewrittenText
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToMigrateTypewrittenText; }
        }

        public string StrThereAreNoPagesToOCR
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToOCR; }
        }

        public string StrThereAreNoPagesToOperate
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToOperate; }
        }

        public string StrThereAreNoPagesToTranslate
        {
            get { return Properties.Translated.Resources.StrThereAreNoPagesToTranslate; }
        }

        public string StrThereWasAProblemUpdatingQuickTip
        {
            get { return Properties.Translated.Resources.StrThereWasAProblemUpdatingQuickTip; }
        }

        public string StrTheseFilesAreNoLongerConnectedThisWorkbookThey
        {
            get { return Properties.Translated.Resources.StrTheseFilesAreNoLongerConnectedThisWorkbookThey; }
        }

        public string StrTheseFilesWillBeClosedWouldYouLiketoSaveChanges
        {
            get { return Properties.Translated.Resources.StrTheseFilesWillBeClosedWouldYouLiketoSaveChanges; }
        }

        public string StrTheSpellingCheckIsComplete
        {
            get { return Properties.Translated.Resources.StrTheSpellingCheckIsComplete; }
        }

        public string StrThick2Colon
        {
            get { return Properties.Translated.Resources.StrThick2Colon; }
        }

        public string StrThick3Colon
        {
            get { return Properties.Translated.Resources.StrThick3Colon; }
        }

        public string StrThick4Colon
        {
            get { return Properties.Translated.Resources.StrThick4Colon; }
        }

        public string StrThick5Colon
        {
            get { return Properties.Translated.Resources.StrThick5Colon; }
        }

        public string StrThick6Colon
        {
            get { return Properties.Translated.Resources.StrThick6Colon; }
        }

        public string StrThickColon
        {
            get { return Properties.Translated.Resources.StrThickColon; }
        }

        public string StrThinColon
        {
            get { return Properties.Translated.Resources.StrThinColon; }
        }

        public string StrThisActionRequiresSwitchingAnotherStudioServerAt
        {
            get { return Properties.Translated.Resources.StrThisActionRequiresSwitchingAnotherStudioServerAt; }
        }

        public string StrThisActionRequiresSwitchingServer
        {
            get { return Properties.Translated.Resources.StrThisActionRequiresSwitchingServer; }
        }

        public string StrThisWillRemoveLayersFromPageContentAndAnnotations
        {
            get { return Properties.Translated.Resources.StrThisWillRemoveLayersFromPageContentAndAnnotations; }
        }

        public string StrThousandsSeparator
        {
            get { return Properties.Translated.Resources.StrThousandsSeparator; }
        }

        public string StrThousandsSeparatorColon
        {
            get { return Properties.Translated.Resources.StrThousandsSeparatorColon; }
        }

        public string StrThree
        {
            get { return Properties.Translated.Resources.StrThree; }
        }

        public string StrThreeWeeksAgo
        {
            get { return Properties.Translated.Resources.StrThreeWeeksAgo; }
        }

        public string StrThreeWeeksAway
        {
            get { return Properties.Translated.Resources.StrThreeWeeksAway; }
        }

        public string StrThumbnailColon
        {
            get { return Properties.Translated.Resources.StrThumbnailColon; }
        }

        public string StrThursday
        {
            get { return Properties.Translated.Resources.StrThursday; }
        }

        public string StrTIFFCompressionColon
        {
            get { return Properties.Translated.Resources.StrTIFFCompressionColon; }
        }

        public string StrTiltX
        {
            get { return Properties.Translated.Resources.StrTiltX; }
        }

        public string StrTiltY
        {
            get { return Properties.Translated.Resources.StrTiltY; }
        }

        public string StrTime
        {
            get { return Properties.Translated.Resources.StrTime; }
        }

        public string StrTimeColon
        {
            get { return Properties.Translated.Resources.StrTimeColon; }
        }

        public string StrTimeOptions
        {
            get { return Properties.Translated.Resources.StrTimeOptions; }
        }

        public string StrTimestampColonSpace
        {
            get { return Properties.Translated.Resources.StrTimestampColonSpace; }
        }

        public string StrTipXMLFileIsMissing
        {
            get { return Properties.Translated.Resources.StrTipXMLFileIsMissing; }
        }

        public string StrTitle2
        {
            get { return Properties.Translated.Resources.StrTitle2; }
        }

        public string StrTitleAskAttachLogsSupport
        {
            get { return Properties.Translated.Resources.StrTitleAskAttachLogsSupport; }
        }

        public string StrTitleBatchMatchAdvancedFormat
        {
            get { return Properties.Translated.Resources.StrTitleBatchMatchAdvancedFormat; }
        }

        public string StrTitleColon
        {
            get { return Properties.Translated.Resources.StrTitleColon; }
        }

        public string StrTitleConfirmOverwrite
        {
            get { return Properties.Translated.Resources.StrTitleConfirmOverwrite; }
        }

        public string StrTo
        {
            get { return Properties.Translated.Resources.StrTo; }
        }

        public string StrTo1
        {
            get { return Properties.Translated.Resources.StrTo1; }
        }

        public string StrToApplyAboveCustomColumnsNewPDFDocumentsClickSave
        {
            get { return Properties.Translated.Resources.StrToApplyAboveCustomColumnsNewPDFDocumentsClickSave; }
        }

        public string StrToBackground
        {
            get { return Properties.Translated.Resources.StrToBackground; }
        }

        public string StrToColon
        {
            get { return Properties.Translated.Resources.StrToColon; }
        }

        public string StrToColon_RangeContext
        {
            get { return Properties.Translated.Resources.StrToColon_RangeContext; }
        }

        public string StrToColon_LanguageContext
        {
            get { return Properties.Translated.Resources.StrToColon_LanguageContext; }
        }

        public string StrToday
        {
            get { return Properties.Translated.Resources.StrToday; }
        }

        public string StrToFile
        {
            get { return Properties.Translated.Resources.StrToFile; }
        }

        public string StrToggleCrossSection
        {
            get { return Properties.Translated.Resources.StrToggleCrossSection; }
        }

        public string StrToggleFullScreenWithViewMode
        {
            get { return Properties.Translated.Resources.StrToggleFullScreenWithViewMode; }
        }

        public string StrToggleMode
        {
            get { return Properties.Translated.Resources.StrToggleMode; }
        }

        public string StrTolerance
        {
            get { return Properties.Translated.Resources.StrTolerance; }
        }

        public string StrTomorrow
        {
            get { return Properties.Translated.Resources.StrTomorrow; }
        }

        public string StrTonerLow
        {
            get { return Properties.Translated.Resources.StrTonerLow; }
        }

        public string StrToolbar
        {
            get { return Properties.Translated.Resources.StrToolbar; }
        }

        public string StrToolbarColon
        {
            get { return Properties.Translated.Resources.StrToolbarColon; }
        }

        public string StrToolbarIntegrationOnly
        {
            get { return Properties.Translated.Resources.StrToolbarIntegrationOnly; }
        }

        public string StrToolbarIntegrationOnly1
        {
            get { return Properties.Translated.Resources.StrToolbarIntegrationOnly1; }
        }

        public string StrToolbars
        {
            get { return Properties.Translated.Resources.StrToolbars; }
        }

        public string StrToolChestItemMove
        {
            get { return Properties.Translated.Resources.StrToolChestItemMove; }
        }

        public string StrToolChestItemWouldYouLikeToMove
        {
            get { return Properties.Translated.Resources.StrToolChestItemWouldYouLikeToMove; }
        }

        public string StrToolChestReadyInCloud
        {
            get { return Properties.Translated.Resources.StrToolChestReadyInCloud; }
        }

        public string StrToolCommandName
        {
            get { return Properties.Translated.Resources.StrToolCommandName; }
        }

        public string StrTools
        {
            get { return Properties.Translated.Resources.StrTools; }
        }

        public string StrToolsAmp
        {
            get { return Properties.Translated.Resources.StrToolsAmp; }
        }

        public string StrToolset
        {
            get { return Properties.Translated.Resources.StrToolset; }
        }

        public string StrToolSetAlreadyExistsWouldYouLikeToOverwrite
        {
            get { return Properties.Translated.Resources.StrToolSetAlreadyExistsWouldYouLikeToOverwrite; }
        }

        public string StrToolSetAlreadyLoaded
        {
            get { return Properties.Translated.Resources.StrToolSetAlreadyLoaded; }
        }

        public string StrToolSetHasUnsavedChangesWouldYouLikeToSave
        {
            get { return Properties.Translated.Resources.StrToolSetHasUnsavedChangesWouldYouLikeToSave; }
        }

        public string StrToolSetLoadingPleaseTryAgainAfterCompleted
        {
            get { return Properties.Translated.Resources.StrToolSetLoadingPleaseTryAgainAfterCompleted; }
        }

        public string StrToolSetLock
        {
            get { return Properties.Translated.Resources.StrToolSetLock; }
        }

        public string StrToolSetNotInitalizedTryAgainLater
        {
            get { return Properties.Translated.Resources.StrToolSetNotInitalizedTryAgainLater; }
        }

        public string StrToolStripAdvancedText
        {
            get { return Properties.Translated.Resources.StrToolStripAdvancedText; }
        }

        public string StrToolStripSketch
        {
            get { return Properties.Translated.Resources.StrToolStripSketch; }
        }

        public string StrToolStripStudio
        {
            get { return Properties.Translated.Resources.StrToolStripStudio; }
        }

        public string StrToolStripZoom
        {
            get { return Properties.Translated.Resources.StrToolStripZoom; }
        }

        public string StrTooltipColon
        {
            get { return Properties.Translated.Resources.StrTooltipColon; }
        }

        public string StrToolTipIncludeQuantity
        {
            get { return Properties.Translated.Resources.StrToolTipIncludeQuantity; }
        }

        public string StrToolTipIncludeUnits
        {
            get { return Properties.Translated.Resources.StrToolTipIncludeUnits; }
        }

        public string StrTop
        {
            get { return Properties.Translated.Resources.StrTop; }
        }

        public string StrTopAlignment
        {
            get { return Properties.Translated.Resources.StrTopAlignment; }
        }

        public string StrTopColon
        {
            get { return Properties.Translated.Resources.StrTopColon; }
        }

        public string StrTopLevelBookmarks
        {
            get { return Properties.Translated.Resources.StrTopLevelBookmarks; }
        }

        public string StrTopLevelBookmarksOnly
        {
            get { return Properties.Translated.Resources.StrTopLevelBookmarksOnly; }
        }

        public string StrTopLevelOnlyBookmarks
        {
            get { return Properties.Translated.Resources.StrTopLevelOnlyBookmarks; }
        }

        public string StrTotalColon
        {
            get { return Properties.Translated.Resources.StrTotalColon; }
        }

        public string StrTotalFilesColon
        {
            get { return Properties.Translated.Resources.StrTotalFilesColon; }
        }

        public string StrTotalFoldersColon
        {
            get { return Properties.Translated.Resources.StrTotalFoldersColon; }
        }

        public string StrTotals
        {
            get { return Properties.Translated.Resources.StrTotals; }
        }

        public string StrTotalsColon
        {
            get { return Properties.Translated.Resources.StrTotalsColon; }
        }

        public string StrTotalSpaceColon
        {
            get { return Properties.Translated.Resources.StrTotalSpaceColon; }
        }

        public string StrTotalTime
        {
            get { return Properties.Translated.Resources.StrTotalTime; }
        }

        public string StrTotalUsersColon
        {
            get { return Properties.Translated.Resources.StrTotalUsersColon; }
        }

        public string StrTouchInputColon
        {
            get { return Properties.Translated.Resources.StrTouchInputColon; }
        }

        public string StrToWorkOffline
        {
            get { return Properties.Translated.Resources.StrToWorkOffline; }
        }

        public string StrTransactionAddAction
        {
            get { return Properties.Translated.Resources.StrTransactionAddAction; }
        }

        public string StrTransactionAddGlobalScript
        {
            get { return Properties.Translated.Resources.StrTransactionAddGlobalScript; }
        }

        public string StrTransactionAddItem
        {
            get { return Properties.Translated.Resources.StrTransactionAddItem; }
        }

        public string StrTransactionCalculationChanged
        {
            get { return Properties.Translated.Resources.StrTransactionCalculationChanged; }
        }

        public string StrTransactionChangeCheckBoxExportValue
        {
            get { return Properties.Translated.Resources.StrTransactionChangeCheckBoxExportValue; }
        }

        public string StrTransactionDeleteGlobalScript
        {
            get { return Properties.Translated.Resources.StrTransactionDeleteGlobalScript; }
        }

        public string StrTransactionDeleteItem
        {
            get { return Properties.Translated.Resources.StrTransactionDeleteItem; }
        }

        public string StrTransactionDetectFormFields
        {
            get { return Properties.Translated.Resources.StrTransactionDetectFormFields; }
        }

        public string StrTransactionEditCustomCalculationField
        {
            get { return Properties.Translated.Resources.StrTransactionEditCustomCalculationField; }
        }

        public string StrTransactionEditGlobalScript
        {
            get { return Properties.Translated.Resources.StrTransactionEditGlobalScript; }
        }

        public string StrTransactionEditSimplifiedFieldNotation
        {
            get { return Properties.Translated.Resources.StrTransactionEditSimplifiedFieldNotation; }
        }

        public string StrTransactionExportValueChanged
        {
            get { return Properties.Translated.Resources.StrTransactionExportValueChanged; }
        }

        public string StrTransactionMoveActionDown
        {
            get { return Properties.Translated.Resources.StrTransactionMoveActionDown; }
        }

        public string StrTransactionMoveActionUp
        {
            get { return Properties.Translated.Resources.StrTransactionMoveActionUp; }
        }

        public string StrTransactionMoveItemDown
        {
            get { return Properties.Translated.Resources.StrTransactionMoveItemDown; }
        }

        public string StrTransactionMoveItemUp
        {
            get { return Properties.Translated.Resources.StrTransactionMoveItemUp; }
        }

        public string StrTransactionNewFormat
        {
            get { return Properties.Translated.Resources.StrTransactionNewFormat; }
        }

        public string StrTransactionNoValidation
        {
            get { return Properties.Translated.Resources.StrTransactionNoValidation; }
        }

        public string StrTransactionOrderColumn
        {
            get { return Properties.Translated.Resources.StrTransactionOrderColumn; }
        }

        public string StrTransactionOrderRow
        {
            get { return Properties.Translated.Resources.StrTransactionOrderRow; }
        }
    }
}
