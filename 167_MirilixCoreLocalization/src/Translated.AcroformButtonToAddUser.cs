/*
 * Exposes user-interface text as read-only instance properties of Translated, each getter handing
 * back the member of Resources that has the same name. Nothing is stored or cached here, so every
 * read calls into Resources again and returns whatever that member yields at that moment, null
 * included. Callers need no setup or call order: the properties are independent, and reading one
 * never affects another.
 */
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Each property has this shape: a getter only, no setter and no backing field. Its name
        /// must match the Resources member it reads, so renaming that member without editing this
        /// line stops compilation instead of quietly showing other text.
        /// </summary>
        public string StrAcroformButtonName
        {
            get { return Resources.StrAcroformButtonName; }
        }

        /// <summary>
        /// There is no fallback or default text anywhere in these getters. If the Resources member
        /// returns null or an empty string, that exact value reaches the caller, who must cope with
        /// it.
        /// </summary>
        public string StrAcroformCheckBoxName
        {
            get { return Resources.StrAcroformCheckBoxName; }
        }

        public string StrAcroformComboBoxName
        {
            get { return Resources.StrAcroformComboBoxName; }
        }

        public string StrAcroformListBoxName
        {
            get { return Resources.StrAcroformListBoxName; }
        }

        /// <summary>
        /// StrAcroformRadioButtonChoiceName and StrAcroformRadioButtonGroupName read two separate
        /// entries, so changing the wording of one never alters the other.
        /// </summary>
        public string StrAcroformRadioButtonChoiceName
        {
            get { return Resources.StrAcroformRadioButtonChoiceName; }
        }

        public string StrAcroformRadioButtonGroupName
        {
            get { return Resources.StrAcroformRadioButtonGroupName; }
        }

        public string StrAcroformSignatureName
        {
            get { return Resources.StrAcroformSignatureName; }
        }

        public string StrAcroformTextBoxName
        {
            get { return Resources.StrAcroformTextBoxName; }
        }

        /// <summary>
        /// StrAction and StrActions read different members. Replacing one with the other at a call
        /// site changes the text shown, even though the names differ only by a trailing letter.
        /// </summary>
        public string StrAction
        {
            get { return Resources.StrAction; }
        }

        /// <summary>
        /// Like every getter here, this one does no formatting or substitution. Any placeholder
        /// inside the returned text is filled in by whoever reads the property, not by this class.
        /// </summary>
        public string StrActionFormatCustom
        {
            get { return Resources.StrActionFormatCustom; }
        }

        public string StrActionMouseDown
        {
            get { return Resources.StrActionMouseDown; }
        }

        public string StrActionMouseEnter
        {
            get { return Resources.StrActionMouseEnter; }
        }

        public string StrActionMouseExit
        {
            get { return Resources.StrActionMouseExit; }
        }

        public string StrActionMouseUp
        {
            get { return Resources.StrActionMouseUp; }
        }

        public string StrActionOnBlur
        {
            get { return Resources.StrActionOnBlur; }
        }

        public string StrActionOnFocus
        {
            get { return Resources.StrActionOnFocus; }
        }

        public string StrActions
        {
            get { return Resources.StrActions; }
        }

        public string StrActionsDeleted
        {
            get { return Resources.StrActionsDeleted; }
        }

        public string StrActionsIssues
        {
            get { return Resources.StrActionsIssues; }
        }

        /// <summary>
        /// The three Activating properties are parallel but independent. Each forwards to its own
        /// key, so adding a fourth needs both a new Resources member and a new property of this
        /// same shape.
        /// </summary>
        public string StrActivatingAlertDot3X
        {
            get { return Resources.StrActivatingAlertDot3X; }
        }

        public string StrActivatingAnnotationsDot3X
        {
            get { return Resources.StrActivatingAnnotationsDot3X; }
        }

        public string StrActivatingDocumentDot3X
        {
            get { return Resources.StrActivatingDocumentDot3X; }
        }

        /// <summary>
        /// Names ending in Colon are still plain keys. The getter adds no punctuation, so whatever
        /// characters appear come entirely from the Resources entry.
        /// </summary>
        public string StrActiveColon
        {
            get { return Resources.StrActiveColon; }
        }

        public string StrActiveConverters
        {
            get { return Resources.StrActiveConverters; }
        }

        public string StrActiveDictionaryColon
        {
            get { return Resources.StrActiveDictionaryColon; }
        }

        public string StrActiveDirectoryUnreachable
        {
            get { return Resources.StrActiveDirectoryUnreachable; }
        }

        public string StrActiveDocumentColon
        {
            get { return Resources.StrActiveDocumentColon; }
        }

        public string StrActiveSheets
        {
            get { return Resources.StrActiveSheets; }
        }

        /// <summary>
        /// The trailing X is part of the member name and is used as it stands. The getter passes
        /// the text through without inserting any value into it.
        /// </summary>
        public string StrActiveUploadX
        {
            get { return Resources.StrActiveUploadX; }
        }

        public string StrActualFont
        {
            get { return Resources.StrActualFont; }
        }

        public string StrActualSize
        {
            get { return Resources.StrActualSize; }
        }

        public string StrActualType
        {
            get { return Resources.StrActualType; }
        }

        /// <summary>
        /// StrAdd and StrAdd2 are distinct members, and the digit is part of each key. Merging
        /// them, or pointing both at one entry, would change which text appears wherever either is
        /// read.
        /// </summary>
        public string StrAdd
        {
            get { return Resources.StrAdd; }
        }

        public string StrAdd2
        {
            get { return Resources.StrAdd2; }
        }

        public string StrAdd3DContent
        {
            get { return Resources.StrAdd3DContent; }
        }

        public string StrAdd3DMsg
        {
            get { return Resources.StrAdd3DMsg; }
        }

        public string StrAdd3DView
        {
            get { return Resources.StrAdd3DView; }
        }

        public string StrAddAction
        {
            get { return Resources.StrAddAction; }
        }

        public string StrAddAfter
        {
            get { return Resources.StrAddAfter; }
        }

        /// <summary>
        /// StrAddAmp and StrAddAmpEllipsis read separate entries. Keeping both means their wording
        /// can be translated or edited independently.
        /// </summary>
        public string StrAddAmp
        {
            get { return Resources.StrAddAmp; }
        }

        public string StrAddAmpEllipsis
        {
            get { return Resources.StrAddAmpEllipsis; }
        }

        public string StrAddAsText
        {
            get { return Resources.StrAddAsText; }
        }

        public string StrAddAttachment
        {
            get { return Resources.StrAddAttachment; }
        }

        public string StrAddAttachmentMsg
        {
            get { return Resources.StrAddAttachmentMsg; }
        }

        /// <summary>
        /// Each read goes back to Resources. Caching this value in a field here would stop later
        /// changes made through Resources from being seen by callers.
        /// </summary>
        public string StrAddAttendee
        {
            get { return Resources.StrAddAttendee; }
        }

        public string StrAddBefore
        {
            get { return Resources.StrAddBefore; }
        }

        public string StrAddBookmark
        {
            get { return Resources.StrAddBookmark; }
        }

        public string StrAddButton
        {
            get { return Resources.StrAddButton; }
        }

        public string StrAddButtonMsg
        {
            get { return Resources.StrAddButtonMsg; }
        }

        public string StrAddCalloutMsg
        {
            get { return Resources.StrAddCalloutMsg; }
        }

        public string StrAddCheckBox
        {
            get { return Resources.StrAddCheckBox; }
        }

        public string StrAddCheckboxMsg
        {
            get { return Resources.StrAddCheckboxMsg; }
        }

        public string StrAddChild
        {
            get { return Resources.StrAddChild; }
        }

        public string StrAddChildViews
        {
            get { return Resources.StrAddChildViews; }
        }

        /// <summary>
        /// StrAddCloud9 and StrAddCloud9CalloutMsg map one-to-one onto their own Resources members.
        /// The digit inside the name is part of each key and must be kept exactly.
        /// </summary>
        public string StrAddCloud9
        {
            get { return Resources.StrAddCloud9; }
        }

        public string StrAddCloud9CalloutMsg
        {
            get { return Resources.StrAddCloud9CalloutMsg; }
        }

        public string StrAddCloudMsg
        {
            get { return Resources.StrAddCloudMsg; }
        }

        public string StrAddColumn
        {
            get { return Resources.StrAddColumn; }
        }

        public string StrAddComboBoxMsg
        {
            get { return Resources.StrAddComboBoxMsg; }
        }

        public string StrAddComponent
        {
            get { return Resources.StrAddComponent; }
        }

        public string StrAddCurrentSet
        {
            get { return Resources.StrAddCurrentSet; }
        }

        public string StrAddDestination
        {
            get { return Resources.StrAddDestination; }
        }

        public string StrAddDigitalSignature
        {
            get { return Resources.StrAddDigitalSignature; }
        }

        public string StrAddDocumentManagementSystem
        {
            get { return Resources.StrAddDocumentManagementSystem; }
        }

        public string StrAddDocuments
        {
            get { return Resources.StrAddDocuments; }
        }

        public string StrAddDrawing
        {
            get { return Resources.StrAddDrawing; }
        }

        public string StrAddDrawings
        {
            get { return Resources.StrAddDrawings; }
        }

        /// <summary>
        /// The listing is not strictly alphabetical: StrAddDrawingDefaults comes after
        /// StrAddDrawings. Locate a member by searching for its name rather than by where it should
        /// sort.
        /// </summary>
        public string StrAddDrawingDefaults
        {
            get { return Resources.StrAddDrawingDefaults; }
        }

        public string StrAddDrawingEllipsis
        {
            get { return Resources.StrAddDrawingEllipsis; }
        }

        public string StrAddDrawingLogToSet
        {
            get { return Resources.StrAddDrawingLogToSet; }
        }

        public string StrAddDropdown
        {
            get { return Resources.StrAddDropdown; }
        }

        /// <summary>
        /// Lookup never depends on the position of a member in this listing. Moving a property
        /// changes nothing at run time, because each getter names its Resources member directly.
        /// </summary>
        public string StrAdded
        {
            get { return Resources.StrAdded; }
        }

        public string StrAddedBatchLinkConfig
        {
            get { return Resources.StrAddedBatchLinkConfig; }
        }

        public string StrAddedColon
        {
            get { return Resources.StrAddedColon; }
        }

        public string StrAddEditForm
        {
            get { return Resources.StrAddEditForm; }
        }

        public string StrAddEditWebFavorite
        {
            get { return Resources.StrAddEditWebFavorite; }
        }

        public string StrAddedX
        {
            get { return Resources.StrAddedX; }
        }

        /// <summary>
        /// StrAddEllipsis and StrAddAmpEllipsis are unrelated members even though their names
        /// overlap. Each getter reads only the member whose name it repeats.
        /// </summary>
        public string StrAddEllipsis
        {
            get { return Resources.StrAddEllipsis; }
        }

        public string StrAddEmailAddress
        {
            get { return Resources.StrAddEmailAddress; }
        }

        public string StrAddEntry
        {
            get { return Resources.StrAddEntry; }
        }

        public string StrAddExistingFolder
        {
            get { return Resources.StrAddExistingFolder; }
        }

        public string StrAddExistingFolderEllipsis
        {
            get { return Resources.StrAddExistingFolderEllipsis; }
        }

        public string StrAddFile
        {
            get { return Resources.StrAddFile; }
        }

        public string StrAddFileAttachment
        {
            get { return Resources.StrAddFileAttachment; }
        }

        public string StrAddFileProgress
        {
            get { return Resources.StrAddFileProgress; }
        }

        public string StrAddFiles
        {
            get { return Resources.StrAddFiles; }
        }

        /// <summary>
        /// StrAddFiles7 is a separate key from StrAddFiles. The numeric suffix is not an index
        /// computed anywhere, only a fixed part of the member name.
        /// </summary>
        public string StrAddFiles7
        {
            get { return Resources.StrAddFiles7; }
        }

        public string StrAddFilesAndFolders
        {
            get { return Resources.StrAddFilesAndFolders; }
        }

        public string StrAddFilesEllipsis
        {
            get { return Resources.StrAddFilesEllipsis; }
        }

        /// <summary>
        /// StrAddFilesEllipsis3 sits directly after StrAddFilesEllipsis, and the two still return
        /// separate entries. Removing either breaks only the callers that name it.
        /// </summary>
        public string StrAddFilesEllipsis3
        {
            get { return Resources.StrAddFilesEllipsis3; }
        }

        public string StrAddFilesForBatchProcessing
        {
            get { return Resources.StrAddFilesForBatchProcessing; }
        }

        public string StrAddFilesToCategory
        {
            get { return Resources.StrAddFilesToCategory; }
        }

        public string StrAddFilesToCompareBatch
        {
            get { return Resources.StrAddFilesToCompareBatch; }
        }

        public string StrAddFilesToSession
        {
            get { return Resources.StrAddFilesToSession; }
        }

        /// <summary>
        /// The SetA and SetB variants come in pairs that read separate members. Editing the text
        /// behind one leaves its partner unchanged.
        /// </summary>
        public string StrAddFilesToSetAEllipsis
        {
            get { return Resources.StrAddFilesToSetAEllipsis; }
        }

        public string StrAddFilesToSetBEllipsis
        {
            get { return Resources.StrAddFilesToSetBEllipsis; }
        }

        public string StrAddFlag
        {
            get { return Resources.StrAddFlag; }
        }

        public string StrAddFolder
        {
            get { return Resources.StrAddFolder; }
        }

        public string StrAddFolderAndSubFolders
        {
            get { return Resources.StrAddFolderAndSubFolders; }
        }

        public string StrAddFolderEllipsis
        {
            get { return Resources.StrAddFolderEllipsis; }
        }

        /// <summary>
        /// StrAddFolderincludeSubfolders and the next property differ only in include versus
        /// including, each with a lowercase i. Both names must stay exactly as written to keep
        /// matching their Resources members.
        /// </summary>
        public string StrAddFolderincludeSubfolders
        {
            get { return Resources.StrAddFolderincludeSubfolders; }
        }

        public string StrAddFolderincludingSubfolders
        {
            get { return Resources.StrAddFolderincludingSubfolders; }
        }

        public string StrAddFolders
        {
            get { return Resources.StrAddFolders; }
        }

        public string StrAddFreeTextMsg
        {
            get { return Resources.StrAddFreeTextMsg; }
        }

        public string StrAddFromDocuments
        {
            get { return Resources.StrAddFromDocuments; }
        }

        public string StrAddFromDocumentsEllipsis
        {
            get { return Resources.StrAddFromDocumentsEllipsis; }
        }

        public string StrAddGroup
        {
            get { return Resources.StrAddGroup; }
        }

        public string StrAddHatchPattern
        {
            get { return Resources.StrAddHatchPattern; }
        }

        public string StrAddHatchPatternSet
        {
            get { return Resources.StrAddHatchPatternSet; }
        }

        public string StrAddHeaderAndFooter
        {
            get { return Resources.StrAddHeaderAndFooter; }
        }

        public string StrAddHeaderFooter
        {
            get { return Resources.StrAddHeaderFooter; }
        }

        public string StrAddHighlight
        {
            get { return Resources.StrAddHighlight; }
        }

        public string StrAddHighlightMsg
        {
            get { return Resources.StrAddHighlightMsg; }
        }

        public string StrAddHyperlink
        {
            get { return Resources.StrAddHyperlink; }
        }

        public string StrAddHyperlinkTo
        {
            get { return Resources.StrAddHyperlinkTo; }
        }

        public string StrAddImageResolution
        {
            get { return Resources.StrAddImageResolution; }
        }

        public string StrAddingFiles
        {
            get { return Resources.StrAddingFiles; }
        }

        /// <summary>
        /// StrAddingFiles and StrAddingFiles1 resolve to two different entries, so one can be
        /// retranslated without touching the other.
        /// </summary>
        public string StrAddingFiles1
        {
            get { return Resources.StrAddingFiles1; }
        }

        public string StrAddingMarkupsColon
        {
            get { return Resources.StrAddingMarkupsColon; }
        }

        public string StrAddingTags
        {
            get { return Resources.StrAddingTags; }
        }

        public string StrAddInkMsg
        {
            get { return Resources.StrAddInkMsg; }
        }

        public string StrAddItems
        {
            get { return Resources.StrAddItems; }
        }

        public string StrAddItemToMyTools
        {
            get { return Resources.StrAddItemToMyTools; }
        }

        /// <summary>
        /// The getter returns a reference to whatever string Resources hands back. It performs no
        /// trimming, casing or concatenation, so any change to the text belongs in the Resources
        /// entry.
        /// </summary>
        public string StrAdditionalAttachmentsColon
        {
            get { return Resources.StrAdditionalAttachmentsColon; }
        }

        public string StrAdditionalItemsToDelete
        {
            get { return Resources.StrAdditionalItemsToDelete; }
        }

        public string StrAdditionalPDFOptions
        {
            get { return Resources.StrAdditionalPDFOptions; }
        }

        public string StrAddLayer
        {
            get { return Resources.StrAddLayer; }
        }

        public string StrAddLayerDefaults
        {
            get { return Resources.StrAddLayerDefaults; }
        }

        public string StrAddLayerFromPage
        {
            get { return Resources.StrAddLayerFromPage; }
        }

        public string StrAddLayersToPage
        {
            get { return Resources.StrAddLayersToPage; }
        }

        public string StrAddLeader
        {
            get { return Resources.StrAddLeader; }
        }

        public string StrAddLegendMsg
        {
            get { return Resources.StrAddLegendMsg; }
        }

        public string StrAddLineMsg
        {
            get { return Resources.StrAddLineMsg; }
        }

        public string StrAddLineStyle
        {
            get { return Resources.StrAddLineStyle; }
        }

        public string StrAddLineStyleSet
        {
            get { return Resources.StrAddLineStyleSet; }
        }

        public string StrAddLinkMsg
        {
            get { return Resources.StrAddLinkMsg; }
        }

        public string StrAddListBox
        {
            get { return Resources.StrAddListBox; }
        }

        public string StrAddListBoxFieldMsg
        {
            get { return Resources.StrAddListBoxFieldMsg; }
        }

        public string StrAddMarkup
        {
            get { return Resources.StrAddMarkup; }
        }

        public string StrAddMarkupLegend
        {
            get { return Resources.StrAddMarkupLegend; }
        }

        public string StrAddNew
        {
            get { return Resources.StrAddNew; }
        }

        /// <summary>
        /// StrAddNewEllipsis is listed before StrAddNewCategory, another spot where the order
        /// breaks from alphabetical. The order has no effect, because lookup is by name alone.
        /// </summary>
        public string StrAddNewEllipsis
        {
            get { return Resources.StrAddNewEllipsis; }
        }

        public string StrAddNewCategory
        {
            get { return Resources.StrAddNewCategory; }
        }

        public string StrAddNewFolder
        {
            get { return Resources.StrAddNewFolder; }
        }

        public string StrAddNewLayer
        {
            get { return Resources.StrAddNewLayer; }
        }

        public string StrAddNoteMsg
        {
            get { return Resources.StrAddNoteMsg; }
        }

        public string StrAddOpenFiles
        {
            get { return Resources.StrAddOpenFiles; }
        }

        /// <summary>
        /// StrAddOpenFilesSetA and StrAddOpenFilesSetB mirror the earlier SetA/SetB pair. Each
        /// still forwards independently, and nothing links the members of a pair in code.
        /// </summary>
        public string StrAddOpenFilesSetA
        {
            get { return Resources.StrAddOpenFilesSetA; }
        }

        public string StrAddOpenFilesSetB
        {
            get { return Resources.StrAddOpenFilesSetB; }
        }

        public string StrAddOpenSet
        {
            get { return Resources.StrAddOpenSet; }
        }

        public string StrAddPagesToOCREngine
        {
            get { return Resources.StrAddPagesToOCREngine; }
        }

        public string StrAddPhoto
        {
            get { return Resources.StrAddPhoto; }
        }

        public string StrAddPointMsg
        {
            get { return Resources.StrAddPointMsg; }
        }

        public string StrAddPolygonMsg
        {
            get { return Resources.StrAddPolygonMsg; }
        }

        public string StrAddPolylineMsg
        {
            get { return Resources.StrAddPolylineMsg; }
        }

        public string StrAddPrefixToFileName
        {
            get { return Resources.StrAddPrefixToFileName; }
        }

        public string StrAddPreset
        {
            get { return Resources.StrAddPreset; }
        }

        public string StrAddProfile
        {
            get { return Resources.StrAddProfile; }
        }

        public string StrAddPropertiesMyTools
        {
            get { return Resources.StrAddPropertiesMyTools; }
        }

        public string StrAddRadioButton
        {
            get { return Resources.StrAddRadioButton; }
        }

        public string StrAddRadioButtonMsg
        {
            get { return Resources.StrAddRadioButtonMsg; }
        }

        public string StrAddRecognitionLanguage
        {
            get { return Resources.StrAddRecognitionLanguage; }
        }

        public string StrAddRectangleMsg
        {
            get { return Resources.StrAddRectangleMsg; }
        }

        public string StrAddRedactMsg
        {
            get { return Resources.StrAddRedactMsg; }
        }

        /// <summary>
        /// Because these are instance properties, a caller needs a Translated object to read them.
        /// The getters themselves take no arguments and do no validation.
        /// </summary>
        public string StrAddressBookEllipsis
        {
            get { return Resources.StrAddressBookEllipsis; }
        }

        public string StrAddressColon
        {
            get { return Resources.StrAddressColon; }
        }

        public string StrAddScaleToMorePages
        {
            get { return Resources.StrAddScaleToMorePages; }
        }

        public string StrAddSectionCaps
        {
            get { return Resources.StrAddSectionCaps; }
        }

        public string StrAddServer
        {
            get { return Resources.StrAddServer; }
        }

        public string StrAddSet
        {
            get { return Resources.StrAddSet; }
        }

        public string StrAddSignature
        {
            get { return Resources.StrAddSignature; }
        }

        public string StrAddSignatureFieldOnly
        {
            get { return Resources.StrAddSignatureFieldOnly; }
        }

        public string StrAddSignatureMsg
        {
            get { return Resources.StrAddSignatureMsg; }
        }

        public string StrAddSpace
        {
            get { return Resources.StrAddSpace; }
        }

        public string StrAddSpaceMsg
        {
            get { return Resources.StrAddSpaceMsg; }
        }

        public string StrAddSquiggly
        {
            get { return Resources.StrAddSquiggly; }
        }

        public string StrAddSquigglyMsg
        {
            get { return Resources.StrAddSquigglyMsg; }
        }

        public string StrAddStampMsg
        {
            get { return Resources.StrAddStampMsg; }
        }

        public string StrAddStrikeOutMsg
        {
            get { return Resources.StrAddStrikeOutMsg; }
        }

        public string StrAddStrikethrough
        {
            get { return Resources.StrAddStrikethrough; }
        }

        public string StrAddStructure
        {
            get { return Resources.StrAddStructure; }
        }

        public string StrAddSubfolders
        {
            get { return Resources.StrAddSubfolders; }
        }

        public string StrAddSuffixToFileName
        {
            get { return Resources.StrAddSuffixToFileName; }
        }

        public string StrAddTag
        {
            get { return Resources.StrAddTag; }
        }

        public string StrAddTags
        {
            get { return Resources.StrAddTags; }
        }

        /// <summary>
        /// This long name is still only a key that must equal its Resources member. Rewording the
        /// text inside the entry needs no rename here, while renaming the member needs a matching
        /// edit on this line.
        /// </summary>
        public string StrAddTagsSheetsWithinASetTagsCanBeAppliedManually
        {
            get { return Resources.StrAddTagsSheetsWithinASetTagsCanBeAppliedManually; }
        }

        public string StrAddTextField
        {
            get { return Resources.StrAddTextField; }
        }

        public string StrAddTextFieldMsg
        {
            get { return Resources.StrAddTextFieldMsg; }
        }

        public string StrAddTo
        {
            get { return Resources.StrAddTo; }
        }

        public string StrAddToDictionary
        {
            get { return Resources.StrAddToDictionary; }
        }

        /// <summary>
        /// StrAddToDictionary1 and StrAddToMyTools1 below follow the same numbered-variant pattern.
        /// The digit is part of the key and does not select a form of the base entry.
        /// </summary>
        public string StrAddToDictionary1
        {
            get { return Resources.StrAddToDictionary1; }
        }

        public string StrAddToFavoritesEllipsis
        {
            get { return Resources.StrAddToFavoritesEllipsis; }
        }

        public string StrAddToMyTools
        {
            get { return Resources.StrAddToMyTools; }
        }

        public string StrAddToMyTools1
        {
            get { return Resources.StrAddToMyTools1; }
        }

        public string StrAddToNewSession
        {
            get { return Resources.StrAddToNewSession; }
        }

        public string StrAddToolbar
        {
            get { return Resources.StrAddToolbar; }
        }

        /// <summary>
        /// StrAddToolSet and StrAddToolSetItemMsg read separate members, like every Msg-suffixed
        /// property next to its base name.
        /// </summary>
        public string StrAddToolSet
        {
            get { return Resources.StrAddToolSet; }
        }

        public string StrAddToolSetItemMsg
        {
            get { return Resources.StrAddToolSetItemMsg; }
        }

        public string StrAddToToolbarEllipsis
        {
            get { return Resources.StrAddToToolbarEllipsis; }
        }

        /// <summary>
        /// Any thread-safety these getters have comes from Resources alone, because this class
        /// keeps no mutable state.
        /// </summary>
        public string StrAddTypewriterMsg
        {
            get { return Resources.StrAddTypewriterMsg; }
        }

        public string StrAddUnderline
        {
            get { return Resources.StrAddUnderline; }
        }

        public string StrAddUnderlineMsg
        {
            get { return Resources.StrAddUnderlineMsg; }
        }

        /// <summary>
        /// A new string is added by copying this shape: a read-only property whose getter returns
        /// the Resources member of the identical name. That member must exist first, or the file
        /// will not compile.
        /// </summary>
        public string StrAddUser
        {
            get { return Resources.StrAddUser; }
        }
    }
}
