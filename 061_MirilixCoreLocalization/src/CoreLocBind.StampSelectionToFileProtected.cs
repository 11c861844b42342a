/*
 * Publishes a block of resource strings as public, read-only string properties on the partial
 * class CoreLocBind. Each getter forwards straight to the member of the same name on
 * Properties.Resources and returns its value unchanged. This part holds no state, performs no
 * formatting and adds no fallback text. Because the link is a member access rather than a string
 * key, a resource entry that is renamed or removed shows up as a build error here instead of as
 * missing text at run time. None of these members are static, so callers need an instance of
 * CoreLocBind. They can read the values but cannot assign them.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// No backing field is kept, so Properties.Resources.StrStampSelection is evaluated on
        /// every read. Two reads can therefore return different text if the resources class answers
        /// differently between them, for example after a culture change it honours. A null from the
        /// resource passes through unchanged.
        /// </summary>
        public string StrStampSelection{ get { return Properties.Resources.StrStampSelection; } }
        /// <summary>
        /// The Ellipsis variant is its own resource entry. This getter does not append trailing
        /// dots to any other string, so the plain and ellipsis texts are edited independently and
        /// can drift apart if only one is changed.
        /// </summary>
        public string StrStampsEllipsis{ get { return Properties.Resources.StrStampsEllipsis; } }
        /// <summary>
        /// The three template getters starting here read three separate entries. Choosing among
        /// them is left to the caller, as is filling in any value the text may need, because each
        /// getter returns the stored text as it is.
        /// </summary>
        public string StrStampTemplateTextWidthDateAndBorder{ get { return Properties.Resources.StrStampTemplateTextWidthDateAndBorder; } }
        public string StrStampTemplateTextWithBorder{ get { return Properties.Resources.StrStampTemplateTextWithBorder; } }
        public string StrStampTemplateTextWithRoundedBorder{ get { return Properties.Resources.StrStampTemplateTextWithRoundedBorder; } }
        public string StrStampTime{ get { return Properties.Resources.StrStampTime; } }
        /// <summary>
        /// StrStandard, StrStandards and StrStandardText each map to a distinct resource entry.
        /// Changing the wording of one leaves the other two untouched, since nothing here shares or
        /// derives text between them.
        /// </summary>
        public string StrStandard{ get { return Properties.Resources.StrStandard; } }
        public string StrStandardGDIBased{ get { return Properties.Resources.StrStandardGDIBased; } }
        public string StrStandards{ get { return Properties.Resources.StrStandards; } }
        public string StrStandardText{ get { return Properties.Resources.StrStandardText; } }
        public string StrStaple{ get { return Properties.Resources.StrStaple; } }
        /// <summary>
        /// StrStapleAmp is read as it stands from its own entry. Whatever characters it holds reach
        /// the caller unaltered, because nothing here escapes, strips or otherwise transforms them.
        /// </summary>
        public string StrStapleAmp{ get { return Properties.Resources.StrStapleAmp; } }
        public string StrStapler{ get { return Properties.Resources.StrStapler; } }
        public string StrStaplerContextMenu{ get { return Properties.Resources.StrStaplerContextMenu; } }
        public string StrStar{ get { return Properties.Resources.StrStar; } }
        public string StrStart{ get { return Properties.Resources.StrStart; } }
        /// <summary>
        /// StrStartColon is not built from StrStart plus a colon; the pair are independent reads. A
        /// new label that needs a colon therefore requires its own resource entry and its own
        /// getter here.
        /// </summary>
        public string StrStartColon{ get { return Properties.Resources.StrStartColon; } }
        public string StrStartedReport{ get { return Properties.Resources.StrStartedReport; } }
        public string StrStartingOperationEllipsis{ get { return Properties.Resources.StrStartingOperationEllipsis; } }
        public string StrStartNumberColon{ get { return Properties.Resources.StrStartNumberColon; } }
        public string StrStartOCRProcess{ get { return Properties.Resources.StrStartOCRProcess; } }
        public string StrStartPage{ get { return Properties.Resources.StrStartPage; } }
        public string StrStartPortMonitor{ get { return Properties.Resources.StrStartPortMonitor; } }
        public string StrStartsColon{ get { return Properties.Resources.StrStartsColon; } }
        public string StrStartStudioSession{ get { return Properties.Resources.StrStartStudioSession; } }
        public string StrStartupBlankPDF{ get { return Properties.Resources.StrStartupBlankPDF; } }
        public string StrStartupHomePages{ get { return Properties.Resources.StrStartupHomePages; } }
        public string StrStartupModeColon{ get { return Properties.Resources.StrStartupModeColon; } }
        public string StrStateColon{ get { return Properties.Resources.StrStateColon; } }
        public string StrStatement{ get { return Properties.Resources.StrStatement; } }
        /// <summary>
        /// StrSTATEMENT_1 keeps its capitals and suffix because the identifier must match the
        /// resource member letter for letter. C# is case-sensitive, so StrStatement and
        /// StrSTATEMENT_1 are two separate members with two separate values.
        /// </summary>
        public string StrSTATEMENT_1{ get { return Properties.Resources.StrSTATEMENT_1; } }
        public string StrStateModelMigration{ get { return Properties.Resources.StrStateModelMigration; } }
        public string StrStateModelReview{ get { return Properties.Resources.StrStateModelReview; } }
        public string StrStateModels{ get { return Properties.Resources.StrStateModels; } }
        public string StrStateProperties{ get { return Properties.Resources.StrStateProperties; } }
        public string StrStatesColon{ get { return Properties.Resources.StrStatesColon; } }
        public string StrStatus{ get { return Properties.Resources.StrStatus; } }
        /// <summary>
        /// Strstatus_1 differs from StrStatus in case and suffix. Renaming the resource entry
        /// breaks this return at compile time. Renaming the getter instead breaks only the callers
        /// that still use the old name.
        /// </summary>
        public string Strstatus_1{ get { return Properties.Resources.Strstatus_1; } }
        public string StrStatusColon{ get { return Properties.Resources.StrStatusColon; } }
        public string StrStatusConfirmed{ get { return Properties.Resources.StrStatusConfirmed; } }
        public string StrStatusEllipsis{ get { return Properties.Resources.StrStatusEllipsis; } }
        public string StrStatusNotConfirmed{ get { return Properties.Resources.StrStatusNotConfirmed; } }
        public string StrStatusStrip1{ get { return Properties.Resources.StrStatusStrip1; } }
        /// <summary>
        /// The step-numbered getters carry their numbers only in their names. Nothing here links
        /// StrStep1SelectFile to StrStep2SelectOutput or puts them in order, so the sequence a user
        /// sees is set wherever these values are read.
        /// </summary>
        public string StrStep1AddSourceFoldersAndFiles{ get { return Properties.Resources.StrStep1AddSourceFoldersAndFiles; } }
        public string StrStep1BookmarkAppearance{ get { return Properties.Resources.StrStep1BookmarkAppearance; } }
        public string StrStep1SelectFile{ get { return Properties.Resources.StrStep1SelectFile; } }
        public string StrStep1SelectSignatureRole{ get { return Properties.Resources.StrStep1SelectSignatureRole; } }
        public string StrStep1SelectType{ get { return Properties.Resources.StrStep1SelectType; } }
        public string StrStep2BookmarkFunctionality{ get { return Properties.Resources.StrStep2BookmarkFunctionality; } }
        public string StrStep2SelectFileIconLocation{ get { return Properties.Resources.StrStep2SelectFileIconLocation; } }
        public string StrStep2SelectLocation{ get { return Properties.Resources.StrStep2SelectLocation; } }
        public string StrStep2SelectOutput{ get { return Properties.Resources.StrStep2SelectOutput; } }
        public string StrStep2SelectSignatureLocation{ get { return Properties.Resources.StrStep2SelectSignatureLocation; } }
        public string StrStep3SetOutputFolder{ get { return Properties.Resources.StrStep3SetOutputFolder; } }
        public string StrStepColon{ get { return Properties.Resources.StrStepColon; } }
        public string StrStop{ get { return Properties.Resources.StrStop; } }
        public string StrStorageColon{ get { return Properties.Resources.StrStorageColon; } }
        public string StrStoreLastaccessedFolder{ get { return Properties.Resources.StrStoreLastaccessedFolder; } }
        public string StrStoreScale{ get { return Properties.Resources.StrStoreScale; } }
        public string StrStoreScaleInPage{ get { return Properties.Resources.StrStoreScaleInPage; } }
        /// <summary>
        /// StrStrikethrough and StrStrikethroughChecked are two separate entries. The getters hold
        /// no checked state, so showing the right one for a toggle is decided by the caller.
        /// </summary>
        public string StrStrikethrough{ get { return Properties.Resources.StrStrikethrough; } }
        public string StrStrikethroughChecked{ get { return Properties.Resources.StrStrikethroughChecked; } }
        public string StrStrokeOpacityRemoved{ get { return Properties.Resources.StrStrokeOpacityRemoved; } }
        public string StrStructure{ get { return Properties.Resources.StrStructure; } }
        /// <summary>
        /// A long message name like this one is only an identifier, and the message body lives
        /// entirely in the resource. Rewording the message needs no change to this getter, as long
        /// as the entry keeps its name.
        /// </summary>
        public string StrStructureAlreadyExistsWouldYouLikeToOverwrite{ get { return Properties.Resources.StrStructureAlreadyExistsWouldYouLikeToOverwrite; } }
        public string StrStructureAlreadyLoaded{ get { return Properties.Resources.StrStructureAlreadyLoaded; } }
        public string StrStructureIsReadOnly{ get { return Properties.Resources.StrStructureIsReadOnly; } }
        public string StrStructures{ get { return Properties.Resources.StrStructures; } }
        public string StrStudiomirilixcom{ get { return Properties.Resources.StrStudiomirilixcom; } }
        public string StrStudioConnectingFailed{ get { return Properties.Resources.StrStudioConnectingFailed; } }
        public string StrStudioDisabledByYourSystemAdmin{ get { return Properties.Resources.StrStudioDisabledByYourSystemAdmin; } }
        public string StrStudioDisconnectedInactivity{ get { return Properties.Resources.StrStudioDisconnectedInactivity; } }
        public string StrStudioDuplicateLoginMessage{ get { return Properties.Resources.StrStudioDuplicateLoginMessage; } }
        public string StrStudioFollowRequestMessage{ get { return Properties.Resources.StrStudioFollowRequestMessage; } }
        public string StrStudioHasDetectedThatYouHaveWorkedOnProjectsInA{ get { return Properties.Resources.StrStudioHasDetectedThatYouHaveWorkedOnProjectsInA; } }
        public string StrStudioIDColon{ get { return Properties.Resources.StrStudioIDColon; } }
        /// <summary>
        /// Declaration order in this class has no effect, because members are found by name. A new
        /// getter can go anywhere in the class body, but it must not repeat a name declared in any
        /// other part of the partial class, or the build fails.
        /// </summary>
        public string StrStudioSignedInAs{ get { return Properties.Resources.StrStudioSignedInAs; } }
        public string StrStudioMessage{ get { return Properties.Resources.StrStudioMessage; } }
        public string StrStudioMigrationOptions{ get { return Properties.Resources.StrStudioMigrationOptions; } }
        /// <summary>
        /// Each progress getter returns a single fixed entry. None of them reports or tracks
        /// progress; they only supply the text a caller shows for a given stage.
        /// </summary>
        public string StrStudioProgressChangingPassword{ get { return Properties.Resources.StrStudioProgressChangingPassword; } }
        public string StrStudioProgressCommunicating{ get { return Properties.Resources.StrStudioProgressCommunicating; } }
        public string StrStudioProgressConnecting{ get { return Properties.Resources.StrStudioProgressConnecting; } }
        public string StrStudioProgressCreatingAccount{ get { return Properties.Resources.StrStudioProgressCreatingAccount; } }
        public string StrStudioProgressUpdatingAccount{ get { return Properties.Resources.StrStudioProgressUpdatingAccount; } }
        public string StrStudioReceivingFailed{ get { return Properties.Resources.StrStudioReceivingFailed; } }
        public string StrStudioRecordReplacedDocument{ get { return Properties.Resources.StrStudioRecordReplacedDocument; } }
        public string StrStudioSendingFailed{ get { return Properties.Resources.StrStudioSendingFailed; } }
        public string StrStudioServerColon{ get { return Properties.Resources.StrStudioServerColon; } }
        public string StrStudioSessionInviteMessage{ get { return Properties.Resources.StrStudioSessionInviteMessage; } }
        public string StrStudioSignIn{ get { return Properties.Resources.StrStudioSignIn; } }
        public string StrStudioSignInDotDotDot{ get { return Properties.Resources.StrStudioSignInDotDotDot; } }
        public string StrStudioShutdownForMaintenance{ get { return Properties.Resources.StrStudioShutdownForMaintenance; } }
        public string StrStudioTimeout{ get { return Properties.Resources.StrStudioTimeout; } }
        public string StrStudioUpgradeRequired{ get { return Properties.Resources.StrStudioUpgradeRequired; } }
        public string StrStudioV{ get { return Properties.Resources.StrStudioV; } }
        public string StrStudioV1Revu85AndAbove{ get { return Properties.Resources.StrStudioV1Revu85AndAbove; } }
        public string StrStudioWelcomeMessage{ get { return Properties.Resources.StrStudioWelcomeMessage; } }
        public string StrStyleColon{ get { return Properties.Resources.StrStyleColon; } }
        public string StrSubjectColon{ get { return Properties.Resources.StrSubjectColon; } }
        public string StrSubmitEmailContents{ get { return Properties.Resources.StrSubmitEmailContents; } }
        public string StrSubmitEmailSubject{ get { return Properties.Resources.StrSubmitEmailSubject; } }
        public string StrSubmitForm{ get { return Properties.Resources.StrSubmitForm; } }
        public string StrSubmitFormOptions{ get { return Properties.Resources.StrSubmitFormOptions; } }
        public string StrSubscript{ get { return Properties.Resources.StrSubscript; } }
        public string StrSubset{ get { return Properties.Resources.StrSubset; } }
        public string StrSubsetColon{ get { return Properties.Resources.StrSubsetColon; } }
        public string StrSubtractOpenings{ get { return Properties.Resources.StrSubtractOpenings; } }
        public string StrSubtractPointMsg{ get { return Properties.Resources.StrSubtractPointMsg; } }
        /// <summary>
        /// strSuccess, StrSuccess_1 and StrSUCCESS_2 are three members that C# treats as unrelated,
        /// because their spelling differs in case or suffix. Reading the wrong one shows a
        /// different entry without any error or warning.
        /// </summary>
        public string strSuccess{ get { return Properties.Resources.strSuccess; } }
        public string StrSuccess_1{ get { return Properties.Resources.StrSuccess_1; } }
        public string StrSUCCESS_2{ get { return Properties.Resources.StrSUCCESS_2; } }
        /// <summary>
        /// The Successfully getters return fixed texts. Any set, profile or stamp name a message
        /// refers to is not inserted here, so a caller that needs it must combine or format it
        /// itself.
        /// </summary>
        public string StrSuccessfullyAddedHatchSet{ get { return Properties.Resources.StrSuccessfullyAddedHatchSet; } }
        public string StrSuccessfullyAddedLineStyleSet{ get { return Properties.Resources.StrSuccessfullyAddedLineStyleSet; } }
        public string StrSuccessfullyAddedToolSet{ get { return Properties.Resources.StrSuccessfullyAddedToolSet; } }
        public string StrSuccessfullyChangedPassword{ get { return Properties.Resources.StrSuccessfullyChangedPassword; } }
        public string StrSuccessfullyImportedHatchSet{ get { return Properties.Resources.StrSuccessfullyImportedHatchSet; } }
        public string StrSuccessfullyImportedLineStyleSet{ get { return Properties.Resources.StrSuccessfullyImportedLineStyleSet; } }
        public string StrSuccessfullyImportedProfile{ get { return Properties.Resources.StrSuccessfullyImportedProfile; } }
        public string StrSuccessfullyImportedStamp{ get { return Properties.Resources.StrSuccessfullyImportedStamp; } }
        public string StrSuccessfullyImportedToolSet{ get { return Properties.Resources.StrSuccessfullyImportedToolSet; } }
        public string StrSuccessfullyProcessed{ get { return Properties.Resources.StrSuccessfullyProcessed; } }
        public string StrSuccessReport{ get { return Properties.Resources.StrSuccessReport; } }
        /// <summary>
        /// StrSuffix, StrSuffix1 and StrSuffixColon are three independent entries. The trailing 1
        /// is part of the name and does not select an index, overload or fallback.
        /// </summary>
        public string StrSuffix{ get { return Properties.Resources.StrSuffix; } }
        public string StrSuffix1{ get { return Properties.Resources.StrSuffix1; } }
        public string StrSuffixColon{ get { return Properties.Resources.StrSuffixColon; } }
        public string StrSuggestionsColon{ get { return Properties.Resources.StrSuggestionsColon; } }
        public string StrSuggestionsFor{ get { return Properties.Resources.StrSuggestionsFor; } }
        public string StrSum{ get { return Properties.Resources.StrSum; } }
        public string StrSummary{ get { return Properties.Resources.StrSummary; } }
        public string StrSummaryOptions{ get { return Properties.Resources.StrSummaryOptions; } }
        public string StrSummaryReport{ get { return Properties.Resources.StrSummaryReport; } }
        public string StrSummarySuffix{ get { return Properties.Resources.StrSummarySuffix; } }
        public string StrSummaryTemplate{ get { return Properties.Resources.StrSummaryTemplate; } }
        public string StrSunday{ get { return Properties.Resources.StrSunday; } }
        public string StrSuperscript{ get { return Properties.Resources.StrSuperscript; } }
        public string StrSupportColon{ get { return Properties.Resources.StrSupportColon; } }
        public string StrSuperseded{ get { return Properties.Resources.StrSuperseded; } }
        public string StrSuspendLinks{ get { return Properties.Resources.StrSuspendLinks; } }
        public string StrSwitch{ get { return Properties.Resources.StrSwitch; } }
        public string StrSwitchServers{ get { return Properties.Resources.StrSwitchServers; } }
        public string StrSwitchServers1{ get { return Properties.Resources.StrSwitchServers1; } }
        public string StrSwitchToOrthogonal{ get { return Properties.Resources.StrSwitchToOrthogonal; } }
        public string StrSwitchToPerspective{ get { return Properties.Resources.StrSwitchToPerspective; } }
        public string StrSwitchUser{ get { return Properties.Resources.StrSwitchUser; } }
        public string StrSymbol{ get { return Properties.Resources.StrSymbol; } }
        public string StrSymbolLocationColon{ get { return Properties.Resources.StrSymbolLocationColon; } }
        public string StrSymbolSizeColon{ get { return Properties.Resources.StrSymbolSizeColon; } }
        public string StrSync{ get { return Properties.Resources.StrSync; } }
        public string StrSyncExclude{ get { return Properties.Resources.StrSyncExclude; } }
        public string StrSynchronizationModeColon{ get { return Properties.Resources.StrSynchronizationModeColon; } }
        public string StrSynchronizeAllBoxes{ get { return Properties.Resources.StrSynchronizeAllBoxes; } }
        /// <summary>
        /// StrSynchronizingXFiles comes back as stored. This getter takes no count or other
        /// argument, so any substitution the text needs is done by the caller on the returned
        /// string.
        /// </summary>
        public string StrSynchronizingXFiles{ get { return Properties.Resources.StrSynchronizingXFiles; } }
        public string StrSyncInclude{ get { return Properties.Resources.StrSyncInclude; } }
        /// <summary>
        /// The three StrSyntaxProblemStreamDict getters read separate entries. They perform no
        /// parsing or checking themselves and only return the stored wording for whichever message
        /// the caller picks.
        /// </summary>
        public string StrSyntaxProblemStreamDict{ get { return Properties.Resources.StrSyntaxProblemStreamDict; } }
        public string StrSyntaxProblemStreamDictExternalRefernce{ get { return Properties.Resources.StrSyntaxProblemStreamDictExternalRefernce; } }
        public string StrSyntaxProblemStreamDictLength{ get { return Properties.Resources.StrSyntaxProblemStreamDictLength; } }
        public string StrSystem{ get { return Properties.Resources.StrSystem; } }
        public string StrSystem120{ get { return Properties.Resources.StrSystem120; } }
        public string StrSystemResolution{ get { return Properties.Resources.StrSystemResolution; } }
        /// <summary>
        /// Like every member in this part, the Tab getters have no set accessor. Code that tries to
        /// assign a new label to them does not compile, so changing a label means changing the
        /// resource entry.
        /// </summary>
        public string StrTab{ get { return Properties.Resources.StrTab; } }
        public string StrTabAccess{ get { return Properties.Resources.StrTabAccess; } }
        public string StrTabin{ get { return Properties.Resources.StrTabin; } }
        public string StrTable{ get { return Properties.Resources.StrTable; } }
        public string StrTablesAndForms{ get { return Properties.Resources.StrTablesAndForms; } }
        public string StrTableStyleColon{ get { return Properties.Resources.StrTableStyleColon; } }
        public string StrTabletPC{ get { return Properties.Resources.StrTabletPC; } }
        public string StrTabLinks{ get { return Properties.Resources.StrTabLinks; } }
        public string StrTabloid{ get { return Properties.Resources.StrTabloid; } }
        public string StrTabs{ get { return Properties.Resources.StrTabs; } }
        public string StrTabSet{ get { return Properties.Resources.StrTabSet; } }
        public string StrTabThumbnails{ get { return Properties.Resources.StrTabThumbnails; } }
        public string StrTabToolChest{ get { return Properties.Resources.StrTabToolChest; } }
        public string StrTabTruncationColon{ get { return Properties.Resources.StrTabTruncationColon; } }
        /// <summary>
        /// StrTag, StrTagColon and StrTags follow the naming used throughout. The plain, colon and
        /// plural forms are kept as separate entries, so each can be worded on its own.
        /// </summary>
        public string StrTag{ get { return Properties.Resources.StrTag; } }
        public string StrTagColon{ get { return Properties.Resources.StrTagColon; } }
        public string StrTagDrawingNumber{ get { return Properties.Resources.StrTagDrawingNumber; } }
        public string StrTagFieldEditor{ get { return Properties.Resources.StrTagFieldEditor; } }
        public string StrTaggedPDFColon{ get { return Properties.Resources.StrTaggedPDFColon; } }
        public string StrTagName{ get { return Properties.Resources.StrTagName; } }
        public string StrTagNameColon{ get { return Properties.Resources.StrTagNameColon; } }
        public string StrTagPreferences{ get { return Properties.Resources.StrTagPreferences; } }
        public string StrTags{ get { return Properties.Resources.StrTags; } }
        public string StrTagTypeColon{ get { return Properties.Resources.StrTagTypeColon; } }
        public string StrTakeoff{ get { return Properties.Resources.StrTakeoff; } }
        public string StrTakeVectorSnapshots{ get { return Properties.Resources.StrTakeVectorSnapshots; } }
        public string StrTall{ get { return Properties.Resources.StrTall; } }
        public string StrTargetColon{ get { return Properties.Resources.StrTargetColon; } }
        public string StrTechnicalSupportInquirty{ get { return Properties.Resources.StrTechnicalSupportInquirty; } }
        /// <summary>
        /// StrTemplateOverwrite and the neighbouring template getters return text only. Any
        /// overwrite check or confirmation is performed by the code that reads them, and this
        /// property just supplies the words.
        /// </summary>
        public string StrTemplate{ get { return Properties.Resources.StrTemplate; } }
        public string StrTemplateColon{ get { return Properties.Resources.StrTemplateColon; } }
        public string StrTemplateOverwrite{ get { return Properties.Resources.StrTemplateOverwrite; } }
        public string StrTemplates{ get { return Properties.Resources.StrTemplates; } }
        public string StrTemplatesEllipsis{ get { return Properties.Resources.StrTemplatesEllipsis; } }
        public string StrTermsOfUse{ get { return Properties.Resources.StrTermsOfUse; } }
        public string StrTextBox{ get { return Properties.Resources.StrTextBox; } }
        public string StrTextColon{ get { return Properties.Resources.StrTextColon; } }
        public string StrTextColor{ get { return Properties.Resources.StrTextColor; } }
        public string StrTextColorColon{ get { return Properties.Resources.StrTextColorColon; } }
        public string StrTextContentRecovery{ get { return Properties.Resources.StrTextContentRecovery; } }
        public string StrTextDocuments{ get { return Properties.Resources.StrTextDocuments; } }
        public string StrTextField{ get { return Properties.Resources.StrTextField; } }
        public string StrTextInput{ get { return Properties.Resources.StrTextInput; } }
        public string StrTextlikeContentRecoveryColon{ get { return Properties.Resources.StrTextlikeContentRecoveryColon; } }
        public string StrTextOutlineColorColon{ get { return Properties.Resources.StrTextOutlineColorColon; } }
        public string StrTextOutlineWidthColon{ get { return Properties.Resources.StrTextOutlineWidthColon; } }
        public string StrTextStamps{ get { return Properties.Resources.StrTextStamps; } }
        /// <summary>
        /// The sentence-style names from here down each map to a whole message. The getter name
        /// stays fixed even if the message text is rewritten, so callers keep working after the
        /// resource wording changes.
        /// </summary>
        public string StrTheBFXFileExchangeTabTracksAndManagesPDFMarkups{ get { return Properties.Resources.StrTheBFXFileExchangeTabTracksAndManagesPDFMarkups; } }
        public string StrTheDocumentNoLongerContainsTheMarkups{ get { return Properties.Resources.StrTheDocumentNoLongerContainsTheMarkups; } }
        public string StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges{ get { return Properties.Resources.StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges; } }
        public string StrTheFileAlreadyExists{ get { return Properties.Resources.StrTheFileAlreadyExists; } }
        public string StrTheFileCouldNotBeSaved{ get { return Properties.Resources.StrTheFileCouldNotBeSaved; } }
        public string StrTheFileIsAlreadyInList{ get { return Properties.Resources.StrTheFileIsAlreadyInList; } }
        /// <summary>
        /// StrTheFileIsDirtyBatch and StrTheFileIsProtectedBatch are distinct from their non-Batch
        /// counterparts. The getters do not inspect any file, so choosing between the batch and
        /// single wording is up to the caller.
        /// </summary>
        public string StrTheFileIsDirtyBatch{ get { return Properties.Resources.StrTheFileIsDirtyBatch; } }
        public string StrTheFileIsProtected{ get { return Properties.Resources.StrTheFileIsProtected; } }
        /// <summary>
        /// To add a new text, first add the entry to the resources, then add a getter here with the
        /// same name. A getter written before its entry exists does not compile, because the return
        /// reads a member that is not there yet.
        /// </summary>
        public string StrTheFileIsProtectedBatch{ get { return Properties.Resources.StrTheFileIsProtectedBatch; } }
    }
}
