/*
 * Serves localized strings from this assembly's embedded resources as typed static properties,
 * each returning the entry whose key is spelled exactly like the property. Every getter goes
 * through the shared ResourceManager property, which builds the manager on the first read of any
 * string, and passes the shared culture field. One assignment to Culture therefore changes the
 * language of every later lookup in the process. No call order is required: until Culture is set,
 * lookups follow the calling thread's UI culture at the moment of each read.
 */
namespace Mirilix.Distillery.Properties {
    /// <summary>
    /// Marked as non-user code, so with Just My Code enabled the debugger steps over these getters
    /// into their callers. The GeneratedCode attribute marks the class as
    /// StronglyTypedResourceBuilder output, which is rewritten as a whole from the resource file,
    /// so hand edits here do not survive regeneration.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        /// <summary>
        /// Null until the first read of ResourceManager, then reused by every lookup. All
        /// properties therefore share one manager and its per-culture cache of loaded resource
        /// sets.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Passed as the culture argument to every GetString call. It stays null unless Culture is
        /// assigned, and null makes the manager use the current thread's CurrentUICulture for that
        /// call. Because the field is static, a value stored here applies to all threads, not only
        /// the one that set it.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// All members are static, so this constructor is never called from the class itself; the
        /// attribute silences the analysis rule about uncalled private code. Being internal, it
        /// also keeps other assemblies from creating instances.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        /// Advanced hides the member from default IntelliSense listings only; it still compiles and
        /// can be called from anywhere in the assembly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Lazy creation without a lock: two threads reading this for the first time at once
            // may each construct a manager. The one written last stays in the field, and both were
            // built with the same base name and assembly.
            get {
                // ReferenceEquals forces an identity test against null, so no overloaded equality
                // operator can take part in deciding whether to build the manager.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the manifest name of the neutral .resources stream
                    // embedded in this assembly. If it drifts, for example after a namespace or
                    // file rename, the manager is still created, but every string property then
                    // throws MissingManifestResourceException on lookup. Satellite assemblies for
                    // other cultures are searched for relative to typeof(Resources).Assembly.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Distillery.Properties.Resources", typeof(Resources).Assembly);
                    // Building the manager in a local first means the field only ever holds a
                    // fully constructed instance, never a partly initialized one.
                    resourceMan = temp;
                }
                // Never null at this point: the field holds either the manager cached earlier or
                // the one just assigned, and nothing in the class resets it.
                return resourceMan;
            }
        }

        /// <summary>
        /// Pins one culture for all lookups. Assigning null restores per-thread behaviour. Example:
        /// with Culture set to de-DE, reading Default on a thread whose UI culture is fr-FR still
        /// tries the de-DE entry first.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns the raw field without substituting a default, so null here means "use
                // the thread's UI culture", not the invariant culture.
                return resourceCulture;
            }
            set {
                // The value is stored without any check, and the next lookup on any thread uses
                // it, including lookups already racing with this assignment.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Like every property after it, this calls GetString with a literal key on each read and
        /// keeps no per-property cache, so a change to Culture shows up on the very next read.
        /// Matching is case-sensitive, because the manager's IgnoreCase is left at false.
        /// </summary>
        internal static string AntiAliasGraphics {
            get {
                // The lookup walks the parent chain of the culture. With UI culture fr-CA it tries
                // fr-CA, then fr, then the neutral resources, and returns the first match. If no
                // level has the key, GetString returns null rather than throwing.
                return ResourceManager.GetString("AntiAliasGraphics", resourceCulture);
            }
        }
        
        internal static string AntiAliasText {
            get {
                // If the entry under this key holds something other than a string, such as an
                // image, GetString throws InvalidOperationException instead of returning null. The
                // resource type must match these string getters.
                return ResourceManager.GetString("AntiAliasText", resourceCulture);
            }
        }
        
        internal static string AsposeLicensingError {
            get {
                // The text is fetched when the property is read, not when a failure occurs. A
                // message built after a culture change appears in the new culture even if the
                // error happened before the change.
                return ResourceManager.GetString("AsposeLicensingError", resourceCulture);
            }
        }
        
        internal static string BadTargetFilename {
            get {
                // Renaming this property alone does not change its result, since the key is the
                // literal. Changing the literal without renaming the resource entry makes the
                // property return null.
                return ResourceManager.GetString("BadTargetFilename", resourceCulture);
            }
        }
        
        internal static string MirilixPermissionsError {
            get {
                // The key repeats the property name letter for letter, so a resource entry with
                // different casing, say mirilixPermissionsError, is not found.
                return ResourceManager.GetString("MirilixPermissionsError", resourceCulture);
            }
        }
        
        internal static string CannotCreatePDFA {
            get {
                // Each getter's only side effect is possibly creating the shared manager. Reading
                // strings while handling a failure cannot disturb any other state.
                return ResourceManager.GetString("CannotCreatePDFA", resourceCulture);
            }
        }
        
        internal static string ColorSetting {
            get {
                // ColorSetting and the five keys after it are independent entries; nothing here
                // groups or relates them. Each must exist in the resource file under its exact
                // name, or the lookup falls back culture by culture and finally yields null.
                return ResourceManager.GetString("ColorSetting", resourceCulture);
            }
        }
        
        internal static string ColorSetting16 {
            get {
                return ResourceManager.GetString("ColorSetting16", resourceCulture);
            }
        }
        
        internal static string ColorSetting256 {
            get {
                return ResourceManager.GetString("ColorSetting256", resourceCulture);
            }
        }
        
        internal static string ColorSettingGray {
            get {
                return ResourceManager.GetString("ColorSettingGray", resourceCulture);
            }
        }
        
        internal static string ColorSettingMono {
            get {
                return ResourceManager.GetString("ColorSettingMono", resourceCulture);
            }
        }
        
        internal static string ColorSettingTrue {
            get {
                return ResourceManager.GetString("ColorSettingTrue", resourceCulture);
            }
        }
        
        internal static string Default {
            get {
                // A short key such as this is still a whole-key match. It does not serve as a
                // fallback value for other keys that are missing.
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        internal static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        internal static string ErrorFinalizingPdf {
            get {
                // After the first lookup for a culture, the manager reuses the resource set it
                // already loaded. Repeated reads, such as inside a conversion loop, skip reloading
                // but still perform a keyed lookup each time.
                return ResourceManager.GetString("ErrorFinalizingPdf", resourceCulture);
            }
        }
        
        internal static string ErrorViewingPdf {
            get {
                // A missing satellite assembly for the current culture is not an error: the lookup
                // moves to the parent culture and finally to the neutral resources embedded here.
                return ResourceManager.GetString("ErrorViewingPdf", resourceCulture);
            }
        }
        
        internal static string FileDescriptionBMP {
            get {
                // The FileDescription keys differ only in their suffix. The order of properties in
                // the class has no effect on lookups, so a new key can be added anywhere as long
                // as its literal matches its resource entry.
                return ResourceManager.GetString("FileDescriptionBMP", resourceCulture);
            }
        }
        
        internal static string FileDescriptionDWF {
            get {
                return ResourceManager.GetString("FileDescriptionDWF", resourceCulture);
            }
        }
        
        internal static string FileDescriptionEPS {
            get {
                return ResourceManager.GetString("FileDescriptionEPS", resourceCulture);
            }
        }
        
        internal static string FileDescriptionEXIF {
            get {
                return ResourceManager.GetString("FileDescriptionEXIF", resourceCulture);
            }
        }
        
        internal static string FileDescriptionGIF {
            get {
                return ResourceManager.GetString("FileDescriptionGIF", resourceCulture);
            }
        }
        
        internal static string FileDescriptionHPGL {
            get {
                return ResourceManager.GetString("FileDescriptionHPGL", resourceCulture);
            }
        }
        
        internal static string FileDescriptionJPG {
            get {
                // The suffix is part of the key exactly as written, so an entry named
                // FileDescriptionJPEG would not satisfy this lookup.
                return ResourceManager.GetString("FileDescriptionJPG", resourceCulture);
            }
        }
        
        internal static string FileDescriptionPCX {
            get {
                return ResourceManager.GetString("FileDescriptionPCX", resourceCulture);
            }
        }
        
        internal static string FileDescriptionPDF {
            get {
                return ResourceManager.GetString("FileDescriptionPDF", resourceCulture);
            }
        }
        
        internal static string FileDescriptionPNG {
            get {
                return ResourceManager.GetString("FileDescriptionPNG", resourceCulture);
            }
        }
        
        internal static string FileDescriptionPNM {
            get {
                return ResourceManager.GetString("FileDescriptionPNM", resourceCulture);
            }
        }
        
        internal static string FileDescriptionPS {
            get {
                return ResourceManager.GetString("FileDescriptionPS", resourceCulture);
            }
        }
        
        internal static string FileDescriptionTIFF {
            get {
                return ResourceManager.GetString("FileDescriptionTIFF", resourceCulture);
            }
        }
        
        internal static string High {
            get {
                // High, Low, Max and Medium are separate keys with no ranking or relation
                // expressed here; each resolves on its own.
                return ResourceManager.GetString("High", resourceCulture);
            }
        }
        
        internal static string ImageAntiAliasing {
            get {
                // Key matching uses every character, so ImageAntiAliasing and the
                // AntiAliasGraphics and AntiAliasText keys above are unrelated despite sharing a
                // fragment.
                return ResourceManager.GetString("ImageAntiAliasing", resourceCulture);
            }
        }
        
        internal static string ImageCompression {
            get {
                return ResourceManager.GetString("ImageCompression", resourceCulture);
            }
        }
        
        internal static string ImageDPI {
            get {
                return ResourceManager.GetString("ImageDPI", resourceCulture);
            }
        }
        
        internal static string ImageJPEG {
            get {
                return ResourceManager.GetString("ImageJPEG", resourceCulture);
            }
        }
        
        internal static string ImageZIP {
            get {
                return ResourceManager.GetString("ImageZIP", resourceCulture);
            }
        }
        
        internal static string InvalidPageRanges {
            get {
                // Returns only the text stored under the key; the getter performs no checking of
                // page ranges or any other input.
                return ResourceManager.GetString("InvalidPageRanges", resourceCulture);
            }
        }
        
        internal static string JPEGQuality {
            get {
                return ResourceManager.GetString("JPEGQuality", resourceCulture);
            }
        }
        
        internal static string LineQualityDraft {
            get {
                return ResourceManager.GetString("LineQualityDraft", resourceCulture);
            }
        }
        
        internal static string LineQualityPrint {
            get {
                return ResourceManager.GetString("LineQualityPrint", resourceCulture);
            }
        }
        
        internal static string Low {
            get {
                return ResourceManager.GetString("Low", resourceCulture);
            }
        }
        
        internal static string Manage {
            get {
                return ResourceManager.GetString("Manage", resourceCulture);
            }
        }
        
        internal static string Max {
            get {
                return ResourceManager.GetString("Max", resourceCulture);
            }
        }
        
        internal static string Medium {
            get {
                return ResourceManager.GetString("Medium", resourceCulture);
            }
        }
        
        internal static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }
        
        internal static string Paper10x11 {
            get {
                // The Paper keys mix digits, underscores and capitals, for example PaperISO_A0_24
                // or PaperANSI_A_H. Each literal must appear character for character in the
                // resource file, since one wrong underscore or letter case yields null.
                return ResourceManager.GetString("Paper10x11", resourceCulture);
            }
        }
        
        internal static string Paper10x14 {
            get {
                return ResourceManager.GetString("Paper10x14", resourceCulture);
            }
        }
        
        internal static string Paper15x11 {
            get {
                return ResourceManager.GetString("Paper15x11", resourceCulture);
            }
        }
        
        internal static string Paper35mmSlide {
            get {
                return ResourceManager.GetString("Paper35mmSlide", resourceCulture);
            }
        }
        
        internal static string Paper9x11 {
            get {
                return ResourceManager.GetString("Paper9x11", resourceCulture);
            }
        }
        
        internal static string PaperANSI_A_H {
            get {
                return ResourceManager.GetString("PaperANSI_A_H", resourceCulture);
            }
        }
        
        internal static string PaperANSI_C {
            get {
                return ResourceManager.GetString("PaperANSI_C", resourceCulture);
            }
        }
        
        internal static string PaperANSI_C_Sheet {
            get {
                return ResourceManager.GetString("PaperANSI_C_Sheet", resourceCulture);
            }
        }
        
        internal static string PaperANSI_D {
            get {
                return ResourceManager.GetString("PaperANSI_D", resourceCulture);
            }
        }
        
        internal static string PaperANSI_D_Sheet {
            get {
                return ResourceManager.GetString("PaperANSI_D_Sheet", resourceCulture);
            }
        }
        
        internal static string PaperANSI_E {
            get {
                return ResourceManager.GetString("PaperANSI_E", resourceCulture);
            }
        }
        
        internal static string PaperANSI_E_Sheet {
            get {
                return ResourceManager.GetString("PaperANSI_E_Sheet", resourceCulture);
            }
        }
        
        internal static string PaperANSI_J4 {
            get {
                return ResourceManager.GetString("PaperANSI_J4", resourceCulture);
            }
        }
        
        internal static string PaperANSI_J6 {
            get {
                return ResourceManager.GetString("PaperANSI_J6", resourceCulture);
            }
        }
        
        internal static string PaperARCH_A {
            get {
                return ResourceManager.GetString("PaperARCH_A", resourceCulture);
            }
        }
        
        internal static string PaperARCH_B {
            get {
                return ResourceManager.GetString("PaperARCH_B", resourceCulture);
            }
        }
        
        internal static string PaperARCH_C {
            get {
                return ResourceManager.GetString("PaperARCH_C", resourceCulture);
            }
        }
        
        internal static string PaperARCH_D {
            get {
                return ResourceManager.GetString("PaperARCH_D", resourceCulture);
            }
        }
        
        internal static string PaperARCH_E {
            get {
                return ResourceManager.GetString("PaperARCH_E", resourceCulture);
            }
        }
        
        internal static string PaperARCH_E1 {
            get {
                return ResourceManager.GetString("PaperARCH_E1", resourceCulture);
            }
        }
        
        internal static string PaperARCH_E1_H {
            get {
                return ResourceManager.GetString("PaperARCH_E1_H", resourceCulture);
            }
        }
        
        internal static string PaperBanner {
            get {
                return ResourceManager.GetString("PaperBanner", resourceCulture);
            }
        }
        
        internal static string PaperBIND_ANSI_D {
            get {
                return ResourceManager.GetString("PaperBIND_ANSI_D", resourceCulture);
            }
        }
        
        internal static string PaperBIND_ANSI_E {
            get {
                return ResourceManager.GetString("PaperBIND_ANSI_E", resourceCulture);
            }
        }
        
        internal static string PaperBIND_ARCH_D {
            get {
                return ResourceManager.GetString("PaperBIND_ARCH_D", resourceCulture);
            }
        }
        
        internal static string PaperBIND_ARCH_E {
            get {
                return ResourceManager.GetString("PaperBIND_ARCH_E", resourceCulture);
            }
        }
        
        internal static string PaperEnvelope10 {
            get {
                return ResourceManager.GetString("PaperEnvelope10", resourceCulture);
            }
        }
        
        internal static string PaperEnvelope11 {
            get {
                return ResourceManager.GetString("PaperEnvelope11", resourceCulture);
            }
        }
        
        internal static string PaperEnvelope12 {
            get {
                return ResourceManager.GetString("PaperEnvelope12", resourceCulture);
            }
        }
        
        internal static string PaperEnvelope14 {
            get {
                return ResourceManager.GetString("PaperEnvelope14", resourceCulture);
            }
        }
        
        internal static string PaperEnvelope9 {
            get {
                return ResourceManager.GetString("PaperEnvelope9", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeB4 {
            get {
                return ResourceManager.GetString("PaperEnvelopeB4", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeB5 {
            get {
                return ResourceManager.GetString("PaperEnvelopeB5", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeB6 {
            get {
                return ResourceManager.GetString("PaperEnvelopeB6", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeC3 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC3", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeC4 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC4", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeC5 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC5", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeC6 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC6", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeC65 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC65", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeDL {
            get {
                return ResourceManager.GetString("PaperEnvelopeDL", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeItaly {
            get {
                return ResourceManager.GetString("PaperEnvelopeItaly", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopeMonarch {
            get {
                return ResourceManager.GetString("PaperEnvelopeMonarch", resourceCulture);
            }
        }
        
        internal static string PaperEnvelopePersonal {
            get {
                return ResourceManager.GetString("PaperEnvelopePersonal", resourceCulture);
            }
        }
        
        internal static string PaperExecutive {
            get {
                return ResourceManager.GetString("PaperExecutive", resourceCulture);
            }
        }
        
        internal static string PaperFanfoldLegalGerman {
            get {
                return ResourceManager.GetString("PaperFanfoldLegalGerman", resourceCulture);
            }
        }
        
        internal static string PaperFanfoldStdGerman {
            get {
                return ResourceManager.GetString("PaperFanfoldStdGerman", resourceCulture);
            }
        }
        
        internal static string PaperFanfoldUS {
            get {
                return ResourceManager.GetString("PaperFanfoldUS", resourceCulture);
            }
        }
        
        internal static string PaperFolio {
            get {
                return ResourceManager.GetString("PaperFolio", resourceCulture);
            }
        }
        
        internal static string PaperHagakiCard {
            get {
                return ResourceManager.GetString("PaperHagakiCard", resourceCulture);
            }
        }
        
        internal static string PaperISO_A0 {
            get {
                // Suppose a satellite culture lacks PaperISO_A0 but the neutral file has it. The
                // lookup skips past the satellite and returns the neutral value, so partly
                // translated satellites still give text for every key in the neutral resources.
                return ResourceManager.GetString("PaperISO_A0", resourceCulture);
            }
        }
        
        internal static string PaperISO_A0_24 {
            get {
                return ResourceManager.GetString("PaperISO_A0_24", resourceCulture);
            }
        }
        
        internal static string PaperISO_A0_26 {
            get {
                return ResourceManager.GetString("PaperISO_A0_26", resourceCulture);
            }
        }
        
        internal static string PaperISO_A1 {
            get {
                return ResourceManager.GetString("PaperISO_A1", resourceCulture);
            }
        }
        
        internal static string PaperISO_A2 {
            get {
                return ResourceManager.GetString("PaperISO_A2", resourceCulture);
            }
        }
        
        internal static string PaperISO_A3 {
            get {
                return ResourceManager.GetString("PaperISO_A3", resourceCulture);
            }
        }
        
        internal static string PaperISO_A4 {
            get {
                return ResourceManager.GetString("PaperISO_A4", resourceCulture);
            }
        }
        
        internal static string PaperISO_A4_Extra {
            get {
                return ResourceManager.GetString("PaperISO_A4_Extra", resourceCulture);
            }
        }
        
        internal static string PaperISO_A5 {
            get {
                return ResourceManager.GetString("PaperISO_A5", resourceCulture);
            }
        }
        
        internal static string PaperISO_A6 {
            get {
                return ResourceManager.GetString("PaperISO_A6", resourceCulture);
            }
        }
        
        internal static string PaperISO_B0 {
            get {
                return ResourceManager.GetString("PaperISO_B0", resourceCulture);
            }
        }
        
        internal static string PaperISO_B1 {
            get {
                return ResourceManager.GetString("PaperISO_B1", resourceCulture);
            }
        }
        
        internal static string PaperISO_B2 {
            get {
                return ResourceManager.GetString("PaperISO_B2", resourceCulture);
            }
        }
        
        internal static string PaperISO_B3 {
            get {
                return ResourceManager.GetString("PaperISO_B3", resourceCulture);
            }
        }
        
        internal static string PaperISO_B4 {
            get {
                return ResourceManager.GetString("PaperISO_B4", resourceCulture);
            }
        }
        
        internal static string PaperISO_B5 {
            get {
                return ResourceManager.GetString("PaperISO_B5", resourceCulture);
            }
        }
        
        internal static string PaperISO_C0 {
            get {
                return ResourceManager.GetString("PaperISO_C0", resourceCulture);
            }
        }
        
        internal static string PaperISO_C1 {
            get {
                return ResourceManager.GetString("PaperISO_C1", resourceCulture);
            }
        }
        
        internal static string PaperISO_C2 {
            get {
                return ResourceManager.GetString("PaperISO_C2", resourceCulture);
            }
        }
        
        internal static string PaperISO_C3 {
            get {
                return ResourceManager.GetString("PaperISO_C3", resourceCulture);
            }
        }
        
        internal static string PaperISO_C4 {
            get {
                return ResourceManager.GetString("PaperISO_C4", resourceCulture);
            }
        }
        
        internal static string PaperJIS_B4 {
            get {
                // Keys are not grouped or indexed by prefix. The JIS entries share nothing with
                // the ISO entries above except the Paper prefix in their names.
                return ResourceManager.GetString("PaperJIS_B4", resourceCulture);
            }
        }
        
        internal static string PaperJIS_B5 {
            get {
                return ResourceManager.GetString("PaperJIS_B5", resourceCulture);
            }
        }
        
        internal static string PaperLedger {
            get {
                return ResourceManager.GetString("PaperLedger", resourceCulture);
            }
        }
        
        internal static string PaperLegal {
            get {
                return ResourceManager.GetString("PaperLegal", resourceCulture);
            }
        }
        
        internal static string PaperLegalExtra {
            get {
                return ResourceManager.GetString("PaperLegalExtra", resourceCulture);
            }
        }
        
        internal static string PaperLetter {
            get {
                return ResourceManager.GetString("PaperLetter", resourceCulture);
            }
        }
        
        internal static string PaperLetterExtra {
            get {
                return ResourceManager.GetString("PaperLetterExtra", resourceCulture);
            }
        }
        
        internal static string PaperOverheadSlide {
            get {
                return ResourceManager.GetString("PaperOverheadSlide", resourceCulture);
            }
        }
        
        internal static string PaperQuarto {
            get {
                return ResourceManager.GetString("PaperQuarto", resourceCulture);
            }
        }
        
        internal static string PaperSlide {
            get {
                return ResourceManager.GetString("PaperSlide", resourceCulture);
            }
        }
        
        internal static string PaperStatement {
            get {
                return ResourceManager.GetString("PaperStatement", resourceCulture);
            }
        }
        
        internal static string PaperSuperB {
            get {
                return ResourceManager.GetString("PaperSuperB", resourceCulture);
            }
        }
        
        internal static string PaperTabloid {
            get {
                return ResourceManager.GetString("PaperTabloid", resourceCulture);
            }
        }
        
        internal static string PaperTabloidExtra {
            get {
                return ResourceManager.GetString("PaperTabloidExtra", resourceCulture);
            }
        }
        
        internal static string PdfPermissionsError {
            get {
                // Both this key and MirilixPermissionsError above are looked up independently;
                // reading one never loads or checks the other.
                return ResourceManager.GetString("PdfPermissionsError", resourceCulture);
            }
        }
        
        internal static string PostProcessing {
            get {
                return ResourceManager.GetString("PostProcessing", resourceCulture);
            }
        }
        
        internal static string PrependErrorMessge {
            get {
                // The key literal matches the property name exactly, and the resource entry must
                // use that same spelling for the lookup to succeed.
                return ResourceManager.GetString("PrependErrorMessge", resourceCulture);
            }
        }
        
        internal static string PrependErrorTitle {
            get {
                return ResourceManager.GetString("PrependErrorTitle", resourceCulture);
            }
        }
        
        internal static string ProgressTitleConvertingFile {
            get {
                // The ProgressTitle keys are read at the moment each title is needed. A Culture
                // change made between steps of a long operation shows up in the titles read after
                // it.
                return ResourceManager.GetString("ProgressTitleConvertingFile", resourceCulture);
            }
        }
        
        internal static string ProgressTitleCreatingPdf {
            get {
                return ResourceManager.GetString("ProgressTitleCreatingPdf", resourceCulture);
            }
        }
        
        internal static string ProgressTitleDone {
            get {
                return ResourceManager.GetString("ProgressTitleDone", resourceCulture);
            }
        }
        
        internal static string ProgressTitleFileProgress {
            get {
                return ResourceManager.GetString("ProgressTitleFileProgress", resourceCulture);
            }
        }
        
        internal static string ProgressTitleFinalizingBatchConversion {
            get {
                return ResourceManager.GetString("ProgressTitleFinalizingBatchConversion", resourceCulture);
            }
        }
        
        internal static string ProgressTitleMovingFile {
            get {
                return ResourceManager.GetString("ProgressTitleMovingFile", resourceCulture);
            }
        }
        
        internal static string ProgressTitlePostprocessing {
            get {
                return ResourceManager.GetString("ProgressTitlePostprocessing", resourceCulture);
            }
        }
        
        internal static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        internal static string SaveMode {
            get {
                // SaveMode and its three variants are plain strings. Nothing here maps them to
                // behaviour, so their text can change per culture without affecting any logic in
                // this class.
                return ResourceManager.GetString("SaveMode", resourceCulture);
            }
        }
        
        internal static string SaveModeAppend {
            get {
                return ResourceManager.GetString("SaveModeAppend", resourceCulture);
            }
        }
        
        internal static string SaveModeOverwrite {
            get {
                return ResourceManager.GetString("SaveModeOverwrite", resourceCulture);
            }
        }
        
        internal static string SaveModePrepend {
            get {
                return ResourceManager.GetString("SaveModePrepend", resourceCulture);
            }
        }
        
        internal static string StrIsProtectedPleaseEnterAPassword {
            get {
                // A long key such as this is handled like any other; its full text must match the
                // resource entry name exactly.
                return ResourceManager.GetString("StrIsProtectedPleaseEnterAPassword", resourceCulture);
            }
        }
        
        internal static string StrPassword {
            get {
                return ResourceManager.GetString("StrPassword", resourceCulture);
            }
        }
        
        internal static string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff {
            get {
                // This key is the longest in the class, yet it is resolved the same way as the
                // others: one case-sensitive GetString call with the current culture field.
                return ResourceManager.GetString("StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff", resourceCulture);
            }
        }
        
        internal static string UnableToOverwrite {
            get {
                // If the neutral resources cannot be found at all, this getter throws
                // MissingManifestResourceException. Callers cannot rely on a string coming back
                // during error handling in that situation.
                return ResourceManager.GetString("UnableToOverwrite", resourceCulture);
            }
        }
        
        internal static string UnknownConversionError {
            get {
                // Both this key and UnknownPostprocessingError below return whatever text the
                // active culture provides. If neither the culture chain nor the neutral file
                // defines the key, the result is null.
                return ResourceManager.GetString("UnknownConversionError", resourceCulture);
            }
        }
        
        internal static string UnknownPostprocessingError {
            get {
                return ResourceManager.GetString("UnknownPostprocessingError", resourceCulture);
            }
        }
        
        internal static string UnsupportedFunctionality {
            get {
                // Like all getters here, this depends only on the two static fields, so it can be
                // read from any thread once the manager exists.
                return ResourceManager.GetString("UnsupportedFunctionality", resourceCulture);
            }
        }
        
        internal static string ViewTheLogQuery {
            get {
                // The last accessor follows the same pattern as the rest. A new string is exposed
                // by adding an entry to the resource file and a getter whose literal key matches
                // that entry's name.
                return ResourceManager.GetString("ViewTheLogQuery", resourceCulture);
            }
        }
    }
}
