/*
 * Exposes a long run of read-only string properties on the sealed partial class Translated. Each
 * one returns the member of the same name on Properties.Translated.Resources. No getter stores,
 * caches, formats or checks the value. Every read evaluates that resource member again and hands
 * back its result, so the caller gets whatever the member yields at the moment of the call. The
 * getters use no instance state and need no call order. Callers still need a Translated instance,
 * because none of these properties is static.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every property here has the same shape: a get-only accessor whose body is a single
        /// member access on Properties.Translated.Resources. With no setter, any assignment to one
        /// of these properties fails to compile.
        /// </summary>
        public string StrLoadingDocumentsForSigning
        {
            // The member is bound by name at compile time. Renaming or removing
            // StrLoadingDocumentsForSigning on Properties.Translated.Resources makes this line
            // fail to build. The property and the resource member therefore have to be renamed
            // together.
            get { return Properties.Translated.Resources.StrLoadingDocumentsForSigning; }
        }
        
        public string StrLoadingModel
        {
            get { return Properties.Translated.Resources.StrLoadingModel; }
        }
        
        public string StrLoadingNoDots
        {
            get { return Properties.Translated.Resources.StrLoadingNoDots; }
        }
        
        /// <summary>
        /// The property name copies the resource member name exactly, suffix included. A search for
        /// one identifier finds both the resource member and the property that forwards it.
        /// </summary>
        public string StrLoadingRecordDot3X
        {
            get { return Properties.Translated.Resources.StrLoadingRecordDot3X; }
        }
        
        public string StrLoadMore
        {
            get { return Properties.Translated.Resources.StrLoadMore; }
        }
        
        public string StrLoadSite
        {
            get { return Properties.Translated.Resources.StrLoadSite; }
        }
        
        public string StrLocalDisk
        {
            get { return Properties.Translated.Resources.StrLocalDisk; }
        }
        
        /// <summary>
        /// No null check or fallback is applied. If the resource member returns null, the caller
        /// receives null, and the same holds for every other getter here.
        /// </summary>
        public string StrLocalFolderColon
        {
            get { return Properties.Translated.Resources.StrLocalFolderColon; }
        }
        
        public string StrLocateFiles
        {
            get { return Properties.Translated.Resources.StrLocateFiles; }
        }
        
        public string StrLocation
        {
            get { return Properties.Translated.Resources.StrLocation; }
        }
        
        public string StrLocationColon
        {
            get { return Properties.Translated.Resources.StrLocationColon; }
        }
        
        public string StrLockColon
        {
            get { return Properties.Translated.Resources.StrLockColon; }
        }
        
        public string StrLocked
        {
            get { return Properties.Translated.Resources.StrLocked; }
        }
        
        /// <summary>
        /// StrLockedBy and StrLockedBy1 are separate members, and each forwards only to its own
        /// resource member. Picking the wrong property returns different text, and nothing here
        /// relates the two values.
        /// </summary>
        public string StrLockedBy
        {
            get { return Properties.Translated.Resources.StrLockedBy; }
        }
        
        public string StrLockedBy1
        {
            get { return Properties.Translated.Resources.StrLockedBy1; }
        }
        
        public string StrLockedByOtherUser
        {
            get { return Properties.Translated.Resources.StrLockedByOtherUser; }
        }
        
        public string StrLockedBySession
        {
            get { return Properties.Translated.Resources.StrLockedBySession; }
        }
        
        public string StrLockFileIsCorrupt
        {
            get { return Properties.Translated.Resources.StrLockFileIsCorrupt; }
        }
        
        public string StrLockFileIsCorruptDelete
        {
            get { return Properties.Translated.Resources.StrLockFileIsCorruptDelete; }
        }
        
        public string StrLockPanningInFitWidth
        {
            get { return Properties.Translated.Resources.StrLockPanningInFitWidth; }
        }
        
        /// <summary>
        /// Any exception raised while the resource member is read passes straight out of this
        /// getter. Nothing in this class catches it or substitutes a default.
        /// </summary>
        public string StrLog
        {
            get { return Properties.Translated.Resources.StrLog; }
        }
        
        public string StrLogAmpEllipsis
        {
            get { return Properties.Translated.Resources.StrLogAmpEllipsis; }
        }
        
        public string StrLogFolderColon
        {
            get { return Properties.Translated.Resources.StrLogFolderColon; }
        }
        
        public string StrLoggedIn
        {
            get { return Properties.Translated.Resources.StrLoggedIn; }
        }
        
        public string StrLoggedOut
        {
            get { return Properties.Translated.Resources.StrLoggedOut; }
        }
        
        /// <summary>
        /// The getters read no fields of Translated. Concurrent reads from several threads share no
        /// state through this class, beyond whatever the resource member itself does.
        /// </summary>
        public string StrLogging
        {
            get { return Properties.Translated.Resources.StrLogging; }
        }
        
        public string StrLogIn
        {
            get { return Properties.Translated.Resources.StrLogIn; }
        }
        
        /// <summary>
        /// C# identifiers are case-sensitive, so StrLogIn, StrLogIn1 and StrLoginEllipsis are three
        /// distinct members. Each binds to a resource member spelled with exactly the same letters
        /// and case.
        /// </summary>
        public string StrLogIn1
        {
            get { return Properties.Translated.Resources.StrLogIn1; }
        }
        
        public string StrLoginEllipsis
        {
            get { return Properties.Translated.Resources.StrLoginEllipsis; }
        }
        
        public string StrLoginEmailColon
        {
            get { return Properties.Translated.Resources.StrLoginEmailColon; }
        }
        
        public string StrLoginEmailColon1
        {
            get { return Properties.Translated.Resources.StrLoginEmailColon1; }
        }
        
        public string StrLoginNameColon
        {
            get { return Properties.Translated.Resources.StrLoginNameColon; }
        }
        
        public string StrLoginToSeeTheNameDot3X
        {
            get { return Properties.Translated.Resources.StrLoginToSeeTheNameDot3X; }
        }
        
        public string StrLoginToSharePoint
        {
            get { return Properties.Translated.Resources.StrLoginToSharePoint; }
        }
        
        public string StrLoginWithExistingAccount
        {
            get { return Properties.Translated.Resources.StrLoginWithExistingAccount; }
        }
        
        public string StrLogo
        {
            get { return Properties.Translated.Resources.StrLogo; }
        }
        
        /// <summary>
        /// StrLogout and StrLoggedOut are independent, just like StrLogIn and StrLoggedIn above.
        /// Changing the text behind one leaves the other untouched, because no property here is
        /// built from another.
        /// </summary>
        public string StrLogout
        {
            get { return Properties.Translated.Resources.StrLogout; }
        }
        
        public string StrLoop
        {
            get { return Properties.Translated.Resources.StrLoop; }
        }
        
        public string StrLoopAfterLastPage
        {
            get { return Properties.Translated.Resources.StrLoopAfterLastPage; }
        }
        
        public string StrLostPassword
        {
            get { return Properties.Translated.Resources.StrLostPassword; }
        }
        
        public string StrLostPasswordMessage
        {
            get { return Properties.Translated.Resources.StrLostPasswordMessage; }
        }
        
        /// <summary>
        /// The name is used exactly as the resource member spells it. The getter adds nothing to
        /// the returned text and derives nothing from the digits in the name.
        /// </summary>
        public string StrLow10
        {
            get { return Properties.Translated.Resources.StrLow10; }
        }
        
        public string StrLowResolution
        {
            get { return Properties.Translated.Resources.StrLowResolution; }
        }
        
        public string StrLowResolution1
        {
            get { return Properties.Translated.Resources.StrLowResolution1; }
        }
        
        public string StrLuminosityColon
        {
            get { return Properties.Translated.Resources.StrLuminosityColon; }
        }
        
        public string StrLuminositySaturationAndHue
        {
            get { return Properties.Translated.Resources.StrLuminositySaturationAndHue; }
        }
        
        /// <summary>
        /// The capitals in LZW must match the resource member letter for letter. A differently
        /// cased spelling would refer to a different, possibly nonexistent member and would not
        /// compile.
        /// </summary>
        public string StrLZWCompressionUsed
        {
            get { return Properties.Translated.Resources.StrLZWCompressionUsed; }
        }
        
        public string StrMagnificationColon
        {
            get { return Properties.Translated.Resources.StrMagnificationColon; }
        }
        
        public string StrMain
        {
            get { return Properties.Translated.Resources.StrMain; }
        }
        
        public string StrMaintainedCount
        {
            get { return Properties.Translated.Resources.StrMaintainedCount; }
        }
        
        public string StrMaintainExisting
        {
            get { return Properties.Translated.Resources.StrMaintainExisting; }
        }
        
        public string StrMaintainRevisions
        {
            get { return Properties.Translated.Resources.StrMaintainRevisions; }
        }
        
        public string StrMajor
        {
            get { return Properties.Translated.Resources.StrMajor; }
        }
        
        public string StrMakeAnnotation
        {
            get { return Properties.Translated.Resources.StrMakeAnnotation; }
        }
        
        public string StrMakeAnnotationsFromMeasurements
        {
            get { return Properties.Translated.Resources.StrMakeAnnotationsFromMeasurements; }
        }
        
        public string StrManage
        {
            get { return Properties.Translated.Resources.StrManage; }
        }
        
        public string StrManageAppearances
        {
            get { return Properties.Translated.Resources.StrManageAppearances; }
        }
        
        public string StrManageAppearancesEllipsis
        {
            get { return Properties.Translated.Resources.StrManageAppearancesEllipsis; }
        }
        
        public string StrManageAutoCompleteList
        {
            get { return Properties.Translated.Resources.StrManageAutoCompleteList; }
        }
        
        public string StrManageChoiceItem
        {
            get { return Properties.Translated.Resources.StrManageChoiceItem; }
        }
        
        public string StrManageColumns
        {
            get { return Properties.Translated.Resources.StrManageColumns; }
        }
        
        public string StrManageColumns1
        {
            get { return Properties.Translated.Resources.StrManageColumns1; }
        }
        
        public string StrManageDigitalIDs
        {
            get { return Properties.Translated.Resources.StrManageDigitalIDs; }
        }
        
        public string StrManagedLocationColon
        {
            get { return Properties.Translated.Resources.StrManagedLocationColon; }
        }
        
        public string StrManagedNetConfiguration
        {
            get { return Properties.Translated.Resources.StrManagedNetConfiguration; }
        }
        
        public string StrManageDotDotDot
        {
            get { return Properties.Translated.Resources.StrManageDotDotDot; }
        }
        
        public string StrManageEmailTemplates
        {
            get { return Properties.Translated.Resources.StrManageEmailTemplates; }
        }
        
        public string StrManageEmailTemplates1
        {
            get { return Properties.Translated.Resources.StrManageEmailTemplates1; }
        }
        
        public string StrManageGroups
        {
            get { return Properties.Translated.Resources.StrManageGroups; }
        }
        
        public string StrManageHatchPatternSets
        {
            get { return Properties.Translated.Resources.StrManageHatchPatternSets; }
        }
        
        public string StrManageLineSets
        {
            get { return Properties.Translated.Resources.StrManageLineSets; }
        }
        
        public string StrManageLinks
        {
            get { return Properties.Translated.Resources.StrManageLinks; }
        }
        
        public string StrManageModelColumns
        {
            get { return Properties.Translated.Resources.StrManageModelColumns; }
        }
        
        /// <summary>
        /// A long name behaves no differently from a short one. Binding is by the full identifier
        /// on both sides, so shortening it here also means shortening it on
        /// Properties.Translated.Resources.
        /// </summary>
        public string StrManageMultipleGlobalPageSetupsByUsingTheAddAndDelete
        {
            get { return Properties.Translated.Resources.StrManageMultipleGlobalPageSetupsByUsingTheAddAndDelete; }
        }
        
        public string StrManageNotifications
        {
            get { return Properties.Translated.Resources.StrManageNotifications; }
        }
        
        public string StrManagePagesEllipsis
        {
            get { return Properties.Translated.Resources.StrManagePagesEllipsis; }
        }
        
        public string StrManageParticipants
        {
            get { return Properties.Translated.Resources.StrManageParticipants; }
        }
        
        public string StrManagePermissions
        {
            get { return Properties.Translated.Resources.StrManagePermissions; }
        }
        
        public string StrManageProfiles
        {
            get { return Properties.Translated.Resources.StrManageProfiles; }
        }
        
        public string StrManageServers
        {
            get { return Properties.Translated.Resources.StrManageServers; }
        }
        
        public string StrManageServersDot3X
        {
            get { return Properties.Translated.Resources.StrManageServersDot3X; }
        }
        
        public string StrManageSharedLinks
        {
            get { return Properties.Translated.Resources.StrManageSharedLinks; }
        }
        
        public string StrManageStates
        {
            get { return Properties.Translated.Resources.StrManageStates; }
        }
        
        public string StrManageStatus
        {
            get { return Properties.Translated.Resources.StrManageStatus; }
        }
        
        public string StrManageStructures
        {
            get { return Properties.Translated.Resources.StrManageStructures; }
        }
        
        public string StrManageTemplatesEllipsis
        {
            get { return Properties.Translated.Resources.StrManageTemplatesEllipsis; }
        }
        
        public string StrManageToolSets
        {
            get { return Properties.Translated.Resources.StrManageToolSets; }
        }
        
        public string StrManageTrustedIdentities
        {
            get { return Properties.Translated.Resources.StrManageTrustedIdentities; }
        }
        
        public string StrManageUserAccess
        {
            get { return Properties.Translated.Resources.StrManageUserAccess; }
        }
        
        public string StrManageViews
        {
            get { return Properties.Translated.Resources.StrManageViews; }
        }
        
        public string StrManual
        {
            get { return Properties.Translated.Resources.StrManual; }
        }
        
        public string StrManualAlignmentColon
        {
            get { return Properties.Translated.Resources.StrManualAlignmentColon; }
        }
        
        public string StrManualCompareInstructions
        {
            get { return Properties.Translated.Resources.StrManualCompareInstructions; }
        }
        
        public string StrManualCompareInstructions2
        {
            get { return Properties.Translated.Resources.StrManualCompareInstructions2; }
        }
        
        /// <summary>
        /// StrSelectRegionInstructions sits among the Manual entries. The order of property
        /// declarations has no effect on what any getter returns, so moving it changes nothing at
        /// runtime.
        /// </summary>
        public string StrSelectRegionInstructions
        {
            get { return Properties.Translated.Resources.StrSelectRegionInstructions; }
        }
        
        public string StrManualCorrelation
        {
            get { return Properties.Translated.Resources.StrManualCorrelation; }
        }
        
        public string StrManualFeed
        {
            get { return Properties.Translated.Resources.StrManualFeed; }
        }
        
        public string StrManualPlacement
        {
            get { return Properties.Translated.Resources.StrManualPlacement; }
        }
        
        public string StrMarginColon
        {
            get { return Properties.Translated.Resources.StrMarginColon; }
        }
        
        public string StrMargins
        {
            get { return Properties.Translated.Resources.StrMargins; }
        }
        
        public string StrMarginsInches
        {
            get { return Properties.Translated.Resources.StrMarginsInches; }
        }
        
        public string StrMarginsTooHigh
        {
            get { return Properties.Translated.Resources.StrMarginsTooHigh; }
        }
        
        public string StrMarkAsRead
        {
            get { return Properties.Translated.Resources.StrMarkAsRead; }
        }
        
        public string StrMarkAsUnread
        {
            get { return Properties.Translated.Resources.StrMarkAsUnread; }
        }
        
        public string StrMarkCheckedForRedaction
        {
            get { return Properties.Translated.Resources.StrMarkCheckedForRedaction; }
        }
        
        public string StrMarkImageForRedaction
        {
            get { return Properties.Translated.Resources.StrMarkImageForRedaction; }
        }
        
        public string StrMarkingUpSpellingMistakes
        {
            get { return Properties.Translated.Resources.StrMarkingUpSpellingMistakes; }
        }
        
        public string StrMarkup
        {
            get { return Properties.Translated.Resources.StrMarkup; }
        }
        
        public string StrMarkupCommands
        {
            get { return Properties.Translated.Resources.StrMarkupCommands; }
        }
        
        public string StrMarkupAlert
        {
            get { return Properties.Translated.Resources.StrMarkupAlert; }
        }
        
        public string StrMarkupAlertPermissionDenied
        {
            get { return Properties.Translated.Resources.StrMarkupAlertPermissionDenied; }
        }
        
        /// <summary>
        /// The getter applies no formatting or substitution. Filling in any part of the returned
        /// text is the caller's job.
        /// </summary>
        public string StrMarkupCaptureXofX
        {
            get { return Properties.Translated.Resources.StrMarkupCaptureXofX; }
        }
        
        public string StrMarkupColon
        {
            get { return Properties.Translated.Resources.StrMarkupColon; }
        }
        
        public string StrMarkupIndicators
        {
            get { return Properties.Translated.Resources.StrMarkupIndicators; }
        }
        
        public string StrMarkupIndicatorSizeColon
        {
            get { return Properties.Translated.Resources.StrMarkupIndicatorSizeColon; }
        }
        
        public string StrMarkupLayer
        {
            get { return Properties.Translated.Resources.StrMarkupLayer; }
        }
        
        public string StrMarkupLegendProperties
        {
            get { return Properties.Translated.Resources.StrMarkupLegendProperties; }
        }
        
        public string StrMarkupProperties
        {
            get { return Properties.Translated.Resources.StrMarkupProperties; }
        }
        
        public string StrMarkups
        {
            get { return Properties.Translated.Resources.StrMarkups; }
        }
        
        public string StrMarkupsAndTotals
        {
            get { return Properties.Translated.Resources.StrMarkupsAndTotals; }
        }
        
        public string StrMarkupsFillInFormsAndDigitalSignatures
        {
            get { return Properties.Translated.Resources.StrMarkupsFillInFormsAndDigitalSignatures; }
        }
        
        public string StrMarkupsFormsSignatures
        {
            get { return Properties.Translated.Resources.StrMarkupsFormsSignatures; }
        }
        
        public string StrMarkupsOn3DContentCanNotBeflattened
        {
            get { return Properties.Translated.Resources.StrMarkupsOn3DContentCanNotBeflattened; }
        }
        
        public string StrMarkupsOnly
        {
            get { return Properties.Translated.Resources.StrMarkupsOnly; }
        }
        
        public string StrMarkupSpellingMistakes
        {
            get { return Properties.Translated.Resources.StrMarkupSpellingMistakes; }
        }
        
        public string StrMarkupsTab
        {
            get { return Properties.Translated.Resources.StrMarkupsTab; }
        }
        
        public string StrMarkupSummary
        {
            get { return Properties.Translated.Resources.StrMarkupSummary; }
        }
        
        public string StrMarkupsTransferredForEditing
        {
            get { return Properties.Translated.Resources.StrMarkupsTransferredForEditing; }
        }
        
        public string StrMarkupsWillBeLost
        {
            get { return Properties.Translated.Resources.StrMarkupsWillBeLost; }
        }
        
        public string StrMarkupType
        {
            get { return Properties.Translated.Resources.StrMarkupType; }
        }
        
        public string StrMarkupUploadPermissionDenied
        {
            get { return Properties.Translated.Resources.StrMarkupUploadPermissionDenied; }
        }
        
        public string StrMarkupUploadPermissionDenied1
        {
            get { return Properties.Translated.Resources.StrMarkupUploadPermissionDenied1; }
        }
        
        public string StrMarkupUploadPermissionDeniedNoSave
        {
            get { return Properties.Translated.Resources.StrMarkupUploadPermissionDeniedNoSave; }
        }
        
        public string StrMarkupView
        {
            get { return Properties.Translated.Resources.StrMarkupView; }
        }
        
        public string StrMaskColorColon
        {
            get { return Properties.Translated.Resources.StrMaskColorColon; }
        }
        
        public string StrMaskImages
        {
            get { return Properties.Translated.Resources.StrMaskImages; }
        }
        
        /// <summary>
        /// Like every other property, this returns the resource text and enforces nothing. Any rule
        /// about master passwords has to be checked by the code that shows this text.
        /// </summary>
        public string StrMasterPasswordColon
        {
            get { return Properties.Translated.Resources.StrMasterPasswordColon; }
        }
        
        public string StrMasterPasswordMustBeSetToChangePermissions
        {
            get { return Properties.Translated.Resources.StrMasterPasswordMustBeSetToChangePermissions; }
        }
        
        public string StrMasterPasswordsDoNotMatch
        {
            get { return Properties.Translated.Resources.StrMasterPasswordsDoNotMatch; }
        }
        
        public string StrMatch
        {
            get { return Properties.Translated.Resources.StrMatch; }
        }
        
        public string StrMatchAmp
        {
            get { return Properties.Translated.Resources.StrMatchAmp; }
        }
        
        public string StrMatchCase
        {
            get { return Properties.Translated.Resources.StrMatchCase; }
        }
        
        public string StrMatchedPages
        {
            get { return Properties.Translated.Resources.StrMatchedPages; }
        }
        
        public string StrMatchFieldColon
        {
            get { return Properties.Translated.Resources.StrMatchFieldColon; }
        }
        
        public string StrMatchFilterColon
        {
            get { return Properties.Translated.Resources.StrMatchFilterColon; }
        }
        
        public string StrMatchingPages
        {
            get { return Properties.Translated.Resources.StrMatchingPages; }
        }
        
        public string StrMatchPages
        {
            get { return Properties.Translated.Resources.StrMatchPages; }
        }
        
        public string StrMatchPagesByColon
        {
            get { return Properties.Translated.Resources.StrMatchPagesByColon; }
        }
        
        public string StrMatchWholeWord
        {
            get { return Properties.Translated.Resources.StrMatchWholeWord; }
        }
        
        public string StrMaxColon
        {
            get { return Properties.Translated.Resources.StrMaxColon; }
        }
        
        public string StrMaxDPI
        {
            get { return Properties.Translated.Resources.StrMaxDPI; }
        }
        
        public string StrMaximum
        {
            get { return Properties.Translated.Resources.StrMaximum; }
        }
        
        public string StrMaximum1
        {
            get { return Properties.Translated.Resources.StrMaximum1; }
        }
        
        public string StrMaximumColon
        {
            get { return Properties.Translated.Resources.StrMaximumColon; }
        }
        
        public string StrMaximumFrameRateColon
        {
            get { return Properties.Translated.Resources.StrMaximumFrameRateColon; }
        }
        
        public string StrMaximumPrintDPIColon
        {
            get { return Properties.Translated.Resources.StrMaximumPrintDPIColon; }
        }
        
        public string StrMaximumRecents
        {
            get { return Properties.Translated.Resources.StrMaximumRecents; }
        }
        
        public string StrMaximumZoomColon
        {
            get { return Properties.Translated.Resources.StrMaximumZoomColon; }
        }
        
        public string StrMaxVectorSize
        {
            get { return Properties.Translated.Resources.StrMaxVectorSize; }
        }
        
        public string StrMayOverwrite
        {
            get { return Properties.Translated.Resources.StrMayOverwrite; }
        }
        
        public string StrMB
        {
            get { return Properties.Translated.Resources.StrMB; }
        }
        
        /// <summary>
        /// StrMd and StrMd2 are separate members, and so are the entries down to StrMdyyyyHMMTt.
        /// The letter case inside each name, for example HHMM against HMMTt, is part of the
        /// identifier. Two names that differ only in case bind to different resource members.
        /// </summary>
        public string StrMd
        {
            get { return Properties.Translated.Resources.StrMd; }
        }
        
        public string StrMd2
        {
            get { return Properties.Translated.Resources.StrMd2; }
        }
        
        public string StrMdyy
        {
            get { return Properties.Translated.Resources.StrMdyy; }
        }
        
        public string StrMdyy2
        {
            get { return Properties.Translated.Resources.StrMdyy2; }
        }
        
        public string StrMdyyHHMM
        {
            get { return Properties.Translated.Resources.StrMdyyHHMM; }
        }
        
        public string StrMdyyHMMTt
        {
            get { return Properties.Translated.Resources.StrMdyyHMMTt; }
        }
        
        public string StrMdyyyy
        {
            get { return Properties.Translated.Resources.StrMdyyyy; }
        }
        
        public string StrMdyyyy2
        {
            get { return Properties.Translated.Resources.StrMdyyyy2; }
        }
        
        public string StrMdyyyyHHMM
        {
            get { return Properties.Translated.Resources.StrMdyyyyHHMM; }
        }
        
        public string StrMdyyyyHMMTt
        {
            get { return Properties.Translated.Resources.StrMdyyyyHMMTt; }
        }
        
        public string StrMeasure
        {
            get { return Properties.Translated.Resources.StrMeasure; }
        }
        
        public string StrMeasureAngleMsg
        {
            get { return Properties.Translated.Resources.StrMeasureAngleMsg; }
        }
        
        public string StrMeasureAreaFormatDefault
        {
            get { return Properties.Translated.Resources.StrMeasureAreaFormatDefault; }
        }
        
        public string StrMeasureAreaFormatFeet
        {
            get { return Properties.Translated.Resources.StrMeasureAreaFormatFeet; }
        }
        
        public string StrMeasureAreaMsg
        {
            get { return Properties.Translated.Resources.StrMeasureAreaMsg; }
        }
        
        public string StrMeasured
        {
            get { return Properties.Translated.Resources.StrMeasured; }
        }
        
        public string StrMeasureLengthMsg
        {
            get { return Properties.Translated.Resources.StrMeasureLengthMsg; }
        }
        
        public string StrMeasurement
        {
            get { return Properties.Translated.Resources.StrMeasurement; }
        }
        
        public string StrMeasurementProperties
        {
            get { return Properties.Translated.Resources.StrMeasurementProperties; }
        }
        
        public string StrMeasurements
        {
            get { return Properties.Translated.Resources.StrMeasurements; }
        }
        
        public string StrMeasurePerimeterMsg
        {
            get { return Properties.Translated.Resources.StrMeasurePerimeterMsg; }
        }
        
        public string StrMeasureRadiusMsg
        {
            get { return Properties.Translated.Resources.StrMeasureRadiusMsg; }
        }
        
        public string StrMeasureVolumeFormatDefault
        {
            get { return Properties.Translated.Resources.StrMeasureVolumeFormatDefault; }
        }
        
        public string StrMediaSize
        {
            get { return Properties.Translated.Resources.StrMediaSize; }
        }
        
        public string StrMediaSizeColon
        {
            get { return Properties.Translated.Resources.StrMediaSizeColon; }
        }
        
        public string StrMedium
        {
            get { return Properties.Translated.Resources.StrMedium; }
        }
        
        public string StrMedium6
        {
            get { return Properties.Translated.Resources.StrMedium6; }
        }
        
        public string StrMembers
        {
            get { return Properties.Translated.Resources.StrMembers; }
        }
        
        public string StrMenuBar
        {
            get { return Properties.Translated.Resources.StrMenuBar; }
        }
        
        public string StrMergeDocumentProperties
        {
            get { return Properties.Translated.Resources.StrMergeDocumentProperties; }
        }
        
        public string StrMergeExisting
        {
            get { return Properties.Translated.Resources.StrMergeExisting; }
        }
        
        public string StrMergeFormData
        {
            get { return Properties.Translated.Resources.StrMergeFormData; }
        }
        
        public string StrMergeLayers
        {
            get { return Properties.Translated.Resources.StrMergeLayers; }
        }
        
        /// <summary>
        /// StrMessage, StrMessage21, StrMessageColon and StrMessageOptional each forward to their
        /// own resource member. None of them is composed from StrMessage by appending text.
        /// </summary>
        public string StrMessage
        {
            get { return Properties.Translated.Resources.StrMessage; }
        }
        
        public string StrMessage21
        {
            get { return Properties.Translated.Resources.StrMessage21; }
        }
        
        public string StrMessageColon
        {
            get { return Properties.Translated.Resources.StrMessageColon; }
        }
        
        public string StrMessageOptional
        {
            get { return Properties.Translated.Resources.StrMessageOptional; }
        }
        
        public string StrMetadata
        {
            get { return Properties.Translated.Resources.StrMetadata; }
        }
        
        /// <summary>
        /// Each Mismatch property returns its own resource string as a whole. None of them is
        /// assembled from StrMetadata or from another Mismatch entry.
        /// </summary>
        public string StrMetadataAuthorMismatch
        {
            get { return Properties.Translated.Resources.StrMetadataAuthorMismatch; }
        }
        
        public string StrMetadataCreateDateMismatch
        {
            get { return Properties.Translated.Resources.StrMetadataCreateDateMismatch; }
        }
        
        public string StrMetadataCreatorMismatch
        {
            get { return Properties.Translated.Resources.StrMetadataCreatorMismatch; }
        }
        
        public string StrMetadataDateMismatch
        {
            get { return Properties.Translated.Resources.StrMetadataDateMismatch; }
        }
        
        /// <summary>
        /// As with every getter above, a rename on either side must be made on both, or this line
        /// stops compiling.
        /// </summary>
        public string StrMetadataKeywordsMismatch
        {
            get { return Properties.Translated.Resources.StrMetadataKeywordsMismatch; }
        }
    }
}
