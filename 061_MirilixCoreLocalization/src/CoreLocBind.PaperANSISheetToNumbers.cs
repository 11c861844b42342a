/*
 * Exposes resource strings as read-only instance properties of the partial class CoreLocBind. Each
 * getter forwards to the static member with the same name on
 * Mirilix.Core.Localization.Properties.Resources and returns that string unchanged. No field,
 * constructor or method appears here. A caller reads a property on any CoreLocBind instance, and
 * the getter evaluates the Resources member at that moment. Nothing is cached or shared between
 * properties, so reads can happen in any order and every instance yields the same values.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// The expression-bodied get has no matching set, so callers can read but never assign.
        /// Each read re-runs the Resources access: reading PaperANSI_D_Sheet twice performs two
        /// accesses and returns whatever Resources yields each time. That includes null, since this
        /// getter adds no fallback, trimming or default text.
        /// </summary>
        public string PaperANSI_D_Sheet { get => Mirilix.Core.Localization.Properties.Resources.PaperANSI_D_Sheet; }

        /// <summary>
        /// The property name and the Resources member name are joined by the compiler, not by a
        /// string key. If Resources drops or renames PaperANSI_E, this line stops compiling instead
        /// of failing quietly at run time. Renaming the property here breaks every C# caller at
        /// build time.
        /// </summary>
        public string PaperANSI_E { get => Mirilix.Core.Localization.Properties.Resources.PaperANSI_E; }

        /// <summary>
        /// PaperANSI_E and PaperANSI_E_Sheet are two unrelated members that share a prefix. This
        /// getter never reads PaperANSI_E and appends anything, so each variant needs its own entry
        /// in Resources.
        /// </summary>
        public string PaperANSI_E_Sheet { get => Mirilix.Core.Localization.Properties.Resources.PaperANSI_E_Sheet; }

        public string PaperANSI_J4 { get => Mirilix.Core.Localization.Properties.Resources.PaperANSI_J4; }

        /// <summary>
        /// Every getter spells out the full namespace path to Resources. The result therefore does
        /// not rest on how a short Properties name would resolve from inside this class. New
        /// properties should copy the same long form so that all of them bind to the same Resources
        /// type.
        /// </summary>
        public string PaperANSI_J6 { get => Mirilix.Core.Localization.Properties.Resources.PaperANSI_J6; }

        /// <summary>
        /// The ARCH_ names keep their underscores exactly as in Resources. C# identifiers are
        /// case-sensitive and exact, so PaperARCH_E1 and PaperARCH_E1_H are separate members, each
        /// tied to its own resource member. Changing case or dropping an underscore on only one
        /// side breaks the link at compile time.
        /// </summary>
        public string PaperARCH_A { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_A; }

        public string PaperARCH_B { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_B; }

        public string PaperARCH_C { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_C; }

        public string PaperARCH_D { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_D; }

        public string PaperARCH_E { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_E; }

        public string PaperARCH_E1 { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_E1; }

        public string PaperARCH_E1_H { get => Mirilix.Core.Localization.Properties.Resources.PaperARCH_E1_H; }

        public string PaperBanner { get => Mirilix.Core.Localization.Properties.Resources.PaperBanner; }

        /// <summary>
        /// PaperBIND_ANSI_D and its three neighbours are separate keys from PaperANSI_D_Sheet and
        /// PaperARCH_D, even where the names overlap. Each getter reads only its own Resources
        /// member, so editing one stored string leaves the others untouched.
        /// </summary>
        public string PaperBIND_ANSI_D { get => Mirilix.Core.Localization.Properties.Resources.PaperBIND_ANSI_D; }

        public string PaperBIND_ANSI_E { get => Mirilix.Core.Localization.Properties.Resources.PaperBIND_ANSI_E; }

        public string PaperBIND_ARCH_D { get => Mirilix.Core.Localization.Properties.Resources.PaperBIND_ARCH_D; }

        public string PaperBIND_ARCH_E { get => Mirilix.Core.Localization.Properties.Resources.PaperBIND_ARCH_E; }

        /// <summary>
        /// The Envelope run follows text order of the names, not numeric order. PaperEnvelope9
        /// comes after PaperEnvelope14 because, comparing character by character, '1' precedes '9'.
        /// The order has no effect on behaviour, since each property stands alone.
        /// </summary>
        public string PaperEnvelope10 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelope10; }

        public string PaperEnvelope11 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelope11; }

        public string PaperEnvelope12 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelope12; }

        public string PaperEnvelope14 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelope14; }

        public string PaperEnvelope9 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelope9; }

        public string PaperEnvelopeB4 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeB4; }

        public string PaperEnvelopeB5 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeB5; }

        public string PaperEnvelopeB6 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeB6; }

        public string PaperEnvelopeC3 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeC3; }

        public string PaperEnvelopeC4 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeC4; }

        public string PaperEnvelopeC5 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeC5; }

        public string PaperEnvelopeC6 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeC6; }

        /// <summary>
        /// PaperEnvelopeC65 is its own member and is not built from PaperEnvelopeC6 plus a suffix.
        /// Nothing in this class concatenates or derives one string from another.
        /// </summary>
        public string PaperEnvelopeC65 { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeC65; }

        public string PaperEnvelopeDL { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeDL; }

        public string PaperEnvelopeItaly { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeItaly; }

        public string PaperEnvelopeMonarch { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopeMonarch; }

        public string PaperEnvelopePersonal { get => Mirilix.Core.Localization.Properties.Resources.PaperEnvelopePersonal; }

        public string PaperExecutive { get => Mirilix.Core.Localization.Properties.Resources.PaperExecutive; }

        public string PaperFanfoldLegalGerman { get => Mirilix.Core.Localization.Properties.Resources.PaperFanfoldLegalGerman; }

        public string PaperFanfoldStdGerman { get => Mirilix.Core.Localization.Properties.Resources.PaperFanfoldStdGerman; }

        public string PaperFanfoldUS { get => Mirilix.Core.Localization.Properties.Resources.PaperFanfoldUS; }

        public string PaperFolio { get => Mirilix.Core.Localization.Properties.Resources.PaperFolio; }

        public string PaperHagakiCard { get => Mirilix.Core.Localization.Properties.Resources.PaperHagakiCard; }

        /// <summary>
        /// PaperISO_A0_24 and PaperISO_A0_26 are independent of PaperISO_A0. Each suffixed name
        /// needs its own resource member, and changing the text behind PaperISO_A0 does not change
        /// them.
        /// </summary>
        public string PaperISO_A0 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A0; }

        public string PaperISO_A0_24 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A0_24; }

        public string PaperISO_A0_26 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A0_26; }

        public string PaperISO_A1 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A1; }

        public string PaperISO_A2 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A2; }

        public string PaperISO_A3 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A3; }

        public string PaperISO_A4 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A4; }

        public string PaperISO_A4_Extra { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A4_Extra; }

        public string PaperISO_A5 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A5; }

        public string PaperISO_A6 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_A6; }

        public string PaperISO_B0 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_B0; }

        public string PaperISO_B1 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_B1; }

        public string PaperISO_B2 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_B2; }

        public string PaperISO_B3 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_B3; }

        public string PaperISO_B4 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_B4; }

        public string PaperISO_B5 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_B5; }

        public string PaperISO_C0 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_C0; }

        public string PaperISO_C1 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_C1; }

        public string PaperISO_C2 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_C2; }

        public string PaperISO_C3 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_C3; }

        public string PaperISO_C4 { get => Mirilix.Core.Localization.Properties.Resources.PaperISO_C4; }

        /// <summary>
        /// PaperJIS_B4 and PaperISO_B4 are unrelated members. Neither getter consults the other, so
        /// a caller picking one by name gets only that resource's text, with no fallback to the
        /// other if it is empty.
        /// </summary>
        public string PaperJIS_B4 { get => Mirilix.Core.Localization.Properties.Resources.PaperJIS_B4; }

        public string PaperJIS_B5 { get => Mirilix.Core.Localization.Properties.Resources.PaperJIS_B5; }

        public string PaperLedger { get => Mirilix.Core.Localization.Properties.Resources.PaperLedger; }

        public string PaperLegal { get => Mirilix.Core.Localization.Properties.Resources.PaperLegal; }

        public string PaperLegalExtra { get => Mirilix.Core.Localization.Properties.Resources.PaperLegalExtra; }

        public string PaperLetter { get => Mirilix.Core.Localization.Properties.Resources.PaperLetter; }

        public string PaperLetterExtra { get => Mirilix.Core.Localization.Properties.Resources.PaperLetterExtra; }

        public string PaperOverheadSlide { get => Mirilix.Core.Localization.Properties.Resources.PaperOverheadSlide; }

        public string PaperQuarto { get => Mirilix.Core.Localization.Properties.Resources.PaperQuarto; }

        /// <summary>
        /// paperSizeDescription starts with a lower-case letter because the Resources member does.
        /// The property name must match it character for character, so recasing it here alone would
        /// not compile.
        /// </summary>
        public string paperSizeDescription { get => Mirilix.Core.Localization.Properties.Resources.paperSizeDescription; }

        public string PaperSlide { get => Mirilix.Core.Localization.Properties.Resources.PaperSlide; }

        public string PaperStatement { get => Mirilix.Core.Localization.Properties.Resources.PaperStatement; }

        public string PaperSuperB { get => Mirilix.Core.Localization.Properties.Resources.PaperSuperB; }

        public string PaperTabloid { get => Mirilix.Core.Localization.Properties.Resources.PaperTabloid; }

        public string PaperTabloidExtra { get => Mirilix.Core.Localization.Properties.Resources.PaperTabloidExtra; }

        /// <summary>
        /// The pbSaveAsResultEnu_ properties from here to pbSaveAsResultEnu_ViewerNotInstalled only
        /// return text. Nothing in this class chooses among them at run time. A caller picks one by
        /// name, and the text after the prefix is the only thing tying each string to its use.
        /// </summary>
        public string pbSaveAsResultEnu_AddingJobOptionsFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_AddingJobOptionsFailed; }

        public string pbSaveAsResultEnu_AddingPdfMarksFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_AddingPdfMarksFailed; }

        public string pbSaveAsResultEnu_AddingPsFileFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_AddingPsFileFailed; }

        /// <summary>
        /// Like the rest of this run, this getter takes no argument and inserts nothing. Any file
        /// name or detail a message should show has to be added by the caller.
        /// </summary>
        public string pbSaveAsResultEnu_BlankTargetFileName { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_BlankTargetFileName; }

        public string pbSaveAsResultEnu_ConverterFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_ConverterFailed; }

        public string pbSaveAsResultEnu_ConverterNotAvail { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_ConverterNotAvail; }

        public string pbSaveAsResultEnu_CreateTempTargetPsFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_CreateTempTargetPsFailed; }

        public string pbSaveAsResultEnu_DeleteExistingTargetFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_DeleteExistingTargetFailed; }

        public string pbSaveAsResultEnu_FileTypeNotAvail { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_FileTypeNotAvail; }

        public string pbSaveAsResultEnu_MoveToTargetFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_MoveToTargetFailed; }

        public string pbSaveAsResultEnu_NoPsFiles { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_NoPsFiles; }

        public string pbSaveAsResultEnu_NotRegisteredFailed { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_NotRegisteredFailed; }

        public string pbSaveAsResultEnu_RegSettingsNotFound { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_RegSettingsNotFound; }

        public string pbSaveAsResultEnu_ViewerNotInstalled { get => Mirilix.Core.Localization.Properties.Resources.pbSaveAsResultEnu_ViewerNotInstalled; }

        /// <summary>
        /// PdfPermissionsError uses mixed-case Pdf and the properties below use PDF in capitals.
        /// These are different identifiers, each bound to a Resources member spelled exactly the
        /// same way, so matching the casing matters when adding or calling one.
        /// </summary>
        public string PdfPermissionsError { get => Mirilix.Core.Localization.Properties.Resources.PdfPermissionsError; }

        /// <summary>
        /// The PDFPrintSetupType properties are separate strings that do nothing when read. If a
        /// list needs all eight, the caller must gather them, because this class offers no
        /// collection or lookup by key.
        /// </summary>
        public string PDFPrintSetupTypeCustomScale { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeCustomScale; }

        public string PDFPrintSetupTypeFitToMargins { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeFitToMargins; }

        public string PDFPrintSetupTypeFitToPaper { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeFitToPaper; }

        public string PDFPrintSetupTypeMultiplePagesPerSheet { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeMultiplePagesPerSheet; }

        public string PDFPrintSetupTypeShrinkLargeImages { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeShrinkLargeImages; }

        public string PDFPrintSetupTypeShrinkLargeImagesMargins { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeShrinkLargeImagesMargins; }

        public string PDFPrintSetupTypeTileAllPages { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeTileAllPages; }

        public string PDFPrintSetupTypeTileLargePages { get => Mirilix.Core.Localization.Properties.Resources.PDFPrintSetupTypeTileLargePages; }

        public string Pending3DViewMessage { get => Mirilix.Core.Localization.Properties.Resources.Pending3DViewMessage; }

        public string PendingAlertMessage { get => Mirilix.Core.Localization.Properties.Resources.PendingAlertMessage; }

        public string PendingSequenceMessage { get => Mirilix.Core.Localization.Properties.Resources.PendingSequenceMessage; }

        public string plotStyleCaption { get => Mirilix.Core.Localization.Properties.Resources.plotStyleCaption; }

        public string plotStyleDescription { get => Mirilix.Core.Localization.Properties.Resources.plotStyleDescription; }

        public string PostProcessing { get => Mirilix.Core.Localization.Properties.Resources.PostProcessing; }

        /// <summary>
        /// Text comes back as stored. If it carries composite-format placeholders such as {0}, the
        /// caller must fill them, for example with string.Format, because this getter passes no
        /// arguments.
        /// </summary>
        public string PrependErrorMessge { get => Mirilix.Core.Localization.Properties.Resources.PrependErrorMessge; }

        public string PrinterName { get => Mirilix.Core.Localization.Properties.Resources.PrinterName; }

        public string ProcessCopyingFiles { get => Mirilix.Core.Localization.Properties.Resources.ProcessCopyingFiles; }

        /// <summary>
        /// Each ProductNameLong variant, including the x64 forms, is its own resource member. None
        /// is assembled here from a base name plus a suffix, so a new variant needs both a
        /// Resources member and a matching property here.
        /// </summary>
        public string ProductNameLong { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLong; }

        public string ProductNameLongPro { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongPro; }

        public string ProductNameLongProx64 { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongProx64; }

        public string ProductNameLongReader { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongReader; }

        public string ProductNameLongReaderx64 { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongReaderx64; }

        public string ProductNameLongRevuQ { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongRevuQ; }


        public string ProductNameLongRevuQx64 { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongRevuQx64; }


        public string ProductNameLongScript { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongScript; }

        public string ProductNameLongScriptx64 { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongScriptx64; }

        public string ProductNameLongServer { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongServer; }

        public string ProductNameLongStudio { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongStudio; }

        public string ProductNameLongStudioProjects { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongStudioProjects; }

        public string ProductNameLongx64 { get => Mirilix.Core.Localization.Properties.Resources.ProductNameLongx64; }

        public string ProductNameShortFormal { get => Mirilix.Core.Localization.Properties.Resources.ProductNameShortFormal; }

        public string ProductNameShortFormalx64 { get => Mirilix.Core.Localization.Properties.Resources.ProductNameShortFormalx64; }

        public string ProductVersionRevu { get => Mirilix.Core.Localization.Properties.Resources.ProductVersionRevu; }

        /// <summary>
        /// Progress strings are fetched again on every read. A caller that reads one inside a loop
        /// repeats the Resources access each pass, and keeping the string in a local variable
        /// avoids that when the text is not expected to change.
        /// </summary>
        public string ProgressCopyAll { get => Mirilix.Core.Localization.Properties.Resources.ProgressCopyAll; }

        public string ProgressCopyFiles { get => Mirilix.Core.Localization.Properties.Resources.ProgressCopyFiles; }

        public string ProgressCopyPC3Files { get => Mirilix.Core.Localization.Properties.Resources.ProgressCopyPC3Files; }

        public string ProgressDonePlotting { get => Mirilix.Core.Localization.Properties.Resources.ProgressDonePlotting; }

        public string ProgressPlottingAllSlides { get => Mirilix.Core.Localization.Properties.Resources.ProgressPlottingAllSlides; }

        public string ProgressPlottingCurrentSlide { get => Mirilix.Core.Localization.Properties.Resources.ProgressPlottingCurrentSlide; }

        public string ProgressPlottingSlideRange { get => Mirilix.Core.Localization.Properties.Resources.ProgressPlottingSlideRange; }

        public string ProgressTitleConvertingFile { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitleConvertingFile; }

        public string ProgressTitleCreatingPdf { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitleCreatingPdf; }

        public string ProgressTitleDone { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitleDone; }

        public string ProgressTitleFinalizingBatchConversion { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitleFinalizingBatchConversion; }

        public string ProgressTitleMovingFile { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitleMovingFile; }

        public string ProgressTitlePostProcess { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitlePostProcess; }

        public string ProgressTitlePostprocessing { get => Mirilix.Core.Localization.Properties.Resources.ProgressTitlePostprocessing; }

        public string ProgressTransferringBookmarks { get => Mirilix.Core.Localization.Properties.Resources.ProgressTransferringBookmarks; }

        public string ProgressTransferringHyperlinks { get => Mirilix.Core.Localization.Properties.Resources.ProgressTransferringHyperlinks; }

        /// <summary>
        /// The PurchaseURL properties return plain strings, not Uri objects. This getter does no
        /// parsing or checking, so a value that cannot be parsed only shows up where a caller
        /// parses or opens it.
        /// </summary>
        public string PurchaseURL { get => Mirilix.Core.Localization.Properties.Resources.PurchaseURL; }

        public string PurchaseURLAcad { get => Mirilix.Core.Localization.Properties.Resources.PurchaseURLAcad; }

        public string PurchaseURLExtreme { get => Mirilix.Core.Localization.Properties.Resources.PurchaseURLExtreme; }

        public string PurchaseURLPro { get => Mirilix.Core.Localization.Properties.Resources.PurchaseURLPro; }

        public string PurchaseURLStudio { get => Mirilix.Core.Localization.Properties.Resources.PurchaseURLStudio; }

        public string PurchaseURLSW { get => Mirilix.Core.Localization.Properties.Resources.PurchaseURLSW; }

        public string QuestionCopyPrinterPageSizeFiles { get => Mirilix.Core.Localization.Properties.Resources.QuestionCopyPrinterPageSizeFiles; }

        public string QuestionDeleteForm { get => Mirilix.Core.Localization.Properties.Resources.QuestionDeleteForm; }

        public string QuestionPrinterConfigFileChanged { get => Mirilix.Core.Localization.Properties.Resources.QuestionPrinterConfigFileChanged; }

        public string QuestionReplaceFile { get => Mirilix.Core.Localization.Properties.Resources.QuestionReplaceFile; }

        public string QuestionReplaceFileCaption { get => Mirilix.Core.Localization.Properties.Resources.QuestionReplaceFileCaption; }

        public string QuestionTitleDeleteForm { get => Mirilix.Core.Localization.Properties.Resources.QuestionTitleDeleteForm; }

        /// <summary>
        /// ReadOnly here is only the name of a string property, not an access rule. Like every
        /// member in this part, it has a getter and no setter.
        /// </summary>
        public string ReadOnly { get => Mirilix.Core.Localization.Properties.Resources.ReadOnly; }

        public string RegErrorRegPathMsg { get => Mirilix.Core.Localization.Properties.Resources.RegErrorRegPathMsg; }

        public string RegErrorVerNumMsg { get => Mirilix.Core.Localization.Properties.Resources.RegErrorVerNumMsg; }

        /// <summary>
        /// Each _Beta variant is a separate member that is read independently. Nothing here decides
        /// between RegTrialExpiredInfo and RegTrialExpiredInfo_Beta, so the caller must select the
        /// one it needs.
        /// </summary>
        public string RegTrialExpiredInfo { get => Mirilix.Core.Localization.Properties.Resources.RegTrialExpiredInfo; }

        public string RegTrialExpiredInfo_Beta { get => Mirilix.Core.Localization.Properties.Resources.RegTrialExpiredInfo_Beta; }

        public string RegTrialLastInfo { get => Mirilix.Core.Localization.Properties.Resources.RegTrialLastInfo; }

        public string RegTrialLastInfo_Beta { get => Mirilix.Core.Localization.Properties.Resources.RegTrialLastInfo_Beta; }

        public string RegTrialNormalInfo { get => Mirilix.Core.Localization.Properties.Resources.RegTrialNormalInfo; }

        public string RegTrialNormalInfo_Beta { get => Mirilix.Core.Localization.Properties.Resources.RegTrialNormalInfo_Beta; }

        public string RegTrialSubtitle { get => Mirilix.Core.Localization.Properties.Resources.RegTrialSubtitle; }

        public string RegTrialSubtitle_Beta { get => Mirilix.Core.Localization.Properties.Resources.RegTrialSubtitle_Beta; }

        public string RegTypeError { get => Mirilix.Core.Localization.Properties.Resources.RegTypeError; }

        public string RegTypePrint { get => Mirilix.Core.Localization.Properties.Resources.RegTypePrint; }

        public string SaveAsDialogAppendModeAppend { get => Mirilix.Core.Localization.Properties.Resources.SaveAsDialogAppendModeAppend; }

        public string SaveAsDialogAppendModePrepend { get => Mirilix.Core.Localization.Properties.Resources.SaveAsDialogAppendModePrepend; }

        public string SaveAsDialogCheckBoxDeletePS { get => Mirilix.Core.Localization.Properties.Resources.SaveAsDialogCheckBoxDeletePS; }

        public string SaveAsDialogLabelAppend { get => Mirilix.Core.Localization.Properties.Resources.SaveAsDialogLabelAppend; }

        public string SaveAsDialogLabelColorSetting { get => Mirilix.Core.Localization.Properties.Resources.SaveAsDialogLabelColorSetting; }

        public string SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG { get => Mirilix.Core.Localization.Properties.Resources.SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG; }

        public string SaveMode { get => Mirilix.Core.Localization.Properties.Resources.SaveMode; }

        public string ScreenTipAdditionalMenuItems { get => Mirilix.Core.Localization.Properties.Resources.ScreenTipAdditionalMenuItems; }

        public string ScreenTipOpenAbout { get => Mirilix.Core.Localization.Properties.Resources.ScreenTipOpenAbout; }

        public string ScreenTipOpenHelp { get => Mirilix.Core.Localization.Properties.Resources.ScreenTipOpenHelp; }

        public string ScreenTipOpenLog { get => Mirilix.Core.Localization.Properties.Resources.ScreenTipOpenLog; }

        public string SelectFolders { get => Mirilix.Core.Localization.Properties.Resources.SelectFolders; }

        public string SelectFoldersToolTip { get => Mirilix.Core.Localization.Properties.Resources.SelectFoldersToolTip; }

        public string Stamp { get => Mirilix.Core.Localization.Properties.Resources.Stamp; }

        /// <summary>
        /// Like PurchaseURL, these come back as plain strings. Nothing here joins StartPanelBaseURL
        /// with StartPanelNewsContentURL or StartPanelTipsURL, so each read returns exactly its own
        /// stored value.
        /// </summary>
        public string StartPanelBaseURL { get => Mirilix.Core.Localization.Properties.Resources.StartPanelBaseURL; }

        public string StartPanelNewsContentURL { get => Mirilix.Core.Localization.Properties.Resources.StartPanelNewsContentURL; }

        public string StartPanelTipsURL { get => Mirilix.Core.Localization.Properties.Resources.StartPanelTipsURL; }

        public string StatementUnprotect { get => Mirilix.Core.Localization.Properties.Resources.StatementUnprotect; }

        /// <summary>
        /// Str and the names after it use underscores and digits exactly as they appear in
        /// Resources. The property name is never parsed or used to build a value, so Str0_125_inch
        /// returns its stored text and not anything computed from its name.
        /// </summary>
        public string Str { get => Mirilix.Core.Localization.Properties.Resources.Str; }

        /// <summary>
        /// Str___ and Str__BytesAreUnused differ in underscore count. Because each binds by exact
        /// name, a mistyped underscore in a getter reads a neighbouring member if one exists with
        /// that spelling, and fails to compile if none does.
        /// </summary>
        public string Str___ { get => Mirilix.Core.Localization.Properties.Resources.Str___; }

        public string Str___ReductionInSize { get => Mirilix.Core.Localization.Properties.Resources.Str___ReductionInSize; }

        public string Str__BytesAreUnused { get => Mirilix.Core.Localization.Properties.Resources.Str__BytesAreUnused; }

        public string Str_Bookmarks { get => Mirilix.Core.Localization.Properties.Resources.Str_Bookmarks; }

        /// <summary>
        /// STR_ and Str_ prefixes sit side by side. Since identifiers are case-sensitive,
        /// STR_Checked and a member spelled Str_Checked would be two different properties, so
        /// casing must follow the Resources member when adding or calling one.
        /// </summary>
        public string STR_Checked { get => Mirilix.Core.Localization.Properties.Resources.STR_Checked; }

        public string STR_DeskTop { get => Mirilix.Core.Localization.Properties.Resources.STR_DeskTop; }

        public string Str_Diff { get => Mirilix.Core.Localization.Properties.Resources.Str_Diff; }

        public string STR_EntireNetwork { get => Mirilix.Core.Localization.Properties.Resources.STR_EntireNetwork; }

        public string STR_MicrosoftWinNet { get => Mirilix.Core.Localization.Properties.Resources.STR_MicrosoftWinNet; }

        public string STR_MyComputer { get => Mirilix.Core.Localization.Properties.Resources.STR_MyComputer; }

        public string STR_MyDocuments { get => Mirilix.Core.Localization.Properties.Resources.STR_MyDocuments; }

        public string STR_MyNetwork { get => Mirilix.Core.Localization.Properties.Resources.STR_MyNetwork; }

        public string STR_NetHood { get => Mirilix.Core.Localization.Properties.Resources.STR_NetHood; }

        public string STR_Unchecked { get => Mirilix.Core.Localization.Properties.Resources.STR_Unchecked; }

        public string Str_Underscore { get => Mirilix.Core.Localization.Properties.Resources.Str_Underscore; }

        /// <summary>
        /// Str0, Str00, Str00000 and Str001 are distinct members, not padded forms of one value.
        /// Each returns its own stored string, and none can be obtained from another by padding or
        /// trimming in this class.
        /// </summary>
        public string Str0 { get => Mirilix.Core.Localization.Properties.Resources.Str0; }

        public string Str0_125_inch { get => Mirilix.Core.Localization.Properties.Resources.Str0_125_inch; }

        public string Str0_25_inch { get => Mirilix.Core.Localization.Properties.Resources.Str0_25_inch; }

        public string Str0_5_inch { get => Mirilix.Core.Localization.Properties.Resources.Str0_5_inch; }

        public string Str00 { get => Mirilix.Core.Localization.Properties.Resources.Str00; }

        public string Str00000 { get => Mirilix.Core.Localization.Properties.Resources.Str00000; }

        public string Str001 { get => Mirilix.Core.Localization.Properties.Resources.Str001; }

        public string Str01 { get => Mirilix.Core.Localization.Properties.Resources.Str01; }

        public string Str0110 { get => Mirilix.Core.Localization.Properties.Resources.Str0110; }

        /// <summary>
        /// Like every property in this part, Str0111 reads no field of CoreLocBind. Reading it from
        /// one instance gives the same result as reading it from any other instance at that moment,
        /// and concurrent reads share no state in this class.
        /// </summary>
        public string Str0111 { get => Mirilix.Core.Localization.Properties.Resources.Str0111; }
    }
}
