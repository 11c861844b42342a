/*
 * Exposes a block of localized interface strings as read-only instance properties, so a view can
 * use one object as its binding source and reach each text by property name. Every getter forwards
 * straight to the static member of the same name on the Properties.Resources class each time it is
 * read, with no caching, formatting, validation or fallback in between. No state is held in these
 * members, so every instance returns the same text as any other and there is no setup or call
 * order to respect. Callers find these properties by their exact identifiers, so each name is part
 * of the contract.
 */
namespace Mirilix.Core.Localization
{
  /// <summary>
  /// This class allows data binding from the Localized source to the dialog.
  /// </summary>
  public partial class CoreLocBind
  {
    #region localization boilerplate
    /// <summary>
    /// Every property in this region follows one pattern: a getter-only member whose body reads the
    /// Resources member with the identical identifier. To add a string, create the resource entry
    /// first and then a property spelled the same way; if they differ, the reference in the getter
    /// fails to compile. With no setter the property is read-only, so a two-way binding against it
    /// has nothing to write back to.
    /// </summary>
    public string StrMergeFormData
    {
      // The global:: prefix makes name lookup start at the root namespace, so a type or member
      // named Mirilix or Properties that is visible from inside this namespace cannot capture the
      // name and change what the expression refers to.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMergeFormData; }
    }
    
    /// <summary>
    /// The text is fetched again on each access rather than stored in a field. If the resource
    /// layer returns different text later, for example after the culture it uses is switched, the
    /// next read of this property gives the new value. A bound control only shows the new text once
    /// its binding reads the property again.
    /// </summary>
    public string StrMergeLayers
    {
      // Nothing here checks the returned value, so whatever comes back, including null, goes
      // unchanged to the caller.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMergeLayers; }
    }
    
    /// <summary>
    /// StrMessage, StrMessage2 and StrMessage21 are three separate resource entries, because the
    /// numeric suffix is part of the key. Editing the text behind one leaves the other two
    /// unchanged. A reference to StrMessage2 never falls back to StrMessage if the suffixed entry
    /// is removed; it stops compiling instead.
    /// </summary>
    public string StrMessage
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMessage; }
    }
    
    public string StrMessage2
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMessage2; }
    }
    
    public string StrMessage21
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMessage21; }
    }
    
    /// <summary>
    /// Colon-suffixed members such as StrMessageColon are separate entries from their bare
    /// counterparts. The getter appends nothing, so any punctuation shown on screen comes only from
    /// the resource entry itself.
    /// </summary>
    public string StrMessageColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMessageColon; }
    }
    
    /// <summary>
    /// Like its neighbours, StrMessageOptional has its own entry, and changing StrMessage does not
    /// affect it.
    /// </summary>
    public string StrMessageOptional
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMessageOptional; }
    }
    
    public string StrMetadata
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadata; }
    }
    
    /// <summary>
    /// This and the other ...Mismatch properties that follow each read exactly one entry. None of
    /// them compares any values; they only return stored text, and whatever reads them decides when
    /// that text is shown.
    /// </summary>
    public string StrMetadataAuthorMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataAuthorMismatch; }
    }
    
    public string StrMetadataCreateDateMismatch
    {
      // The getter returns the text as it is stored, with no date values inserted. Any value that
      // belongs in the message has to be supplied by the code that reads the property.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataCreateDateMismatch; }
    }
    
    public string StrMetadataCreatorMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataCreatorMismatch; }
    }
    
    public string StrMetadataDateMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataDateMismatch; }
    }
    
    public string StrMetadataKeywordsMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataKeywordsMismatch; }
    }
    
    public string StrMetadataModifyDateMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataModifyDateMismatch; }
    }
    
    public string StrMetadataProducerMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataProducerMismatch; }
    }
    
    public string StrMetadataSubjectMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataSubjectMismatch; }
    }
    
    public string StrMetadataTitleMismatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetadataTitleMismatch; }
    }
    
    /// <summary>
    /// StrMethodColon and StrMethodNotSupported are unrelated entries that happen to share a stem.
    /// Removing one of them has no effect on the other.
    /// </summary>
    public string StrMethodColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMethodColon; }
    }
    
    public string StrMethodNotSupported
    {
      // Reading this property only returns text and never throws on its own account. Raising or
      // reporting any error is left to the caller that displays it.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMethodNotSupported; }
    }
    
    public string StrMetric
    {
      // Each property is an instance member even though it only touches static resources. This
      // lets one instance of the class act as the source object for many property reads.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMetric; }
    }
    
    public string StrMiddleAlignment
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMiddleAlignment; }
    }
    
    public string StrMigrated
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigrated; }
    }
    
    public string StrMigratedX
    {
      // The getter performs no substitution. If the stored text contains composite-format
      // placeholders, the caller must supply the arguments itself, and the number and order of
      // those arguments must suit every translation of the entry.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigratedX; }
    }
    
    public string StrMigrateTypewrittenText
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigrateTypewrittenText; }
    }
    
    public string StrMigrating
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigrating; }
    }
    
    public string StrMigratingTypewrittenText
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigratingTypewrittenText; }
    }
    
    public string StrMigratingTypewrittenTextWillAttemptMatchMarkups
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigratingTypewrittenTextWillAttemptMatchMarkups; }
    }
    
    public string StrMigratingXofYFilesInProjectZ
    {
      // A translation whose placeholder indices go past the arguments a caller passes makes
      // String.Format throw FormatException at that caller. This getter itself cannot fail in that
      // way, because it only hands back the stored string.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigratingXofYFilesInProjectZ; }
    }
    
    public string StrMigrationComplete
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigrationComplete; }
    }
    
    public string StrMigrationSkipped
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigrationSkipped; }
    }
    
    /// <summary>
    /// Same pass-through rule: the formatted result, if any, is produced outside this class from
    /// the raw text returned here.
    /// </summary>
    public string StrMigrationStatusFormatted
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMigrationStatusFormatted; }
    }
    
    /// <summary>
    /// StrMillimeters and StrMillimeters1 are backed by two keys, so if both should show the same
    /// wording, a change to one translation has to be repeated in the other.
    /// </summary>
    public string StrMillimeters
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMillimeters; }
    }
    
    public string StrMillimeters1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMillimeters1; }
    }
    
    public string StrMinColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinColon; }
    }
    
    public string StrMinimize
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinimize; }
    }
    
    public string StrMinimizeFileSize
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinimizeFileSize; }
    }
    
    public string StrMinimum
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinimum; }
    }
    
    /// <summary>
    /// The entries are only roughly alphabetical; StrMinimumColon comes before StrMinimum1 here.
    /// The order of declarations has no effect on behaviour.
    /// </summary>
    public string StrMinimumColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinimumColon; }
    }
    
    public string StrMinimum1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinimum1; }
    }
    
    public string StrMinor
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinor; }
    }
    
    public string StrMinus
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinus; }
    }
    
    public string StrMinutes
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMinutes; }
    }
    
    public string StrMiscellaneous
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMiscellaneous; }
    }
    
    public string StrMiscSettings
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMiscSettings; }
    }
    
    public string StrMissing
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMissing; }
    }
    
    public string StrMissingBBPrtMon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMissingBBPrtMon; }
    }
    
    public string StrMissingUsernameOrComputerNameInToolSetLock
    {
      // Long identifiers like this one still have to match the resource member character for
      // character; shortening the property name alone breaks the getter's reference.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMissingUsernameOrComputerNameInToolSetLock; }
    }
    
    public string StrMm
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMm; }
    }
    
    /// <summary>
    /// StrMMddyy and StrMmddyy_1 differ in casing and suffix. C# treats them as two distinct
    /// members, so code or markup that refers to one never reaches the other. A case-sensitive
    /// lookup with the wrong capitalisation finds nothing instead of finding the near-identical
    /// neighbour.
    /// </summary>
    public string StrMMddyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMMddyy; }
    }
    
    /// <summary>
    /// Members ending in _1 each read their own entry. The suffix does not link them to the
    /// unsuffixed member in any way this getter can see.
    /// </summary>
    public string StrMmddyy_1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmddyy_1; }
    }
    
    /// <summary>
    /// StrMMddyyyy and StrMmddyyyy_1 repeat the casing-plus-suffix pairing described above and
    /// follow the same rule.
    /// </summary>
    public string StrMMddyyyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMMddyyyy; }
    }
    
    public string StrMmddyyyy_1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmddyyyy_1; }
    }
    
    public string StrMMddyyyyHmmTt
    {
      // The stored text is handed back untouched. Whether a caller uses it as display text or
      // passes it to a formatting method, no culture-specific conversion happens in this getter.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMMddyyyyHmmTt; }
    }
    
    public string StrMmmDYyyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmmDYyyy; }
    }
    
    public string StrMmmmDYyyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmmmDYyyy; }
    }
    
    public string StrMmmmyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmmmyy; }
    }
    
    public string StrMmmmyyyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmmmyyyy; }
    }
    
    public string StrMmmyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmmyy; }
    }
    
    public string StrMmmyyyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmmyyyy; }
    }
    
    /// <summary>
    /// StrMMyy, StrMmyy_1, StrMMyyyy and StrMmyyyy_1 form two more case-distinct pairs. Renaming
    /// any one of them to match another's casing would produce a duplicate member and a compile
    /// error.
    /// </summary>
    public string StrMMyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMMyy; }
    }
    
    public string StrMmyy_1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmyy_1; }
    }
    
    public string StrMMyyyy
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMMyyyy; }
    }
    
    public string StrMmyyyy_1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMmyyyy_1; }
    }
    
    public string StrModeColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModeColon; }
    }
    
    public string StrModel
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModel; }
    }
    
    public string StrModelColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModelColon; }
    }
    
    public string StrModelsColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModelsColon; }
    }
    
    public string StrModerate
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModerate; }
    }
    
    public string StrModified
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModified; }
    }
    
    public string StrModifiedBy
    {
      // This getter reads one entry. It combines nothing with a user or date value, so any such
      // value has to be joined to the text by the caller.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifiedBy; }
    }
    
    public string StrModifiedColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifiedColon; }
    }
    
    public string StrModifiedDateColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifiedDateColon; }
    }
    
    public string StrModifiedDateValue
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifiedDateValue; }
    }
    
    public string StrModifiedYgjqp
    {
      // StrModifiedYgjqp is used exactly as named. It reads the Resources member with the same
      // identifier, so renaming either side alone breaks compilation.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifiedYgjqp; }
    }
    
    public string StrModify
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModify; }
    }
    
    public string StrModifyAmpEllipsis
    {
      // StrModifyAmpEllipsis and StrModifyEllipsis read two different entries, so keeping their
      // wording aligned across languages means editing both.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyAmpEllipsis; }
    }
    
    public string StrModifyColors
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyColors; }
    }
    
    public string StrModifyColumn
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyColumn; }
    }
    
    public string StrModifyCustomWord
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyCustomWord; }
    }
    
    public string StrModifyDate
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyDate; }
    }
    
    public string StrModifyEllipsis
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyEllipsis; }
    }
    
    public string StrModifyEmailAddress
    {
      // Each of the Modify... members is independent. Adding or removing one does not shift or
      // change the others, because nothing here refers to a member by position or index.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyEmailAddress; }
    }
    
    public string StrModifyEntry
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyEntry; }
    }
    
    public string StrModifySet
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifySet; }
    }
    
    public string StrModifyToolbar
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyToolbar; }
    }
    
    public string StrModifyToolSet
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyToolSet; }
    }
    
    public string StrModifyViewport
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrModifyViewport; }
    }
    
    public string StrMomentarilyHideMarkups
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMomentarilyHideMarkups; }
    }
    
    public string StrMonday
    {
      // There is no fallback chain between members. If this entry were missing from the resources,
      // the getter would not compile, rather than quietly borrowing another entry's text.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonday; }
    }
    
    public string StrMonochrome
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonochrome; }
    }
    
    public string StrMonochrome1Bit
    {
      // StrMonochrome1Bit and StrMonochrome1bit_1 are another pair that differ in casing as well
      // as suffix, so each must be referred to with its exact spelling.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonochrome1Bit; }
    }
    
    public string StrMonochrome1bit_1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonochrome1bit_1; }
    }
    
    public string StrMonochromeTIFFCompressColon
    {
      // The getter holds no state, so concurrent reads from several threads involve nothing in
      // this class that needs locking.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonochromeTIFFCompressColon; }
    }
    
    public string StrMonth
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonth; }
    }
    
    public string StrMonthFullName
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonthFullName; }
    }
    
    public string StrMonthThreeLetter
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonthThreeLetter; }
    }
    
    public string StrMonthTwoDigit
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMonthTwoDigit; }
    }
    
    public string StrMore
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMore; }
    }
    
    public string StrMoreLayersColon
    {
      // The getter returns the text exactly as stored. It does not count, join or insert any layer
      // names, so any list it introduces is built by the caller.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMoreLayersColon; }
    }
    
    public string StrMostAccessed
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMostAccessed; }
    }
    
    public string StrMouseCursorColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMouseCursorColon; }
    }
    
    public string StrMouseWheel
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMouseWheel; }
    }
    
    public string StrMove
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMove; }
    }
    
    public string StrMoveCheckedItemsTheTop
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMoveCheckedItemsTheTop; }
    }
    
    public string StrMoveDown
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMoveDown; }
    }
    
    public string StrMoveMarkups
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMoveMarkups; }
    }
    
    public string StrMoveSpaces
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMoveSpaces; }
    }
    
    public string StrMoveUp
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMoveUp; }
    }
    
    public string StrMovingX
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMovingX; }
    }
    
    public string StrMs
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMs; }
    }
    
    public string StrMsgAutoCompleteWordAlreadyDefined
    {
      // The getter does not check whether any word is already defined. It only supplies the
      // message text that a caller would show once that check has been made.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMsgAutoCompleteWordAlreadyDefined; }
    }
    
    public string StrMultiline
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultiline; }
    }
    
    public string StrMultiline1
    {
      // StrMultiline and StrMultiline1 are distinct entries. Choosing between them is up to
      // whoever reads them, because nothing here selects one on the caller's behalf.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultiline1; }
    }
    
    public string StrMultilineText
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultilineText; }
    }
    
    public string StrMultipleFilesFound
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultipleFilesFound; }
    }
    
    public string StrMultipleFoldersSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultipleFoldersSelected; }
    }
    
    public string StrMultipleLayerProperties
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultipleLayerProperties; }
    }
    
    public string StrMultipleProperties
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultipleProperties; }
    }
    
    public string StrMultipleSelection
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultipleSelection; }
    }
    
    public string StrMultipleSelection1
    {
      // StrMultipleSelection1 and StrMultipleSelection follow the numbered-duplicate pattern:
      // separate text, with no shared fallback.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMultipleSelection1; }
    }
    
    public string StrMustSaveDocument
    {
      // Reading this property does not inspect or save any document. It only returns text that
      // another part of the program shows when it decides a save is needed.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMustSaveDocument; }
    }
    
    public string StrMyProjects
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMyProjects; }
    }
    
    public string StrMySessions
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMySessions; }
    }
    
    public string StrMyTools
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrMyTools; }
    }
    
    public string StrNA
    {
      // StrNA is kept in the casing shown, and any reference to it must use the same casing.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNA; }
    }
    
    public string strNameAlreadyExists
    {
      // The lower-case str prefix must match the resource member exactly. Normalising the casing
      // here without renaming the resource entry breaks the build, and renaming both breaks every
      // reference to the old name. This member also sits before StrName, another sign that
      // declaration order carries no meaning.
      get { return global::Mirilix.Core.Localization.Properties.Resources.strNameAlreadyExists; }
    }
    
    public string StrName
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrName; }
    }
    
    public string StrNameColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNameColon; }
    }
    
    public string strNameNonEmpty
    {
      // strNameNonEmpty returns message text only. The getter checks no name for emptiness; that
      // check belongs to the code that shows the message.
      get { return global::Mirilix.Core.Localization.Properties.Resources.strNameNonEmpty; }
    }
    
    public string StrNameType
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNameType; }
    }
    
    public string StrNAMEVALUE
    {
      // StrNAMEVALUE keeps its all-caps form. It is a different identifier from any mixed-case
      // spelling, and a reference written with other casing finds no such member.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNAMEVALUE; }
    }
    
    public string StrNative
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNative; }
    }
    
    public string StrNavigationBarLeft
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNavigationBarLeft; }
    }
    
    public string StrNavigationBarMiddle
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNavigationBarMiddle; }
    }
    
    public string StrNavigationBarRight
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNavigationBarRight; }
    }
    
    public string StrNavisworks
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNavisworks; }
    }
    
    public string StrNegativeStyleColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNegativeStyleColon; }
    }
    
    public string StrNetConfig
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNetConfig; }
    }
    
    public string StrNetwork
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNetwork; }
    }
    
    public string StrNever
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNever; }
    }
    
    public string StrNeverRaster
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNeverRaster; }
    }
    
    public string strNew
    {
      // strNew, strNewSet and the lower-case members further down cannot be swapped for their
      // capitalised neighbours, because each one is tied to its own differently spelled resource
      // member.
      get { return global::Mirilix.Core.Localization.Properties.Resources.strNew; }
    }
    
    public string StrNew3DPDF
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNew3DPDF; }
    }
    
    public string StrNewBatch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewBatch; }
    }
    
    public string StrNewBatchAmpEllipsis
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewBatchAmpEllipsis; }
    }
    
    public string StrNewBatchEllipsis
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewBatchEllipsis; }
    }
    
    public string StrNewBatchSearch
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewBatchSearch; }
    }
    
    public string StrNewCategory
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCategory; }
    }
    
    public string StrNewConfiguration
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewConfiguration; }
    }
    
    public string StrNewCopyCurrentPage
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCopyCurrentPage; }
    }
    
    public string StrNewCopyFileSuffixColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCopyFileSuffixColon; }
    }
    
    public string StrNewCopyOfDocumentA
    {
      // StrNewCopyOfDocumentA and StrNewCopyOfDocumentB are separate entries. The letter suffix
      // selects a different key and is not a parameter passed to a shared string.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCopyOfDocumentA; }
    }
    
    public string StrNewCopyOfDocumentB
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCopyOfDocumentB; }
    }
    
    public string StrNewCopyRevisedPage
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCopyRevisedPage; }
    }
    
    public string StrNewCustom
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCustom; }
    }
    
    public string StrNewCustomWord
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewCustomWord; }
    }
    
    public string StrNewDigitalID
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewDigitalID; }
    }
    
    public string StrNewEllipsis
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewEllipsis; }
    }
    
    public string StrNewEmailTemplateEllipsis
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewEmailTemplateEllipsis; }
    }
    
    public string StrNewEntryValue
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewEntryValue; }
    }
    
    public string StrNewField
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewField; }
    }
    
    public string StrNewFolder
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewFolder; }
    }
    
    public string StrNewInRevuX
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewInRevuX; }
    }
    
    public string StrNewJob
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewJob; }
    }
    
    public string StrNewLayer
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewLayer; }
    }
    
    public string StrNewLayerConfiguration
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewLayerConfiguration; }
    }
    
    public string StrNewLayerGroup
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewLayerGroup; }
    }
    
    public string StrNewOutputFileEllipsis
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewOutputFileEllipsis; }
    }
    
    public string StrNewPackage
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewPackage; }
    }
    
    public string StrNewParagraph
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewParagraph; }
    }
    
    public string StrNewPasswordColon
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewPasswordColon; }
    }
    
    public string StrNewPattern
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewPattern; }
    }
    
    public string StrNewProject
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewProject; }
    }
    
    public string StrNewRevisionColonSpace
    {
      // The text is returned exactly as stored. If a translation omits or adds trailing
      // whitespace, the getter passes that difference through unchanged, so any spacing needed
      // before a value that follows must be present in each translation.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewRevisionColonSpace; }
    }
    
    public string StrNewServer
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewServer; }
    }
    
    public string StrNewSession
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewSession; }
    }
    
    public string strNewSet
    {
      // strNewSet keeps its lower-case prefix beside the capitalised StrNew... members around it,
      // and references to it must match that casing.
      get { return global::Mirilix.Core.Localization.Properties.Resources.strNewSet; }
    }
    
    public string StrNewsUpdatesCurrentlyUnavailable
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewsUpdatesCurrentlyUnavailable; }
    }
    
    public string StrNewTab
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewTab; }
    }
    
    public string StrNewTabInFront
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewTabInFront; }
    }
    
    public string StrNewToolbar
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewToolbar; }
    }
    
    public string StrNewValueMsg
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewValueMsg; }
    }
    
    public string StrNewVersionFoundQuestion
    {
      // The getter checks nothing about versions. It only supplies the prompt text that other code
      // shows when it decides to ask.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewVersionFoundQuestion; }
    }
    
    public string StrNewView
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNewView; }
    }
    
    public string StrNext
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNext; }
    }
    
    public string StrNext1
    {
      // StrNext, StrNext1 and StrNextAmp are three keys. A caller picks the one it wants by name,
      // and changing one has no effect on the others.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNext1; }
    }
    
    public string StrNextAmp
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNextAmp; }
    }
    
    public string StrNextWeeks
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNextWeeks; }
    }
    
    public string StrNHyperlinksWereCreated
    {
      // Any hyperlink count shown with this text has to be merged in by the caller, because the
      // getter returns only the stored string.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNHyperlinksWereCreated; }
    }
    
    public string StrNight
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNight; }
    }
    
    public string StrNine
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNine; }
    }
    
    public string StrNo
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNo; }
    }
    
    public string StrNoActiveProfileSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoActiveProfileSelected; }
    }
    
    public string StrNoAmp
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoAmp; }
    }
    
    public string StrNoAsZero
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoAsZero; }
    }
    
    public string StrNoChange
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoChange; }
    }
    
    public string StrNoChangesAllowed
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoChangesAllowed; }
    }
    
    public string StrNoChangesAllowed1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoChangesAllowed1; }
    }
    
    public string StrNoDevicesWereFound
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoDevicesWereFound; }
    }
    
    public string StrNodeVisibility
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNodeVisibility; }
    }
    
    public string StrNoDocumentsUploadedYet
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoDocumentsUploadedYet; }
    }
    
    public string StrNoDrawingsUploadedYet
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoDrawingsUploadedYet; }
    }
    
    public string StrNoExistingLayerSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoExistingLayerSelected; }
    }
    
    public string StrNoFilter
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoFilter; }
    }
    
    public string StrNoFormFieldsDetected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoFormFieldsDetected; }
    }
    
    public string StrNoGroups
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoGroups; }
    }
    
    public string StrNoHatchSetFileLocationSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoHatchSetFileLocationSelected; }
    }
    
    public string StrNoHatchSetTitleSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoHatchSetTitleSelected; }
    }
    
    public string StrNoHyperlinksWereFound
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoHyperlinksWereFound; }
    }
    
    public string StrNoLayerName
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoLayerName; }
    }
    
    public string StrNoLights1
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoLights1; }
    }
    
    public string StrNoLineSetFileLocationSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoLineSetFileLocationSelected; }
    }
    
    public string StrNoLineSetTitleSelected
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoLineSetTitleSelected; }
    }
    
    public string StrNoLower
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoLower; }
    }
    
    public string StrNoMargin
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoMargin; }
    }
    
    public string Strnone
    {
      // Strnone differs from StrNone8 and StrNoneFeminineForm by casing and suffix. Each is a
      // separate entry, and one entry being absent does not cause another to be returned.
      get { return global::Mirilix.Core.Localization.Properties.Resources.Strnone; }
    }
    
    public string StrNone8
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNone8; }
    }
    
    public string StrNoneFeminineForm
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoneFeminineForm; }
    }
    
    public string StrNoNotifications
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoNotifications; }
    }
    
    public string StrNonZero
    {
      // StrNonZero follows the same pass-through rule. The getter involves no numeric check; it
      // only returns stored text.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNonZero; }
    }
    
    public string strNoObjectsSelected
    {
      // strNoObjectsSelected keeps its lower-case prefix, so references to it must use exactly
      // this spelling.
      get { return global::Mirilix.Core.Localization.Properties.Resources.strNoObjectsSelected; }
    }
    
    public string StrNoOverwrite
    {
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoOverwrite; }
    }
    
    public string StrNoPendingActivity
    {
      // StrNoPendingActivity closes this region. Further entries can be added anywhere in the
      // class, provided each one keeps the same getter-only, same-name forwarding pattern.
      get { return global::Mirilix.Core.Localization.Properties.Resources.StrNoPendingActivity; }
    }
    #endregion
  }
}
