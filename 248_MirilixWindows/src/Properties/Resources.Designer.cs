namespace Mirilix.Windows.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Windows.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string StrProgressConverting {
            get {
                return ResourceManager.GetString("StrProgressConverting", resourceCulture);
            }
        }
        
        internal static string StrProgressInitializing {
            get {
                return ResourceManager.GetString("StrProgressInitializing", resourceCulture);
            }
        }
        
        internal static string StrProgressLoading {
            get {
                return ResourceManager.GetString("StrProgressLoading", resourceCulture);
            }
        }
        
        internal static string StrProgressSaving {
            get {
                return ResourceManager.GetString("StrProgressSaving", resourceCulture);
            }
        }
        
        internal static string StrProgressValidating {
            get {
                return ResourceManager.GetString("StrProgressValidating", resourceCulture);
            }
        }
    }
}
