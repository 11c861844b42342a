/*
 * Exposes a run of localized strings as read-only instance properties of CoreLocBind. Each
 * property forwards straight to the static member of the same name on Resources, from the
 * Properties namespace imported here. No field, cache or shared state sits between the two, so
 * each read goes to Resources at that moment and returns whatever it yields then, null included,
 * unchanged. No getter takes arguments, formats text or depends on another, so they can be read in
 * any order and any number of times. Adding an entry means adding the matching Resources member
 * first, because each getter names that member directly and the build fails without it.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Getter-only and without a backing field, so no code can assign this text through
        /// CoreLocBind. Every property down to StrStampsColon has the same read-only shape, and an
        /// attempt to write one fails at compile time.
        /// </summary>
        public string StrShowAllParts
        {
            // An instance property over a static member. Code that holds only a CoreLocBind
            // object, or walks its public properties by reflection, reaches the text without
            // referring to Resources at all.
            get { return Resources.StrShowAllParts; }
        }

        /// <summary>
        /// Each property name equals the Resources member it reads, so the backing entry can be
        /// found by name. The two names are still independent, and the compiler only checks that
        /// the right-hand one exists.
        /// </summary>
        public string StrShowAuthorAndDateInPopUps
        {
            get { return Resources.StrShowAuthorAndDateInPopUps; }
        }

        public string StrShowBatchCompleteDialog
        {
            // Nothing is cached, so if Resources returns different text on a later read, the next
            // read here returns that text. Copies taken earlier by callers are not updated, since
            // these getters raise no change notification.
            get { return Resources.StrShowBatchCompleteDialog; }
        }

        public string StrShowBoundingBox
        {
            get { return Resources.StrShowBoundingBox; }
        }

        public string StrShowCaption
        {
            get { return Resources.StrShowCaption; }
        }

        public string StrShowCaptionLeaderLine
        {
            get { return Resources.StrShowCaptionLeaderLine; }
        }

        public string StrShowCentroid
        {
            // If the Resources member yields null, this getter returns null too. No fallback text
            // is supplied, so callers that concatenate or measure the result must allow for that.
            get { return Resources.StrShowCentroid; }
        }

        public string StrShowCheckoutReview
        {
            get { return Resources.StrShowCheckoutReview; }
        }

        public string StrShowClippedAsTransparent
        {
            get { return Resources.StrShowClippedAsTransparent; }
        }

        /// <summary>
        /// A Colon suffix in a name marks a separate resource key. The getter appends no
        /// punctuation, so any colon shown to users must be in the Resources text itself.
        /// </summary>
        public string StrShowColon
        {
            get { return Resources.StrShowColon; }
        }

        public string StrShowColumnHeaders
        {
            get { return Resources.StrShowColumnHeaders; }
        }

        public string StrShowCoverPageInSideBySide
        {
            get { return Resources.StrShowCoverPageInSideBySide; }
        }

        public string StrShowCrossSection
        {
            get { return Resources.StrShowCrossSection; }
        }

        public string StrShowEmptyColumns
        {
            get { return Resources.StrShowEmptyColumns; }
        }

        public string StrShowExportLayers
        {
            get { return Resources.StrShowExportLayers; }
        }

        public string StrShowFilename
        {
            get { return Resources.StrShowFilename; }
        }

        public string StrShowHyperlinksMarkups
        {
            get { return Resources.StrShowHyperlinksMarkups; }
        }

        public string StrShowInAllProfiles
        {
            get { return Resources.StrShowInAllProfiles; }
        }

        public string StrShowLatestVersionOnly
        {
            // StrShowLatestVersionOnly and StrShowOnlyLatestVersion further down read two
            // different Resources members. They are not aliases, so editing one text leaves the
            // other unchanged.
            get { return Resources.StrShowLatestVersionOnly; }
        }

        public string StrShowLayer
        {
            get { return Resources.StrShowLayer; }
        }

        public string StrShowLayersOnPageOnly
        {
            get { return Resources.StrShowLayersOnPageOnly; }
        }

        public string StrShowLog
        {
            get { return Resources.StrShowLog; }
        }

        public string StrShowMeasurementTools
        {
            get { return Resources.StrShowMeasurementTools; }
        }

        public string StrShowMeasurementValueForDominantMarkupOnly
        {
            // This name and StrShowOnlyDominantMarkupMeasurementValueForSmartGroup are distinct
            // keys as well. The getter passes each value through with no trimming or shortening.
            get { return Resources.StrShowMeasurementValueForDominantMarkupOnly; }
        }

        public string StrShowModelTree
        {
            get { return Resources.StrShowModelTree; }
        }

        public string StrShowOnlyDominantMarkupMeasurementValueForSmartGroup
        {
            get { return Resources.StrShowOnlyDominantMarkupMeasurementValueForSmartGroup; }
        }

        public string StrShowOnlyLatestVersion
        {
            get { return Resources.StrShowOnlyLatestVersion; }
        }

        /// <summary>
        /// StrShowOnStartup, StrShowRecentFilesOnStartup, StrShowSplashScreen and
        /// StrShowStartupDialog each read their own member. None of them derives its text from
        /// another.
        /// </summary>
        public string StrShowOnStartup
        {
            get { return Resources.StrShowOnStartup; }
        }

        public string StrShowOverwriteDialog
        {
            get { return Resources.StrShowOverwriteDialog; }
        }

        public string StrShowPageLabel
        {
            get { return Resources.StrShowPageLabel; }
        }

        /// <summary>
        /// StrShowPaths, StrShowFilePaths and StrShowFiles sit outside strict name order.
        /// Declaration order within a class has no effect on behaviour, so their position matters
        /// only for finding them.
        /// </summary>
        public string StrShowPaths
        {
            get { return Resources.StrShowPaths; }
        }

        public string StrShowFilePaths
        {
            get { return Resources.StrShowFilePaths; }
        }

        public string StrShowFiles
        {
            get { return Resources.StrShowFiles; }
        }

        public string StrShowPreviewOfPDF
        {
            get { return Resources.StrShowPreviewOfPDF; }
        }

        public string StrShowPrintLayers
        {
            get { return Resources.StrShowPrintLayers; }
        }

        public string StrShowPropertiesInPopup
        {
            get { return Resources.StrShowPropertiesInPopup; }
        }

        public string StrShowRecentFilesOnOpen
        {
            get { return Resources.StrShowRecentFilesOnOpen; }
        }

        public string StrShowRecentFilesOnStartup
        {
            get { return Resources.StrShowRecentFilesOnStartup; }
        }

        public string StrShowResultsInViewer
        {
            get { return Resources.StrShowResultsInViewer; }
        }

        public string StrShowScriptErrors
        {
            get { return Resources.StrShowScriptErrors; }
        }

        public string StrShowSectionBox
        {
            get { return Resources.StrShowSectionBox; }
        }

        public string StrShowSegmentValues
        {
            get { return Resources.StrShowSegmentValues; }
        }

        public string StrShowSessions
        {
            get { return Resources.StrShowSessions; }
        }

        public string StrShowSpaces
        {
            get { return Resources.StrShowSpaces; }
        }

        public string StrShowSplashScreen
        {
            get { return Resources.StrShowSplashScreen; }
        }

        public string StrShowStartupDialog
        {
            get { return Resources.StrShowStartupDialog; }
        }

        public string StrShowText
        {
            get { return Resources.StrShowText; }
        }

        public string StrShowTextUpright
        {
            get { return Resources.StrShowTextUpright; }
        }

        public string StrShowTitle
        {
            get { return Resources.StrShowTitle; }
        }

        public string StrShowToolbar
        {
            get { return Resources.StrShowToolbar; }
        }

        public string StrShowVerticalScrollbarOnLeft
        {
            get { return Resources.StrShowVerticalScrollbarOnLeft; }
        }

        public string StrSHXFonts
        {
            get { return Resources.StrSHXFonts; }
        }

        public string StrSideBySide
        {
            get { return Resources.StrSideBySide; }
        }

        public string StrSign
        {
            get { return Resources.StrSign; }
        }

        public string StrSignatureAppearance
        {
            get { return Resources.StrSignatureAppearance; }
        }

        public string StrSignatureFieldProperties
        {
            // The signature texts from here to StrSignersIdentityUnknownDocumentUpdated only
            // return wording. No signature is checked in these getters; which text applies is
            // decided wherever they are read.
            get { return Resources.StrSignatureFieldProperties; }
        }

        public string StrSignatureInvalid
        {
            get { return Resources.StrSignatureInvalid; }
        }

        public string StrSignatureInvalidCertificateRevoked
        {
            get { return Resources.StrSignatureInvalidCertificateRevoked; }
        }

        public string StrSignatureInvalidDocumentAltered
        {
            get { return Resources.StrSignatureInvalidDocumentAltered; }
        }

        public string StrSignatureIsValid
        {
            get { return Resources.StrSignatureIsValid; }
        }

        public string StrSignatureIsValidDocumentUdpated
        {
            // The getter name matches the Resources member spelling exactly. Renaming either side
            // alone stops the build, so a rename has to touch both the resource entry and this
            // property.
            get { return Resources.StrSignatureIsValidDocumentUdpated; }
        }

        public string StrSignatureNotTrusted
        {
            get { return Resources.StrSignatureNotTrusted; }
        }

        public string StrSignatureNotVerifiable
        {
            get { return Resources.StrSignatureNotVerifiable; }
        }

        public string StrSignatureNotYetVerified
        {
            get { return Resources.StrSignatureNotYetVerified; }
        }

        public string StrSignatureRectangleColon
        {
            get { return Resources.StrSignatureRectangleColon; }
        }

        public string StrSignatureType
        {
            get { return Resources.StrSignatureType; }
        }

        public string StrSignatureValid
        {
            get { return Resources.StrSignatureValid; }
        }

        public string StrSignedByColonSpace
        {
            // Names ending in ColonSpace, like StrSigningTimeColonSpace below, keep whatever
            // trailing characters Resources holds. The getter neither trims nor adds spacing, so
            // text placed after it runs on directly.
            get { return Resources.StrSignedByColonSpace; }
        }

        public string StrSignersIdentityUnknown
        {
            get { return Resources.StrSignersIdentityUnknown; }
        }

        public string StrSignersIdentityUnknownDocumentUpdated
        {
            get { return Resources.StrSignersIdentityUnknownDocumentUpdated; }
        }

        public string StrSigningDigitalSignatureFieldsColon
        {
            get { return Resources.StrSigningDigitalSignatureFieldsColon; }
        }

        public string StrSigningTimeColonSpace
        {
            get { return Resources.StrSigningTimeColonSpace; }
        }

        public string StrSignOut
        {
            get { return Resources.StrSignOut; }
        }

        public string StrSignSeal
        {
            get { return Resources.StrSignSeal; }
        }

        /// <summary>
        /// StrSignSeal and StrSignSealMenuItem read different members. Their texts can differ, and
        /// changing one never affects the other.
        /// </summary>
        public string StrSignSealMenuItem
        {
            get { return Resources.StrSignSealMenuItem; }
        }

        public string StrSilentProcessing
        {
            get { return Resources.StrSilentProcessing; }
        }

        public string StrSilentUsingOutlook
        {
            get { return Resources.StrSilentUsingOutlook; }
        }

        public string StrSimple
        {
            get { return Resources.StrSimple; }
        }

        public string StrSimplifiedFieldNotation
        {
            get { return Resources.StrSimplifiedFieldNotation; }
        }

        public string StrSimplifyClippingPaths
        {
            get { return Resources.StrSimplifyClippingPaths; }
        }

        /// <summary>
        /// StrSingle, StrSinglePage and the other Single names that follow are each their own key.
        /// A shared prefix creates no link between their texts.
        /// </summary>
        public string StrSingle
        {
            get { return Resources.StrSingle; }
        }

        public string StrSingleGalviTropress
        {
            get { return Resources.StrSingleGalviTropress; }
        }

        public string StrSingleColumnAndPageIndex
        {
            get { return Resources.StrSingleColumnAndPageIndex; }
        }

        public string StrSingleConvert
        {
            get { return Resources.StrSingleConvert; }
        }

        public string StrSingleDisplayColon
        {
            get { return Resources.StrSingleDisplayColon; }
        }

        public string StrSinglePage
        {
            get { return Resources.StrSinglePage; }
        }

        public string StrSinglePageModeColon
        {
            get { return Resources.StrSinglePageModeColon; }
        }

        public string StrSingleWorksheet
        {
            get { return Resources.StrSingleWorksheet; }
        }

        public string StrSite
        {
            get { return Resources.StrSite; }
        }

        public string StrSite1
        {
            // StrSite and StrSite1 differ only by the trailing digit, which the compiler treats as
            // part of the name. Each forwards to its own Resources member.
            get { return Resources.StrSite1; }
        }

        public string StrSiteAddressColon
        {
            get { return Resources.StrSiteAddressColon; }
        }

        public string StrSiteDisplayNameColon
        {
            get { return Resources.StrSiteDisplayNameColon; }
        }

        public string StrSix
        {
            get { return Resources.StrSix; }
        }

        public string StrSize
        {
            get { return Resources.StrSize; }
        }

        /// <summary>
        /// Strsize_1 differs from StrSize in the case of its s as well as in its suffix. C# names
        /// are case-sensitive, so StrSize, Strsize_1, StrSize2 and StrSize3 are four separate
        /// properties over four separate members.
        /// </summary>
        public string Strsize_1
        {
            get { return Resources.Strsize_1; }
        }

        public string StrSize2
        {
            get { return Resources.StrSize2; }
        }

        public string StrSize3
        {
            get { return Resources.StrSize3; }
        }

        public string StrSizeColon
        {
            get { return Resources.StrSizeColon; }
        }

        public string StrSIZEPLACEHOLDER
        {
            // StrSIZEPLACEHOLDER, StrSizeValue and StrSIZEVALUE_1 return their resource text raw.
            // Nothing here calls string formatting, so filling any placeholder in them is up to
            // the caller.
            get { return Resources.StrSIZEPLACEHOLDER; }
        }

        public string StrSizeValue
        {
            get { return Resources.StrSizeValue; }
        }

        public string StrSIZEVALUE_1
        {
            get { return Resources.StrSIZEVALUE_1; }
        }

        public string StrSketchToScale
        {
            get { return Resources.StrSketchToScale; }
        }

        public string StrSketchup
        {
            get { return Resources.StrSketchup; }
        }

        public string StrSketchupFront
        {
            get { return Resources.StrSketchupFront; }
        }

        public string StrSkip
        {
            get { return Resources.StrSkip; }
        }

        /// <summary>
        /// StrSkip and StrSkipAmp read different keys. An Amp name does not make this getter add or
        /// strip any character; the text returned is exactly what Resources holds.
        /// </summary>
        public string StrSkipAmp
        {
            get { return Resources.StrSkipAmp; }
        }

        public string StrSkipDocument
        {
            get { return Resources.StrSkipDocument; }
        }

        public string StrSkipLogin
        {
            get { return Resources.StrSkipLogin; }
        }

        public string StrSkipMigration
        {
            get { return Resources.StrSkipMigration; }
        }

        public string StrSkipPage
        {
            get { return Resources.StrSkipPage; }
        }

        public string StrSkippedX
        {
            // StrSkippedX is returned unformatted. Passing it to string.Format with fewer
            // arguments than it has placeholders throws FormatException at that call, not at this
            // read.
            get { return Resources.StrSkippedX; }
        }

        public string StrSkipTag
        {
            get { return Resources.StrSkipTag; }
        }

        public string StrSkipVectorPages
        {
            get { return Resources.StrSkipVectorPages; }
        }

        public string StrSlash
        {
            get { return Resources.StrSlash; }
        }

        public string StrSlide
        {
            get { return Resources.StrSlide; }
        }

        public string StrSlides
        {
            get { return Resources.StrSlides; }
        }

        public string StrSlidesPerPageColon
        {
            get { return Resources.StrSlidesPerPageColon; }
        }

        public string StrSlideTab
        {
            get { return Resources.StrSlideTab; }
        }

        public string StrSlipSheetColon
        {
            get { return Resources.StrSlipSheetColon; }
        }

        public string StrSlipSheetedPagesColon
        {
            get { return Resources.StrSlipSheetedPagesColon; }
        }

        public string StrSlipSheetedPagesFormat
        {
            // StrSlipSheetedPagesFormat, like StrSlipSheetedPagesColon above, is returned raw. The
            // caller supplies any values it is formatted with, and this getter cannot check that
            // they fit.
            get { return Resources.StrSlipSheetedPagesFormat; }
        }

        public string StrSlope
        {
            get { return Resources.StrSlope; }
        }

        public string StrSlopeColon
        {
            get { return Resources.StrSlopeColon; }
        }

        public string StrSlopeGradeUnits
        {
            // StrSlopeGradeUnits and StrSlopePitchUnits1 only return unit wording; no slope value
            // is computed here. The trailing 1 is part of the member name and must match the
            // Resources entry exactly.
            get { return Resources.StrSlopeGradeUnits; }
        }

        public string StrSlopePitchUnits1
        {
            get { return Resources.StrSlopePitchUnits1; }
        }

        public string StrSlow
        {
            get { return Resources.StrSlow; }
        }

        public string StrSmall
        {
            get { return Resources.StrSmall; }
        }

        public string StrSmallDot
        {
            get { return Resources.StrSmallDot; }
        }

        public string StrSmallerPreview
        {
            get { return Resources.StrSmallerPreview; }
        }

        public string StrSMTP
        {
            // StrSMTP, StrSMTPServerColon and StrSMTPSettings supply labels only. These getters
            // neither read nor store any server setting.
            get { return Resources.StrSMTP; }
        }

        public string StrSMTPServerColon
        {
            get { return Resources.StrSMTPServerColon; }
        }

        public string StrSMTPSettings
        {
            get { return Resources.StrSMTPSettings; }
        }

        public string StrSnap
        {
            get { return Resources.StrSnap; }
        }

        /// <summary>
        /// StrSnapColorColon returns label text, not a colour value. The getter has no colour type
        /// anywhere in its signature.
        /// </summary>
        public string StrSnapColorColon
        {
            get { return Resources.StrSnapColorColon; }
        }

        public string StrSnapOrthogonal
        {
            get { return Resources.StrSnapOrthogonal; }
        }

        public string StrSnapshotProperties
        {
            get { return Resources.StrSnapshotProperties; }
        }

        public string StrSnapshotView
        {
            get { return Resources.StrSnapshotView; }
        }

        public string StrSnapshotViewNotDefinedYet
        {
            get { return Resources.StrSnapshotViewNotDefinedYet; }
        }

        public string StrSnapshotViewRectangleColon
        {
            get { return Resources.StrSnapshotViewRectangleColon; }
        }

        public string StrSnapshotResolutionColon
        {
            get { return Resources.StrSnapshotResolutionColon; }
        }

        public string StrSnapTo
        {
            // The StrSnapTo names from here through StrSnapToPageBoundaries each read their own
            // member. Adding another snap label takes one new Resources entry and one new getter
            // of this same shape.
            get { return Resources.StrSnapTo; }
        }

        public string StrSnapToCurves
        {
            get { return Resources.StrSnapToCurves; }
        }

        public string StrSnapToEndPoints
        {
            get { return Resources.StrSnapToEndPoints; }
        }

        public string StrSnapToFields
        {
            get { return Resources.StrSnapToFields; }
        }

        public string StrSnapToIntersections
        {
            get { return Resources.StrSnapToIntersections; }
        }

        public string StrSnapToLines
        {
            get { return Resources.StrSnapToLines; }
        }

        public string StrSnapToMidPoints
        {
            get { return Resources.StrSnapToMidPoints; }
        }

        public string StrSnapToPageBoundaries
        {
            get { return Resources.StrSnapToPageBoundaries; }
        }

        public string StrSocialSecurityNumber
        {
            get { return Resources.StrSocialSecurityNumber; }
        }

        public string StrSoftLight1
        {
            get { return Resources.StrSoftLight1; }
        }

        public string StrSoftwareAcceleratedDirectX
        {
            get { return Resources.StrSoftwareAcceleratedDirectX; }
        }

        public string StrSolidOutline
        {
            get { return Resources.StrSolidOutline; }
        }

        public string StrSolidWireframe
        {
            get { return Resources.StrSolidWireframe; }
        }

        public string StrSolidWorksFilesFilter
        {
            // The filter text is passed through untouched. Nothing here builds or checks the
            // separators a file dialog expects, so they must already be present in the Resources
            // value.
            get { return Resources.StrSolidWorksFilesFilter; }
        }

        public string StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch
        {
            // Long message names are kept whole on both sides. The getter returns the complete
            // message and does no line wrapping or joining.
            get { return Resources.StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch; }
        }

        public string StrSomeProblemsEncounteredProcessing
        {
            get { return Resources.StrSomeProblemsEncounteredProcessing; }
        }

        public string StrSort
        {
            get { return Resources.StrSort; }
        }

        public string StrSortAlphabetically
        {
            get { return Resources.StrSortAlphabetically; }
        }

        public string StrSortBy
        {
            // These getters sort nothing; they only supply labels. Which of the similar Sort texts
            // a screen shows is chosen by whoever reads them.
            get { return Resources.StrSortBy; }
        }

        public string StrSortByColon
        {
            get { return Resources.StrSortByColon; }
        }

        public string StrSortByTagDrawingNumber
        {
            get { return Resources.StrSortByTagDrawingNumber; }
        }

        public string StrSortByViewType
        {
            get { return Resources.StrSortByViewType; }
        }

        public string StrSortColon
        {
            get { return Resources.StrSortColon; }
        }

        public string StrSorting
        {
            get { return Resources.StrSorting; }
        }

        public string StrSortItems
        {
            get { return Resources.StrSortItems; }
        }

        public string StrSortLayersAlphabetically
        {
            get { return Resources.StrSortLayersAlphabetically; }
        }

        public string StrSortOrderColon
        {
            get { return Resources.StrSortOrderColon; }
        }

        public string StrSortTaggedSheetsBySheetNumber
        {
            // StrSortTaggedSheetsBySheetNumber and StrSortTaggedPagesBySheetNumber below differ by
            // one word but read separate members. Changing one label leaves the other as it was.
            get { return Resources.StrSortTaggedSheetsBySheetNumber; }
        }

        public string StrSortTaggedPagesBySheetNumber
        {
            get { return Resources.StrSortTaggedPagesBySheetNumber; }
        }

        public string StrSourceColon
        {
            get { return Resources.StrSourceColon; }
        }

        public string StrSourceColorColon
        {
            get { return Resources.StrSourceColorColon; }
        }

        public string StrSourceFileFolder
        {
            get { return Resources.StrSourceFileFolder; }
        }

        public string StrSourceFilesMenuOption
        {
            get { return Resources.StrSourceFilesMenuOption; }
        }

        public string StrSourceFolder
        {
            get { return Resources.StrSourceFolder; }
        }

        public string StrSourcePagesColon
        {
            get { return Resources.StrSourcePagesColon; }
        }

        public string StrSourceTemplate
        {
            get { return Resources.StrSourceTemplate; }
        }

        public string StrSpace2
        {
            // StrSpace2, StrSpaceItems and StrSpaces are distinct. The digit in StrSpace2 is part
            // of the name only, and the getter adds no whitespace of its own.
            get { return Resources.StrSpace2; }
        }

        public string StrSpaceItems
        {
            get { return Resources.StrSpaceItems; }
        }

        public string StrSpaces
        {
            get { return Resources.StrSpaces; }
        }

        public string StrSpecial
        {
            get { return Resources.StrSpecial; }
        }

        public string StrSpecialOptions
        {
            get { return Resources.StrSpecialOptions; }
        }

        public string StrSpecifyAFilterModeAndFilterCharacterFirstFrom
        {
            get { return Resources.StrSpecifyAFilterModeAndFilterCharacterFirstFrom; }
        }

        public string StrSpecifyServerURL
        {
            get { return Resources.StrSpecifyServerURL; }
        }

        public string StrSpeed
        {
            get { return Resources.StrSpeed; }
        }

        public string StrSpellCheckColorColon
        {
            get { return Resources.StrSpellCheckColorColon; }
        }

        public string StrSpin
        {
            get { return Resources.StrSpin; }
        }

        public string StrSpinner1
        {
            get { return Resources.StrSpinner1; }
        }

        public string StrSplitByColon
        {
            get { return Resources.StrSplitByColon; }
        }

        public string StrSplitByTopLevelBookmarks
        {
            get { return Resources.StrSplitByTopLevelBookmarks; }
        }

        public string StrSplitDocument
        {
            get { return Resources.StrSplitDocument; }
        }

        public string StrSplitDocumentByBookmarks
        {
            // The StrSplitDocument texts only describe choices; no document is split by these
            // getters. Reading them has no side effect, so they can be read any number of times
            // without changing anything.
            get { return Resources.StrSplitDocumentByBookmarks; }
        }

        public string StrSplitDocumentByFileSize
        {
            get { return Resources.StrSplitDocumentByFileSize; }
        }

        public string StrSplitDocumentByPageCount
        {
            get { return Resources.StrSplitDocumentByPageCount; }
        }

        public string StrSplitDocumentComplete
        {
            get { return Resources.StrSplitDocumentComplete; }
        }

        public string StrSplitNote
        {
            get { return Resources.StrSplitNote; }
        }

        public string StrSplitPoly
        {
            // StrSplitPoly and StrSplitPolyAll read two members. StrSplitscreenViewsynchronize
            // keeps its mixed casing, which the matching Resources member must share exactly.
            get { return Resources.StrSplitPoly; }
        }

        public string StrSplitPolyAll
        {
            get { return Resources.StrSplitPolyAll; }
        }

        public string StrSplitscreenViewsynchronize
        {
            get { return Resources.StrSplitscreenViewsynchronize; }
        }

        public string StrSplitZoom
        {
            get { return Resources.StrSplitZoom; }
        }

        public string StrSquare
        {
            get { return Resources.StrSquare; }
        }

        public string StrSquigglyChecked
        {
            get { return Resources.StrSquigglyChecked; }
        }

        public string StrSquigglyMarkup
        {
            get { return Resources.StrSquigglyMarkup; }
        }

        public string StrSquigglyProperties
        {
            get { return Resources.StrSquigglyProperties; }
        }

        public string StrStack
        {
            get { return Resources.StrStack; }
        }

        public string StrStackMultiPageDocuments
        {
            get { return Resources.StrStackMultiPageDocuments; }
        }

        public string StrStackRevisionsByColon
        {
            get { return Resources.StrStackRevisionsByColon; }
        }

        public string StrStampCurrentPagesSuperseded
        {
            get { return Resources.StrStampCurrentPagesSuperseded; }
        }

        public string StrStampDate
        {
            get { return Resources.StrStampDate; }
        }

        public string StrStampPosition
        {
            get { return Resources.StrStampPosition; }
        }

        public string StrStampPreviousRevisionsSuperseded
        {
            get { return Resources.StrStampPreviousRevisionsSuperseded; }
        }

        public string StrStampPreviousRevisionsAsSuperseded
        {
            // StrStampPreviousRevisionsSuperseded and StrStampPreviousRevisionsAsSuperseded differ
            // by one word and read separate members, as does StrStampCurrentPagesSuperseded.
            // Reading them places no stamp.
            get { return Resources.StrStampPreviousRevisionsAsSuperseded; }
        }

        public string StrStampPreviousSupercededQuestion
        {
            // This name spells Superceded, and the Resources member it reads spells it the same
            // way. A search for Superseded alone will not find this property.
            get { return Resources.StrStampPreviousSupercededQuestion; }
        }

        public string StrStampProperties
        {
            get { return Resources.StrStampProperties; }
        }

        public string StrStamps
        {
            get { return Resources.StrStamps; }
        }

        public string StrStampsColon
        {
            // Last getter of the run. As with the others, its position carries no meaning: a new
            // entry works the same wherever it is declared in CoreLocBind, provided the matching
            // Resources member exists.
            get { return Resources.StrStampsColon; }
        }
    }
}
