/*
 * Exposes the text entries of one embedded resource table as static string properties, so callers
 * write Resources.Name instead of passing key strings around. Every property reads through the
 * shared ResourceManager property and passes the static Culture value along with a fixed key. That
 * property builds its manager on first use and keeps it in a static field. When Culture is left
 * null, each lookup follows the calling thread's current UI culture, so the same property can
 * return different text on different threads. No lookup result is stored in this class: each read
 * asks the manager again, and an absent key comes back as null.
 */
using System.Reflection;
using System.Resources;
using System.Text;

using System.Globalization;
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources
    {

        /// <summary>
        /// Starts out null and is filled by the first read of ResourceManager. Nothing in this
        /// class ever clears it, so one manager serves every lookup for the rest of the process,
        /// and all callers share its per-culture cache of loaded resource sets.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null unless a caller assigns Culture. It is passed straight to every GetString call, so
        /// null here means the manager picks the culture from the calling thread's CurrentUICulture
        /// at the moment of each read, not at the moment a value was set.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The analyzer warning is suppressed because nothing calls this constructor. The class has
        /// only static members, and an internal constructor keeps code outside this assembly from
        /// creating instances, which would have no state of their own.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns a ResourceManager instance.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            // The manager is built lazily, so no resource probing happens until some text is
            // needed; a program that never reads a property never loads the resource table.
            get
            {
                // ReferenceEquals compares the reference itself, so the check does not depend on
                // any equality operator. There is no lock, so two threads arriving here together
                // may each build a manager. The later assignment replaces the earlier one, and
                // both were made from the same base name and assembly.
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    // GetTypeInfo is the System.Reflection extension method. Its Assembly is the
                    // assembly that contains this class, and the base-name lookup below depends on
                    // that assembly.
                    TypeInfo t = typeof(Mirilix.Core.Localization.Properties.Resources).GetTypeInfo();

                    // The base name has to match the name under which the build embeds the
                    // resources: the default namespace plus the .resx file name, here
                    // "Mirilix.Core.Localization.Properties.Resources". If the namespace or the
                    // .resx file is renamed and this string is not, the first lookup throws
                    // MissingManifestResourceException instead of returning text. Satellite
                    // assemblies for other cultures are searched relative to the assembly passed
                    // here, so it must be the assembly that holds the neutral resources.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Core.Localization.Properties.Resources", t.Assembly);
                    // The field is written only after the constructor returns. If construction
                    // throws, the field stays null and the next read of ResourceManager tries
                    // again instead of handing out a half-made manager.
                    resourceMan = temp;
                }
                // Every read after the first returns the same stored instance without constructing
                // anything.
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Returns null until a caller sets a culture. Null is a normal result here and
                // means "follow the thread", not "no culture".
                return resourceCulture;
            }
            set
            {
                // The field is static, so an assignment changes lookups for every thread and every
                // property in this class from the next read on. It does not touch
                // Thread.CurrentUICulture, so other resource classes and formatting are
                // unaffected. Assigning null returns to per-thread selection.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property passes its key literal and the current Culture to GetString. For Culture
        /// fr-CA the manager tries fr-CA, then fr, then the neutral resources, and returns the
        /// first entry with this key. If none has it, the result is null rather than an exception
        /// from this getter.
        /// </summary>
        public static string AboutMsgSerialNumber {
            get {
                // The property itself caches nothing. The manager keeps loaded resource sets per
                // culture, so repeated reads in one culture do not reload the table, while a
                // changed Culture or thread culture is picked up on the very next read.
                return ResourceManager.GetString("AboutMsgSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name and the key literal are independent. Renaming the property leaves the
        /// lookup intact, but changing the literal without renaming the .resx entry makes this
        /// getter return null.
        /// </summary>
        public static string AboutMsgVersion {
            get {
                return ResourceManager.GetString("AboutMsgVersion", resourceCulture);
            }
        }
        
        /// <summary>
        /// The entries beginning AddToPubDocResultEnu_ are plain independent keys, and nothing here
        /// maps any enum value to them. Code that builds one of these key strings itself bypasses
        /// this class and must match the literal exactly.
        /// </summary>
        public static string AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the entry under this key exists but holds a non-string object, GetString throws
        /// InvalidOperationException instead of returning null, so the type of the stored resource
        /// matters as much as the key.
        /// </summary>
        public static string AddToPubDocResultEnu_pbAcadSetMediaFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbAcadSetMediaFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A satellite that lacks only this key still falls back along the culture chain. For de-AT
        /// the manager checks de-AT, then de, then neutral, so a partly translated satellite yields
        /// neutral text for its missing entries, not null.
        /// </summary>
        public static string AddToPubDocResultEnu_pbAcadSetPlotterFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbAcadSetPlotterFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first read in a culture that has no satellite triggers a probe for one. After that
        /// the manager reuses what it found for that culture, so the cost is paid once per culture,
        /// not once per property.
        /// </summary>
        public static string AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every lookup passes the same static Culture. A thread that needs text in a language
        /// other than the shared setting can get it only by setting its own CurrentUICulture while
        /// Culture stays null, because a non-null Culture overrides every thread.
        /// </summary>
        public static string AddToPubDocResultEnu_pbAcadSetViewFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbAcadSetViewFailed", resourceCulture);
            }
        }
        
        public static string AddToPubDocResultEnu_pbAddPstoPubDocFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbAddPstoPubDocFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A property exists only for the keys written here. A key added to the .resx without a
        /// matching property can still be read through ResourceManager.GetString directly. A
        /// property left here after its entry is removed still compiles but returns null.
        /// </summary>
        public static string AddToPubDocResultEnu_pbCreateMirilixComponentsFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbCreateMirilixComponentsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A null from a getter looks the same whether the key is missing from every culture or
        /// only from the ones on the chain; the manager does not report which, so diagnosing a null
        /// starts with the neutral .resx.
        /// </summary>
        public static string AddToPubDocResultEnu_pbLayoutNotExist {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbLayoutNotExist", resourceCulture);
            }
        }
        
        public static string AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed", resourceCulture);
            }
        }
        
        public static string AddToPubDocResultEnu_pbNativeAppActiveXFailure {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbNativeAppActiveXFailure", resourceCulture);
            }
        }
        
        public static string AddToPubDocResultEnu_pbNativePlotSettingsNotExist {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbNativePlotSettingsNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        /// These getters are properties, not constants, so their values cannot appear in attribute
        /// arguments, const fields or switch case labels. Code that needs the text must read it at
        /// run time, after Culture has been set if it is going to be.
        /// </summary>
        public static string AddToPubDocResultEnu_pbRuntimeError {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbRuntimeError", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading several properties one after another is not atomic with respect to Culture. If
        /// another thread assigns Culture between two reads, the first string can come from one
        /// language and the second from another.
        /// </summary>
        public static string AddToPubDocResultEnu_pbUserCancelled {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbUserCancelled", resourceCulture);
            }
        }
        
        public static string AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations", resourceCulture);
            }
        }
        
        public static string AddToPubDocResultEnu_pbWarnMissingDependency {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_pbWarnMissingDependency", resourceCulture);
            }
        }
        
        /// <summary>
        /// The _Unknown key is a separate entry like the others. No getter here substitutes it when
        /// another lookup fails, so a null from any property stays null unless the caller supplies
        /// its own fallback.
        /// </summary>
        public static string AddToPubDocResultEnu_Unknown {
            get {
                return ResourceManager.GetString("AddToPubDocResultEnu_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned strings are immutable, so callers cannot change the stored text through a value
        /// they received. Any change a caller makes produces a new string, and the next reader
        /// still gets the entry as stored.
        /// </summary>
        public static string AlertAutomaticSplitCountBySpace {
            get {
                return ResourceManager.GetString("AlertAutomaticSplitCountBySpace", resourceCulture);
            }
        }
        
        public static string AllColumnName {
            get {
                return ResourceManager.GetString("AllColumnName", resourceCulture);
            }
        }
        
        public static string AntiAliasGraphics {
            get {
                return ResourceManager.GetString("AntiAliasGraphics", resourceCulture);
            }
        }
        
        public static string AsposeLicensingError {
            get {
                return ResourceManager.GetString("AsposeLicensingError", resourceCulture);
            }
        }
        
        public static string BadTargetFilename {
            get {
                return ResourceManager.GetString("BadTargetFilename", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tests that assign Culture should set it back to null afterwards. The static value
        /// outlives the test and would make later tests read text in the chosen language instead of
        /// the thread's.
        /// </summary>
        public static string BatchCommand_Begin {
            get {
                return ResourceManager.GetString("BatchCommand_Begin", resourceCulture);
            }
        }
        
        public static string BatchCommand_BeginDistillery {
            get {
                return ResourceManager.GetString("BatchCommand_BeginDistillery", resourceCulture);
            }
        }
        
        public static string BatchCommand_ConvertDistillery {
            get {
                return ResourceManager.GetString("BatchCommand_ConvertDistillery", resourceCulture);
            }
        }
        
        public static string BatchCommand_NoCommand {
            get {
                return ResourceManager.GetString("BatchCommand_NoCommand", resourceCulture);
            }
        }
        
        public static string BatchCommand_SaveDistillery {
            get {
                return ResourceManager.GetString("BatchCommand_SaveDistillery", resourceCulture);
            }
        }
        
        /// <summary>
        /// Assigning CultureInfo.InvariantCulture to Culture sends every lookup straight to the
        /// neutral resources, whatever the thread's UI culture is. That differs from null, which
        /// lets each thread choose.
        /// </summary>
        public static string BatchErrMsgCouldNotBeginSaveOfFile {
            get {
                return ResourceManager.GetString("BatchErrMsgCouldNotBeginSaveOfFile", resourceCulture);
            }
        }
        
        public static string BatchErrMsgCouldNotCloseFile {
            get {
                return ResourceManager.GetString("BatchErrMsgCouldNotCloseFile", resourceCulture);
            }
        }
        
        public static string BatchErrMsgCouldNotOpenFile {
            get {
                return ResourceManager.GetString("BatchErrMsgCouldNotOpenFile", resourceCulture);
            }
        }
        
        public static string BatchErrMsgCouldNotProcessPageSetupSwitch {
            get {
                return ResourceManager.GetString("BatchErrMsgCouldNotProcessPageSetupSwitch", resourceCulture);
            }
        }
        
        public static string BatchErrMsgCouldNotRestorePageSetup {
            get {
                return ResourceManager.GetString("BatchErrMsgCouldNotRestorePageSetup", resourceCulture);
            }
        }
        
        public static string BatchErrMsgException {
            get {
                return ResourceManager.GetString("BatchErrMsgException", resourceCulture);
            }
        }
        
        public static string BatchErrMsgFileNotFound {
            get {
                return ResourceManager.GetString("BatchErrMsgFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each key is looked up on its own, so a satellite can translate this entry while its
        /// neighbours fall back. A screen built from several properties can therefore mix
        /// translated and neutral text for the same culture.
        /// </summary>
        public static string BatchErrMsgPlotFileAlreadyExistsInList {
            get {
                return ResourceManager.GetString("BatchErrMsgPlotFileAlreadyExistsInList", resourceCulture);
            }
        }
        
        public static string BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected {
            get {
                return ResourceManager.GetString("BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected", resourceCulture);
            }
        }
        
        /// <summary>
        /// The BatchErrMsgWizard and BatchErrMsg prefixes group keys only by name. The manager
        /// treats each full string as one opaque key and finds no relation between entries that
        /// share a prefix.
        /// </summary>
        public static string BatchErrMsgWizardFileAlreadyExists {
            get {
                return ResourceManager.GetString("BatchErrMsgWizardFileAlreadyExists", resourceCulture);
            }
        }
        
        public static string BatchErrMsgWizardNoOutputFolderSelected {
            get {
                return ResourceManager.GetString("BatchErrMsgWizardNoOutputFolderSelected", resourceCulture);
            }
        }
        
        public static string BatchErrMsgWizardSourceFileListIsBlack {
            get {
                return ResourceManager.GetString("BatchErrMsgWizardSourceFileListIsBlack", resourceCulture);
            }
        }
        
        public static string BatchErrMsgWizardTitle {
            get {
                return ResourceManager.GetString("BatchErrMsgWizardTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The BatchMsgBatchCompleted keys ending Successfully, WithErrors and WithWarnings are
        /// three unrelated entries here. Choosing among them is left to the caller, and this class
        /// applies no ordering or precedence between them.
        /// </summary>
        public static string BatchMsgBatchCompletedSuccessfully {
            get {
                return ResourceManager.GetString("BatchMsgBatchCompletedSuccessfully", resourceCulture);
            }
        }
        
        public static string BatchMsgBatchCompletedWithErrors {
            get {
                return ResourceManager.GetString("BatchMsgBatchCompletedWithErrors", resourceCulture);
            }
        }
        
        public static string BatchMsgBatchCompletedWithWarnings {
            get {
                return ResourceManager.GetString("BatchMsgBatchCompletedWithWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and its Title counterpart are shown translated together only if both exist in
        /// the satellite for that culture. If only one is translated, the other falls back to
        /// neutral text.
        /// </summary>
        public static string BatchMsgBatchProcessAreYouSureYouWantToStopBatch {
            get {
                return ResourceManager.GetString("BatchMsgBatchProcessAreYouSureYouWantToStopBatch", resourceCulture);
            }
        }
        
        public static string BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle {
            get {
                return ResourceManager.GetString("BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle", resourceCulture);
            }
        }
        
        public static string BatchMsgBatchProcessItems {
            get {
                return ResourceManager.GetString("BatchMsgBatchProcessItems", resourceCulture);
            }
        }
        
        public static string BatchMsgCloseDrawing {
            get {
                return ResourceManager.GetString("BatchMsgCloseDrawing", resourceCulture);
            }
        }
        
        public static string BatchMsgLayoutPlotAll {
            get {
                return ResourceManager.GetString("BatchMsgLayoutPlotAll", resourceCulture);
            }
        }
        
        public static string BatchMsgLayoutPlotSelected {
            get {
                return ResourceManager.GetString("BatchMsgLayoutPlotSelected", resourceCulture);
            }
        }
        
        public static string BatchMsgLayoutShowAll {
            get {
                return ResourceManager.GetString("BatchMsgLayoutShowAll", resourceCulture);
            }
        }
        
        public static string BatchMsgOpenCloseDrawing {
            get {
                return ResourceManager.GetString("BatchMsgOpenCloseDrawing", resourceCulture);
            }
        }
        
        public static string BatchMsgOpenDrawing {
            get {
                return ResourceManager.GetString("BatchMsgOpenDrawing", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each BatchMsgOverwriteTip key literal appears only inside its own getter, so finding the
        /// code that shows this text means searching for the property name, not the key.
        /// </summary>
        public static string BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite {
            get {
                return ResourceManager.GetString("BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite", resourceCulture);
            }
        }
        
        public static string BatchMsgOverwriteTipeNoOverwrite {
            get {
                return ResourceManager.GetString("BatchMsgOverwriteTipeNoOverwrite", resourceCulture);
            }
        }
        
        public static string BatchMsgOverwriteTipRedLineIndicatesFileOverwrite {
            get {
                return ResourceManager.GetString("BatchMsgOverwriteTipRedLineIndicatesFileOverwrite", resourceCulture);
            }
        }
        
        public static string BatchMsgPleaseSelectAFolder {
            get {
                return ResourceManager.GetString("BatchMsgPleaseSelectAFolder", resourceCulture);
            }
        }
        
        public static string BatchMsgSaveChangesTo {
            get {
                return ResourceManager.GetString("BatchMsgSaveChangesTo", resourceCulture);
            }
        }
        
        /// <summary>
        /// BatchMsgStatusBarText, BatchMsgStatusBarText2 and BatchMsgStatusBarText3 are distinct
        /// keys, and the trailing digit is part of the name. None of them falls back to another
        /// when missing; each goes through the culture chain on its own.
        /// </summary>
        public static string BatchMsgStatusBarText {
            get {
                return ResourceManager.GetString("BatchMsgStatusBarText", resourceCulture);
            }
        }
        
        public static string BatchMsgStatusBarText2 {
            get {
                return ResourceManager.GetString("BatchMsgStatusBarText2", resourceCulture);
            }
        }
        
        public static string BatchMsgStatusBarText3 {
            get {
                return ResourceManager.GetString("BatchMsgStatusBarText3", resourceCulture);
            }
        }
        
        public static string BatchMsgStatusLine {
            get {
                return ResourceManager.GetString("BatchMsgStatusLine", resourceCulture);
            }
        }
        
        public static string BatchMsgTheBatchFile {
            get {
                return ResourceManager.GetString("BatchMsgTheBatchFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// The result is whatever string the entry holds, including an empty string if that is what
        /// the resources store. Only a missing entry produces null, so callers checking for absence
        /// should test for null, not for empty.
        /// </summary>
        public static string BatchSignSetupInstructions {
            get {
                return ResourceManager.GetString("BatchSignSetupInstructions", resourceCulture);
            }
        }
        
        public static string BatchStrOneOutputFilePer {
            get {
                return ResourceManager.GetString("BatchStrOneOutputFilePer", resourceCulture);
            }
        }
        
        public static string BatchSummaryColumnInstructions {
            get {
                return ResourceManager.GetString("BatchSummaryColumnInstructions", resourceCulture);
            }
        }
        
        public static string BatchSummaryFilterInstructions {
            get {
                return ResourceManager.GetString("BatchSummaryFilterInstructions", resourceCulture);
            }
        }
        
        public static string BatchSummaryOptionsInstructions {
            get {
                return ResourceManager.GetString("BatchSummaryOptionsInstructions", resourceCulture);
            }
        }
        
        public static string MIRILIX_CONVERTER {
            get {
                // Keys are case-sensitive because IgnoreCase on the manager is left false.
                // "MIRILIX_CONVERTER" and a key that differs only in case would be two separate
                // entries.
                return ResourceManager.GetString("MIRILIX_CONVERTER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Mirilix getters follow the same pattern. ResourceManager is evaluated first in each,
        /// so whichever property in this class is read first triggers creation of the shared
        /// manager.
        /// </summary>
        public static string MirilixMsgClosing {
            get {
                return ResourceManager.GetString("MirilixMsgClosing", resourceCulture);
            }
        }
        
        public static string MirilixMsgProcessTitle {
            get {
                return ResourceManager.GetString("MirilixMsgProcessTitle", resourceCulture);
            }
        }
        
        public static string MirilixPermissionsError {
            get {
                return ResourceManager.GetString("MirilixPermissionsError", resourceCulture);
            }
        }
        
        /// <summary>
        /// With Culture null, this read uses whatever UI culture the calling thread has at that
        /// moment. The manager captures no culture when it is created, so threads that change
        /// culture later still get matching text.
        /// </summary>
        public static string BluePrintMsgConnectingToServer {
            get {
                return ResourceManager.GetString("BluePrintMsgConnectingToServer", resourceCulture);
            }
        }
        
        public static string BluePrintMsgOpeningConnection {
            get {
                return ResourceManager.GetString("BluePrintMsgOpeningConnection", resourceCulture);
            }
        }
        
        public static string BrewProducer {
            get {
                return ResourceManager.GetString("BrewProducer", resourceCulture);
            }
        }
        
        /// <summary>
        /// The properties are public while the constructor is internal, so any referencing assembly
        /// can read these entries. Callers need only the type name, never an instance.
        /// </summary>
        public static string CannotCreatePDFA {
            get {
                return ResourceManager.GetString("CannotCreatePDFA", resourceCulture);
            }
        }
        
        public static string CantChangeAnnotationColorWhenItHasACustomStatusInASession {
            get {
                return ResourceManager.GetString("CantChangeAnnotationColorWhenItHasACustomStatusInASession", resourceCulture);
            }
        }
        
        public static string CantFindFile {
            get {
                return ResourceManager.GetString("CantFindFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// CantSaveErrorMessage and CantSaveGeneric are looked up separately. Choosing one over the
        /// other is always the caller's decision and is never made in these getters.
        /// </summary>
        public static string CantSaveErrorMessage {
            get {
                return ResourceManager.GetString("CantSaveErrorMessage", resourceCulture);
            }
        }
        
        public static string CantSaveGeneric {
            get {
                return ResourceManager.GetString("CantSaveGeneric", resourceCulture);
            }
        }
        
        public static string CaptionUnprotect {
            get {
                return ResourceManager.GetString("CaptionUnprotect", resourceCulture);
            }
        }
        
        public static string ColorDepthDesc16Color {
            get {
                return ResourceManager.GetString("ColorDepthDesc16Color", resourceCulture);
            }
        }
        
        public static string ColorDepthDesc256Color {
            get {
                return ResourceManager.GetString("ColorDepthDesc256Color", resourceCulture);
            }
        }
        
        public static string ColorDepthDescTrueColor {
            get {
                return ResourceManager.GetString("ColorDepthDescTrueColor", resourceCulture);
            }
        }
        
        /// <summary>
        /// ColorSetting, ColorSetting16 and ColorSetting256 share a prefix but no lookup logic. A
        /// missing ColorSetting16 does not fall back to ColorSetting; it falls back only along the
        /// culture chain.
        /// </summary>
        public static string ColorSetting {
            get {
                return ResourceManager.GetString("ColorSetting", resourceCulture);
            }
        }
        
        public static string ColorSetting16 {
            get {
                return ResourceManager.GetString("ColorSetting16", resourceCulture);
            }
        }
        
        public static string ColorSetting256 {
            get {
                return ResourceManager.GetString("ColorSetting256", resourceCulture);
            }
        }
        
        public static string ColumnTypeBuiltIn {
            get {
                return ResourceManager.GetString("ColumnTypeBuiltIn", resourceCulture);
            }
        }
        
        public static string ColumnTypeDocumentInfo {
            get {
                return ResourceManager.GetString("ColumnTypeDocumentInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned value comes entirely from the embedded resources, so changing this text
        /// means editing the .resx entry or a satellite, not this getter.
        /// </summary>
        public static string CompanyNameLong {
            get {
                return ResourceManager.GetString("CompanyNameLong", resourceCulture);
            }
        }
        
        public static string CompanyURL {
            get {
                return ResourceManager.GetString("CompanyURL", resourceCulture);
            }
        }
        
        public static string ConvertFolder {
            get {
                return ResourceManager.GetString("ConvertFolder", resourceCulture);
            }
        }
        
        public static string CustomColumnName {
            get {
                return ResourceManager.GetString("CustomColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString returns the stored text whole; this class applies no length limit, trimming or
        /// other processing to any entry.
        /// </summary>
        public static string CustomUI {
            get {
                return ResourceManager.GetString("CustomUI", resourceCulture);
            }
        }
        
        public static string CustomUIExcelLL {
            get {
                return ResourceManager.GetString("CustomUIExcelLL", resourceCulture);
            }
        }
        
        public static string CustomUIOutlook {
            get {
                return ResourceManager.GetString("CustomUIOutlook", resourceCulture);
            }
        }
        
        public static string DefaultAngleBracketed {
            get {
                return ResourceManager.GetString("DefaultAngleBracketed", resourceCulture);
            }
        }
        
        public static string DefaultWebFavorites {
            get {
                return ResourceManager.GetString("DefaultWebFavorites", resourceCulture);
            }
        }
        
        public static string DeleteCommentsByUser {
            get {
                return ResourceManager.GetString("DeleteCommentsByUser", resourceCulture);
            }
        }
        
        public static string DialogChangeServers_Message {
            get {
                return ResourceManager.GetString("DialogChangeServers_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Discipline keys form a set only by naming, and nothing here lists or enumerates
        /// them. Code that needs all of them must read each property, and a new member needs both a
        /// .resx entry and a getter added here.
        /// </summary>
        public static string DisciplineArchitectural {
            get {
                return ResourceManager.GetString("DisciplineArchitectural", resourceCulture);
            }
        }
        
        public static string DisciplineCivil {
            get {
                return ResourceManager.GetString("DisciplineCivil", resourceCulture);
            }
        }
        
        public static string DisciplineContractorShop {
            get {
                return ResourceManager.GetString("DisciplineContractorShop", resourceCulture);
            }
        }
        
        public static string DisciplineDistributedEnergy {
            get {
                return ResourceManager.GetString("DisciplineDistributedEnergy", resourceCulture);
            }
        }
        
        public static string DisciplineElectrical {
            get {
                return ResourceManager.GetString("DisciplineElectrical", resourceCulture);
            }
        }
        
        public static string DisciplineEquipment {
            get {
                return ResourceManager.GetString("DisciplineEquipment", resourceCulture);
            }
        }
        
        public static string DisciplineFireProtection {
            get {
                return ResourceManager.GetString("DisciplineFireProtection", resourceCulture);
            }
        }
        
        public static string DisciplineGeneral {
            get {
                return ResourceManager.GetString("DisciplineGeneral", resourceCulture);
            }
        }
        
        public static string DisciplineGeotechnical {
            get {
                return ResourceManager.GetString("DisciplineGeotechnical", resourceCulture);
            }
        }
        
        public static string DisciplineHazardousMaterials {
            get {
                return ResourceManager.GetString("DisciplineHazardousMaterials", resourceCulture);
            }
        }
        
        public static string DisciplineInteriors {
            get {
                return ResourceManager.GetString("DisciplineInteriors", resourceCulture);
            }
        }
        
        public static string DisciplineLandscape {
            get {
                return ResourceManager.GetString("DisciplineLandscape", resourceCulture);
            }
        }
        
        public static string DisciplineMechanical {
            get {
                return ResourceManager.GetString("DisciplineMechanical", resourceCulture);
            }
        }
        
        public static string DisciplineOperations {
            get {
                return ResourceManager.GetString("DisciplineOperations", resourceCulture);
            }
        }
        
        public static string DisciplineOtherDiscipline {
            get {
                return ResourceManager.GetString("DisciplineOtherDiscipline", resourceCulture);
            }
        }
        
        public static string DisciplinePlumbing {
            get {
                return ResourceManager.GetString("DisciplinePlumbing", resourceCulture);
            }
        }
        
        public static string DisciplineProcess {
            get {
                return ResourceManager.GetString("DisciplineProcess", resourceCulture);
            }
        }
        
        public static string DisciplineResource {
            get {
                return ResourceManager.GetString("DisciplineResource", resourceCulture);
            }
        }
        
        public static string DisciplineStructural {
            get {
                return ResourceManager.GetString("DisciplineStructural", resourceCulture);
            }
        }
        
        public static string DisciplineSurveyMapping {
            get {
                return ResourceManager.GetString("DisciplineSurveyMapping", resourceCulture);
            }
        }
        
        public static string DisciplineTelecommunications {
            get {
                return ResourceManager.GetString("DisciplineTelecommunications", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each getter is a single expression with no branch, so its only outcomes are the
        /// manager's. No neutral resources found throws MissingManifestResourceException, a
        /// non-string entry throws InvalidOperationException, and an absent key returns null.
        /// </summary>
        public static string DisplayedSortOptions {
            get {
                return ResourceManager.GetString("DisplayedSortOptions", resourceCulture);
            }
        }
        
        public static string EmailErrMsgFileNotFound {
            get {
                return ResourceManager.GetString("EmailErrMsgFileNotFound", resourceCulture);
            }
        }
        
        public static string EmailMsgAddingAttachments {
            get {
                return ResourceManager.GetString("EmailMsgAddingAttachments", resourceCulture);
            }
        }
        
        public static string EmailMsgEnterZipFileName {
            get {
                return ResourceManager.GetString("EmailMsgEnterZipFileName", resourceCulture);
            }
        }
        
        public static string EmailMsgFinishing {
            get {
                return ResourceManager.GetString("EmailMsgFinishing", resourceCulture);
            }
        }
        
        public static string EmailMsgLaunchingDefaultClient {
            get {
                return ResourceManager.GetString("EmailMsgLaunchingDefaultClient", resourceCulture);
            }
        }
        
        public static string EmailMsgLaunchingOutlook {
            get {
                return ResourceManager.GetString("EmailMsgLaunchingOutlook", resourceCulture);
            }
        }
        
        public static string EmailMsgSendingViaSMTP {
            get {
                return ResourceManager.GetString("EmailMsgSendingViaSMTP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every other getter, this one reads resourceCulture at call time. If Culture changes
        /// while a long task runs, the task's later messages come in the new language and strings
        /// it already read stay as they were.
        /// </summary>
        public static string EmailMsgTitleEmailing {
            get {
                return ResourceManager.GetString("EmailMsgTitleEmailing", resourceCulture);
            }
        }
        
        public static string EmailMsgZippingAttachments {
            get {
                return ResourceManager.GetString("EmailMsgZippingAttachments", resourceCulture);
            }
        }
        
        public static string EmailQuestionAreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("EmailQuestionAreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Encrypt getters only supply text, and reading them has no effect beyond the lookup.
        /// The digits and letters in their names are part of the key strings and are not parsed
        /// here.
        /// </summary>
        public static string Encrypt128AES {
            get {
                return ResourceManager.GetString("Encrypt128AES", resourceCulture);
            }
        }
        
        public static string Encrypt128RC4 {
            get {
                return ResourceManager.GetString("Encrypt128RC4", resourceCulture);
            }
        }
        
        public static string Encrypt256AES {
            get {
                return ResourceManager.GetString("Encrypt256AES", resourceCulture);
            }
        }
        
        public static string EndOfInternet {
            get {
                return ResourceManager.GetString("EndOfInternet", resourceCulture);
            }
        }
        
        /// <summary>
        /// ERR_STR_OUT_OF_MEMORY is fetched the same way as every other key. Nothing here preloads
        /// it, so reading it still goes through the manager and, in a culture not yet used, a
        /// satellite probe.
        /// </summary>
        public static string ERR_STR_OUT_OF_MEMORY {
            get {
                return ResourceManager.GetString("ERR_STR_OUT_OF_MEMORY", resourceCulture);
            }
        }
        
        public static string Err3DViewCannotBeBlank {
            get {
                return ResourceManager.GetString("Err3DViewCannotBeBlank", resourceCulture);
            }
        }
        
        public static string Err3DViewNameAlreadyExists {
            get {
                return ResourceManager.GetString("Err3DViewNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrAccessToFolderXIsDenied {
            get {
                return ResourceManager.GetString("ErrAccessToFolderXIsDenied", resourceCulture);
            }
        }
        
        public static string ErrAppendFromPDFPackage {
            get {
                return ResourceManager.GetString("ErrAppendFromPDFPackage", resourceCulture);
            }
        }
        
        public static string ErrAppendPrepend {
            get {
                return ResourceManager.GetString("ErrAppendPrepend", resourceCulture);
            }
        }
        
        public static string ErrApplyingChanges {
            get {
                return ResourceManager.GetString("ErrApplyingChanges", resourceCulture);
            }
        }
        
        public static string ErrCannotCreateFileAlreadyExists {
            get {
                return ResourceManager.GetString("ErrCannotCreateFileAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrCanNotDeleteDefault3DView {
            get {
                return ResourceManager.GetString("ErrCanNotDeleteDefault3DView", resourceCulture);
            }
        }
        
        public static string ErrCannotFinalizeBecauseTheFileXAlreadyExists {
            get {
                return ResourceManager.GetString("ErrCannotFinalizeBecauseTheFileXAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrCannotLoadUrlX {
            get {
                return ResourceManager.GetString("ErrCannotLoadUrlX", resourceCulture);
            }
        }
        
        public static string ErrCertificationNotAllowed {
            get {
                return ResourceManager.GetString("ErrCertificationNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys ending Fmt are returned exactly like the rest. This class applies no formatting, so
        /// any combination with arguments happens in the caller on the returned string.
        /// </summary>
        public static string ErrChangeSecurityErrorFmt {
            get {
                return ResourceManager.GetString("ErrChangeSecurityErrorFmt", resourceCulture);
            }
        }
        
        public static string ErrConnectingToRecents {
            get {
                return ResourceManager.GetString("ErrConnectingToRecents", resourceCulture);
            }
        }
        
        public static string ErrCreatingDMSSubFolder {
            get {
                return ResourceManager.GetString("ErrCreatingDMSSubFolder", resourceCulture);
            }
        }
        
        public static string ErrCreatingReport {
            get {
                return ResourceManager.GetString("ErrCreatingReport", resourceCulture);
            }
        }
        
        public static string ErrDestinationPathIsTooLongForX {
            get {
                return ResourceManager.GetString("ErrDestinationPathIsTooLongForX", resourceCulture);
            }
        }
        
        public static string ErrDeviceIsInUse {
            get {
                return ResourceManager.GetString("ErrDeviceIsInUse", resourceCulture);
            }
        }
        
        public static string ErrDidNotApply {
            get {
                return ResourceManager.GetString("ErrDidNotApply", resourceCulture);
            }
        }
        
        public static string ErrExtractWithCertificates {
            get {
                return ResourceManager.GetString("ErrExtractWithCertificates", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys with X in their names are likewise returned unformatted. This class never calls
        /// string.Format, so whatever the stored text contains reaches the caller unchanged.
        /// </summary>
        public static string ErrFailedToAcquireLockForX {
            get {
                return ResourceManager.GetString("ErrFailedToAcquireLockForX", resourceCulture);
            }
        }
        
        public static string ErrFailedToCheckOutX {
            get {
                return ResourceManager.GetString("ErrFailedToCheckOutX", resourceCulture);
            }
        }
        
        public static string ErrFailedToOpenXForProcessing {
            get {
                return ResourceManager.GetString("ErrFailedToOpenXForProcessing", resourceCulture);
            }
        }
        
        public static string ErrFailedToPrepareXForFinalization {
            get {
                return ResourceManager.GetString("ErrFailedToPrepareXForFinalization", resourceCulture);
            }
        }
        
        public static string ErrFailedToUploadMarkup {
            get {
                return ResourceManager.GetString("ErrFailedToUploadMarkup", resourceCulture);
            }
        }
        
        public static string ErrFailedToUploadMarkupResource {
            get {
                return ResourceManager.GetString("ErrFailedToUploadMarkupResource", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ErrFailedToVerifyFileXBecause keys share a long prefix and differ only after it. A
        /// key literal must match the resource name character for character, so if any one of
        /// property, literal or .resx entry is renamed, all three must change together.
        /// </summary>
        public static string ErrFailedToVerifyFileXBecauseItIsReadOnly {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyFileXBecauseItIsReadOnly", resourceCulture);
            }
        }
        
        public static string ErrFailedToVerifyFileXBecauseItPointsToADevice {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyFileXBecauseItPointsToADevice", resourceCulture);
            }
        }
        
        public static string ErrFailedToVerifyFileXBecauseItPoitnsToADirectory {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyFileXBecauseItPoitnsToADirectory", resourceCulture);
            }
        }
        
        public static string ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly", resourceCulture);
            }
        }
        
        public static string ErrFailedToVerifyThatMarkupXDownloadedCorrectly {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyThatMarkupXDownloadedCorrectly", resourceCulture);
            }
        }
        
        public static string ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting", resourceCulture);
            }
        }
        
        public static string ErrFailedToVerifyThatXYDownloadedCorrectly {
            get {
                return ResourceManager.GetString("ErrFailedToVerifyThatXYDownloadedCorrectly", resourceCulture);
            }
        }
        
        public static string ErrFileFolderNotFoundAtPath {
            get {
                return ResourceManager.GetString("ErrFileFolderNotFoundAtPath", resourceCulture);
            }
        }
        
        public static string ErrFileInUse {
            get {
                return ResourceManager.GetString("ErrFileInUse", resourceCulture);
            }
        }
        
        /// <summary>
        /// ErrFileInUse and ErrFileInUse1 are separate entries even though they differ only by the
        /// trailing digit. Translating one does not translate the other, and each needs its own
        /// entry in every satellite.
        /// </summary>
        public static string ErrFileInUse1 {
            get {
                return ResourceManager.GetString("ErrFileInUse1", resourceCulture);
            }
        }
        
        public static string ErrFileNotFound {
            get {
                return ResourceManager.GetString("ErrFileNotFound", resourceCulture);
            }
        }
        
        public static string ErrInvalidFileName {
            get {
                return ResourceManager.GetString("ErrInvalidFileName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The value is display text only. This getter compares and checks nothing and simply
        /// returns the stored entry for the current culture.
        /// </summary>
        public static string ErrInvalidPassword {
            get {
                return ResourceManager.GetString("ErrInvalidPassword", resourceCulture);
            }
        }
        
        public static string ErrJoinByIDWhileOffline {
            get {
                return ResourceManager.GetString("ErrJoinByIDWhileOffline", resourceCulture);
            }
        }
        
        /// <summary>
        /// A satellite that holds no resources under this base name does not match, and the lookup
        /// continues to the parent culture, with the neutral resources as the last stop.
        /// </summary>
        public static string ErrLicenseNotAvailableOk {
            get {
                return ResourceManager.GetString("ErrLicenseNotAvailableOk", resourceCulture);
            }
        }
        
        public static string ErrLiceseKeysNotFound {
            get {
                return ResourceManager.GetString("ErrLiceseKeysNotFound", resourceCulture);
            }
        }
        
        public static string ErrLoadingRegistryKey {
            get {
                return ResourceManager.GetString("ErrLoadingRegistryKey", resourceCulture);
            }
        }
        
        public static string ErrMissingFile {
            get {
                return ResourceManager.GetString("ErrMissingFile", resourceCulture);
            }
        }
        
        public static string ErrMsgAccessingFileNetworkProblem {
            get {
                return ResourceManager.GetString("ErrMsgAccessingFileNetworkProblem", resourceCulture);
            }
        }
        
        public static string ErrMsgAddPageSizeAdminPermissions {
            get {
                return ResourceManager.GetString("ErrMsgAddPageSizeAdminPermissions", resourceCulture);
            }
        }
        
        public static string ErrMsgAddPageSizeFormAlreadyExists {
            get {
                return ResourceManager.GetString("ErrMsgAddPageSizeFormAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrMsgAppendPDFPackage {
            get {
                return ResourceManager.GetString("ErrMsgAppendPDFPackage", resourceCulture);
            }
        }
        
        public static string ErrMsgAttemptingToUseGlyphThatwasDisposed {
            get {
                return ResourceManager.GetString("ErrMsgAttemptingToUseGlyphThatwasDisposed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding an entry takes three steps: add the key to the neutral .resx, add it to
        /// satellites that should translate it, and add a getter here whose literal matches the key
        /// exactly.
        /// </summary>
        public static string ErrMsgBEXCouldNotBeSaved {
            get {
                return ResourceManager.GetString("ErrMsgBEXCouldNotBeSaved", resourceCulture);
            }
        }
    }
}
