/*
 * Exposes a block of user-interface text as public read-only string properties, each of which
 * hands back the member of Resources that has exactly the same name. Nothing is stored, cached,
 * combined or transformed here, so each read returns what the Resources member yields at that
 * moment, and a change in that member shows up on the next read. All members have the same shape
 * and differ only in which resource they forward. Callers therefore depend on two things: the set
 * of property names, and the resource members those names point to.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// The result comes from one direct read of Resources.StrPrintingDocument. No field in this
        /// class holds the text, so repeated reads go back to Resources each time rather than
        /// reusing an earlier value.
        /// </summary>
        public string StrPrintingDocument
        {
            get { return Resources.StrPrintingDocument; }
        }

        /// <summary>
        /// Each property name matches its Resources member character for character. Renaming one
        /// side alone breaks the pairing: removing or renaming the resource member stops this line
        /// from compiling, while renaming only the property silently breaks every caller that used
        /// the old name.
        /// </summary>
        public string StrPrintingDocument1Of1filename
        {
            get { return Resources.StrPrintingDocument1Of1filename; }
        }

        /// <summary>
        /// There is no setter, so assigning to this or any other property here is a compile-time
        /// error. To change the text, change the resource member, not this class.
        /// </summary>
        public string StrPrintingEngineColon
        {
            get { return Resources.StrPrintingEngineColon; }
        }

        /// <summary>
        /// Singular and plural forms, such as this one and StrPrintingPages just below, are
        /// separate members with separate resources. Nothing here picks one form from a count; any
        /// caller that needs the right form must choose between the two properties itself.
        /// </summary>
        public string StrPrintingPage
        {
            get { return Resources.StrPrintingPage; }
        }

        public string StrPrintingPages
        {
            get { return Resources.StrPrintingPages; }
        }

        public string StrPrintLatestRevisions
        {
            get { return Resources.StrPrintLatestRevisions; }
        }

        public string StrPrintMarkupSummary
        {
            get { return Resources.StrPrintMarkupSummary; }
        }

        public string StrPrintOptions
        {
            get { return Resources.StrPrintOptions; }
        }

        public string StrPrintPopUps
        {
            get { return Resources.StrPrintPopUps; }
        }

        public string StrPrintPreviewEllipsis
        {
            get { return Resources.StrPrintPreviewEllipsis; }
        }

        public string StrPrintPreviousRevisions
        {
            get { return Resources.StrPrintPreviousRevisions; }
        }

        public string StrPrintProcessing
        {
            get { return Resources.StrPrintProcessing; }
        }

        /// <summary>
        /// A numeric suffix makes a separate entry, not an alias. StrPrintProcessing1 reads its own
        /// resource and can differ from StrPrintProcessing; switching a caller from one to the
        /// other can change the text shown.
        /// </summary>
        public string StrPrintProcessing1
        {
            get { return Resources.StrPrintProcessing1; }
        }

        public string StrPrintProgress
        {
            get { return Resources.StrPrintProgress; }
        }

        public string StrPrintQuality
        {
            get { return Resources.StrPrintQuality; }
        }

        /// <summary>
        /// Digits inside a name are just part of the identifier. No range or number is parsed or
        /// checked here; the getter forwards the resource text as it is.
        /// </summary>
        public string StrPrintRange150
        {
            get { return Resources.StrPrintRange150; }
        }

        public string StrPrintScalingColon
        {
            get { return Resources.StrPrintScalingColon; }
        }

        public string StrPrintStyle
        {
            get { return Resources.StrPrintStyle; }
        }

        public string StrPrintTarget
        {
            get { return Resources.StrPrintTarget; }
        }

        public string StrPrintVector
        {
            get { return Resources.StrPrintVector; }
        }

        public string StrPrintWindow
        {
            get { return Resources.StrPrintWindow; }
        }

        public string StrPrintWithMarkup
        {
            get { return Resources.StrPrintWithMarkup; }
        }

        public string StrPrintWorksheet
        {
            get { return Resources.StrPrintWorksheet; }
        }

        public string StrPriority
        {
            get { return Resources.StrPriority; }
        }

        public string StrPrivateData
        {
            get { return Resources.StrPrivateData; }
        }

        /// <summary>
        /// If the resource member yields null, that null passes straight through to the caller.
        /// There is no fallback to another key and no default text, so callers that may meet a
        /// missing value must handle null themselves.
        /// </summary>
        public string StrProblemWithTipsXMLInvalidHeader
        {
            get { return Resources.StrProblemWithTipsXMLInvalidHeader; }
        }

        public string StrProcess
        {
            get { return Resources.StrProcess; }
        }

        public string StrProcessAllContent
        {
            get { return Resources.StrProcessAllContent; }
        }

        public string StrProcessColor
        {
            get { return Resources.StrProcessColor; }
        }

        public string StrProcessDone
        {
            get { return Resources.StrProcessDone; }
        }

        public string StrProcessImages
        {
            get { return Resources.StrProcessImages; }
        }

        public string StrProcessing
        {
            get { return Resources.StrProcessing; }
        }

        /// <summary>
        /// StrProcessing and StrProcessing1 follow the same rule as the print pair above: each
        /// reads its own key, so editing one resource's text leaves the other unchanged.
        /// </summary>
        public string StrProcessing1
        {
            get { return Resources.StrProcessing1; }
        }

        public string StrProcessingColors
        {
            get { return Resources.StrProcessingColors; }
        }

        public string StrProcessingDefinitions
        {
            get { return Resources.StrProcessingDefinitions; }
        }

        public string StrProcessingEdges
        {
            get { return Resources.StrProcessingEdges; }
        }

        public string StrProcessingElement
        {
            get { return Resources.StrProcessingElement; }
        }

        /// <summary>
        /// StrProcessingElement2 does not derive from StrProcessingElement or
        /// StrProcessingSingleElement. Each of the three forwards its own resource member, and none
        /// falls back to another.
        /// </summary>
        public string StrProcessingElement2
        {
            get { return Resources.StrProcessingElement2; }
        }

        public string StrProcessingGeometry
        {
            get { return Resources.StrProcessingGeometry; }
        }

        public string StrProcessingItem
        {
            get { return Resources.StrProcessingItem; }
        }

        public string StrProcessingLayers
        {
            get { return Resources.StrProcessingLayers; }
        }

        public string StrProcessingMaterials
        {
            get { return Resources.StrProcessingMaterials; }
        }

        public string StrProcessingSingleElement
        {
            get { return Resources.StrProcessingSingleElement; }
        }

        public string StrProcessingTextures
        {
            get { return Resources.StrProcessingTextures; }
        }

        /// <summary>
        /// The getter returns the raw resource text and fills in no values. If the text holds
        /// placeholders, the caller must substitute them, and the number of arguments it passes has
        /// to match what the resource text expects.
        /// </summary>
        public string StrProcessingXofY
        {
            get { return Resources.StrProcessingXofY; }
        }

        public string StrProcessScannedContentOnly
        {
            get { return Resources.StrProcessScannedContentOnly; }
        }

        public string StrProcessTime
        {
            get { return Resources.StrProcessTime; }
        }

        public string StrProcessTypeColon
        {
            get { return Resources.StrProcessTypeColon; }
        }

        public string StrProcessWipeoutsTextMasksAndOLEObjects
        {
            get { return Resources.StrProcessWipeoutsTextMasksAndOLEObjects; }
        }

        /// <summary>
        /// This member and StrProcessWipeoutsTextMasksAndOLEObjects above differ by one letter in
        /// the name, and each forwards its own resource. They are independent, so editing or
        /// removing either one does not affect the other, and a caller bound to one never sees
        /// changes made to the other.
        /// </summary>
        public string StrProcessWipepoutsTextMasksAndOLEObjects
        {
            get { return Resources.StrProcessWipepoutsTextMasksAndOLEObjects; }
        }

        public string StrProductx
        {
            get { return Resources.StrProductx; }
        }

        public string StrProfile
        {
            get { return Resources.StrProfile; }
        }

        public string StrProfileAlreadyExists
        {
            get { return Resources.StrProfileAlreadyExists; }
        }

        /// <summary>
        /// A longer name that starts with the same words as StrProfileAlreadyExists is still a
        /// separate key. Nothing here joins the two texts; a caller that shows both must combine
        /// them itself.
        /// </summary>
        public string StrProfileAlreadyExistsDoYouWantToOverwrite
        {
            get { return Resources.StrProfileAlreadyExistsDoYouWantToOverwrite; }
        }

        public string StrProfileIsReadOnly
        {
            get { return Resources.StrProfileIsReadOnly; }
        }

        /// <summary>
        /// No validation happens here. This getter only returns stored text; any check on whether a
        /// name is blank, or contains invalid characters as the next member's name suggests, is
        /// done by whatever code decides to show these strings.
        /// </summary>
        public string StrProfileNameCannotBeBlank
        {
            get { return Resources.StrProfileNameCannotBeBlank; }
        }

        public string StrProfileNameContainsInvalidCharacters
        {
            get { return Resources.StrProfileNameContainsInvalidCharacters; }
        }

        public string StrProfiles
        {
            get { return Resources.StrProfiles; }
        }

        public string StrProgress
        {
            get { return Resources.StrProgress; }
        }

        /// <summary>
        /// StrProgress1 reads a different resource member from StrProgress, and the same holds for
        /// StrProgressColon below. Three members whose names share a stem are three separate
        /// strings, not one string used in three places.
        /// </summary>
        public string StrProgress1
        {
            get { return Resources.StrProgress1; }
        }

        public string StrProgressClosingApplication
        {
            get { return Resources.StrProgressClosingApplication; }
        }

        public string StrProgressClosingDocument
        {
            get { return Resources.StrProgressClosingDocument; }
        }

        public string StrProgressColon
        {
            get { return Resources.StrProgressColon; }
        }

        public string StrProgressConverting
        {
            get { return Resources.StrProgressConverting; }
        }

        public string StrProgressExportingModel
        {
            get { return Resources.StrProgressExportingModel; }
        }

        public string StrProgressInitializing
        {
            get { return Resources.StrProgressInitializing; }
        }

        public string StrProgressLoadingApplication
        {
            get { return Resources.StrProgressLoadingApplication; }
        }

        public string StrProgressLoadingPages
        {
            get { return Resources.StrProgressLoadingPages; }
        }

        /// <summary>
        /// Each progress-related getter returns a static label only. No progress value, percentage
        /// or count passes through this class.
        /// </summary>
        public string StrProgressSaving
        {
            get { return Resources.StrProgressSaving; }
        }

        public string StrProgressValidating
        {
            get { return Resources.StrProgressValidating; }
        }

        public string StrProject
        {
            get { return Resources.StrProject; }
        }

        public string StrProjectAndDrawing
        {
            get { return Resources.StrProjectAndDrawing; }
        }

        public string StrProjectCopy
        {
            get { return Resources.StrProjectCopy; }
        }

        public string StrProjectDeleteDescription
        {
            get { return Resources.StrProjectDeleteDescription; }
        }

        public string StrProjectDeleteFile
        {
            get { return Resources.StrProjectDeleteFile; }
        }

        public string StrProjectDeleteFolder
        {
            get { return Resources.StrProjectDeleteFolder; }
        }

        public string StrProjectDescription
        {
            get { return Resources.StrProjectDescription; }
        }

        public string StrProjectFileExists
        {
            get { return Resources.StrProjectFileExists; }
        }

        public string StrProjectFiles
        {
            get { return Resources.StrProjectFiles; }
        }

        public string StrProjectID
        {
            get { return Resources.StrProjectID; }
        }

        /// <summary>
        /// StrProjectID, StrProjectID1, StrProjectID2 and StrProjectIdColon are four distinct
        /// members bound to four distinct resources. C# names are case-sensitive, so StrProjectID
        /// and StrProjectIdColon cannot be confused by the compiler even though their stems differ
        /// only in case.
        /// </summary>
        public string StrProjectID1
        {
            get { return Resources.StrProjectID1; }
        }

        public string StrProjectID2
        {
            get { return Resources.StrProjectID2; }
        }

        public string StrProjectIdColon
        {
            get { return Resources.StrProjectIdColon; }
        }

        public string StrProjectInformation
        {
            get { return Resources.StrProjectInformation; }
        }

        public string StrProjectInvitation
        {
            get { return Resources.StrProjectInvitation; }
        }

        public string StrProjectInvitation1
        {
            get { return Resources.StrProjectInvitation1; }
        }

        public string StrProjectionColon
        {
            get { return Resources.StrProjectionColon; }
        }

        public string StrProjectName
        {
            get { return Resources.StrProjectName; }
        }

        public string StrProjectName1
        {
            get { return Resources.StrProjectName1; }
        }

        /// <summary>
        /// Like the ID entries, StrProjectName1 and StrProjectName2 are their own keys. A caller
        /// needs to choose the one whose resource holds the intended text, because nothing here
        /// maps one onto another.
        /// </summary>
        public string StrProjectName2
        {
            get { return Resources.StrProjectName2; }
        }

        public string StrProjectNameColon
        {
            get { return Resources.StrProjectNameColon; }
        }

        public string StrProjectNumber
        {
            get { return Resources.StrProjectNumber; }
        }

        public string StrProjectPath
        {
            get { return Resources.StrProjectPath; }
        }

        public string StrProjectRoot
        {
            get { return Resources.StrProjectRoot; }
        }

        public string StrProjects
        {
            get { return Resources.StrProjects; }
        }

        public string StrProjectSettings
        {
            get { return Resources.StrProjectSettings; }
        }

        public string StrProjectSize
        {
            get { return Resources.StrProjectSize; }
        }

        public string StrProjectSizeColon
        {
            get { return Resources.StrProjectSizeColon; }
        }

        public string StrProjectTemplates
        {
            get { return Resources.StrProjectTemplates; }
        }

        public string StrProjectURL
        {
            get { return Resources.StrProjectURL; }
        }

        public string StrProjectWise
        {
            get { return Resources.StrProjectWise; }
        }

        /// <summary>
        /// Capitalisation in a name is kept exactly as written. Because identifiers are
        /// case-sensitive, a caller that writes this member with different casing refers to a
        /// different member, or to none at all, and the compiler rejects it.
        /// </summary>
        public string StrProjectwiseDocumentsNotSupported
        {
            get { return Resources.StrProjectwiseDocumentsNotSupported; }
        }

        public string StrProjectWiseInitializationTimedOut
        {
            get { return Resources.StrProjectWiseInitializationTimedOut; }
        }

        public string StrProjectWiseOverwrite
        {
            get { return Resources.StrProjectWiseOverwrite; }
        }

        public string StrProjectWiseProperties
        {
            get { return Resources.StrProjectWiseProperties; }
        }

        public string StrProjectWiseV10
        {
            get { return Resources.StrProjectWiseV10; }
        }

        public string StrProjectWiseV8I
        {
            get { return Resources.StrProjectWiseV8I; }
        }

        /// <summary>
        /// An underscore plus digit suffix, as here and in the next few members, forms its own
        /// identifier and its own resource pairing. It is not a numbered overload of a similarly
        /// named member.
        /// </summary>
        public string StrProjectWiseV8i_1
        {
            get { return Resources.StrProjectWiseV8i_1; }
        }

        public string StrProjectWiseV8Xm
        {
            get { return Resources.StrProjectWiseV8Xm; }
        }

        public string StrProjectWiseV8XM_1
        {
            get { return Resources.StrProjectWiseV8XM_1; }
        }

        public string StrPromptColon
        {
            get { return Resources.StrPromptColon; }
        }

        public string StrPromptForCheckinComments
        {
            get { return Resources.StrPromptForCheckinComments; }
        }

        public string StrPromptForCheckoutInIE
        {
            get { return Resources.StrPromptForCheckoutInIE; }
        }

        public string StrPromptForFileName
        {
            get { return Resources.StrPromptForFileName; }
        }

        public string StrPromptForPasswordsAtCreation
        {
            get { return Resources.StrPromptForPasswordsAtCreation; }
        }

        public string StrPromptForTemplateSelection
        {
            get { return Resources.StrPromptForTemplateSelection; }
        }

        public string StrPromptUserIfFileIsLocked
        {
            get { return Resources.StrPromptUserIfFileIsLocked; }
        }

        /// <summary>
        /// StrPromptUserIfFileIsLocked1 has no link to StrPromptUserIfFileIsLocked beyond a shared
        /// name prefix. Each getter reads its own member, so they can hold different text.
        /// </summary>
        public string StrPromptUserIfFileIsLocked1
        {
            get { return Resources.StrPromptUserIfFileIsLocked1; }
        }

        public string StrPropertiesEllipsis
        {
            get { return Resources.StrPropertiesEllipsis; }
        }

        public string StrPropertiesMode
        {
            get { return Resources.StrPropertiesMode; }
        }

        public string StrProperty
        {
            get { return Resources.StrProperty; }
        }

        public string StrProportional
        {
            get { return Resources.StrProportional; }
        }

        public string StrProtectedByPassword
        {
            get { return Resources.StrProtectedByPassword; }
        }

        public string StrProvideMeaningFulTagName
        {
            get { return Resources.StrProvideMeaningFulTagName; }
        }

        /// <summary>
        /// StrPROVIDER in capitals and StrProviderColon are separate identifiers. Case-sensitive
        /// lookup means neither can stand in for the other, and a reference written with the wrong
        /// case fails to compile instead of quietly reading the other string.
        /// </summary>
        public string StrPROVIDER
        {
            get { return Resources.StrPROVIDER; }
        }

        public string StrProviderColon
        {
            get { return Resources.StrProviderColon; }
        }

        public string StrPt
        {
            get { return Resources.StrPt; }
        }

        public string StrPublicID
        {
            get { return Resources.StrPublicID; }
        }

        public string StrPublish
        {
            get { return Resources.StrPublish; }
        }

        public string StrPublished
        {
            get { return Resources.StrPublished; }
        }

        public string StrPublishCompressed15
        {
            get { return Resources.StrPublishCompressed15; }
        }

        public string StrPublishWithoutRevisions
        {
            get { return Resources.StrPublishWithoutRevisions; }
        }

        public string StrPunchkeyImport
        {
            get { return Resources.StrPunchkeyImport; }
        }

        public string StrPush
        {
            get { return Resources.StrPush; }
        }

        /// <summary>
        /// Members are listed roughly in name order, but not strictly, since this one follows
        /// StrPush. Find a member by its name rather than by its position before adding a neighbour
        /// or removing a duplicate.
        /// </summary>
        public string StrPpi
        {
            get { return Resources.StrPpi; }
        }

        public string StrQuality
        {
            get { return Resources.StrQuality; }
        }

        public string StrQualityColon
        {
            get { return Resources.StrQualityColon; }
        }

        public string StrQuantity
        {
            get { return Resources.StrQuantity; }
        }

        public string StrQuarterInch
        {
            get { return Resources.StrQuarterInch; }
        }

        public string StrQueryNotUnique
        {
            get { return Resources.StrQueryNotUnique; }
        }

        public string StrQuestionExportUserDefinedColumns
        {
            get { return Resources.StrQuestionExportUserDefinedColumns; }
        }

        public string StrQuestionImportUserDefinedColumns
        {
            get { return Resources.StrQuestionImportUserDefinedColumns; }
        }

        public string StrQuestionRemoveRecentFile
        {
            get { return Resources.StrQuestionRemoveRecentFile; }
        }

        /// <summary>
        /// Whatever stands in for the X in this name is not supplied here. The getter hands out the
        /// stored text unchanged, and any insertion is left to the caller.
        /// </summary>
        public string StrQueuedX
        {
            get { return Resources.StrQueuedX; }
        }

        public string StrR
        {
            get { return Resources.StrR; }
        }

        /// <summary>
        /// StrR and StrR1 are two members with two resources. As with every getter here, the result
        /// is exactly the Resources member of the same name, with nothing derived from it.
        /// </summary>
        public string StrR1
        {
            get { return Resources.StrR1; }
        }

        public string StrRadiusCenter
        {
            get { return Resources.StrRadiusCenter; }
        }

        public string StrRadiusMeasurementProperties
        {
            get { return Resources.StrRadiusMeasurementProperties; }
        }

        public string StrRadiusThreePoint
        {
            get { return Resources.StrRadiusThreePoint; }
        }

        public string StrRamDrive
        {
            get { return Resources.StrRamDrive; }
        }

        public string StrRandom
        {
            get { return Resources.StrRandom; }
        }

        public string StrRangeColon
        {
            get { return Resources.StrRangeColon; }
        }

        public string StrRarely
        {
            get { return Resources.StrRarely; }
        }

        public string StrRarelyRaster
        {
            get { return Resources.StrRarelyRaster; }
        }

        public string StrRasterizeGridColon
        {
            get { return Resources.StrRasterizeGridColon; }
        }

        public string StrRasterProcessing
        {
            get { return Resources.StrRasterProcessing; }
        }

        public string StrRasterQualityColon
        {
            get { return Resources.StrRasterQualityColon; }
        }

        public string StrRAW
        {
            get { return Resources.StrRAW; }
        }

        public string StrRead
        {
            get { return Resources.StrRead; }
        }

        public string StrReadDesc
        {
            get { return Resources.StrReadDesc; }
        }

        public string StrReadingMarkup
        {
            get { return Resources.StrReadingMarkup; }
        }

        public string StrReadingOptions
        {
            get { return Resources.StrReadingOptions; }
        }

        public string StrReadingTags
        {
            get { return Resources.StrReadingTags; }
        }

        /// <summary>
        /// The name describes the resource text, not this member's behaviour. Like every member
        /// here, it is getter-only regardless of its name.
        /// </summary>
        public string StrReadOnly
        {
            get { return Resources.StrReadOnly; }
        }

        public string StrReadWrite
        {
            get { return Resources.StrReadWrite; }
        }

        public string StrReadWriteDelete
        {
            get { return Resources.StrReadWriteDelete; }
        }

        public string StrReadWriteDeleteDesc
        {
            get { return Resources.StrReadWriteDeleteDesc; }
        }

        public string StrReadWriteDesc
        {
            get { return Resources.StrReadWriteDesc; }
        }

        public string StrReady
        {
            get { return Resources.StrReady; }
        }

        public string StrReason
        {
            get { return Resources.StrReason; }
        }

        public string StrReasonColon
        {
            get { return Resources.StrReasonColon; }
        }

        /// <summary>
        /// The getter returns the resource text unformatted, even though the name mentions a
        /// format. Any format arguments are applied by the caller, and passing too few for the
        /// placeholders in the text would make standard .NET formatting throw a FormatException at
        /// that point, not here.
        /// </summary>
        public string StrReasonFormat
        {
            get { return Resources.StrReasonFormat; }
        }

        public string StrRebuild
        {
            get { return Resources.StrRebuild; }
        }

        public string StrRebuildMarkups
        {
            get { return Resources.StrRebuildMarkups; }
        }

        public string StrRebuildSequencesInDocument
        {
            get { return Resources.StrRebuildSequencesInDocument; }
        }

        public string StrRecalculate
        {
            get { return Resources.StrRecalculate; }
        }

        public string StrRecalculateMeasurements
        {
            get { return Resources.StrRecalculateMeasurements; }
        }

        public string StrRecent
        {
            get { return Resources.StrRecent; }
        }

        public string StrRecentAmpEllipsis
        {
            get { return Resources.StrRecentAmpEllipsis; }
        }

        public string StrRecentEllipsis
        {
            get { return Resources.StrRecentEllipsis; }
        }

        /// <summary>
        /// Only the label text comes through this member. No limit value is stored or checked in
        /// this class, so any number shown next to this label comes from elsewhere.
        /// </summary>
        public string StrRecentHistoryLimitColon
        {
            get { return Resources.StrRecentHistoryLimitColon; }
        }

        public string StrRecentlyAccessed
        {
            get { return Resources.StrRecentlyAccessed; }
        }

        public string StrRecents
        {
            get { return Resources.StrRecents; }
        }

        public string StrRecentTools
        {
            get { return Resources.StrRecentTools; }
        }

        public string StrRecognitionLanguages
        {
            get { return Resources.StrRecognitionLanguages; }
        }

        public string StrReconnected
        {
            get { return Resources.StrReconnected; }
        }

        public string StrReconstructionMode
        {
            get { return Resources.StrReconstructionMode; }
        }

        public string StrReconstructionModeColon
        {
            get { return Resources.StrReconstructionModeColon; }
        }

        public string StrRecord
        {
            get { return Resources.StrRecord; }
        }

        public string StrRecordSummary
        {
            get { return Resources.StrRecordSummary; }
        }

        public string StrRecover
        {
            get { return Resources.StrRecover; }
        }

        public string StrRecoverPathNew
        {
            get { return Resources.StrRecoverPathNew; }
        }

        /// <summary>
        /// Each recover status key is a separate member. Picking which status text to show depends
        /// on a decision made outside these getters, which only return fixed text for a given name.
        /// </summary>
        public string StrRecoverStatusFound
        {
            get { return Resources.StrRecoverStatusFound; }
        }

        public string StrRecoverStatusInvalid
        {
            get { return Resources.StrRecoverStatusInvalid; }
        }

        public string StrRecoverStatusNotFound
        {
            get { return Resources.StrRecoverStatusNotFound; }
        }

        public string StrRecoverStatusRemove
        {
            get { return Resources.StrRecoverStatusRemove; }
        }

        public string StrRecoverUnsavedChanges
        {
            get { return Resources.StrRecoverUnsavedChanges; }
        }

        public string StrRectangleProperties
        {
            get { return Resources.StrRectangleProperties; }
        }

        public string StrRectangleSketchToScaleProperties
        {
            get { return Resources.StrRectangleSketchToScaleProperties; }
        }

        public string StrRed
        {
            get { return Resources.StrRed; }
        }

        public string StrRedactColorColon
        {
            get { return Resources.StrRedactColorColon; }
        }

        /// <summary>
        /// The getter returns text only. No redaction code, color or filter setting is read or
        /// stored here.
        /// </summary>
        public string StrRedactionCodeColon
        {
            get { return Resources.StrRedactionCodeColon; }
        }

        public string StrRedactionCodeEditor
        {
            get { return Resources.StrRedactionCodeEditor; }
        }

        public string StrRedactionFilters
        {
            get { return Resources.StrRedactionFilters; }
        }

        public string StrRedactionFiltersMayNotRemoveAllContentMarkedFor
        {
            get { return Resources.StrRedactionFiltersMayNotRemoveAllContentMarkedFor; }
        }

        public string StrRedactionOptions
        {
            get { return Resources.StrRedactionOptions; }
        }

        public string StrRedactionProgress
        {
            get { return Resources.StrRedactionProgress; }
        }

        public string StrRedactProperties
        {
            get { return Resources.StrRedactProperties; }
        }

        public string StrRedo
        {
            get { return Resources.StrRedo; }
        }

        public string StrReduce3DContentDPI
        {
            get { return Resources.StrReduce3DContentDPI; }
        }

        public string StrReduceFileSizeCustomSettings
        {
            get { return Resources.StrReduceFileSizeCustomSettings; }
        }

        /// <summary>
        /// The resource name is used exactly as written. Correcting the spelling in the property
        /// name alone would stop it matching its Resources member, so the two names must change
        /// together.
        /// </summary>
        public string StrReduceFileSizeMantainRevisionsQuestion
        {
            get { return Resources.StrReduceFileSizeMantainRevisionsQuestion; }
        }

        public string StrReduceFileSizeResults
        {
            get { return Resources.StrReduceFileSizeResults; }
        }

        public string StrReduceIconSize
        {
            get { return Resources.StrReduceIconSize; }
        }

        public string StrReduceThumbnailSize
        {
            get { return Resources.StrReduceThumbnailSize; }
        }

        public string StrReducingFileSize
        {
            get { return Resources.StrReducingFileSize; }
        }

        public string StrRefineColors
        {
            get { return Resources.StrRefineColors; }
        }

        public string StrRefinedTemplate
        {
            get { return Resources.StrRefinedTemplate; }
        }

        /// <summary>
        /// Like every other member here, this getter has no side effects and no state of its own,
        /// so reading it from several threads at once touches nothing in this class. Whether the
        /// underlying resource read is thread-safe depends on Resources.
        /// </summary>
        public string StrRefreshingHierarchy
        {
            get { return Resources.StrRefreshingHierarchy; }
        }
    }
}
