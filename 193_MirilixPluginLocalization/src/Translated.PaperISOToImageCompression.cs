/*
 * Exposes a fixed set of localized text entries as read-only string properties of Translated, with
 * one getter per entry, named in paper-size, 3D, save-result, progress, question, radio-button and
 * save-dialog sets. Each getter forwards straight to the static member of the same name on
 * Properties.Translated.Resources and returns that value unchanged. This class keeps no fields,
 * cache or shared state, so the getters can be read in any order and any number of times. Each
 * read reflects whatever the static member yields at that moment. A new entry needs the static
 * member and a getter with exactly the same name; if the static member is absent, the getter does
 * not compile.
 */
namespace Mirilix.Plugin.Localization {
   public sealed partial class Translated {
      /// <summary>
      /// Every getter in this class has the same shape: a get-only accessor with no backing field
      /// and no setter. Callers therefore cannot assign text through this object, and any change in
      /// the returned text can only come from the static source. These are instance properties, yet
      /// none of them reads instance state, so every object of this class returns the same values.
      /// </summary>
      public string PaperISO_A5 {
         get {
            // The global:: alias starts name lookup at the root namespace. The full path then
            // resolves the same way even if a member, type or alias named Mirilix or Properties is
            // in scope inside this class. Without it, that lookup could bind to something else or
            // fail to compile.
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_A5;
         }
      }
      /// <summary>
      /// Nothing is checked or transformed on the way out. If the static member yields null or an
      /// empty string, this property yields exactly that, so a caller that formats, measures or
      /// concatenates the text must handle those cases itself.
      /// </summary>
      public string PaperISO_A6 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_A6;
         }
      }
      /// <summary>
      /// Here the ISO B series runs from B0 to B5, and the C series below runs from C0 to C4. Each
      /// letter-and-number name maps one to one onto a static member with identical spelling, so
      /// adding a size such as B6 takes both a new static member and a matching getter.
      /// </summary>
      public string PaperISO_B0 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_B0;
         }
      }
      public string PaperISO_B1 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_B1;
         }
      }
      public string PaperISO_B2 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_B2;
         }
      }
      public string PaperISO_B3 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_B3;
         }
      }
      public string PaperISO_B4 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_B4;
         }
      }
      public string PaperISO_B5 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_B5;
         }
      }
      /// <summary>
      /// The C-series getters follow the same one-to-one pattern as the B series. Reordering them
      /// here changes nothing at run time, because each getter is found by name, not by position.
      /// </summary>
      public string PaperISO_C0 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_C0;
         }
      }
      public string PaperISO_C1 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_C1;
         }
      }
      public string PaperISO_C2 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_C2;
         }
      }
      public string PaperISO_C3 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_C3;
         }
      }
      public string PaperISO_C4 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperISO_C4;
         }
      }
      /// <summary>
      /// PaperJIS_B4 and PaperJIS_B5 are separate entries from PaperISO_B4 and PaperISO_B5, even
      /// though the size labels share a letter and number. Each reads its own static member, so
      /// editing the text of one never alters the other.
      /// </summary>
      public string PaperJIS_B4 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperJIS_B4;
         }
      }
      public string PaperJIS_B5 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperJIS_B5;
         }
      }
      /// <summary>
      /// The unprefixed paper names, from PaperLedger to PaperTabloidExtra, are separate entries.
      /// The Extra variants LegalExtra, LetterExtra and TabloidExtra each read a static member of
      /// their own and are not built from their base names.
      /// </summary>
      public string PaperLedger {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperLedger;
         }
      }
      public string PaperLegal {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperLegal;
         }
      }
      public string PaperLegalExtra {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperLegalExtra;
         }
      }
      public string PaperLetter {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperLetter;
         }
      }
      public string PaperLetterExtra {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperLetterExtra;
         }
      }
      /// <summary>
      /// PaperOverheadSlide and PaperSlide are two distinct entries with no link in this code.
      /// Neither getter falls back to the other when one returns null.
      /// </summary>
      public string PaperOverheadSlide {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperOverheadSlide;
         }
      }
      public string PaperQuarto {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperQuarto;
         }
      }
      /// <summary>
      /// The Caption and Description pairs, here for paper size and below for plot style, are two
      /// independent entries. A label and its longer explanation can be changed separately, and
      /// reading one never touches the other.
      /// </summary>
      public string PaperSizeCaption {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperSizeCaption;
         }
      }
      public string PaperSizeDescription {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperSizeDescription;
         }
      }
      public string PaperSlide {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperSlide;
         }
      }
      public string PaperStatement {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperStatement;
         }
      }
      public string PaperSuperB {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperSuperB;
         }
      }
      public string PaperTabloid {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperTabloid;
         }
      }
      public string PaperTabloidExtra {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PaperTabloidExtra;
         }
      }
      /// <summary>
      /// The Pb3D entries come in Help and Text pairs for each of 3D2PDF and 3D2U3D. A caller that
      /// wants both the short text and the help text must read two properties, because no getter
      /// here combines them.
      /// </summary>
      public string Pb3D2PDFHelp {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.Pb3D2PDFHelp;
         }
      }
      public string Pb3D2PDFText {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.Pb3D2PDFText;
         }
      }
      public string Pb3D2U3DHelp {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.Pb3D2U3DHelp;
         }
      }
      public string Pb3D2U3DText {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.Pb3D2U3DText;
         }
      }
      /// <summary>
      /// Pb3DSettingsText, PbChangeSettingsHelp and PbCopy3D2ClipboardText each stand alone. None
      /// of them has a Help or Text partner in this class, unlike the 3D2PDF and 3D2U3D entries
      /// above.
      /// </summary>
      public string Pb3DSettingsText {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.Pb3DSettingsText;
         }
      }
      public string PbChangeSettingsHelp {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbChangeSettingsHelp;
         }
      }
      public string PbCopy3D2ClipboardText {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbCopy3D2ClipboardText;
         }
      }
      /// <summary>
      /// ToolbarCreatePDFToolTip sits among the Pb entries rather than in its alphabetical place,
      /// and StrYesLower does the same further down. The member order in this file is therefore no
      /// reliable index: find entries by name.
      /// </summary>
      public string ToolbarCreatePDFToolTip {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ToolbarCreatePDFToolTip;
         }
      }
      /// <summary>
      /// Every PbSaveAsResultEnu_ property uses the text after the underscore in both its own name
      /// and the static member name. Any code that finds these properties by building a name
      /// string, as reflection or data binding do, must match that spelling and letter case
      /// exactly, or the lookup finds nothing.
      /// </summary>
      public string PbSaveAsResultEnu_AddingJobOptionsFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_AddingJobOptionsFailed;
         }
      }
      public string PbSaveAsResultEnu_AddingPdfMarksFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_AddingPdfMarksFailed;
         }
      }
      public string PbSaveAsResultEnu_AddingPsFileFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_AddingPsFileFailed;
         }
      }
      public string PbSaveAsResultEnu_BlankTargetFileName {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_BlankTargetFileName;
         }
      }
      public string PbSaveAsResultEnu_ConverterFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_ConverterFailed;
         }
      }
      public string PbSaveAsResultEnu_ConverterNotAvail {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_ConverterNotAvail;
         }
      }
      /// <summary>
      /// CreateTempTargetPsFailed, DeleteExistingTargetFailed and MoveToTargetFailed are three
      /// separate texts. Nothing here orders or links them, so a caller picks the one that matches
      /// its own outcome.
      /// </summary>
      public string PbSaveAsResultEnu_CreateTempTargetPsFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_CreateTempTargetPsFailed;
         }
      }
      public string PbSaveAsResultEnu_DeleteExistingTargetFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_DeleteExistingTargetFailed;
         }
      }
      public string PbSaveAsResultEnu_FileTypeNotAvail {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_FileTypeNotAvail;
         }
      }
      public string PbSaveAsResultEnu_MoveToTargetFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_MoveToTargetFailed;
         }
      }
      public string PbSaveAsResultEnu_NoPsFiles {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_NoPsFiles;
         }
      }
      public string PbSaveAsResultEnu_NotRegisteredFailed {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_NotRegisteredFailed;
         }
      }
      public string PbSaveAsResultEnu_RegSettingsNotFound {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_RegSettingsNotFound;
         }
      }
      /// <summary>
      /// StartValue and Unknown are plain entries like the rest of the PbSaveAsResultEnu_ set. This
      /// class gives them no special role as a default or fallback and returns them exactly as the
      /// static source provides.
      /// </summary>
      public string PbSaveAsResultEnu_StartValue {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_StartValue;
         }
      }
      public string PbSaveAsResultEnu_Unknown {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_Unknown;
         }
      }
      /// <summary>
      /// UserCancel and ViewerNotInstalled end the PbSaveAsResultEnu_ set in this class. All
      /// members of the set, from AddingJobOptionsFailed to ViewerNotInstalled, share the one
      /// getter pattern, with no shared lookup method.
      /// </summary>
      public string PbSaveAsResultEnu_UserCancel {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_UserCancel;
         }
      }
      public string PbSaveAsResultEnu_ViewerNotInstalled {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PbSaveAsResultEnu_ViewerNotInstalled;
         }
      }
      /// <summary>
      /// PdfPermissionsError stands alone, with no title or caption partner among these getters. A
      /// caller that shows it in a dialog must supply a title from another entry.
      /// </summary>
      public string PdfPermissionsError {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PdfPermissionsError;
         }
      }
      public string PlotStyleCaption {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PlotStyleCaption;
         }
      }
      public string PlotStyleDescription {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PlotStyleDescription;
         }
      }
      /// <summary>
      /// PrependErrorMessge and PrependErrorTitle read two separate static members. A caller that
      /// shows both in one dialog reads each getter once, and the two names must stay exactly as
      /// spelled, because each is tied to its static member.
      /// </summary>
      public string PrependErrorMessge {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PrependErrorMessge;
         }
      }
      public string PrependErrorTitle {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.PrependErrorTitle;
         }
      }
      /// <summary>
      /// ProcessCopyingFiles begins with Process, not Progress, so searching for the Progress
      /// prefix will not find it. It sits among those entries all the same.
      /// </summary>
      public string ProcessCopyingFiles {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProcessCopyingFiles;
         }
      }
      public string ProgressCopyAll {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressCopyAll;
         }
      }
      public string ProgressCopyFiles {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressCopyFiles;
         }
      }
      /// <summary>
      /// ProgressCopyAll, ProgressCopyFiles and ProgressCopyPC3Files are three independent texts.
      /// Choosing among them is left to the caller; this class holds no copy state or mode.
      /// </summary>
      public string ProgressCopyPC3Files {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressCopyPC3Files;
         }
      }
      public string ProgressDonePlotting {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressDonePlotting;
         }
      }
      public string ProgressPlotProgress {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressPlotProgress;
         }
      }
      /// <summary>
      /// The three Plotting entries, AllSlides, CurrentSlide and SlideRange, are separate texts.
      /// Nothing here inserts slide numbers or counts, so any placeholders in the stored text are
      /// filled by whoever formats it after reading.
      /// </summary>
      public string ProgressPlottingAllSlides {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressPlottingAllSlides;
         }
      }
      public string ProgressPlottingCurrentSlide {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressPlottingCurrentSlide;
         }
      }
      public string ProgressPlottingSlideRange {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressPlottingSlideRange;
         }
      }
      /// <summary>
      /// The ProgressTitle entries, from ConvertingFile to ProcessingFile, each return a fixed
      /// text. No getter here takes a file name or progress value, so per-file detail must be added
      /// by the caller.
      /// </summary>
      public string ProgressTitleConvertingFile {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleConvertingFile;
         }
      }
      public string ProgressTitleCreatingPdf {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleCreatingPdf;
         }
      }
      public string ProgressTitleDone {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleDone;
         }
      }
      public string ProgressTitleFileProgress {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleFileProgress;
         }
      }
      public string ProgressTitleFinalizingBatchConversion {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleFinalizingBatchConversion;
         }
      }
      public string ProgressTitleMovingFile {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleMovingFile;
         }
      }
      /// <summary>
      /// ProgressTitlePostProcess and ProgressTitlePostprocessing differ only in spelling and
      /// letter case, yet they read two different static members. C# names are case-sensitive, so
      /// callers must use the exact one they mean, and the two may return different text.
      /// </summary>
      public string ProgressTitlePostProcess {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitlePostProcess;
         }
      }
      public string ProgressTitlePostprocessing {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitlePostprocessing;
         }
      }
      public string ProgressTitleProcessingFile {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTitleProcessingFile;
         }
      }
      /// <summary>
      /// ProgressTransferringBookmarks and ProgressTransferringHyperlinks end the progress set.
      /// Like the others, each is read fresh from the static source on every access, with nothing
      /// stored in this object.
      /// </summary>
      public string ProgressTransferringBookmarks {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTransferringBookmarks;
         }
      }
      public string ProgressTransferringHyperlinks {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.ProgressTransferringHyperlinks;
         }
      }
      /// <summary>
      /// StrYesLower returns its text as stored. This getter does no case conversion, so the case
      /// of the result depends only on the static member's value.
      /// </summary>
      public string StrYesLower {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.StrYesLower;
         }
      }
      /// <summary>
      /// The Question entries appear to pair a message with a title or caption, such as
      /// QuestionDeleteForm with QuestionTitleDeleteForm and QuestionReplaceFile with
      /// QuestionReplaceFileCaption. Each half is read through its own getter.
      /// </summary>
      public string QuestionCopyPrinterPageSizeFiles {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.QuestionCopyPrinterPageSizeFiles;
         }
      }
      public string QuestionDeleteForm {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.QuestionDeleteForm;
         }
      }
      public string QuestionReplaceFile {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.QuestionReplaceFile;
         }
      }
      public string QuestionReplaceFileCaption {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.QuestionReplaceFileCaption;
         }
      }
      public string QuestionTitleDeleteForm {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.QuestionTitleDeleteForm;
         }
      }
      /// <summary>
      /// The RadioButton entries give one label per option. This class groups nothing and keeps no
      /// selection state; it only returns text.
      /// </summary>
      public string RadioButtonActiveSheets {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonActiveSheets;
         }
      }
      public string RadioButtonAdjustContent {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAdjustContent;
         }
      }
      public string RadioButtonAdjustTo {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAdjustTo;
         }
      }
      public string RadioButtonAllLayoutTabs {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAllLayoutTabs;
         }
      }
      public string RadioButtonAllModelViews {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAllModelViews;
         }
      }
      /// <summary>
      /// The three AllSheets entries differ only by the suffix after the underscore. Each reads its
      /// own static member, so changing the text for one settings tab leaves the other two as they
      /// were.
      /// </summary>
      public string RadioButtonAllSheets_PPTConversionSettingsTab {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAllSheets_PPTConversionSettingsTab;
         }
      }
      public string RadioButtonAllSheets_RevitConversionSettingsTab {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAllSheets_RevitConversionSettingsTab;
         }
      }
      public string RadioButtonAllSheets_SwConversionSettingsTab {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAllSheets_SwConversionSettingsTab;
         }
      }
      public string RadioButtonAppendLayoutName {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAppendLayoutName;
         }
      }
      public string RadioButtonAutomatic {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonAutomatic;
         }
      }
      public string RadioButtonBlackAndWhite {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonBlackAndWhite;
         }
      }
      public string RadioButtonCenter {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonCenter;
         }
      }
      public string RadioButtonColorGrayScale {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonColorGrayScale;
         }
      }
      /// <summary>
      /// The two CurrentSheet entries carry different suffixes, and there is no Revit-suffixed
      /// CurrentSheet entry here. A caller for that tab cannot reach one through this class under
      /// the suffix pattern used for AllSheets.
      /// </summary>
      public string RadioButtonCurrentSheet_PPTConversionSettingsTab {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonCurrentSheet_PPTConversionSettingsTab;
         }
      }
      public string RadioButtonCurrentSheet_SwConversionSettingsTab {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonCurrentSheet_SwConversionSettingsTab;
         }
      }
      public string RadioButtonCurrentTab {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonCurrentTab;
         }
      }
      public string RadioButtonCurrentView {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonCurrentView;
         }
      }
      public string RadioButtonCustomFolder {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonCustomFolder;
         }
      }
      public string RadioButtonEnglish {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonEnglish;
         }
      }
      public string RadioButtonEntireWorkbook {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonEntireWorkbook;
         }
      }
      public string RadioButtonFileNameOnly {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonFileNameOnly;
         }
      }
      public string RadioButtonFitTo {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonFitTo;
         }
      }
      public string RadioButtonFitToPage {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonFitToPage;
         }
      }
      public string RadioButtonGrayscale {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonGrayscale;
         }
      }
      public string RadioButtonHorizontal {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonHorizontal;
         }
      }
      /// <summary>
      /// RadioButtonImageCompPhotographs reads a different static member from
      /// SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG near the end of this class. The
      /// two can hold different text.
      /// </summary>
      public string RadioButtonImageCompPhotographs {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonImageCompPhotographs;
         }
      }
      /// <summary>
      /// RadioButtonLandscapeAcad and RadioButtonPortraitAcad are a pair of orientation labels read
      /// through separate getters. Neither is chosen by default here.
      /// </summary>
      public string RadioButtonLandscapeAcad {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonLandscapeAcad;
         }
      }
      public string RadioButtonLastSavedFolder {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonLastSavedFolder;
         }
      }
      public string RadioButtonLayoutName {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonLayoutName;
         }
      }
      public string RadioButtonLayoutNameOnly {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonLayoutNameOnly;
         }
      }
      public string RadioButtonManyOutputFiles {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonManyOutputFiles;
         }
      }
      public string RadioButtonMetric {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonMetric;
         }
      }
      public string RadioButtonMonochrome {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonMonochrome;
         }
      }
      /// <summary>
      /// RadioButtonNetManged, RadioButtonNetUnmanaged and their ToolTip partners read four
      /// separate members. A label and its tool tip share a name stem but no text, so changing a
      /// label leaves its tool tip as it was.
      /// </summary>
      public string RadioButtonNetManged {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonNetManged;
         }
      }
      public string RadioButtonNetMangedToolTip {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonNetMangedToolTip;
         }
      }
      public string RadioButtonNetUnmanaged {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonNetUnmanaged;
         }
      }
      public string RadioButtonNetUnmanagedToolTip {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonNetUnmanagedToolTip;
         }
      }
      public string RadioButtonOffsetFromCorner {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonOffsetFromCorner;
         }
      }
      /// <summary>
      /// RadioButtonOnePDF, RadioButtonOnePDFperCAD and RadioButtonOnePDFperCADLayout are three
      /// distinct option labels. They share a prefix, but each getter reads only its own member.
      /// </summary>
      public string RadioButtonOnePDF {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonOnePDF;
         }
      }
      public string RadioButtonOnePDFperCAD {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonOnePDFperCAD;
         }
      }
      public string RadioButtonOnePDFperCADLayout {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonOnePDFperCADLayout;
         }
      }
      public string RadioButtonPageNumber {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonPageNumber;
         }
      }
      /// <summary>
      /// PlotAll, PlotCurrent and PlotPages are separate labels from the Progress Plotting texts
      /// above. Changing an option label does not change the matching progress text.
      /// </summary>
      public string RadioButtonPlotAll {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonPlotAll;
         }
      }
      public string RadioButtonPlotCurrent {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonPlotCurrent;
         }
      }
      public string RadioButtonPlotPages {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonPlotPages;
         }
      }
      public string RadioButtonPortraitAcad {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonPortraitAcad;
         }
      }
      public string RadioButtonProjectsFolder {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonProjectsFolder;
         }
      }
      public string RadioButtonRasterProcessing {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonRasterProcessing;
         }
      }
      public string RadioButtonScaleToFit {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonScaleToFit;
         }
      }
      public string RadioButtonSelectedViewsSheets {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonSelectedViewsSheets;
         }
      }
      public string RadioButtonSelection {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonSelection;
         }
      }
      public string RadioButtonSourceFileFolder {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonSourceFileFolder;
         }
      }
      public string RadioButtonSourceFolder {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonSourceFolder;
         }
      }
      /// <summary>
      /// The UseDrawing, UseLayout, UseDynamic and UseProjectAndDrawing entries are independent
      /// labels. Two of them, AndLayout and DashLayout, differ only in their middle word, so take
      /// care to pick the right getter.
      /// </summary>
      public string RadioButtonUseDrawingAndLayout {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonUseDrawingAndLayout;
         }
      }
      public string RadioButtonUseDrawingDashLayout {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonUseDrawingDashLayout;
         }
      }
      public string RadioButtonUseDrawingOnly {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonUseDrawingOnly;
         }
      }
      public string RadioButtonUseDynamic {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonUseDynamic;
         }
      }
      public string RadioButtonUseLayout {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonUseLayout;
         }
      }
      public string RadioButtonUseProjectAndDrawing {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonUseProjectAndDrawing;
         }
      }
      public string RadioButtonVectorProcessing {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonVectorProcessing;
         }
      }
      public string RadioButtonVertical {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonVertical;
         }
      }
      public string RadioButtonZoom {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RadioButtonZoom;
         }
      }
      /// <summary>
      /// RemapOutputFolderToolStripMenuItem and RemapOutputFolderToolStripMenuItem1 differ only by
      /// the trailing 1. Each reads its own static member, so they may hold different text and must
      /// be kept apart when wiring them up.
      /// </summary>
      public string RemapOutputFolderToolStripMenuItem {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RemapOutputFolderToolStripMenuItem;
         }
      }
      public string RemapOutputFolderToolStripMenuItem1 {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RemapOutputFolderToolStripMenuItem1;
         }
      }
      /// <summary>
      /// Resolution has no group prefix, unlike nearly every other entry here. It is still an
      /// ordinary getter that forwards to the static member of the same name.
      /// </summary>
      public string Resolution {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.Resolution;
         }
      }
      public string RToolStripMenuItem {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.RToolStripMenuItem;
         }
      }
      /// <summary>
      /// The SaveAsDialog entries are named by control kind after the prefix: button, check box,
      /// group box, label or radio button. That naming helps locate an entry, but it does not
      /// change how it is read.
      /// </summary>
      public string SaveAsDialogButtonAdvanced {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogButtonAdvanced;
         }
      }
      public string SaveAsDialogButtonHide {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogButtonHide;
         }
      }
      public string SaveAsDialogButtonPostProcessingManage {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogButtonPostProcessingManage;
         }
      }
      public string SaveAsDialogCheckBoxOpenFile {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogCheckBoxOpenFile;
         }
      }
      public string SaveAsDialogGroupBoxImageAntiAliasing {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogGroupBoxImageAntiAliasing;
         }
      }
      public string SaveAsDialogGroupBoxImageCompression {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogGroupBoxImageCompression;
         }
      }
      public string SaveAsDialogGroupBoxLineMerge {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogGroupBoxLineMerge;
         }
      }
      public string SaveAsDialogGroupBoxPageRotation {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogGroupBoxPageRotation;
         }
      }
      public string SaveAsDialogGroupBoxPostProcessing {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogGroupBoxPostProcessing;
         }
      }
      /// <summary>
      /// The five JPEG quality levels appear here in alphabetical order: High, Low, Maximum,
      /// Medium, Minimum. File order does not follow their scale, so any code that lists them from
      /// lowest to highest must set that order itself.
      /// </summary>
      public string SaveAsDialogJPEGQualityHigh {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogJPEGQualityHigh;
         }
      }
      public string SaveAsDialogJPEGQualityLow {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogJPEGQualityLow;
         }
      }
      public string SaveAsDialogJPEGQualityMaximum {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogJPEGQualityMaximum;
         }
      }
      public string SaveAsDialogJPEGQualityMedium {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogJPEGQualityMedium;
         }
      }
      public string SaveAsDialogJPEGQualityMinimum {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogJPEGQualityMinimum;
         }
      }
      public string SaveAsDialogLabelAppend {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelAppend;
         }
      }
      public string SaveAsDialogLabelApplication {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelApplication;
         }
      }
      public string SaveAsDialogLabelBlendMode {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelBlendMode;
         }
      }
      public string SaveAsDialogLabelColorSetting {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelColorSetting;
         }
      }
      public string SaveAsDialogLabelDpi {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelDpi;
         }
      }
      /// <summary>
      /// The anti-aliasing labels for graphics and for text are separate entries under the
      /// SaveAsDialogGroupBoxImageAntiAliasing heading text. Each is read on its own.
      /// </summary>
      public string SaveAsDialogLabelImageAntiAliasingGraphics {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelImageAntiAliasingGraphics;
         }
      }
      public string SaveAsDialogLabelImageAntiAliasingText {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelImageAntiAliasingText;
         }
      }
      public string SaveAsDialogLabelJPEGQuality {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelJPEGQuality;
         }
      }
      public string SaveAsDialogLabelPageRotationClockwise {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelPageRotationClockwise;
         }
      }
      public string SaveAsDialogLabelResolutionLine {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogLabelResolutionLine;
         }
      }
      /// <summary>
      /// The ZIP and JPEG compression radio-button texts are the last two entries. Like every
      /// getter here, each forwards to its same-named static member and returns that value
      /// unchanged.
      /// </summary>
      public string SaveAsDialogRadioButtonImageCompressionGraphicsZIP {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogRadioButtonImageCompressionGraphicsZIP;
         }
      }
      public string SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG {
         get {
            return global::Mirilix.Plugin.Localization.Properties.Translated.Resources.SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG;
         }
      }
   }
}
