/*
 * Exposes localized display text for one run of resource keys, StrPrinterMonitor through
 * StrRedactionProgress, as read-only instance properties on the sealed partial class Translated.
 * Every getter is a single expression that returns the member of the same name on
 * Core.Localization.Properties.Translated.Resources, with no field, cache, formatting or fallback
 * in between. No getter touches instance state, so every instance of Translated returns the same
 * text for a given key. The only link between members is that each property name must also exist
 * on the resource accessor. Callers read a property, then do any formatting, choice between
 * variants or display themselves.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// The body names the resource member through a qualified path because, inside this class,
        /// a bare Translated binds to this class itself, so Translated.Resources would be looked up
        /// on this class. The leading Core resolves through the enclosing Mirilix namespace, so the
        /// path reaches Mirilix.Core.Localization.Properties.Translated.Resources and not any
        /// member of this class.
        /// </summary>
        public string StrPrinterMonitor { get { return Core.Localization.Properties.Translated.Resources.StrPrinterMonitor; } }

        /// <summary>
        /// In every getter of this class, the property name and the resource member name are
        /// identical. Renaming one side alone stops the build, so renaming a resource key means
        /// editing this body too, and renaming the property also means updating every caller that
        /// uses the old name.
        /// </summary>
        public string StrPrinterOptions { get { return Core.Localization.Properties.Translated.Resources.StrPrinterOptions; } }

        /// <summary>
        /// Each read goes back to the resource accessor; no field keeps the text. There is nothing
        /// to initialise before first use and nothing to refresh if the accessor starts returning
        /// different text, because the next read simply picks up whatever it yields then.
        /// </summary>
        public string StrPrinterPageManager { get { return Core.Localization.Properties.Translated.Resources.StrPrinterPageManager; } }

        public string StrPrinterSetup { get { return Core.Localization.Properties.Translated.Resources.StrPrinterSetup; } }

        /// <summary>
        /// StrPrintGrid, StrPrintImage and StrPrintImageVectorGrid are three independent entries.
        /// The longer name is its own key and is not built from the two shorter ones, since the
        /// getter does a plain return with no joining of strings.
        /// </summary>
        public string StrPrintGrid { get { return Core.Localization.Properties.Translated.Resources.StrPrintGrid; } }

        public string StrPrintImage { get { return Core.Localization.Properties.Translated.Resources.StrPrintImage; } }

        public string StrPrintImageVectorGrid { get { return Core.Localization.Properties.Translated.Resources.StrPrintImageVectorGrid; } }

        public string StrPrinting { get { return Core.Localization.Properties.Translated.Resources.StrPrinting; } }

        /// <summary>
        /// StrPrinting and StrPrintingColon read two different resource members. The getter appends
        /// no punctuation, so any colon in the colon variant comes from the stored resource text
        /// and not from this code.
        /// </summary>
        public string StrPrintingColon { get { return Core.Localization.Properties.Translated.Resources.StrPrintingColon; } }

        public string StrPrintingDocument { get { return Core.Localization.Properties.Translated.Resources.StrPrintingDocument; } }

        /// <summary>
        /// The text comes back exactly as stored. If it holds placeholders, nothing here fills
        /// them, so a caller that formats it supplies the arguments, and a placeholder index beyond
        /// the arguments given makes string.Format throw FormatException at that caller, not in
        /// this getter.
        /// </summary>
        public string StrPrintingDocument1Of1filename { get { return Core.Localization.Properties.Translated.Resources.StrPrintingDocument1Of1filename; } }

        public string StrPrintingEngineColon { get { return Core.Localization.Properties.Translated.Resources.StrPrintingEngineColon; } }

        /// <summary>
        /// StrPrintingPage and the StrPrintingPages getter below are separate keys. No count is
        /// passed in and nothing branches here, so choosing between the singular and plural entry
        /// is up to the code that reads them.
        /// </summary>
        public string StrPrintingPage { get { return Core.Localization.Properties.Translated.Resources.StrPrintingPage; } }

        public string StrPrintingPages { get { return Core.Localization.Properties.Translated.Resources.StrPrintingPages; } }

        public string StrPrintLatestRevisions { get { return Core.Localization.Properties.Translated.Resources.StrPrintLatestRevisions; } }

        /// <summary>
        /// Like its neighbours, this property takes no arguments and has no side effects, so
        /// reading it any number of times, in any order, gives the same result for a given state of
        /// the resource accessor.
        /// </summary>
        public string StrPrintMarkupSummary { get { return Core.Localization.Properties.Translated.Resources.StrPrintMarkupSummary; } }

        public string StrPrintOptions { get { return Core.Localization.Properties.Translated.Resources.StrPrintOptions; } }

        public string StrPrintPopUps { get { return Core.Localization.Properties.Translated.Resources.StrPrintPopUps; } }

        public string StrPrintPreviewEllipsis { get { return Core.Localization.Properties.Translated.Resources.StrPrintPreviewEllipsis; } }

        public string StrPrintPreviousRevisions { get { return Core.Localization.Properties.Translated.Resources.StrPrintPreviousRevisions; } }

        public string StrPrintProcessing { get { return Core.Localization.Properties.Translated.Resources.StrPrintProcessing; } }

        /// <summary>
        /// StrPrintProcessing1 is read under its own key, apart from StrPrintProcessing above. The
        /// two entries may or may not hold the same text, so pointing a caller from one to the
        /// other can change what it displays.
        /// </summary>
        public string StrPrintProcessing1 { get { return Core.Localization.Properties.Translated.Resources.StrPrintProcessing1; } }

        public string StrPrintProgress { get { return Core.Localization.Properties.Translated.Resources.StrPrintProgress; } }

        public string StrPrintQuality { get { return Core.Localization.Properties.Translated.Resources.StrPrintQuality; } }

        public string StrPrintRange150 { get { return Core.Localization.Properties.Translated.Resources.StrPrintRange150; } }

        public string StrPrintScalingColon { get { return Core.Localization.Properties.Translated.Resources.StrPrintScalingColon; } }

        public string StrPrintStyle { get { return Core.Localization.Properties.Translated.Resources.StrPrintStyle; } }

        public string StrPrintTarget { get { return Core.Localization.Properties.Translated.Resources.StrPrintTarget; } }

        public string StrPrintVector { get { return Core.Localization.Properties.Translated.Resources.StrPrintVector; } }

        public string StrPrintWindow { get { return Core.Localization.Properties.Translated.Resources.StrPrintWindow; } }

        public string StrPrintWithMarkup { get { return Core.Localization.Properties.Translated.Resources.StrPrintWithMarkup; } }

        public string StrPrintWorksheet { get { return Core.Localization.Properties.Translated.Resources.StrPrintWorksheet; } }

        public string StrPriority { get { return Core.Localization.Properties.Translated.Resources.StrPriority; } }

        public string StrPrivateData { get { return Core.Localization.Properties.Translated.Resources.StrPrivateData; } }

        /// <summary>
        /// Reading this property checks nothing and throws nothing of its own. It only yields text,
        /// whatever condition its name refers to, so detecting that condition and deciding when to
        /// show the text happen where the property is read.
        /// </summary>
        public string StrProblemWithTipsXMLInvalidHeader { get { return Core.Localization.Properties.Translated.Resources.StrProblemWithTipsXMLInvalidHeader; } }

        public string StrProcess { get { return Core.Localization.Properties.Translated.Resources.StrProcess; } }

        public string StrProcessAllContent { get { return Core.Localization.Properties.Translated.Resources.StrProcessAllContent; } }

        public string StrProcessColor { get { return Core.Localization.Properties.Translated.Resources.StrProcessColor; } }

        public string StrProcessDone { get { return Core.Localization.Properties.Translated.Resources.StrProcessDone; } }

        public string StrProcessImages { get { return Core.Localization.Properties.Translated.Resources.StrProcessImages; } }

        public string StrProcessing { get { return Core.Localization.Properties.Translated.Resources.StrProcessing; } }

        /// <summary>
        /// StrProcessing1 and StrProcessing just above it are distinct identifiers backed by
        /// distinct resource members. Deleting either getter breaks the callers that use that exact
        /// name, even if the texts happen to match.
        /// </summary>
        public string StrProcessing1 { get { return Core.Localization.Properties.Translated.Resources.StrProcessing1; } }

        public string StrProcessingColors { get { return Core.Localization.Properties.Translated.Resources.StrProcessingColors; } }

        public string StrProcessingDefinitions { get { return Core.Localization.Properties.Translated.Resources.StrProcessingDefinitions; } }

        public string StrProcessingEdges { get { return Core.Localization.Properties.Translated.Resources.StrProcessingEdges; } }

        public string StrProcessingElement { get { return Core.Localization.Properties.Translated.Resources.StrProcessingElement; } }

        /// <summary>
        /// The trailing 2 is part of the key as it stands. No StrProcessingElement1 appears among
        /// these getters, so the digit is not an index into a numbered series here; it reads its
        /// own entry like every other property.
        /// </summary>
        public string StrProcessingElement2 { get { return Core.Localization.Properties.Translated.Resources.StrProcessingElement2; } }

        public string StrProcessingGeometry { get { return Core.Localization.Properties.Translated.Resources.StrProcessingGeometry; } }

        public string StrProcessingItem { get { return Core.Localization.Properties.Translated.Resources.StrProcessingItem; } }

        public string StrProcessingLayers { get { return Core.Localization.Properties.Translated.Resources.StrProcessingLayers; } }

        public string StrProcessingMaterials { get { return Core.Localization.Properties.Translated.Resources.StrProcessingMaterials; } }

        public string StrProcessingSingleElement { get { return Core.Localization.Properties.Translated.Resources.StrProcessingSingleElement; } }

        public string StrProcessingTextures { get { return Core.Localization.Properties.Translated.Resources.StrProcessingTextures; } }

        /// <summary>
        /// This getter takes no arguments, so any values its key refers to are inserted by the
        /// caller after reading the returned text, typically through its own formatting step.
        /// </summary>
        public string StrProcessingXofY { get { return Core.Localization.Properties.Translated.Resources.StrProcessingXofY; } }

        public string StrProcessScannedContentOnly { get { return Core.Localization.Properties.Translated.Resources.StrProcessScannedContentOnly; } }

        public string StrProcessTime { get { return Core.Localization.Properties.Translated.Resources.StrProcessTime; } }

        public string StrProcessTypeColon { get { return Core.Localization.Properties.Translated.Resources.StrProcessTypeColon; } }

        public string StrProcessWipeoutsTextMasksAndOLEObjects { get { return Core.Localization.Properties.Translated.Resources.StrProcessWipeoutsTextMasksAndOLEObjects; } }

        public string StrProcessWipepoutsTextMasksAndOLEObjects { get { return Core.Localization.Properties.Translated.Resources.StrProcessWipepoutsTextMasksAndOLEObjects; } }

        public string StrProductx { get { return Core.Localization.Properties.Translated.Resources.StrProductx; } }

        public string StrProfile { get { return Core.Localization.Properties.Translated.Resources.StrProfile; } }

        /// <summary>
        /// StrProfileAlreadyExists and StrProfileAlreadyExistsDoYouWantToOverwrite are separate
        /// entries. This class holds no logic that picks between them, so which one a caller shows
        /// depends only on the name it reads.
        /// </summary>
        public string StrProfileAlreadyExists { get { return Core.Localization.Properties.Translated.Resources.StrProfileAlreadyExists; } }

        public string StrProfileAlreadyExistsDoYouWantToOverwrite { get { return Core.Localization.Properties.Translated.Resources.StrProfileAlreadyExistsDoYouWantToOverwrite; } }

        public string StrProfileIsReadOnly { get { return Core.Localization.Properties.Translated.Resources.StrProfileIsReadOnly; } }

        /// <summary>
        /// No profile-name validation happens in this class. StrProfileNameCannotBeBlank and the
        /// StrProfileNameContainsInvalidCharacters getter below only return text, and any checking
        /// of a name is done by the code that reads them.
        /// </summary>
        public string StrProfileNameCannotBeBlank { get { return Core.Localization.Properties.Translated.Resources.StrProfileNameCannotBeBlank; } }

        public string StrProfileNameContainsInvalidCharacters { get { return Core.Localization.Properties.Translated.Resources.StrProfileNameContainsInvalidCharacters; } }

        public string StrProfiles { get { return Core.Localization.Properties.Translated.Resources.StrProfiles; } }

        public string StrProgress { get { return Core.Localization.Properties.Translated.Resources.StrProgress; } }

        /// <summary>
        /// StrProgress1 is independent of StrProgress and of StrProgressColon further down. All
        /// three read their own resource members, and none is derived from another by this code.
        /// </summary>
        public string StrProgress1 { get { return Core.Localization.Properties.Translated.Resources.StrProgress1; } }

        public string StrProgressClosingApplication { get { return Core.Localization.Properties.Translated.Resources.StrProgressClosingApplication; } }

        public string StrProgressClosingDocument { get { return Core.Localization.Properties.Translated.Resources.StrProgressClosingDocument; } }

        public string StrProgressColon { get { return Core.Localization.Properties.Translated.Resources.StrProgressColon; } }

        /// <summary>
        /// Because nothing is cached here, a loop that reads one of these progress texts on every
        /// step makes one accessor read per step. A caller that needs the same text many times can
        /// hold the returned string itself.
        /// </summary>
        public string StrProgressConverting { get { return Core.Localization.Properties.Translated.Resources.StrProgressConverting; } }

        public string StrProgressExportingModel { get { return Core.Localization.Properties.Translated.Resources.StrProgressExportingModel; } }

        public string StrProgressInitializing { get { return Core.Localization.Properties.Translated.Resources.StrProgressInitializing; } }

        /// <summary>
        /// StrProgressLoadingApplication, like the other progress getters around it, has no
        /// dependency on any earlier property read, so progress texts can be requested in any
        /// order.
        /// </summary>
        public string StrProgressLoadingApplication { get { return Core.Localization.Properties.Translated.Resources.StrProgressLoadingApplication; } }

        public string StrProgressLoadingPages { get { return Core.Localization.Properties.Translated.Resources.StrProgressLoadingPages; } }

        public string StrProgressSaving { get { return Core.Localization.Properties.Translated.Resources.StrProgressSaving; } }

        public string StrProgressValidating { get { return Core.Localization.Properties.Translated.Resources.StrProgressValidating; } }

        public string StrProject { get { return Core.Localization.Properties.Translated.Resources.StrProject; } }

        public string StrProjectAndDrawing { get { return Core.Localization.Properties.Translated.Resources.StrProjectAndDrawing; } }

        public string StrProjectCopy { get { return Core.Localization.Properties.Translated.Resources.StrProjectCopy; } }

        public string StrProjectDeleteDescription { get { return Core.Localization.Properties.Translated.Resources.StrProjectDeleteDescription; } }

        public string StrProjectDeleteFile { get { return Core.Localization.Properties.Translated.Resources.StrProjectDeleteFile; } }

        public string StrProjectDeleteFolder { get { return Core.Localization.Properties.Translated.Resources.StrProjectDeleteFolder; } }

        public string StrProjectDescription { get { return Core.Localization.Properties.Translated.Resources.StrProjectDescription; } }

        public string StrProjectFileExists { get { return Core.Localization.Properties.Translated.Resources.StrProjectFileExists; } }

        public string StrProjectFiles { get { return Core.Localization.Properties.Translated.Resources.StrProjectFiles; } }

        public string StrProjectID { get { return Core.Localization.Properties.Translated.Resources.StrProjectID; } }

        /// <summary>
        /// StrProjectID, StrProjectID1 and StrProjectIdColon are three distinct identifiers. C#
        /// names are case-sensitive, so ID and Id do not collide, and each resource member must
        /// carry exactly the same casing for its getter to compile.
        /// </summary>
        public string StrProjectID1 { get { return Core.Localization.Properties.Translated.Resources.StrProjectID1; } }

        public string StrProjectIdColon { get { return Core.Localization.Properties.Translated.Resources.StrProjectIdColon; } }

        public string StrProjectInformation { get { return Core.Localization.Properties.Translated.Resources.StrProjectInformation; } }

        public string StrProjectInvitation { get { return Core.Localization.Properties.Translated.Resources.StrProjectInvitation; } }

        public string StrProjectInvitation1 { get { return Core.Localization.Properties.Translated.Resources.StrProjectInvitation1; } }

        public string StrProjectionColon { get { return Core.Localization.Properties.Translated.Resources.StrProjectionColon; } }

        /// <summary>
        /// StrProjectName and the StrProjectNameColon getter below form another pair of separate
        /// keys. Neither is built from the other, so changing the text of one leaves the other as
        /// it is.
        /// </summary>
        public string StrProjectName { get { return Core.Localization.Properties.Translated.Resources.StrProjectName; } }

        public string StrProjectNameColon { get { return Core.Localization.Properties.Translated.Resources.StrProjectNameColon; } }

        public string StrProjectNumber { get { return Core.Localization.Properties.Translated.Resources.StrProjectNumber; } }

        public string StrProjectPath { get { return Core.Localization.Properties.Translated.Resources.StrProjectPath; } }

        public string StrProjectRoot { get { return Core.Localization.Properties.Translated.Resources.StrProjectRoot; } }

        public string StrProjects { get { return Core.Localization.Properties.Translated.Resources.StrProjects; } }

        public string StrProjectSettings { get { return Core.Localization.Properties.Translated.Resources.StrProjectSettings; } }

        public string StrProjectSizeColon { get { return Core.Localization.Properties.Translated.Resources.StrProjectSizeColon; } }

        /// <summary>
        /// StrProjectTemplates only returns text. It lists no templates and reads no files; the
        /// getter touches nothing but the resource member of the same name.
        /// </summary>
        public string StrProjectTemplates { get { return Core.Localization.Properties.Translated.Resources.StrProjectTemplates; } }

        public string StrProjectURL { get { return Core.Localization.Properties.Translated.Resources.StrProjectURL; } }

        public string StrProjectwiseDocumentsNotSupported { get { return Core.Localization.Properties.Translated.Resources.StrProjectwiseDocumentsNotSupported; } }

        public string StrProjectWiseInitializationTimedOut { get { return Core.Localization.Properties.Translated.Resources.StrProjectWiseInitializationTimedOut; } }

        public string StrProjectWiseOverwrite { get { return Core.Localization.Properties.Translated.Resources.StrProjectWiseOverwrite; } }

        public string StrProjectWiseProperties { get { return Core.Localization.Properties.Translated.Resources.StrProjectWiseProperties; } }

        public string StrPromptColon { get { return Core.Localization.Properties.Translated.Resources.StrPromptColon; } }

        /// <summary>
        /// The Prompt entries from here down to StrPromptUserIfFileIsLocked1 are plain text
        /// getters. None of them reads or stores a setting, so whether any prompt is shown is
        /// decided where these properties are used.
        /// </summary>
        public string StrPromptForCheckinComments { get { return Core.Localization.Properties.Translated.Resources.StrPromptForCheckinComments; } }

        public string StrPromptForCheckoutInIE { get { return Core.Localization.Properties.Translated.Resources.StrPromptForCheckoutInIE; } }

        public string StrPromptForFileName { get { return Core.Localization.Properties.Translated.Resources.StrPromptForFileName; } }

        public string StrPromptForPasswordsAtCreation { get { return Core.Localization.Properties.Translated.Resources.StrPromptForPasswordsAtCreation; } }

        public string StrPromptForTemplateSelection { get { return Core.Localization.Properties.Translated.Resources.StrPromptForTemplateSelection; } }

        public string StrPromptUserIfFileIsLocked { get { return Core.Localization.Properties.Translated.Resources.StrPromptUserIfFileIsLocked; } }

        /// <summary>
        /// StrPromptUserIfFileIsLocked1 is looked up separately from StrPromptUserIfFileIsLocked
        /// above. Because each name binds to its own member, merging the two into one key means
        /// changing every caller of the removed name.
        /// </summary>
        public string StrPromptUserIfFileIsLocked1 { get { return Core.Localization.Properties.Translated.Resources.StrPromptUserIfFileIsLocked1; } }

        public string StrPropertiesEllipsis { get { return Core.Localization.Properties.Translated.Resources.StrPropertiesEllipsis; } }

        public string StrPropertiesMode { get { return Core.Localization.Properties.Translated.Resources.StrPropertiesMode; } }

        public string StrProperty { get { return Core.Localization.Properties.Translated.Resources.StrProperty; } }

        public string StrProportional { get { return Core.Localization.Properties.Translated.Resources.StrProportional; } }

        /// <summary>
        /// StrProtectedByPassword returns display text only. It holds no password and no result of
        /// any password check.
        /// </summary>
        public string StrProtectedByPassword { get { return Core.Localization.Properties.Translated.Resources.StrProtectedByPassword; } }

        public string StrProvideMeaningFulTagName { get { return Core.Localization.Properties.Translated.Resources.StrProvideMeaningFulTagName; } }

        /// <summary>
        /// StrPROVIDER is its own property, distinct from StrProviderColon below, because C#
        /// identifiers are case-sensitive. The resource member it reads must be spelled with the
        /// same upper-case letters for this line to compile.
        /// </summary>
        public string StrPROVIDER { get { return Core.Localization.Properties.Translated.Resources.StrPROVIDER; } }

        public string StrProviderColon { get { return Core.Localization.Properties.Translated.Resources.StrProviderColon; } }

        public string StrPublicID { get { return Core.Localization.Properties.Translated.Resources.StrPublicID; } }

        public string StrPublish { get { return Core.Localization.Properties.Translated.Resources.StrPublish; } }

        public string StrPublished { get { return Core.Localization.Properties.Translated.Resources.StrPublished; } }

        /// <summary>
        /// The digits in StrPublishCompressed15, 16 and 17 are part of the keys as they stand. The
        /// three getters do not depend on one another, and adding another such entry means adding
        /// both a property here and a resource member with the same name.
        /// </summary>
        public string StrPublishCompressed15 { get { return Core.Localization.Properties.Translated.Resources.StrPublishCompressed15; } }

        public string StrPublishCompressed16 { get { return Core.Localization.Properties.Translated.Resources.StrPublishCompressed16; } }

        public string StrPublishCompressed17 { get { return Core.Localization.Properties.Translated.Resources.StrPublishCompressed17; } }

        public string StrPublishWithoutRevisions { get { return Core.Localization.Properties.Translated.Resources.StrPublishWithoutRevisions; } }

        public string StrPunchkeyImport { get { return Core.Localization.Properties.Translated.Resources.StrPunchkeyImport; } }

        public string StrPush { get { return Core.Localization.Properties.Translated.Resources.StrPush; } }

        public string StrQuality { get { return Core.Localization.Properties.Translated.Resources.StrQuality; } }

        public string StrQualityColon { get { return Core.Localization.Properties.Translated.Resources.StrQualityColon; } }

        public string StrQuantity { get { return Core.Localization.Properties.Translated.Resources.StrQuantity; } }

        public string StrQuarterInch { get { return Core.Localization.Properties.Translated.Resources.StrQuarterInch; } }

        public string StrQueryNotUnique { get { return Core.Localization.Properties.Translated.Resources.StrQueryNotUnique; } }

        /// <summary>
        /// Question texts such as this one come back as plain strings. Presenting the question and
        /// handling the user's answer are done by the caller.
        /// </summary>
        public string StrQuestionExportUserDefinedColumns { get { return Core.Localization.Properties.Translated.Resources.StrQuestionExportUserDefinedColumns; } }

        public string StrQuestionImportUserDefinedColumns { get { return Core.Localization.Properties.Translated.Resources.StrQuestionImportUserDefinedColumns; } }

        public string StrQuestionRemoveRecentFile { get { return Core.Localization.Properties.Translated.Resources.StrQuestionRemoveRecentFile; } }

        /// <summary>
        /// StrQueuedX follows the same rule as the other entries: it takes no argument, and
        /// whatever value its name refers to is supplied by the caller.
        /// </summary>
        public string StrQueuedX { get { return Core.Localization.Properties.Translated.Resources.StrQueuedX; } }

        public string StrRadiusCenter { get { return Core.Localization.Properties.Translated.Resources.StrRadiusCenter; } }

        public string StrRadiusMeasurementProperties { get { return Core.Localization.Properties.Translated.Resources.StrRadiusMeasurementProperties; } }

        public string StrRadiusThreePoint { get { return Core.Localization.Properties.Translated.Resources.StrRadiusThreePoint; } }

        public string StrRamDrive { get { return Core.Localization.Properties.Translated.Resources.StrRamDrive; } }

        public string StrRandom { get { return Core.Localization.Properties.Translated.Resources.StrRandom; } }

        public string StrRangeColon { get { return Core.Localization.Properties.Translated.Resources.StrRangeColon; } }

        /// <summary>
        /// StrRarely and StrRarelyRaster are separate entries. Reading one has no effect on the
        /// other, and the longer name is not formed by adding text to the shorter one.
        /// </summary>
        public string StrRarely { get { return Core.Localization.Properties.Translated.Resources.StrRarely; } }

        public string StrRarelyRaster { get { return Core.Localization.Properties.Translated.Resources.StrRarelyRaster; } }

        public string StrRasterizeGridColon { get { return Core.Localization.Properties.Translated.Resources.StrRasterizeGridColon; } }

        public string StrRasterProcessing { get { return Core.Localization.Properties.Translated.Resources.StrRasterProcessing; } }

        public string StrRasterQualityColon { get { return Core.Localization.Properties.Translated.Resources.StrRasterQualityColon; } }

        public string StrRAW { get { return Core.Localization.Properties.Translated.Resources.StrRAW; } }

        /// <summary>
        /// StrRead, StrReadWrite and StrReadWriteDelete each have a Desc counterpart in this class,
        /// while StrReadOnly has none. Code that shows a level next to its description can only
        /// pair the three that have both getters.
        /// </summary>
        public string StrRead { get { return Core.Localization.Properties.Translated.Resources.StrRead; } }

        public string StrReadDesc { get { return Core.Localization.Properties.Translated.Resources.StrReadDesc; } }

        public string StrReadingMarkup { get { return Core.Localization.Properties.Translated.Resources.StrReadingMarkup; } }

        public string StrReadingOptions { get { return Core.Localization.Properties.Translated.Resources.StrReadingOptions; } }

        public string StrReadingTags { get { return Core.Localization.Properties.Translated.Resources.StrReadingTags; } }

        /// <summary>
        /// Member order in a class has no effect on lookup or binding, so this getter sitting among
        /// the Reading entries changes nothing at run time. Its position only affects how easily a
        /// reader finds it.
        /// </summary>
        public string StrReadTerms { get { return Core.Localization.Properties.Translated.Resources.StrReadTerms; } }

        public string StrReadOnly { get { return Core.Localization.Properties.Translated.Resources.StrReadOnly; } }

        public string StrReadWrite { get { return Core.Localization.Properties.Translated.Resources.StrReadWrite; } }

        public string StrReadWriteDelete { get { return Core.Localization.Properties.Translated.Resources.StrReadWriteDelete; } }

        public string StrReadWriteDeleteDesc { get { return Core.Localization.Properties.Translated.Resources.StrReadWriteDeleteDesc; } }

        public string StrReadWriteDesc { get { return Core.Localization.Properties.Translated.Resources.StrReadWriteDesc; } }

        public string StrReady { get { return Core.Localization.Properties.Translated.Resources.StrReady; } }

        public string StrReason { get { return Core.Localization.Properties.Translated.Resources.StrReason; } }

        public string StrReasonColon { get { return Core.Localization.Properties.Translated.Resources.StrReasonColon; } }

        /// <summary>
        /// StrReason, StrReasonColon and StrReasonFormat read three different members. The Format
        /// entry is returned unformatted, just like the other two.
        /// </summary>
        public string StrReasonFormat { get { return Core.Localization.Properties.Translated.Resources.StrReasonFormat; } }

        public string StrReassignToEditMarkups { get { return Core.Localization.Properties.Translated.Resources.StrReassignToEditMarkups; } }

        public string StrRebuild { get { return Core.Localization.Properties.Translated.Resources.StrRebuild; } }

        public string StrRebuildMarkups { get { return Core.Localization.Properties.Translated.Resources.StrRebuildMarkups; } }

        public string StrRebuildSequencesInDocument { get { return Core.Localization.Properties.Translated.Resources.StrRebuildSequencesInDocument; } }

        public string StrRecalculate { get { return Core.Localization.Properties.Translated.Resources.StrRecalculate; } }

        public string StrRecalculateMeasurements { get { return Core.Localization.Properties.Translated.Resources.StrRecalculateMeasurements; } }

        public string StrRecent { get { return Core.Localization.Properties.Translated.Resources.StrRecent; } }

        /// <summary>
        /// StrRecentAmpEllipsis, StrRecentEllipsis, StrRecent and StrRecents are four independent
        /// keys. Choosing among them is a matter of which name the caller reads.
        /// </summary>
        public string StrRecentAmpEllipsis { get { return Core.Localization.Properties.Translated.Resources.StrRecentAmpEllipsis; } }

        public string StrRecentEllipsis { get { return Core.Localization.Properties.Translated.Resources.StrRecentEllipsis; } }

        public string StrRecentHistoryLimitColon { get { return Core.Localization.Properties.Translated.Resources.StrRecentHistoryLimitColon; } }

        public string StrRecentlyAccessed { get { return Core.Localization.Properties.Translated.Resources.StrRecentlyAccessed; } }

        public string StrRecents { get { return Core.Localization.Properties.Translated.Resources.StrRecents; } }

        public string StrRecentTools { get { return Core.Localization.Properties.Translated.Resources.StrRecentTools; } }

        public string StrRecognitionLanguages { get { return Core.Localization.Properties.Translated.Resources.StrRecognitionLanguages; } }

        public string StrReconnected { get { return Core.Localization.Properties.Translated.Resources.StrReconnected; } }

        public string StrReconstructionMode { get { return Core.Localization.Properties.Translated.Resources.StrReconstructionMode; } }

        public string StrReconstructionModeColon { get { return Core.Localization.Properties.Translated.Resources.StrReconstructionModeColon; } }

        public string StrRecord { get { return Core.Localization.Properties.Translated.Resources.StrRecord; } }

        public string StrRecordSummary { get { return Core.Localization.Properties.Translated.Resources.StrRecordSummary; } }

        public string StrRecover { get { return Core.Localization.Properties.Translated.Resources.StrRecover; } }

        public string StrRecoverPathNew { get { return Core.Localization.Properties.Translated.Resources.StrRecoverPathNew; } }

        /// <summary>
        /// The four StrRecoverStatus getters take no parameter and share no state. Mapping a
        /// recovery status value to one of these texts happens outside this class, by choosing
        /// which property to read.
        /// </summary>
        public string StrRecoverStatusFound { get { return Core.Localization.Properties.Translated.Resources.StrRecoverStatusFound; } }

        public string StrRecoverStatusInvalid { get { return Core.Localization.Properties.Translated.Resources.StrRecoverStatusInvalid; } }

        public string StrRecoverStatusNotFound { get { return Core.Localization.Properties.Translated.Resources.StrRecoverStatusNotFound; } }

        public string StrRecoverStatusRemove { get { return Core.Localization.Properties.Translated.Resources.StrRecoverStatusRemove; } }

        public string StrRecoverUnsavedChanges { get { return Core.Localization.Properties.Translated.Resources.StrRecoverUnsavedChanges; } }

        public string StrRectangleProperties { get { return Core.Localization.Properties.Translated.Resources.StrRectangleProperties; } }

        public string StrRectangleSketchToScaleProperties { get { return Core.Localization.Properties.Translated.Resources.StrRectangleSketchToScaleProperties; } }

        /// <summary>
        /// StrRed returns text for display. It is a string and not a colour value, so it names the
        /// colour in the UI language and cannot stand in where a colour object is expected.
        /// </summary>
        public string StrRed { get { return Core.Localization.Properties.Translated.Resources.StrRed; } }

        public string StrRedactColorColon { get { return Core.Localization.Properties.Translated.Resources.StrRedactColorColon; } }

        public string StrRedactionCodeColon { get { return Core.Localization.Properties.Translated.Resources.StrRedactionCodeColon; } }

        public string StrRedactionCodeEditor { get { return Core.Localization.Properties.Translated.Resources.StrRedactionCodeEditor; } }

        public string StrRedactionFilters { get { return Core.Localization.Properties.Translated.Resources.StrRedactionFilters; } }

        /// <summary>
        /// This long name is one key, like every other here. Its text is fetched whole, and nothing
        /// in this getter splits, shortens or combines it.
        /// </summary>
        public string StrRedactionFiltersMayNotRemoveAllContentMarkedFor { get { return Core.Localization.Properties.Translated.Resources.StrRedactionFiltersMayNotRemoveAllContentMarkedFor; } }

        public string StrRedactionOptions { get { return Core.Localization.Properties.Translated.Resources.StrRedactionOptions; } }

        /// <summary>
        /// StrRedactionProgress ends this run of getters. A new key follows the same one-line
        /// pattern, with the property name and the resource member name kept identical so the body
        /// compiles and callers can find it by that name.
        /// </summary>
        public string StrRedactionProgress { get { return Core.Localization.Properties.Translated.Resources.StrRedactionProgress; } }
    }
}
