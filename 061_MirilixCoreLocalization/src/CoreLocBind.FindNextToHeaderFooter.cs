/*
 * Exposes localized interface text as read-only string properties of CoreLocBind, each returning
 * the static member of Properties.Resources with exactly the same name. No field, cache or other
 * state is kept: each getter reads Resources again every time it runs, so the text tracks whatever
 * Resources returns at that moment. Because Resources is reached through its type name, every
 * CoreLocBind instance returns the same text for a given property. No call order applies; a caller
 * can read any property at any time on any instance.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property in this class follows this pattern. The getter passes the Resources value
        /// through unchanged, with no null check and no fallback text. If the Resources member is
        /// renamed or removed, this line stops compiling. Renaming only the property still
        /// compiles, but any caller that looks the property up by its old name no longer finds it.
        /// </summary>
        public string StrFindNext
        {
            // The fully qualified type name makes the lookup independent of using directives, so
            // this line resolves the same way wherever the file sits in the namespace.
            get { return Mirilix.Core.Localization.Properties.Resources.StrFindNext; }
        }

        /// <summary>
        /// The property name is copied exactly from the Resources member name, including suffixes
        /// such as Colon, so a caller can work out the Resources entry from the property name
        /// alone.
        /// </summary>
        public string StrFindWhatColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFindWhatColon; }
        }

        public string StrFinish
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFinish; }
        }

        public string StrFinishAndClose
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFinishAndClose; }
        }

        public string StrFinished
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFinished; }
        }

        public string StrFinishing
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFinishing; }
        }

        public string StrFirstBy
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFirstBy; }
        }

        public string StrFirstFromEnd
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFirstFromEnd; }
        }

        public string StrFirstFromStart
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFirstFromStart; }
        }

        public string StrFitContentInsideMargins
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitContentInsideMargins; }
        }

        public string StrFitHeight
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitHeight; }
        }

        public string StrFitModel
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitModel; }
        }

        public string StrFitPage
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitPage; }
        }

        public string StrFitPageContentCropBox
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitPageContentCropBox; }
        }

        public string StrFitPartOnSelection
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitPartOnSelection; }
        }

        public string StrFitToColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToColon; }
        }

        public string StrFitToMedia
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToMedia; }
        }

        public string StrFitToPage
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToPage; }
        }

        public string StrFitToPageContent
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToPageContent; }
        }

        public string StrFitToPaper
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToPaper; }
        }

        public string StrFitToPart
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToPart; }
        }

        public string StrFitToWindow
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitToWindow; }
        }

        public string StrFitVisible
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitVisible; }
        }

        public string StrFitWidth
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFitWidth; }
        }

        public string StrFixedSpelling
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFixedSpelling; }
        }

        public string StrFixedWordToWord
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFixedWordToWord; }
        }

        /// <summary>
        /// Despite its length, this is the same single pass-through as its neighbours, and the name
        /// has to match the Resources member character for character.
        /// </summary>
        public string StrFixStripedImageUncheckForWipeoutsLineMerge
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFixStripedImageUncheckForWipeoutsLineMerge; }
        }

        public string StrFlagProperties
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlagProperties; }
        }

        public string StrFlattenAmp
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenAmp; }
        }

        public string StrFlattenAreaAndVolumeMeasurements
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenAreaAndVolumeMeasurements; }
        }

        public string StrFlattenCaptureMediaAsAttachment
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenCaptureMediaAsAttachment; }
        }

        public string StrFlattenEllipse
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenEllipse; }
        }

        /// <summary>
        /// This entry sits after StrFlattenEllipse, out of alphabetical order. Declaration order in
        /// the class has no effect on behaviour, so a new property placed anywhere works the same.
        /// </summary>
        public string StrFlattenColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenColon; }
        }

        public string StrFlattenFormFields
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenFormFields; }
        }

        public string StrFlattenHighlight
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenHighlight; }
        }

        public string StrFlattening
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattening; }
        }

        public string StrFlatteningMarkups
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlatteningMarkups; }
        }

        public string StrFlattenLineAndDimension
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenLineAndDimension; }
        }

        public string StrFlattenMarkupsAfterCopy
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenMarkupsAfterCopy; }
        }

        public string StrFlattenNote
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenNote; }
        }

        public string StrFlattenPenAndHighlighter
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenPenAndHighlighter; }
        }

        public string StrFlattenPolygonAndCloud
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenPolygonAndCloud; }
        }

        public string StrFlattenPolyline
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenPolyline; }
        }

        public string StrFlattenRectangle
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenRectangle; }
        }

        public string StrFlattenSnapshot
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenSnapshot; }
        }

        public string StrFlattenStamp
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenStamp; }
        }

        public string StrFlattenTextBoxAndCallout
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenTextBoxAndCallout; }
        }

        public string StrFlattenToLayerOptions
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenToLayerOptions; }
        }

        public string StrFlattenUnderlineCrossOutAndCaret
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlattenUnderlineCrossOutAndCaret; }
        }

        public string StrFlipDimensionText
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlipDimensionText; }
        }

        public string StrFloorOrLevel
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFloorOrLevel; }
        }

        public string StrFlow
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlow; }
        }

        public string StrFlowing
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFlowing; }
        }

        public string StrFly
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFly; }
        }

        public string StrFolder
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolder; }
        }

        /// <summary>
        /// C# identifiers are case-sensitive, so StrFOLDER_1 is a separate property from StrFolder
        /// and reads a separate Resources member. Nothing in this code links their values, so
        /// editing one entry leaves the other unchanged.
        /// </summary>
        public string StrFOLDER_1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFOLDER_1; }
        }

        public string StrFolderAndSubfolders
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderAndSubfolders; }
        }

        public string StrFolderColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderColon; }
        }

        public string StrFolderExistsInSubfolder
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderExistsInSubfolder; }
        }

        public string StrFolderNameColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderNameColon; }
        }

        public string StrFolderOptions
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderOptions; }
        }

        public string StrFolderOptionsEllipsis
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderOptionsEllipsis; }
        }

        public string StrFolderPermissions
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolderPermissions; }
        }

        public string StrFolders
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFolders; }
        }

        public string StrFollowing
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFollowing; }
        }

        public string StrFollowingX
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFollowingX; }
        }

        public string StrFollowRequestQuestion
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFollowRequestQuestion; }
        }

        public string StrFollowUser
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFollowUser; }
        }

        public string StrFont
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFont; }
        }

        public string StrFontColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFontColon; }
        }

        public string StrFontIssues
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFontIssues; }
        }

        public string StrFonts
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFonts; }
        }

        public string StrFontSize
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFontSize; }
        }

        public string StrFontSizeColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFontSizeColon; }
        }

        public string StrFontStyleColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFontStyleColon; }
        }

        public string StrFooterColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFooterColon; }
        }

        public string StrFooterLeft
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFooterLeft; }
        }

        public string StrForceProxyUse
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrForceProxyUse; }
        }

        public string StrForever
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrForever; }
        }

        public string StrForm
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrForm; }
        }

        public string StrFormat
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormat; }
        }

        /// <summary>
        /// StrFormat1 and StrFormat read two distinct Resources members, so each one's text has to
        /// be kept up separately.
        /// </summary>
        public string StrFormat1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormat1; }
        }

        /// <summary>
        /// Like every getter here, this one returns the raw resource text. Any filling in of values
        /// into the text is left to the caller, because this getter does no formatting.
        /// </summary>
        public string StrFormatAccessDenied
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatAccessDenied; }
        }

        public string StrFormatCannotSave
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatCannotSave; }
        }

        public string StrFormatColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatColon; }
        }

        public string StrFormatCouldNotSave
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatCouldNotSave; }
        }

        public string StrFormatDirectoryNotFound
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatDirectoryNotFound; }
        }

        public string StrFormatEllipsis
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatEllipsis; }
        }

        public string StrFormatHiddenParagraphs
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatHiddenParagraphs; }
        }

        public string StrFormatIsOffline
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatIsOffline; }
        }

        public string StrFormatIsReadOnly
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatIsReadOnly; }
        }

        public string StrFormatNumbers
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatNumbers; }
        }

        public string StrFormatSharePointPropsDateTime
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatSharePointPropsDateTime; }
        }

        public string StrFormatting
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatting; }
        }

        public string StrFormatUnknownAccess
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormatUnknownAccess; }
        }

        public string StrFormCalculationWarning
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormCalculationWarning; }
        }

        public string StrFormEditorMsg
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormEditorMsg; }
        }

        public string StrFormField
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormField; }
        }

        public string StrFormFieldHasANeedAppearancesFlagOn
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormFieldHasANeedAppearancesFlagOn; }
        }

        public string StrFormFieldHighlightColorColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormFieldHighlightColorColon; }
        }

        public string StrFormFieldProperties
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormFieldProperties; }
        }

        public string StrFormFields
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormFields; }
        }

        public string StrFormFieldsDetected
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormFieldsDetected; }
        }

        public string StrFormFieldTypes
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormFieldTypes; }
        }

        public string StrFormHelp
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormHelp; }
        }

        public string StrFormName
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormName; }
        }

        public string StrFormNameColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormNameColon; }
        }

        public string StrFormSettings
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormSettings; }
        }

        public string StrFormTitle
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormTitle; }
        }

        public string StrFormula
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormula; }
        }

        public string StrFormulaAverage
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormulaAverage; }
        }

        public string StrFormulaProduct
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormulaProduct; }
        }

        public string StrFormulaSum
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFormulaSum; }
        }

        public string StrForTextUsingAFontThatDoesNotHaveEditablePermissions
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrForTextUsingAFontThatDoesNotHaveEditablePermissions; }
        }

        public string StrForward
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrForward; }
        }

        public string StrFound
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFound; }
        }

        public string StrFour
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFour; }
        }

        public string StrFrameSlides
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFrameSlides; }
        }

        public string StrFree
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFree; }
        }

        public string StrFreeTextProperties
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFreeTextProperties; }
        }

        public string StrFriday
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFriday; }
        }

        /// <summary>
        /// The name begins with "Strfrom" rather than "StrFrom", and it has to stay that way. Both
        /// this property and the Resources member it reads use this exact casing, so a caller
        /// asking for a differently cased name would not find it.
        /// </summary>
        public string Strfrom00To10
        {
            get { return Mirilix.Core.Localization.Properties.Resources.Strfrom00To10; }
        }

        public string StrFrom1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFrom1; }
        }

        public string StrFromClipboard
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFromClipboard; }
        }

        public string StrFromColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFromColon; }
        }

        public string StrFromDisk
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFromDisk; }
        }

        public string StrFromSession
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFromSession; }
        }

        public string StrFront
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFront; }
        }

        public string StrFt
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFt; }
        }

        public string StrFTPConnections
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFTPConnections; }
        }

        public string StrFullColor
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFullColor; }
        }

        public string StrFullControl
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFullControl; }
        }

        public string StrFullDocument
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFullDocument; }
        }

        public string StrFunctions
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrFunctions; }
        }

        public string StrGatheringInformationAboutYourProject
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGatheringInformationAboutYourProject; }
        }

        public string StrGatheringInformationAboutYourSession
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGatheringInformationAboutYourSession; }
        }

        public string StrGB
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGB; }
        }

        public string StrGeneral
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneral; }
        }

        public string StrGeneralSettings
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneralSettings; }
        }

        public string StrGenerate
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGenerate; }
        }

        public string StrGenerateCategoriesProgress
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGenerateCategoriesProgress; }
        }

        public string StrGenerateReport
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGenerateReport; }
        }

        public string StrGenerateSearchTerms
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGenerateSearchTerms; }
        }

        /// <summary>
        /// The lowercase leading "str" is part of both this property's name and the Resources
        /// member's name. Because identifiers are case-sensitive, changing only one side breaks
        /// either compilation or callers that use the current name.
        /// </summary>
        public string strGeneratingCategories
        {
            get { return Mirilix.Core.Localization.Properties.Resources.strGeneratingCategories; }
        }

        public string StrGeneratingCSVSummary
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingCSVSummary; }
        }

        public string StrGeneratingPDFSummary
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingPDFSummary; }
        }

        public string StrGeneratingPrintSummary
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingPrintSummary; }
        }

        public string StrGeneratingReportFormat
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingReportFormat; }
        }

        public string StrGeneratingReportFormatEllipses
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingReportFormatEllipses; }
        }

        public string StrGeneratingSnippets
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingSnippets; }
        }

        public string StrGeneratingSummary
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingSummary; }
        }

        /// <summary>
        /// This has the same lowercase leading "str" as strGeneratingCategories, and it follows the
        /// same rule: the casing must match the Resources member exactly.
        /// </summary>
        public string strGeneratingU3DObjects
        {
            get { return Mirilix.Core.Localization.Properties.Resources.strGeneratingU3DObjects; }
        }

        public string StrGeneratingXMLSummary
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGeneratingXMLSummary; }
        }

        public string StrGenericCategory
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGenericCategory; }
        }

        public string StrGetLine
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetLine; }
        }

        public string StrGetPoint
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetPoint; }
        }

        public string StrGetRect
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetRect; }
        }

        public string StrGetRectangle
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetRectangle; }
        }

        public string StrGettingProjectWiseDocuments
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGettingProjectWiseDocuments; }
        }

        public string StrGetToolSetLock
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetToolSetLock; }
        }

        public string StrGetWindow
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetWindow; }
        }

        /// <summary>
        /// StrGetWindow1 reads its own Resources member, apart from StrGetWindow. The two are
        /// independent entries even if they currently hold similar text.
        /// </summary>
        public string StrGetWindow1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGetWindow1; }
        }

        public string StrGlitter
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlitter; }
        }

        public string StrGlobal
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobal; }
        }

        public string StrGlobalBookmarkOptions
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalBookmarkOptions; }
        }

        public string StrGlobalJavaScript
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalJavaScript; }
        }

        /// <summary>
        /// StrGlobalJavaScript1 and StrGlobalJavaScript are two independent pass-throughs, so a
        /// change to one Resources entry affects only the property with that exact name.
        /// </summary>
        public string StrGlobalJavaScript1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalJavaScript1; }
        }

        public string StrGlobalPageSetupColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalPageSetupColon; }
        }

        public string StrGlobalScripts
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalScripts; }
        }

        public string StrGlobalSettings
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalSettings; }
        }

        public string StrGlobalStampsEllipsis
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGlobalStampsEllipsis; }
        }

        public string StrGo
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGo; }
        }

        public string StrGoToBookmark
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGoToBookmark; }
        }

        public string StrGoToDestination
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGoToDestination; }
        }

        public string StrGoToFlag
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGoToFlag; }
        }

        public string StrGoToLine
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGoToLine; }
        }

        public string StrGoToPage
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGoToPage; }
        }

        public string StrGrade
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGrade; }
        }

        public string StrGraph
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGraph; }
        }

        public string StrGraphic
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGraphic; }
        }

        public string StrGraphicsColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGraphicsColon; }
        }

        public string StrGraphicStateResourceIssues
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGraphicStateResourceIssues; }
        }

        public string StrGraphicsZIP
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGraphicsZIP; }
        }

        public string StrGrayOut
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGrayOut; }
        }

        public string StrGrayscale
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGrayscale; }
        }

        public string StrGrayscale8Bit
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGrayscale8Bit; }
        }

        /// <summary>
        /// This differs from StrGrayscale8Bit in the case of the "b" and in the "_1" suffix. Each
        /// name maps one-to-one to its own Resources member, so the two can't be merged or renamed
        /// without changing whatever reads them.
        /// </summary>
        public string StrGrayscale8bit_1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGrayscale8bit_1; }
        }

        public string StrGrid
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGrid; }
        }

        public string StrGridColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridColon; }
        }

        public string StrGridEngineering
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridEngineering; }
        }

        /// <summary>
        /// Digits and unit letters in the name are copied as they stand from the Resources member.
        /// This getter applies no number or unit handling to the text.
        /// </summary>
        public string StrGridLightBlue12Cm
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridLightBlue12Cm; }
        }

        public string StrGridLightBlue14
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridLightBlue14; }
        }

        public string StrGridLightBlue18
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridLightBlue18; }
        }

        public string StrGridLightBlue1Cm
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridLightBlue1Cm; }
        }

        public string StrGridlines
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridlines; }
        }

        public string StrGridSizeColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridSizeColon; }
        }

        public string StrGridSpacingColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGridSpacingColon; }
        }

        public string StrGroupAnnotation
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGroupAnnotation; }
        }

        public string StrGroupExist
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGroupExist; }
        }

        public string StrGroupMarkups
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGroupMarkups; }
        }

        public string StrGroupMembershipManagement
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGroupMembershipManagement; }
        }

        public string StrGroups
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGroups; }
        }

        public string StrGutterColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGutterColon; }
        }

        public string StrGutterPositionColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrGutterPositionColon; }
        }

        public string StrHalfInch
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHalfInch; }
        }

        public string StrHandouts
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHandouts; }
        }

        public string StrHardLight1
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHardLight1; }
        }

        public string StrHardwareAcceleratedDirectX
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHardwareAcceleratedDirectX; }
        }

        public string StrHasNoEntries
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHasNoEntries; }
        }

        public string StrHatchColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchColon; }
        }

        public string StrHatchPattern
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchPattern; }
        }

        public string StrHatchPatternEditor
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchPatternEditor; }
        }

        public string StrHatchPatternImportDuplicate
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchPatternImportDuplicate; }
        }

        public string StrHatchPatternImportFailure
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchPatternImportFailure; }
        }

        public string StrHatchPatternsSets
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchPatternsSets; }
        }

        public string StrHatchSetAlreadyExistsWouldYouLikeToOverwrite
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchSetAlreadyExistsWouldYouLikeToOverwrite; }
        }

        public string StrHatchSetAlreadyLoaded
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHatchSetAlreadyLoaded; }
        }

        public string StrHeaderAndFooterAdd
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHeaderAndFooterAdd; }
        }

        public string StrHeaderAndFooterDelete
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHeaderAndFooterDelete; }
        }

        public string StrHeaderColon
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHeaderColon; }
        }

        /// <summary>
        /// This is the last property in this declaration, and it works exactly like the others: one
        /// read of the same-named Resources member per call.
        /// </summary>
        public string StrHeaderFooterAreYouSureDelete
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrHeaderFooterAreYouSureDelete; }
        }
    }
}
