/*
 * Exposes a run of resource strings as read-only instance properties, and each getter returns the
 * member of the same name on the static Mirilix.Core.Localization.Properties.Translated.Resources
 * class. No field or other state is held here. Every read goes straight back to Resources, so
 * callers see whatever that class returns at that moment, with nothing cached, trimmed or
 * formatted on the way. The properties do not depend on one another and can be read in any order
 * and any number of times. The class is sealed and the getters are not virtual, so the returned
 * text can only be changed by editing the resource entries, never by overriding a property.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// The property is get-only, so assigning to it does not compile. It is an instance
        /// property over a static source, which means a caller needs a Translated object even
        /// though no instance data is involved.
        /// </summary>
        public string StrInsertRevisedPagesBeforeCurrentPages
        {
            // The full namespace path is written out because this class is also named Translated.
            // By C# lookup rules, a short form such as Translated.Resources would bind to this
            // enclosing class, and the build would then fail because it has no Resources member.
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInsertRevisedPagesBeforeCurrentPages; }
        }

        /// <summary>
        /// The getter re-reads Resources on every access. If the value Resources returns changes at
        /// run time, the next read here picks up the new text without any extra step.
        /// </summary>
        public string StrInSession
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInSession; }
        }

        public string StrInset
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInset; }
        }

        /// <summary>
        /// If the matching Resources member is renamed or removed, compilation fails at this getter
        /// rather than at run time. The resource name and this property must therefore be changed
        /// together.
        /// </summary>
        public string StrInstallLatestOcr
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInstallLatestOcr; }
        }

        public string StrInstallPrinter
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInstallPrinter; }
        }

        public string StrInstructionLabel
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInstructionLabel; }
        }

        public string StrInstructions
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInstructions; }
        }

        /// <summary>
        /// The resource identifier is referenced by name only in the getter. The public property
        /// name could be changed on its own, but every caller of the old property name would then
        /// stop compiling.
        /// </summary>
        public string StrInsufficientMemoryToLoadSelectedPrinter
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInsufficientMemoryToLoadSelectedPrinter; }
        }

        public string StrInterleavePages
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInterleavePages; }
        }

        /// <summary>
        /// The Colon in the name is only part of the identifier. No text is appended here; whatever
        /// punctuation the caller sees comes from the stored resource value.
        /// </summary>
        public string StrIntersectionColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIntersectionColon; }
        }

        public string StrInto
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInto; }
        }

        public string StrIntoFile
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIntoFile; }
        }

        public string StrInvalidActionsScheduled
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidActionsScheduled; }
        }

        public string StrInvalidateRemoveDigitalSignatures
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidateRemoveDigitalSignatures; }
        }

        public string StrInvalidCharacterSave
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidCharacterSave; }
        }

        public string StrInvalidDestination
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidDestination; }
        }

        public string StrInvalidName
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidName; }
        }

        public string StrInvalidOpenAction
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidOpenAction; }
        }

        /// <summary>
        /// The value is returned as stored. Checking a page range or composing a full message
        /// around this text is left to the caller.
        /// </summary>
        public string StrInvalidPageRange
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidPageRange; }
        }

        public string StrInvalidSearches
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidSearches; }
        }

        public string StrInvalidSearchLocations
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidSearchLocations; }
        }

        public string StrInvalidServerName
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidServerName; }
        }

        public string StrInvalidServerPath
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidServerPath; }
        }

        public string StrInvalidSessionOrProjectName
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidSessionOrProjectName; }
        }

        public string StrInvalidSyntax
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvalidSyntax; }
        }

        public string StrInvert
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvert; }
        }

        public string StrInvitation
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvitation; }
        }

        /// <summary>
        /// This getter has no dependency on StrInvitation or StrInvite. Each one reads its own
        /// resource entry, so editing one entry never changes the others.
        /// </summary>
        public string StrInvitationsHaveBeenSent
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvitationsHaveBeenSent; }
        }

        public string StrInvite
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvite; }
        }

        public string StrInvited
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvited; }
        }

        public string StrInvitees
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrInvitees; }
        }

        /// <summary>
        /// The identifier keeps its capitalisation as written. The getter references the resource
        /// member with exactly the same spelling, and the two must stay identical for the code to
        /// compile.
        /// </summary>
        public string StrIOActive
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIOActive; }
        }

        /// <summary>
        /// The string is returned unmodified. Any name or other value that belongs next to it has
        /// to be joined by the caller.
        /// </summary>
        public string StrIsCurrentlyLockedBy
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsCurrentlyLockedBy; }
        }

        public string StrIsLockedByAnotherProgramUnableToSave
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsLockedByAnotherProgramUnableToSave; }
        }

        public string StrIsNotAValidEmail
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsNotAValidEmail; }
        }

        public string StrIsNotAValidRedactionCodeSet
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsNotAValidRedactionCodeSet; }
        }

        public string StrIsOffline
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsOffline; }
        }

        public string StrIsolate
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsolate; }
        }

        public string StrIsolatePart
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsolatePart; }
        }

        /// <summary>
        /// This property and StrIsometricGridLightBlue1Cm read two separate resource entries.
        /// Nothing here relates or converts one to the other.
        /// </summary>
        public string StrIsometricGridLightBlue12
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsometricGridLightBlue12; }
        }

        public string StrIsometricGridLightBlue1Cm
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsometricGridLightBlue1Cm; }
        }

        public string StrIsProtectedPleaseEnterAPassword
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsProtectedPleaseEnterAPassword; }
        }

        public string StrIsReadOnly
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsReadOnly; }
        }

        public string StrIsReadonlyYouWillNotBeAbleToLock
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIsReadonlyYouWillNotBeAbleToLock; }
        }

        /// <summary>
        /// StrIssueDate and StrIssuedDate differ by a single letter but read different resource
        /// entries. Picking the wrong one compiles cleanly and simply shows the other text.
        /// </summary>
        public string StrIssueDate
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssueDate; }
        }

        public string StrIssuedDate
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssuedDate; }
        }

        /// <summary>
        /// The Colon variant is its own resource entry, not StrIssuedDate with a suffix added in
        /// code. Editing the plain entry leaves this one unchanged, and the reverse is also true.
        /// </summary>
        public string StrIssuedDateColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssuedDateColon; }
        }

        public string StrIssuedBy
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssuedBy; }
        }

        public string StrIssuedByColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssuedByColon; }
        }

        public string StrIssueDescription
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssueDescription; }
        }

        public string StrIssueId
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssueId; }
        }

        public string StrIssuer
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssuer; }
        }

        public string StrIssues
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssues; }
        }

        /// <summary>
        /// The identifier is used as it stands on both sides of the getter. Correcting the spelling
        /// in only one place breaks the build.
        /// </summary>
        public string StrIssuesVerifingPDFA
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIssuesVerifingPDFA; }
        }

        public string StrItalic
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItalic; }
        }

        /// <summary>
        /// StrItalic and StrItalics are two independent entries. Callers choose between them only
        /// by which property they read.
        /// </summary>
        public string StrItalics
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItalics; }
        }

        public string StrItem
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItem; }
        }

        public string StrItemColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemColon; }
        }

        public string StrItemListColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemListColon; }
        }

        public string StrItemsColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemsColon; }
        }

        /// <summary>
        /// This property and StrItemsInRecentFilesColon read different entries. The code does not
        /// derive one value from the other.
        /// </summary>
        public string StrItemsInRecentColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemsInRecentColon; }
        }

        public string StrItemsInRecentFilesColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemsInRecentFilesColon; }
        }

        public string StrItemToInsertColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemToInsertColon; }
        }

        public string StrItemValueColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrItemValueColon; }
        }

        public string StrIterativeDrawDefault
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIterativeDrawDefault; }
        }

        /// <summary>
        /// Like every getter here, this one performs no selection logic. The only thing that
        /// decides which entry is read is the identifier in the return statement.
        /// </summary>
        public string StrIterativeDrawWithSweetener
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrIterativeDrawWithSweetener; }
        }

        public string StrJavaScriptConsole
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJavaScriptConsole; }
        }

        public string StrJavaScriptDisabled
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJavaScriptDisabled; }
        }

        public string StrJavaScriptEditor
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJavaScriptEditor; }
        }

        public string StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable; }
        }

        public string StrJoin
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoin; }
        }

        /// <summary>
        /// StrJoin and StrJoinAmp are separate entries. Any difference between them lies entirely
        /// in the stored resource values, because this code treats both the same way.
        /// </summary>
        public string StrJoinAmp
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoinAmp; }
        }

        public string StrJoined
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoined; }
        }

        /// <summary>
        /// Declaration order in this file has no effect on lookup or behaviour. Members are found
        /// by name, so this one can sit among the Join entries without consequence.
        /// </summary>
        public string StrNotJoined
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrNotJoined; }
        }

        public string StrNotJoinedUsersContext
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrNotJoinedUsersContext; }
        }

        public string StrJoinedSession
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoinedSession; }
        }

        public string StrJoiningSession
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoiningSession; }
        }

        /// <summary>
        /// This value is returned unformatted. If the stored text expects something to be
        /// substituted into it, the caller has to do that after reading the property.
        /// </summary>
        public string StrJoiningSessionX
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoiningSessionX; }
        }

        public string StrJoiningX
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoiningX; }
        }

        public string StrJoinPending
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoinPending; }
        }

        public string StrJoinX
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJoinX; }
        }

        public string StrJPEGQualityColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJPEGQualityColon; }
        }

        public string StrJumpTo
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJumpTo; }
        }

        public string StrJumpToPage
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJumpToPage; }
        }

        public string StrJumpToPageColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrJumpToPageColon; }
        }

        /// <summary>
        /// The getter does no unit arithmetic or number formatting. It returns only the stored
        /// text, and any number shown beside it must be formatted separately.
        /// </summary>
        public string StrKB
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrKB; }
        }

        public string StrKeepDocumentCheckedOutAfterCheckingInThisVersion
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrKeepDocumentCheckedOutAfterCheckingInThisVersion; }
        }

        public string StrKey
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrKey; }
        }

        public string StrKeyAlgorithmColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrKeyAlgorithmColon; }
        }

        public string StrKeywordsColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrKeywordsColon; }
        }

        public string StrLabelColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLabelColon; }
        }

        public string StrLabels
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLabels; }
        }

        public string StrLandscape
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLandscape; }
        }

        public string StrLandscapeAndPortraitPages
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLandscapeAndPortraitPages; }
        }

        public string StrLandscapePages
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLandscapePages; }
        }

        public string StrLanguage
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLanguage; }
        }

        public string StrLanguages
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLanguages; }
        }

        public string StrLanguageColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLanguageColon; }
        }

        public string StrLarge
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLarge; }
        }

        /// <summary>
        /// StrLarge and StrLargeDot are independent entries. No punctuation is added or removed in
        /// code.
        /// </summary>
        public string StrLargeDot
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLargeDot; }
        }

        public string StrLargerPreview
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLargerPreview; }
        }

        public string StrLastChecked
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLastChecked; }
        }

        public string StrLastModified
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLastModified; }
        }

        public string StrLastModifiedColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLastModifiedColon; }
        }

        public string StrLastMonth
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLastMonth; }
        }

        public string StrLastSavedFolder
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLastSavedFolder; }
        }

        public string StrLastUpdatedColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLastUpdatedColon; }
        }

        public string StrLater
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLater; }
        }

        /// <summary>
        /// StrLayer1Colon through StrLayer7Colon are seven separate properties with no indexed
        /// accessor. Code that chooses one by a layer number needs its own mapping; for example, a
        /// layer value of 3 must be routed to StrLayer3Colon explicitly.
        /// </summary>
        public string StrLayer1Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer1Colon; }
        }

        public string StrLayer2Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer2Colon; }
        }

        public string StrLayer3Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer3Colon; }
        }

        public string StrLayer4Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer4Colon; }
        }

        public string StrLayer5Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer5Colon; }
        }

        public string StrLayer6Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer6Colon; }
        }

        public string StrLayer7Colon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayer7Colon; }
        }

        /// <summary>
        /// StrLayerColon is a separate entry from the numbered ones. It is not produced by dropping
        /// the digit from any of them.
        /// </summary>
        public string StrLayerColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayerColon; }
        }

        public string StrLayerPages
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayerPages; }
        }

        public string StrLayerProperties
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayerProperties; }
        }

        public string StrLayers
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayers; }
        }

        public string StrLayersBookmarks
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayersBookmarks; }
        }

        public string StrLayersColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayersColon; }
        }

        public string StrLayersFlattened
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayersFlattened; }
        }

        public string StrLayersPlusPage
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayersPlusPage; }
        }

        public string StrLayersUsed
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayersUsed; }
        }

        public string StrLayout
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayout; }
        }

        public string StrLayoutColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayoutColon; }
        }

        public string StrLayoutNameForCurrentTabsSelectedTabs
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayoutNameForCurrentTabsSelectedTabs; }
        }

        public string StrLayoutNameOnly
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayoutNameOnly; }
        }

        public string StrLayouts
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayouts; }
        }

        /// <summary>
        /// StrLayouts and StrLayouts1 read different resource entries, even though the names differ
        /// only by the trailing digit.
        /// </summary>
        public string StrLayouts1
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayouts1; }
        }

        /// <summary>
        /// Any ellipsis shown to the user is part of the stored text, because nothing is appended
        /// here.
        /// </summary>
        public string StrLayoutsEllipsis
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayoutsEllipsis; }
        }

        public string StrLayoutTab
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLayoutTab; }
        }

        public string StrLeafColorColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeafColorColon; }
        }

        public string StrLearnMore
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLearnMore; }
        }

        public string StrLeave
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeave; }
        }

        public string StrLeaveMarkupsOnExistingLayer
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeaveMarkupsOnExistingLayer; }
        }

        public string StrLeaveSession
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeaveSession; }
        }

        public string StrLeaveSessionWhileUploading
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeaveSessionWhileUploading; }
        }

        public string StrLeftAlignment
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeftAlignment; }
        }

        public string StrLeft
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeft; }
        }

        public string StrLeftColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeftColon; }
        }

        /// <summary>
        /// StrLeftColon and StrLeftColon2 each read their own entry. Changing one resource value
        /// does not affect the other property.
        /// </summary>
        public string StrLeftColon2
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeftColon2; }
        }

        public string StrLeftSession
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLeftSession; }
        }

        public string StrLegendColumn
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLegendColumn; }
        }

        public string StrLengthFormatedIncorrectly
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLengthFormatedIncorrectly; }
        }

        public string StrLengthMeasurementProperties
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLengthMeasurementProperties; }
        }

        public string StrLibraryFolderColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLibraryFolderColon; }
        }

        public string StrLibrarySiteColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLibrarySiteColon; }
        }

        public string StrLicenseComputerNameMismatch
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLicenseComputerNameMismatch; }
        }

        public string StrLicensingAndRegistrationSupportInquiry
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLicensingAndRegistrationSupportInquiry; }
        }

        public string StrLifetimeOfProject
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLifetimeOfProject; }
        }

        public string StrLight
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLight; }
        }

        public string StrLighting
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLighting; }
        }

        public string StrLightingColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLightingColon; }
        }

        public string StrLightingFromFile
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLightingFromFile; }
        }

        public string StrLightingSchemeColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLightingSchemeColon; }
        }

        public string StrLimitBySelection
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLimitBySelection; }
        }

        public string StrLimitOf
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLimitOf; }
        }

        public string StrLine
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLine; }
        }

        public string StrLineColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineColon; }
        }

        public string StrLineColor
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineColor; }
        }

        public string StrLineColorColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineColorColon; }
        }

        /// <summary>
        /// The four StrLineComp properties are plain independent lookups, and this class does not
        /// group them in any way. Any code that treats them as a set has to list them itself.
        /// </summary>
        public string StrLineCompDash
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineCompDash; }
        }

        public string StrLineCompDot
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineCompDot; }
        }

        public string StrLineCompSpace
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineCompSpace; }
        }

        public string StrLineCompVector
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineCompVector; }
        }

        public string StrLineEnd
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineEnd; }
        }

        public string StrLineMerge
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineMerge; }
        }

        public string StrLineNumber
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineNumber; }
        }

        /// <summary>
        /// The digits in the identifier are part of the name and are matched exactly in the getter.
        /// No value is computed from them.
        /// </summary>
        public string StrLineNumber1nColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineNumber1nColon; }
        }

        public string StrLinePreview
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinePreview; }
        }

        public string StrLineProperties
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineProperties; }
        }

        public string StrLines
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLines; }
        }

        public string StrLineSetAlreadyExistsWouldYouLikeToOverwrite
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineSetAlreadyExistsWouldYouLikeToOverwrite; }
        }

        public string StrLineSetAlreadyLoaded
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineSetAlreadyLoaded; }
        }

        public string StrLineSpaceColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineSpaceColon; }
        }

        public string StrLineStart
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStart; }
        }

        public string StrLineStyle
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyle; }
        }

        /// <summary>
        /// StrLineStyleDashed1 through StrLineStyleDashed6 are six separate properties with no
        /// indexed access. Selecting one by style number requires explicit mapping in the caller;
        /// for example, style 4 must map to StrLineStyleDashed4.
        /// </summary>
        public string StrLineStyleDashed1
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleDashed1; }
        }

        public string StrLineStyleDashed2
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleDashed2; }
        }

        public string StrLineStyleDashed3
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleDashed3; }
        }

        public string StrLineStyleDashed4
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleDashed4; }
        }

        public string StrLineStyleDashed5
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleDashed5; }
        }

        public string StrLineStyleDashed6
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleDashed6; }
        }

        public string StrLineStyleEditor
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleEditor; }
        }

        public string StrLineStyles
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyles; }
        }

        /// <summary>
        /// This property is independent of the dashed entries above it. Editing any of those leaves
        /// the value returned here untouched.
        /// </summary>
        public string StrLineStyleSolid
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineStyleSolid; }
        }

        public string StrLineWeights
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineWeights; }
        }

        public string StrLineWidth
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineWidth; }
        }

        public string StrLineWidthColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLineWidthColon; }
        }

        public string StrLink
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLink; }
        }

        public string StrLinkColon
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinkColon; }
        }

        public string StrLinkInformation
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinkInformation; }
        }

        public string StrLinkIsToAnotherServer
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinkIsToAnotherServer; }
        }

        public string StrLinkOptions
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinkOptions; }
        }

        public string StrLinksConnected
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinksConnected; }
        }

        public string StrLinksSuspended
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLinksSuspended; }
        }

        public string StrList
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrList; }
        }

        public string StrListBoxEditScript
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrListBoxEditScript; }
        }

        public string StrLiveLinkMenuTitle
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLiveLinkMenuTitle; }
        }

        public string StrLoad
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoad; }
        }

        public string StrLoadBatch
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoadBatch; }
        }

        /// <summary>
        /// The names end in Ellipsis here and in Ellipses for StrLoadEllipses. Each spelling refers
        /// to a different member and must be used exactly as declared.
        /// </summary>
        public string StrLoadBatchEllipsis
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoadBatchEllipsis; }
        }

        public string StrLoadConfig
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoadConfig; }
        }

        /// <summary>
        /// The spelling must match the resource member exactly. A caller that reaches for
        /// StrLoadEllipsis will not compile, because no such property is declared here.
        /// </summary>
        public string StrLoadEllipses
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoadEllipses; }
        }

        public string StrLoading
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoading; }
        }

        /// <summary>
        /// Like the other getters, this one returns the stored string as is, with no formatting
        /// applied. Any value to be inserted into it must be supplied by the caller after reading
        /// the property.
        /// </summary>
        public string StrLoadingDocumentDot3X
        {
            get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrLoadingDocumentDot3X; }
        }
    }
}
