namespace Mirilix.Registration {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class RegResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RegResource() {
        }
        
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Registration.RegResource", typeof(RegResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string MESSAGE_01 {
            get {
                return ResourceManager.GetString("MESSAGE_01", resourceCulture);
            }
        }
        
        internal static string MESSAGE_02 {
            get {
                return ResourceManager.GetString("MESSAGE_02", resourceCulture);
            }
        }
        
        internal static string MESSAGE_03 {
            get {
                return ResourceManager.GetString("MESSAGE_03", resourceCulture);
            }
        }
        
        internal static string MESSAGE_04 {
            get {
                return ResourceManager.GetString("MESSAGE_04", resourceCulture);
            }
        }
        
        internal static string MESSAGE_05 {
            get {
                return ResourceManager.GetString("MESSAGE_05", resourceCulture);
            }
        }
        
        internal static string MESSAGE_06 {
            get {
                return ResourceManager.GetString("MESSAGE_06", resourceCulture);
            }
        }
        
        internal static string MESSAGE_07 {
            get {
                return ResourceManager.GetString("MESSAGE_07", resourceCulture);
            }
        }
        
        internal static string MESSAGE_08 {
            get {
                return ResourceManager.GetString("MESSAGE_08", resourceCulture);
            }
        }
        
        internal static string MESSAGE_09 {
            get {
                return ResourceManager.GetString("MESSAGE_09", resourceCulture);
            }
        }
        
        internal static string MESSAGE_10 {
            get {
                return ResourceManager.GetString("MESSAGE_10", resourceCulture);
            }
        }
        
        internal static string MESSAGE_11 {
            get {
                return ResourceManager.GetString("MESSAGE_11", resourceCulture);
            }
        }
        
        internal static string MESSAGE_12 {
            get {
                return ResourceManager.GetString("MESSAGE_12", resourceCulture);
            }
        }
        
        internal static string MESSAGE_13 {
            get {
                return ResourceManager.GetString("MESSAGE_13", resourceCulture);
            }
        }
        
        internal static string MESSAGE_14 {
            get {
                return ResourceManager.GetString("MESSAGE_14", resourceCulture);
            }
        }
        
        internal static string MESSAGE_15 {
            get {
                return ResourceManager.GetString("MESSAGE_15", resourceCulture);
            }
        }
        
        internal static string MESSAGE_16 {
            get {
                return ResourceManager.GetString("MESSAGE_16", resourceCulture);
            }
        }
        
        internal static string MESSAGE_17 {
            get {
                return ResourceManager.GetString("MESSAGE_17", resourceCulture);
            }
        }
        
        internal static string MESSAGE_18 {
            get {
                return ResourceManager.GetString("MESSAGE_18", resourceCulture);
            }
        }
    }
}
