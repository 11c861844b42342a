namespace Mirilix.Studio.JobQueue {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Studio.JobQueue.Properties.Resources", typeof(Resources).Assembly);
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
        
        /// <summary>
        ///   Looks up a localized string similar to Error archiving sessions..
        /// </summary>
        internal static string MsgErrorArchivingSessions {
            get {
                return ResourceManager.GetString("MsgErrorArchivingSessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error deleting sessions..
        /// </summary>
        internal static string MsgErrorDeletingSessions {
            get {
                return ResourceManager.GetString("MsgErrorDeletingSessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} sessions archived..
        /// </summary>
        internal static string MsgSessionsArchived {
            get {
                return ResourceManager.GetString("MsgSessionsArchived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} sessions deleted..
        /// </summary>
        internal static string MsgSessionsDeleted {
            get {
                return ResourceManager.GetString("MsgSessionsDeleted", resourceCulture);
            }
        }
    }
}
