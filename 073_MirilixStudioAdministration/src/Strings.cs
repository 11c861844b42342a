namespace Mirilix.Studio.Administration {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the texts of the settings window.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Studio.Administration.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Version {1}
        /// </summary>
        internal static string AboutStudioAdmin {
            get {
                return ResourceManager.GetString("AboutStudioAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply Changes
        /// </summary>
        internal static string ApplyChanges {
            get {
                return ResourceManager.GetString("ApplyChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The program folder of the installed product could not be found.
        /// </summary>
        internal static string CantFindMirilixsBinDirectory {
            get {
                return ResourceManager.GetString("CantFindMirilixsBinDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The worker services must be restarted for this to take effect. Restart them now?
        /// </summary>
        internal static string RestartWorkerProcesses {
            get {
                return ResourceManager.GetString("RestartWorkerProcesses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restarting the server's services and applications
        /// </summary>
        internal static string RestartingSoftwareServicesAndApplications {
            get {
                return ResourceManager.GetString("RestartingSoftwareServicesAndApplications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services
        /// </summary>
        internal static string Services {
            get {
                return ResourceManager.GetString("Services", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Studio Administration did not finish applying the changes.
        /// </summary>
        internal static string StudioAdminDidNotFinishApplyingChanges {
            get {
                return ResourceManager.GetString("StudioAdminDidNotFinishApplyingChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Studio Administration did not finish applying the changes: an error occurred.
        /// </summary>
        internal static string StudioAdminDidNotFinishApplyingChangesErrorOccurred {
            get {
                return ResourceManager.GetString("StudioAdminDidNotFinishApplyingChangesErrorOccurred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The settings are saved. Restart the server's services for them to take effect.
        /// </summary>
        internal static string StudioAdminUpdatedApplyChangesPleaseRestartServices {
            get {
                return ResourceManager.GetString("StudioAdminUpdatedApplyChangesPleaseRestartServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The settings changed need the server's services restarted. Restart them now (Yes), later (No), or cancel?
        /// </summary>
        internal static string StudioAdminUpdatedHowUpdateRunningApps {
            get {
                return ResourceManager.GetString("StudioAdminUpdatedHowUpdateRunningApps", resourceCulture);
            }
        }
    }
}
