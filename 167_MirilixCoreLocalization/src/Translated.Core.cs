/*
 * Exposes user-interface strings as read-only instance properties of the sealed partial class
 * Translated, where each getter returns a static member of
 * Mirilix.Core.Localization.Properties.Translated.Resources; every name matches the member it
 * reads except the one flagged at its own line. These getters store and cache nothing, so every
 * read goes to the resources member at that moment and returns whatever it yields then, null
 * included, with no fallback, trimming or formatting added. No getter touches instance state, so
 * any two instances return the same text at the same moment. Each getter names its member
 * directly, so removing or renaming a resource entry without editing the matching property fails
 * the build instead of failing at run time.
 */
namespace Mirilix.Core.Localization;

public sealed partial class Translated
{
    /// <summary>
    /// The full namespace path is written out because, inside the class Translated, a bare
    /// Translated binds to this class rather than to the Properties.Translated container, so a
    /// shortened path such as Translated.Resources.StrTransactionOrderUndefined would look up a
    /// member of this class instead. Every property below follows this same one-line shape, so a
    /// new entry is added by copying a line and changing both names to the new resource member.
    /// </summary>
    public string StrTransactionOrderUndefined { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionOrderUndefined; } }
    public string StrTransactionRenameFieldsInCalculation { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionRenameFieldsInCalculation; } }
    public string StrTransactionSelectIcon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionSelectIcon; } }
    /// <summary>
    /// StrTransactionSelectIcon1 reads its own numbered member, not StrTransactionSelectIcon, so
    /// the two are independent entries: changing the resource behind one leaves the other
    /// unchanged.
    /// </summary>
    public string StrTransactionSelectIcon1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionSelectIcon1; } }
    public string StrTransactionSetCheckedByDefault { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionSetCheckedByDefault; } }
    public string StrTransactionSetRadioButtonInUnison { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionSetRadioButtonInUnison; } }
    public string StrTransactionSortFormFields { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionSortFormFields; } }
    public string StrTransactionUpdateRadioButtonChoice { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionUpdateRadioButtonChoice; } }
    public string StrTransactionUpdateSimpleCalculation { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionUpdateSimpleCalculation; } }
    public string StrTransactionValidationFromChanged { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionValidationFromChanged; } }
    public string StrTransactionValidationRange { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionValidationRange; } }
    public string StrTransactionValidationToChanged { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransactionValidationToChanged; } }
    public string StrTransferData { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransferData; } }
    public string StrTransferHyperlinksAndAttributes { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransferHyperlinksAndAttributes; } }
    /// <summary>
    /// Short names such as StrTransform and StrTransition are still plain forwards. Whether the
    /// text is a label, a menu entry or a status is decided by the caller, since this getter
    /// returns the resource text as is.
    /// </summary>
    public string StrTransform { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransform; } }
    public string StrTransition { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransition; } }
    public string StrTranslateMarkups { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTranslateMarkups; } }
    public string StrTranslatingMarkups { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTranslatingMarkups; } }
    public string StrTransparencyColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransparencyColon; } }
    public string StrTransparent { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransparent; } }
    public string StrTransparentBackground { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransparentBackground; } }
    public string StrTransparentBoundingBox { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransparentBoundingBox; } }
    public string StrTransparentBoundingBoxOutline { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransparentBoundingBoxOutline; } }
    public string StrTransparentWireframe { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTransparentWireframe; } }
    /// <summary>
    /// Names ending in Colon read their own members rather than appending a colon to the plain
    /// entry at read time, so StrTrappedColon and any plain counterpart are kept in step only by
    /// their resource values.
    /// </summary>
    public string StrTrappedColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrappedColon; } }
    public string StrTraverse { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTraverse; } }
    public string StrTree { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTree; } }
    public string StrTreeStyle { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTreeStyle; } }
    public string StrTriangle { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTriangle; } }
    public string StrTriggerColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTriggerColon; } }
    public string StrTrimBox { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrimBox; } }
    /// <summary>
    /// StrTrue returns a string, not a bool, so callers that compare it with a Boolean's text or
    /// parse it get whatever the resource holds for the current read, not a fixed literal.
    /// </summary>
    public string StrTrue { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrue; } }
    public string StrTrueColor24bit { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrueColor24bit; } }
    public string StrTrust { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrust; } }
    public string StrTrustCertifiedDocuments { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrustCertifiedDocuments; } }
    public string StrTrustedIdentitiesColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrustedIdentitiesColon; } }
    public string StrTrustedPDFsAreAllowedExecuteSecureJavaScriptFunctionality { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTrustedPDFsAreAllowedExecuteSecureJavaScriptFunctionality; } }
    public string StrTuesday { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTuesday; } }
    public string StrTurnOnDimmer { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTurnOnDimmer; } }
    /// <summary>
    /// Like every getter here, StrTwo is text for display; callers needing the number must not
    /// parse this value, since its content is set by the resource entry alone.
    /// </summary>
    public string StrTwo { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTwo; } }
    public string StrTwoWeeksAgo { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTwoWeeksAgo; } }
    public string StrTwoWeeksAway { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTwoWeeksAway; } }
    public string StrType { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrType; } }
    /// <summary>
    /// StrType and StrTypeColon read two separate members, so editing the text of one does not
    /// change the other, even if callers show them side by side.
    /// </summary>
    public string StrTypeColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTypeColon; } }
    public string StrTypeOrSelectYourStatusColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTypeOrSelectYourStatusColon; } }
    public string StrTypewriterProperties { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrTypewriterProperties; } }
    public string StrU3DFilter1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrU3DFilter1; } }
    public string StrU3DProgress { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrU3DProgress; } }
    /// <summary>
    /// These error-message properties return text only; they throw nothing and carry no error
    /// codes, so any exception type or status must come from the calling code that picks the
    /// message.
    /// </summary>
    public string StrUnableToAccessFile { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnableToAccessFile; } }
    public string StrUnableEstablishSecureConnection { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnableEstablishSecureConnection; } }
    public string StrUnableToSendToolSet { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnableToSendToolSet; } }
    public string StrUnableToSignInCheckCredentials { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnableToSignInCheckCredentials; } }
    public string StrUnableToOpen { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnableToOpen; } }
    public string StrUnableToOverwriteOpenDocument { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnableToOverwriteOpenDocument; } }
    public string StrUnappliedRedactions { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnappliedRedactions; } }
    public string StrUnavailable { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnavailable; } }
    public string StrUncategorized { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUncategorized; } }
    public string StrUnchanged { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnchanged; } }
    public string StrUncheckAll { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUncheckAll; } }
    public string StrUncheckBlank { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUncheckBlank; } }
    public string StrUncompletedActionsColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUncompletedActionsColon; } }
    /// <summary>
    /// StrUncompletedActionsFormat is returned unformatted, because this getter fills in no
    /// arguments; whatever substitution it needs is the caller's job, so a change to the resource
    /// text must stay compatible with every call site that formats it.
    /// </summary>
    public string StrUncompletedActionsFormat { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUncompletedActionsFormat; } }
    public string StrUncover { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUncover; } }
    public string StrUndefined { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndefined; } }
    public string StrUnderAdditionalItemsDeleteIsAListOfOtherItems { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnderAdditionalItemsDeleteIsAListOfOtherItems; } }
    public string StrUnderline { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnderline; } }
    public string StrUnderlineChecked { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnderlineChecked; } }
    public string StrUnderlineProperties { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnderlineProperties; } }
    public string StrUndo { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndo; } }
    public string StrUndoCheckout { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoCheckout; } }
    public string StrUndoCheckOut_1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoCheckOut_1; } }
    public string StrUndoCheckoutOverwriteChanges { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoCheckoutOverwriteChanges; } }
    public string StrUndoCheckouts { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoCheckouts; } }
    /// <summary>
    /// StrUndoCheckouts1 is a separate member from StrUndoCheckouts, in the same way as the other
    /// numbered variants in this class.
    /// </summary>
    public string StrUndoCheckouts1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoCheckouts1; } }
    public string StrUndoEdit { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoEdit; } }
    public string StrUndoingCheckOutOnFiles { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUndoingCheckOutOnFiles; } }
    public string StrUnflatten { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnflatten; } }
    public string StrUnflatteningMarkups { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnflatteningMarkups; } }
    public string StrUnflattenMarkups { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnflattenMarkups; } }
    /// <summary>
    /// StrUnflattenMarkupsBeforeCopy and StrUnflattenMarkupsPriorToCopy on the next line read
    /// different members, so removing either one breaks only the callers bound to that exact
    /// property name.
    /// </summary>
    public string StrUnflattenMarkupsBeforeCopy { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnflattenMarkupsBeforeCopy; } }
    public string StrUnflattenMarkupsPriorToCopy { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnflattenMarkupsPriorToCopy; } }
    public string StrUngroupMarkups { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUngroupMarkups; } }
    public string StrUngroupPenStrokes { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUngroupPenStrokes; } }
    public string StrUninstallPrinter { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUninstallPrinter; } }
    public string StrUnit { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnit; } }
    public string StrUnits { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnits; } }
    public string StrUnitsColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnitsColon; } }
    /// <summary>
    /// Strunits_1 and StrUNITS_2 differ from StrUnits only by letter case and suffix. Because
    /// member lookup is case-sensitive, each binds to its own resource member, and a bulk rename
    /// that ignores case would merge or break them.
    /// </summary>
    public string Strunits_1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.Strunits_1; } }
    public string StrUNITS_2 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUNITS_2; } }
    public string StrUnknown { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnknown; } }
    /// <summary>
    /// StrUnknown1 and StrUnknown3 are each forwarded to their same-named member, independent of
    /// StrUnknown on the line above.
    /// </summary>
    public string StrUnknown1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnknown1; } }
    public string StrUnknown3 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnknown3; } }
    public string StrUnknownAccess { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnknownAccess; } }
    public string StrUnknownError { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnknownError; } }
    public string StrUnlimited { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnlimited; } }
    public string StrUnlock { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnlock; } }
    public string StrUnlocked { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnlocked; } }
    public string StrUnmanaged { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmanaged; } }
    public string StrUnmatchedPages { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmatchedPages; } }
    public string StrUnmatchedPagesCurrentColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmatchedPagesCurrentColon; } }
    /// <summary>
    /// StrUnmatchedPagesNewRevisionFormat and StrUnmatchedPagesPreviousRevisionFormat are passed
    /// through as stored, leaving any argument substitution to callers, as with every Format-named
    /// property here.
    /// </summary>
    public string StrUnmatchedPagesNewRevisionFormat { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmatchedPagesNewRevisionFormat; } }
    public string StrUnmatchedPagesPreviousRevisionFormat { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmatchedPagesPreviousRevisionFormat; } }
    public string StrUnmatchedPagesRevised { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmatchedPagesRevised; } }
    public string StrUnmatchedPagesRevisedColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnmatchedPagesRevisedColon; } }
    public string StrUnpin { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnpin; } }
    public string StrUnpinFile { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnpinFile; } }
    public string StrUnpinFolder { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnpinFolder; } }
    public string StrUnregister { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnregister; } }
    public string StrUnregistered { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnregistered; } }
    public string StrUnsetFirst { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnsetFirst; } }
    public string StrUnsignedSignatureField { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnsignedSignatureField; } }
    /// <summary>
    /// Names containing digits, such as Unsupported3DSubType, are ordinary identifiers; the digits
    /// select the member by name only and change nothing about how the value is read.
    /// </summary>
    public string StrUnsupported3DSubType { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnsupported3DSubType; } }
    public string StrUnsupportedAnnotationsColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnsupportedAnnotationsColon; } }
    public string StrUnsupportedTool { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnsupportedTool; } }
    public string StrUntitled { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUntitled; } }
    public string StrUntitledJob { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUntitledJob; } }
    public string StrUnused { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUnused; } }
    public string StrUpArrow { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpArrow; } }
    public string StrUpdate { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdate; } }
    public string StrUpdateData { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateData; } }
    public string StrUpdatedDocumentProperties { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatedDocumentProperties; } }
    public string StrUpdatedDocumentSettings { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatedDocumentSettings; } }
    /// <summary>
    /// The property is spelled StrUpdateAvialable while the member it reads is spelled
    /// StrUpdateAvailable, so callers must use the property spelling as written, and a text search
    /// for either spelling alone will not find both ends of this link.
    /// </summary>
    public string StrUpdateAvialable { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateAvailable; } }
    public string StrUpdateHeaderFooter { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateHeaderFooter; } }
    public string StrUpdateHyperlinksWithRelativePaths { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateHyperlinksWithRelativePaths; } }
    public string StrUpdateMarkupLegend { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateMarkupLegend; } }
    public string StrUpdateMeasure { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateMeasure; } }
    public string StrUpdateProjectCopy { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateProjectCopy; } }
    public string StrUpdateSequences { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateSequences; } }
    public string StrUpdateServerCopy { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdateServerCopy; } }
    /// <summary>
    /// Names ending in Dot3X each read their own member, as other properties do, so
    /// StrUpdating3DViewsDot3X, StrUpdatingDot3X and the related entries can change text
    /// independently.
    /// </summary>
    public string StrUpdating3DViewsDot3X { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdating3DViewsDot3X; } }
    public string StrUpdatingDot3X { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatingDot3X; } }
    public string StrUpdatingMarkupInformationDot3X { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatingMarkupInformationDot3X; } }
    public string StrUpdatingProjectInformation { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatingProjectInformation; } }
    public string StrUpdatingSequencesDot3X { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatingSequencesDot3X; } }
    /// <summary>
    /// StrUpdating sits after the longer StrUpdating names instead of before them. Declaration
    /// order within a class has no effect on lookup or behaviour, so entries can be placed anywhere
    /// without changing results.
    /// </summary>
    public string StrUpdating { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdating; } }
    /// <summary>
    /// StrUpdatingX is returned exactly as the resource holds it; this getter does no substitution,
    /// so any part the caller replaces is filled in at the call site.
    /// </summary>
    public string StrUpdatingX { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpdatingX; } }
    public string StrUpgradeRequired { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpgradeRequired; } }
    public string StrUpLeftArrow { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpLeftArrow; } }
    public string StrUpload { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpload; } }
    public string StrUploadCanceled { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadCanceled; } }
    /// <summary>
    /// StrUploadEllipsis is its own member, not StrUpload with characters added here, so the two
    /// texts can differ beyond the trailing characters.
    /// </summary>
    public string StrUploadEllipsis { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadEllipsis; } }
    public string StrUploadFailed { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadFailed; } }
    public string StrUploadFiles { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadFiles; } }
    public string StrUploadFolder { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadFolder; } }
    public string StrUploading { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploading; } }
    public string StrUploadingDot3X { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadingDot3X; } }
    /// <summary>
    /// StrUploadingXDot3X and StrUploadingXFiles are plain forwards like the rest. Any count or
    /// name shown with them is put in by the caller, not by this class.
    /// </summary>
    public string StrUploadingXDot3X { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadingXDot3X; } }
    public string StrUploadingXFiles { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadingXFiles; } }
    public string StrUploadMarkup { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadMarkup; } }
    public string StrUploadMarkupPopupUpdate { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadMarkupPopupUpdate; } }
    public string StrUploadMarkupResources { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadMarkupResources; } }
    public string StrUploadPendingView { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUploadPendingView; } }
    public string StrUpOneLevel { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUpOneLevel; } }
    /// <summary>
    /// StrURL and StrURLColon hold display labels only; the getters build no address and check no
    /// format.
    /// </summary>
    public string StrURL { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrURL; } }
    public string StrURLColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrURLColon; } }
    public string StrUsage { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsage; } }
    public string StrUsageColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsageColon; } }
    /// <summary>
    /// Option labels such as StrUseADFS and StrUseOpenID are text only; this class holds no setting
    /// value, so reading them never enables or queries the option itself.
    /// </summary>
    public string StrUseADFS { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseADFS; } }
    public string StrUseAsDefaultPDFViewer { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseAsDefaultPDFViewer; } }
    public string StrUseBookmarkNames { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseBookmarkNames; } }
    public string StrUseCurrentColumnWidths { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseCurrentColumnWidths; } }
    public string StrUseDefault { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseDefault; } }
    public string StrUseDefaultCredentials { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseDefaultCredentials; } }
    public string StrUseDefaultTemplateForAllModelTypes { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseDefaultTemplateForAllModelTypes; } }
    public string StrUseEmbeddedScale { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseEmbeddedScale; } }
    public string StrUseExisting { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseExisting; } }
    public string StrUseExistingColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseExistingColon; } }
    public string StrUseFilenameAsLayerName { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseFilenameAsLayerName; } }
    public string StrUseFilenameAsPageLabel { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseFilenameAsPageLabel; } }
    public string StrUseGraphAPIColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseGraphAPIColon; } }
    public string StrUseGpu { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseGpu; } }
    public string StrUseIntegratedTIPTabletInputPanel { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseIntegratedTIPTabletInputPanel; } }
    public string StrUseLayoutNameAsPageLabel { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseLayoutNameAsPageLabel; } }
    public string StrUseLineWeights { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseLineWeights; } }
    public string StrUseOpenID { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseOpenID; } }
    public string StrUseOverlayText { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseOverlayText; } }
    /// <summary>
    /// StrUsePageLabelNameFiles and StrUsePageLabelsNameFiles differ by one letter and read
    /// different members, so a caller bound to the wrong one compiles but shows the other entry's
    /// text.
    /// </summary>
    public string StrUsePageLabelNameFiles { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsePageLabelNameFiles; } }
    public string StrUsePageLabelsNameFiles { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsePageLabelsNameFiles; } }
    public string StrUsePageNumber { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsePageNumber; } }
    public string StrUser { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUser; } }
    /// <summary>
    /// StrUSER_1 differs from StrUser on the line above only by case and suffix, and it binds to
    /// its own member for the same case-sensitive reason as the units entries.
    /// </summary>
    public string StrUSER_1 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUSER_1; } }
    public string StrUserAccess { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserAccess; } }
    public string StrUserAccountTemporarilyBlocked { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserAccountTemporarilyBlocked; } }
    public string StrUserAlreadyAMember { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserAlreadyAMember; } }
    public string StrUserColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserColon; } }
    public string StrUserDefined { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserDefined; } }
    /// <summary>
    /// StrUseRedText reads the member whose name starts StrUseRed, unrelated to the StrUser entries
    /// around it despite the shared letters, so a prefix search for StrUser also matches this line.
    /// </summary>
    public string StrUseRedText { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseRedText; } }
    public string StrUseRelativePaths { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseRelativePaths; } }
    /// <summary>
    /// StrUseRelativePaths2 is separate from StrUseRelativePaths and from
    /// StrUseRelativePathsForHyperlinksAndActions, so each of the three can carry different text.
    /// </summary>
    public string StrUseRelativePaths2 { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseRelativePaths2; } }
    public string StrUseRelativePathsForHyperlinksAndActions { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseRelativePathsForHyperlinksAndActions; } }
    public string StrUseRichTextForComments { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUseRichTextForComments; } }
    public string StrUserInterfaceOptions { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserInterfaceOptions; } }
    public string StrUserIntervention { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUserIntervention; } }
    public string StrUsernameColon { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsernameColon; } }
    public string StrUsersCanAddFilesOrFoldersToThisProject { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanAddFilesOrFoldersToThisProject; } }
    public string StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn; } }
    /// <summary>
    /// This last entry follows the same forwarding shape as all the others, so adding properties
    /// after it only requires a matching member on the resources class for the build to succeed.
    /// </summary>
    public string StrUsersCanControlWhichUsersCanAccessThisProject { get { return Mirilix.Core.Localization.Properties.Translated.Resources.StrUsersCanControlWhichUsersCanAccessThisProject; } }
}
