namespace Mirilix.Registration.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Registration.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string TEXT_01 {
            get {
                return ResourceManager.GetString("TEXT_01", resourceCulture);
            }
        }
        
        internal static string TEXT_02 {
            get {
                return ResourceManager.GetString("TEXT_02", resourceCulture);
            }
        }
        
        internal static string TEXT_03 {
            get {
                return ResourceManager.GetString("TEXT_03", resourceCulture);
            }
        }
        
        internal static string REGISTER_MESSAGE_8 {
            get {
                return ResourceManager.GetString("REGISTER_MESSAGE_8", resourceCulture);
            }
        }
        
        internal static string REGISTER_MESSAGE_10 {
            get {
                return ResourceManager.GetString("REGISTER_MESSAGE_10", resourceCulture);
            }
        }
        
        internal static string TEXT_06 {
            get {
                return ResourceManager.GetString("TEXT_06", resourceCulture);
            }
        }
        
        internal static string TEXT_07 {
            get {
                return ResourceManager.GetString("TEXT_07", resourceCulture);
            }
        }
        
        internal static string TEXT_08 {
            get {
                return ResourceManager.GetString("TEXT_08", resourceCulture);
            }
        }
        
        internal static string TEXT_09 {
            get {
                return ResourceManager.GetString("TEXT_09", resourceCulture);
            }
        }
        
        internal static string TEXT_10 {
            get {
                return ResourceManager.GetString("TEXT_10", resourceCulture);
            }
        }
        
        internal static string TEXT_11 {
            get {
                return ResourceManager.GetString("TEXT_11", resourceCulture);
            }
        }
        
        internal static string TEXT_12 {
            get {
                return ResourceManager.GetString("TEXT_12", resourceCulture);
            }
        }
        
        internal static string TEXT_13 {
            get {
                return ResourceManager.GetString("TEXT_13", resourceCulture);
            }
        }
        
        internal static string TEXT_14 {
            get {
                return ResourceManager.GetString("TEXT_14", resourceCulture);
            }
        }
        
        internal static string TEXT_15 {
            get {
                return ResourceManager.GetString("TEXT_15", resourceCulture);
            }
        }
        
        internal static string TEXT_16 {
            get {
                return ResourceManager.GetString("TEXT_16", resourceCulture);
            }
        }
        
        internal static string TEXT_17 {
            get {
                return ResourceManager.GetString("TEXT_17", resourceCulture);
            }
        }
        
        internal static string TEXT_18 {
            get {
                return ResourceManager.GetString("TEXT_18", resourceCulture);
            }
        }
        
        internal static string TEXT_19 {
            get {
                return ResourceManager.GetString("TEXT_19", resourceCulture);
            }
        }
        
        internal static string TEXT_20 {
            get {
                return ResourceManager.GetString("TEXT_20", resourceCulture);
            }
        }
        
        internal static string TEXT_21 {
            get {
                return ResourceManager.GetString("TEXT_21", resourceCulture);
            }
        }
        
        internal static string TEXT_22 {
            get {
                return ResourceManager.GetString("TEXT_22", resourceCulture);
            }
        }
        
        internal static string TEXT_23 {
            get {
                return ResourceManager.GetString("TEXT_23", resourceCulture);
            }
        }
        
        internal static string TEXT_24 {
            get {
                return ResourceManager.GetString("TEXT_24", resourceCulture);
            }
        }
        
        internal static string CorruptionLow2 {
            get {
                return ResourceManager.GetString("CorruptionLow2", resourceCulture);
            }
        }
        
        internal static string CorruptionHigh2 {
            get {
                return ResourceManager.GetString("CorruptionHigh2", resourceCulture);
            }
        }
        
        internal static string Shut19 {
            get {
                return ResourceManager.GetString("Shut19", resourceCulture);
            }
        }
        
        internal static string Shut20 {
            get {
                return ResourceManager.GetString("Shut20", resourceCulture);
            }
        }
        
        internal static string Shut21 {
            get {
                return ResourceManager.GetString("Shut21", resourceCulture);
            }
        }
        
        internal static string Shut26 {
            get {
                return ResourceManager.GetString("Shut26", resourceCulture);
            }
        }
        
        internal static string TrialJibberJabber {
            get {
                return ResourceManager.GetString("TrialJibberJabber", resourceCulture);
            }
        }
        
        internal static string TrialLocked1 {
            get {
                return ResourceManager.GetString("TrialLocked1", resourceCulture);
            }
        }
        
        internal static string TrialLocked2 {
            get {
                return ResourceManager.GetString("TrialLocked2", resourceCulture);
            }
        }
        
        internal static string TrialLocked3 {
            get {
                return ResourceManager.GetString("TrialLocked3", resourceCulture);
            }
        }
        
        internal static string LicenseExpiration1 {
            get {
                return ResourceManager.GetString("LicenseExpiration1", resourceCulture);
            }
        }
        
        internal static string TrialUnitDays {
            get {
                return ResourceManager.GetString("TrialUnitDays", resourceCulture);
            }
        }
        
        internal static string TrialUnitUnknown {
            get {
                return ResourceManager.GetString("TrialUnitUnknown", resourceCulture);
            }
        }
        
        internal static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
        
        internal static string VersionNumber {
            get {
                return ResourceManager.GetString("VersionNumber", resourceCulture);
            }
        }
        
        internal static string VersionPrefix {
            get {
                return ResourceManager.GetString("VersionPrefix", resourceCulture);
            }
        }
        
        internal static string ProductNameShort {
            get {
                return ResourceManager.GetString("ProductNameShort", resourceCulture);
            }
        }
        
        internal static string SerialNumberError {
            get {
                return ResourceManager.GetString("SerialNumberError", resourceCulture);
            }
        }
        
        internal static string UnregisterProgress {
            get {
                return ResourceManager.GetString("UnregisterProgress", resourceCulture);
            }
        }
        
        internal static string ProcessUpdateVersionCollectingData {
            get {
                return ResourceManager.GetString("ProcessUpdateVersionCollectingData", resourceCulture);
            }
        }
        
        internal static string ProcessUpdateVersionDeviceInfoText {
            get {
                return ResourceManager.GetString("ProcessUpdateVersionDeviceInfoText", resourceCulture);
            }
        }
    }
}
