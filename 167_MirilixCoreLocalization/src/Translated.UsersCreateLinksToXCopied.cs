/*
 * Exposes localized text entries as instance properties. Each one is an expression-bodied getter
 * that forwards to the static member of the same name on
 * Mirilix.Core.Localization.Properties.Translated.Resources. This part of the class holds no
 * field, cache or other state, so every read goes back to that member, and every instance returns
 * the same values. Because the class is partial, these members join any other declarations of
 * Translated at compile time, and a name declared in two parts stops the build. Nothing here
 * requires one property to be read before another.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Each property in this block calls its resource member again on every get instead of
        /// capturing the value once. If that member resolves its text per call, the property
        /// follows it, and this instance never holds an older copy.
        /// </summary>
        public string StrUsersCanCreateLinkstoShareProjectFiles => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanCreateLinkstoShareProjectFiles;
        /// <summary>
        /// The property name and the resource member name are kept identical, and the getter binds
        /// to the member at compile time. Renaming the resource entry without changing this line
        /// breaks the build rather than failing at run time.
        /// </summary>
        public string StrUsersCanDeleteFilesOrFoldersInThisProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanDeleteFilesOrFoldersInThisProject;
        public string StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem;
        /// <summary>
        /// Whatever the resource member returns, including null, is passed through with no check or
        /// default. Callers that need non-empty text must test the value themselves.
        /// </summary>
        public string StrUsersCanInviteOthersToThisProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanInviteOthersToThisProject;
        public string StrUsersCanModifyThePermissionsOfOthers => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanModifyThePermissionsOfOthers;
        public string StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves;
        public string StrUsersCanRenameFilesOrFoldersInThisProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanRenameFilesOrFoldersInThisProject;
        public string StrUsersCanSendProjectFilesToNewOrExistingSessions => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanSendProjectFilesToNewOrExistingSessions;
        /// <summary>
        /// The getter touches no instance data, so reading these properties from several threads
        /// adds no shared state in this class. Any concurrency concern lies with the static member
        /// it forwards to.
        /// </summary>
        public string StrUsersGroups => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersGroups;
        public string StrUsersHaveFullAdministrativeRights => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersHaveFullAdministrativeRights;
        public string StrUseSectionBox => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseSectionBox;
        public string StrUseSheetNameAsPageLabel => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseSheetNameAsPageLabel;
        /// <summary>
        /// C# names are case-sensitive, so StruseSourceFileFolder here and StrUseSourceFileFolder_1
        /// on the next line are two distinct members, each bound to its own resource member. A
        /// caller who types a different casing gets a compile error, not a fallback to a similar
        /// name.
        /// </summary>
        public string StruseSourceFileFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StruseSourceFileFolder;
        /// <summary>
        /// The _1 suffix is part of the name on both sides of the forward. Nothing in this class
        /// ties this entry to the previous one, so the two can return different text and are
        /// changed independently.
        /// </summary>
        public string StrUseSourceFileFolder_1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseSourceFileFolder_1;
        public string StrUseSourceFolderTree => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseSourceFolderTree;
        public string StrUseSourceLayers => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseSourceLayers;
        public string StrUseStandardizedFavoritesColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseStandardizedFavoritesColon;
        public string StrUseStandardMargins => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseStandardMargins;
        public string StrUseViewsheetName => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseViewsheetName;
        public string StrUseWindowsAuthentication => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseWindowsAuthentication;
        /// <summary>
        /// The text is returned exactly as the resource member gives it, and no substitution
        /// happens in the getter. If the text is a template, filling it in is the caller's job, and
        /// the arguments must match the slots the resource text actually holds.
        /// </summary>
        public string StrUsingXGBNOfYourProjectsYGB => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsingXGBNOfYourProjectsYGB;
        public string StrUsingXOfThisProjectsYOfSpace => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsingXOfThisProjectsYOfSpace;
        public string StrUsingXOfYourAccountsFreeYOfSpace => Mirilix.Core.Localization.Properties.Translated.Resources.StrUsingXOfYourAccountsFreeYOfSpace;
        /// <summary>
        /// Like the other entries, this returns raw text. Any value the caller wants inside it has
        /// to be inserted after the read.
        /// </summary>
        public string StrValidatingX => Mirilix.Core.Localization.Properties.Translated.Resources.StrValidatingX;
        public string StrValidation => Mirilix.Core.Localization.Properties.Translated.Resources.StrValidation;
        public string StrValidationEditCustomScript => Mirilix.Core.Localization.Properties.Translated.Resources.StrValidationEditCustomScript;
        /// <summary>
        /// StrValue and StrValueColon are separate resource members, so each is translated and
        /// edited on its own, and changing one never alters the other. The same holds for every
        /// base name paired with a Colon variant below.
        /// </summary>
        public string StrValue => Mirilix.Core.Localization.Properties.Translated.Resources.StrValue;
        public string StrValueColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrValueColon;
        public string StrValueIsNotCalculated => Mirilix.Core.Localization.Properties.Translated.Resources.StrValueIsNotCalculated;
        public string StrVariables => Mirilix.Core.Localization.Properties.Translated.Resources.StrVariables;
        /// <summary>
        /// The getter does not check the returned text against the arguments a caller later
        /// supplies. A mismatch between the resource text and the caller's arguments surfaces only
        /// where the caller does the formatting, not here.
        /// </summary>
        public string StrVariableUndefinedFormat => Mirilix.Core.Localization.Properties.Translated.Resources.StrVariableUndefinedFormat;
        public string StrVectorProcessingfaster => Mirilix.Core.Localization.Properties.Translated.Resources.StrVectorProcessingfaster;
        public string StrVerified => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerified;
        public string StrVerifiedPDFA => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerifiedPDFA;
        public string StrVerify => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerify;
        public string StrVerifyingDot3X => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerifyingDot3X;
        public string StrVerifyingLinkDestinations => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerifyingLinkDestinations;
        public string StrVerifyPasswordColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerifyPasswordColon;
        public string StrVersion => Mirilix.Core.Localization.Properties.Translated.Resources.StrVersion;
        public string StrVersions => Mirilix.Core.Localization.Properties.Translated.Resources.StrVersions;
        /// <summary>
        /// The digits are part of the member name as it stands. This property simply forwards to
        /// the resource member spelled the same way.
        /// </summary>
        public string StrVersion100 => Mirilix.Core.Localization.Properties.Translated.Resources.StrVersion100;
        public string StrVersionColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrVersionColon;
        public string StrVersionHistory => Mirilix.Core.Localization.Properties.Translated.Resources.StrVersionHistory;
        public string StrVerticalReverse => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerticalReverse;
        public string StrVerticalReversed => Mirilix.Core.Localization.Properties.Translated.Resources.StrVerticalReversed;
        public string StrVertices => Mirilix.Core.Localization.Properties.Translated.Resources.StrVertices;
        public string StrVideo => Mirilix.Core.Localization.Properties.Translated.Resources.StrVideo;
        public string StrVideoResolutionColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrVideoResolutionColon;
        /// <summary>
        /// StrView, StrViewColon and StrViewEllipsis are three independent entries. Callers choose
        /// the one they need by name, and this class never derives one from another by appending
        /// characters.
        /// </summary>
        public string StrView => Mirilix.Core.Localization.Properties.Translated.Resources.StrView;
        public string StrViewColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewColon;
        public string StrViewEllipsis => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewEllipsis;
        public string StrViewLinksInBlue => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewLinksInBlue;
        public string StrViewLogAmp => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewLogAmp;
        public string StrViewLogFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewLogFolder;
        public string StrViewNameColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewNameColon;
        public string StrViewOnly => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewOnly;
        public string StrViewOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewOptions;
        public string StrViewport => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewport;
        public string StrViewportColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewportColon;
        /// <summary>
        /// Singular and plural forms such as StrViewport and StrViewports are separate members. No
        /// pluralization logic lives here, so the caller picks the form that fits its count.
        /// </summary>
        public string StrViewports => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewports;
        public string StrViewProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewProperties;
        public string StrViews => Mirilix.Core.Localization.Properties.Translated.Resources.StrViews;
        public string StrViewsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewsColon;
        public string StrViewsFromFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewsFromFile;
        public string StrViewSheetSet => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewSheetSet;
        public string StrViewSource => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewSource;
        public string StrViewTab => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewTab;
        public string StrViewTransition => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewTransition;
        public string StrViewTransitionsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrViewTransitionsColon;
        public string StrVisible => Mirilix.Core.Localization.Properties.Translated.Resources.StrVisible;
        public string StrVisibleButDoesntPrint => Mirilix.Core.Localization.Properties.Translated.Resources.StrVisibleButDoesntPrint;
        public string StrVisibleColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrVisibleColon;
        public string StrVisual => Mirilix.Core.Localization.Properties.Translated.Resources.StrVisual;
        public string StrVolumeMeasurement => Mirilix.Core.Localization.Properties.Translated.Resources.StrVolumeMeasurement;
        public string StrVolumeMeasurementProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrVolumeMeasurementProperties;
        public string StrVolumeUnit => Mirilix.Core.Localization.Properties.Translated.Resources.StrVolumeUnit;
        /// <summary>
        /// Like every other getter in this block, this one has no side effects. Reading it
        /// repeatedly or not at all changes nothing in the application's state.
        /// </summary>
        public string StrWaitForCompletion => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaitForCompletion;
        public string StrWaitingDownload => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaitingDownload;
        public string StrWaitingForAnnotationsToLoadDot3X => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaitingForAnnotationsToLoadDot3X;
        public string StrWaitingForDocumentDot3X => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaitingForDocumentDot3X;
        public string StrWaitingForDocumentToOpenDot3X => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaitingForDocumentToOpenDot3X;
        public string StrWaitingUpload => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaitingUpload;
        /// <summary>
        /// Declaration order has no effect on behaviour. The list is mostly alphabetical but not
        /// strictly, as StrWaiting comes after StrWaitingUpload, so a scan by position alone may
        /// miss an existing name when adding one.
        /// </summary>
        public string StrWaiting => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaiting;
        public string StrWalk => Mirilix.Core.Localization.Properties.Translated.Resources.StrWalk;
        public string StrWallArea => Mirilix.Core.Localization.Properties.Translated.Resources.StrWallArea;
        public string StrWarmingUp => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarmingUp;
        /// <summary>
        /// This member begins with a lowercase s, and the resource member it reads uses the same
        /// casing. Callers must write strWarning exactly, because StrWarning would name a
        /// different, undeclared member.
        /// </summary>
        public string strWarning => Mirilix.Core.Localization.Properties.Translated.Resources.strWarning;
        public string StrWarningBookmarkInvalidCharactersSubstituted => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningBookmarkInvalidCharactersSubstituted;
        public string StrWarningColorProcessingTransparent => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningColorProcessingTransparent;
        public string StrWarningPageLabelInvalidCharactersSubstituted => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningPageLabelInvalidCharactersSubstituted;
        public string StrWarningPleaseUpdateRevu => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningPleaseUpdateRevu;
        public string StrWarningRevertMsg => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningRevertMsg;
        public string StrWarningRevertTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningRevertTitle;
        /// <summary>
        /// The property returns a single piece of text. Building any list the text introduces is
        /// left entirely to the caller.
        /// </summary>
        public string StrWarningTheFollowingDocumentsAreOpenAndMayHave => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarningTheFollowingDocumentsAreOpenAndMayHave;
        public string StrWarnModificationsWillBeLost => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnModificationsWillBeLost;
        public string StrWarnOverwriteChanges => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnOverwriteChanges;
        public string StrWarnRenamingCalculationField => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnRenamingCalculationField;
        public string StrWarnRequestNotSupportedOffline => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnRequestNotSupportedOffline;
        public string StrWarnStaplerWizardOverwrite => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnStaplerWizardOverwrite;
        /// <summary>
        /// StrWarnSubscriptionExpiration and StrWarnSubscriptionExpirationOneDay are separate
        /// entries. Choosing between them, for example by a remaining count of one versus more, is
        /// done by the caller, since this class holds no logic for it.
        /// </summary>
        public string StrWarnSubscriptionExpiration => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnSubscriptionExpiration;
        public string StrWarnSubscriptionExpirationOneDay => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnSubscriptionExpirationOneDay;
        public string StrWarnTrialExpiration => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnTrialExpiration;
        public string StrWarnTrialExpirationOneDay => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnTrialExpirationOneDay;
        public string StrWarnXIsPDFAAndWasUnlocked => Mirilix.Core.Localization.Properties.Translated.Resources.StrWarnXIsPDFAAndWasUnlocked;
        public string StrWasIssued => Mirilix.Core.Localization.Properties.Translated.Resources.StrWasIssued;
        public string StrWaterMark => Mirilix.Core.Localization.Properties.Translated.Resources.StrWaterMark;
        public string StrWeb => Mirilix.Core.Localization.Properties.Translated.Resources.StrWeb;
        public string StrWebBrowser => Mirilix.Core.Localization.Properties.Translated.Resources.StrWebBrowser;
        public string StrWebFavorites => Mirilix.Core.Localization.Properties.Translated.Resources.StrWebFavorites;
        public string StrWebLink => Mirilix.Core.Localization.Properties.Translated.Resources.StrWebLink;
        public string StrWednesday => Mirilix.Core.Localization.Properties.Translated.Resources.StrWednesday;
        public string StrWelcome => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcome;
        /// <summary>
        /// Member names in this class are used exactly as spelled by both the property and the
        /// resource it reads. A caller must match the spelling letter for letter, and correcting it
        /// means changing both sides together.
        /// </summary>
        public string StrWelcomeProfileAdvnacedDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileAdvnacedDescription;
        public string StrWelcomeProfileConstructionDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileConstructionDescription;
        public string StrWelcomeProfileDesignReviewDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileDesignReviewDescription;
        public string StrWelcomeProfileOfficeDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileOfficeDescription;
        public string StrWelcomeProfileOilAndGasDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileOilAndGasDescription;
        public string StrWelcomeProfileSimpleDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileSimpleDescription;
        public string StrWelcomeProfileTabletDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileTabletDescription;
        public string StrWelcomeProfileTakeoffDescription => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeProfileTakeoffDescription;
        public string StrWelcomeToMirilixStudio => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeToMirilixStudio;
        public string StrWelcomeToRevu => Mirilix.Core.Localization.Properties.Translated.Resources.StrWelcomeToRevu;
        public string StrWhatsNew => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhatsNew;
        public string StrWhatToPlot => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhatToPlot;
        /// <summary>
        /// StrWhatToPlot, StrWhatToPlot1 and StrWhatToPlotColon are three distinct members with no
        /// link between them in code. Each can carry different text, and removing one does not
        /// affect the others.
        /// </summary>
        public string StrWhatToPlot1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhatToPlot1;
        public string StrWhatToPlotColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhatToPlotColon;
        public string StrWhatToPrint => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhatToPrint;
        public string StrWhatWillBeReplacedColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhatWillBeReplacedColon;
        public string StrWhenTheCategoriesModeIsSetAutoNewlyAddedFilesAre => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhenTheCategoriesModeIsSetAutoNewlyAddedFilesAre;
        public string StrWhenTheListBoxSelectionChangesColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhenTheListBoxSelectionChangesColon;
        public string StrWhenToScaleColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhenToScaleColon;
        public string StrWhite => Mirilix.Core.Localization.Properties.Translated.Resources.StrWhite;
        public string StrWholeWordsOnly => Mirilix.Core.Localization.Properties.Translated.Resources.StrWholeWordsOnly;
        public string StrWidth => Mirilix.Core.Localization.Properties.Translated.Resources.StrWidth;
        public string StrWidthColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWidthColon;
        public string StrWidthXHeight => Mirilix.Core.Localization.Properties.Translated.Resources.StrWidthXHeight;
        public string StrWikipediaLink => Mirilix.Core.Localization.Properties.Translated.Resources.StrWikipediaLink;
        /// <summary>
        /// StrWildcard and the four entries after it each forward independently. Adding another
        /// variant needs only a new line here and a matching resource member.
        /// </summary>
        public string StrWildcard => Mirilix.Core.Localization.Properties.Translated.Resources.StrWildcard;
        public string StrWildcardFilterColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWildcardFilterColon;
        public string StrWildcardHelp => Mirilix.Core.Localization.Properties.Translated.Resources.StrWildcardHelp;
        public string StrWildcardSyntax => Mirilix.Core.Localization.Properties.Translated.Resources.StrWildcardSyntax;
        public string StrWildcardSyntaxColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWildcardSyntaxColon;
        public string StrWindow => Mirilix.Core.Localization.Properties.Translated.Resources.StrWindow;
        public string StrWindowOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrWindowOptions;
        public string StrWindowsCertificateStore => Mirilix.Core.Localization.Properties.Translated.Resources.StrWindowsCertificateStore;
        public string StrWindowsOptionalFeatures => Mirilix.Core.Localization.Properties.Translated.Resources.StrWindowsOptionalFeatures;
        /// <summary>
        /// The out-of-sequence position of this entry after StrWindowsOptionalFeatures has no
        /// effect, since member order in a class is not observable through these getters.
        /// </summary>
        public string StrWindowsDomain => Mirilix.Core.Localization.Properties.Translated.Resources.StrWindowsDomain;
        public string StrWinTenSetDefaultViewer => Mirilix.Core.Localization.Properties.Translated.Resources.StrWinTenSetDefaultViewer;
        public string StrWipe => Mirilix.Core.Localization.Properties.Translated.Resources.StrWipe;
        public string StrWireframe => Mirilix.Core.Localization.Properties.Translated.Resources.StrWireframe;
        public string StrWizard => Mirilix.Core.Localization.Properties.Translated.Resources.StrWizard;
        public string StrWord => Mirilix.Core.Localization.Properties.Translated.Resources.StrWord;
        public string StrWordBookmarks => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordBookmarks;
        public string StrWordDocumentEllipsis => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordDocumentEllipsis;
        public string StrWordDocumentFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordDocumentFilter;
        public string StrWordHeadersAdd => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordHeadersAdd;
        public string StrWordHeadersRemove => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordHeadersRemove;
        public string StrWordHeadersRetain => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordHeadersRetain;
        public string StrWordReconstructionContinuous => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordReconstructionContinuous;
        public string StrWordReconstructionExact => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordReconstructionExact;
        public string StrWordReconstructionFlowing => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordReconstructionFlowing;
        /// <summary>
        /// As elsewhere, the property reads its resource member on each access rather than once at
        /// construction. A newly created Translated therefore costs nothing until a property is
        /// actually read.
        /// </summary>
        public string StrWordSec => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordSec;
        public string StrWordSpacingColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordSpacingColon;
        public string StrWordTemplateFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrWordTemplateFilter;
        public string StrWorkbookSettings => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorkbookSettings;
        public string StrWorkbookSettingsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorkbookSettingsColon;
        public string StrWorkflows => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorkflows;
        public string StrWorkOffline => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorkOffline;
        public string StrWorkOnline => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorkOnline;
        public string StrWorkPack => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorkPack;
        public string StrWorksheet => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorksheet;
        public string StrWorksheetForEachPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorksheetForEachPage;
        public string StrWorksheetPerPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorksheetPerPage;
        public string StrWorksheetScale => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorksheetScale;
        /// <summary>
        /// StrWorksheetScale1 is independent of StrWorksheetScale on the line above. The trailing
        /// digit is only part of the name and implies no ordering or fallback between them.
        /// </summary>
        public string StrWorksheetScale1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrWorksheetScale1;
        public string StrWouldYouLikeRecoverChanges => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLikeRecoverChanges;
        public string StrWouldYouLikeToContinue => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLikeToContinue;
        public string StrWouldYouLikeToSave => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLikeToSave;
        public string StrWouldYouLiketoSaveChanges => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLiketoSaveChanges;
        /// <summary>
        /// This entry sits after StrWouldYouLiketoSaveChanges rather than in strict alphabetical
        /// order. Because order is irrelevant to the compiler and to callers, moving it would
        /// change nothing at run time.
        /// </summary>
        public string StrWouldYouLikeToDeleteEmailTemplate => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLikeToDeleteEmailTemplate;
        public string StrWouldYouLikeToOverwriteExistingFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLikeToOverwriteExistingFile;
        public string StrWouldYouLikeToWorkOffline => Mirilix.Core.Localization.Properties.Translated.Resources.StrWouldYouLikeToWorkOffline;
        public string StrWrapCommentText => Mirilix.Core.Localization.Properties.Translated.Resources.StrWrapCommentText;
        public string StrWrapContentToPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrWrapContentToPage;
        /// <summary>
        /// Any pieces a caller puts into this text are added after the getter returns. This class
        /// neither knows nor checks how many the text expects.
        /// </summary>
        public string StrXAlertedYouToY => Mirilix.Core.Localization.Properties.Translated.Resources.StrXAlertedYouToY;
        public string StrXByY => Mirilix.Core.Localization.Properties.Translated.Resources.StrXByY;
        public string StrXCachedFilesMigratedYSkipped => Mirilix.Core.Localization.Properties.Translated.Resources.StrXCachedFilesMigratedYSkipped;
        public string StrXCacheFilesMigrated => Mirilix.Core.Localization.Properties.Translated.Resources.StrXCacheFilesMigrated;
        public string StrXCenter => Mirilix.Core.Localization.Properties.Translated.Resources.StrXCenter;
        public string StrXCheckedOutToY => Mirilix.Core.Localization.Properties.Translated.Resources.StrXCheckedOutToY;
        public string StrXColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrXColon;
        /// <summary>
        /// StrXColon, StrXColon1 and StrXColon2 are three separate resource members with separate
        /// translations. The numeric suffix is only part of each name, and none of them reads from
        /// another.
        /// </summary>
        public string StrXColon1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrXColon1;
        public string StrXColon2 => Mirilix.Core.Localization.Properties.Translated.Resources.StrXColon2;
        /// <summary>
        /// This is the last property in this part of the class. New entries can be added anywhere
        /// in the block, provided the name is unique across all parts of Translated and a matching
        /// static member exists on Resources.
        /// </summary>
        public string StrXCopiedToY => Mirilix.Core.Localization.Properties.Translated.Resources.StrXCopiedToY;
    }
}
