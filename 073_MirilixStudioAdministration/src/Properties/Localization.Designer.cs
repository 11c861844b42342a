namespace Mirilix.Studio.Administration.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the texts of the connection string page.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Localization() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Studio.Administration.Properties.Localization", typeof(Localization).Assembly);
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
        ///   Looks up a localized string similar to Connection String
        /// </summary>
        internal static string ConnectionString {
            get {
                return ResourceManager.GetString("ConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session Settings
        /// </summary>
        internal static string StudioMeetingSettings {
            get {
                return ResourceManager.GetString("StudioMeetingSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Notifier Settings
        /// </summary>
        internal static string UserNotifierSettings {
            get {
                return ResourceManager.GetString("UserNotifierSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The database server must be given.
        /// </summary>
        internal static string DatabaseServerCannotBeNull {
            get {
                return ResourceManager.GetString("DatabaseServerCannotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password must be given.
        /// </summary>
        internal static string PasswordCannotBeNull {
            get {
                return ResourceManager.GetString("PasswordCannotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password:
        /// </summary>
        internal static string PasswordLabel {
            get {
                return ResourceManager.GetString("PasswordLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ********
        /// </summary>
        internal static string PasswordMessage {
            get {
                return ResourceManager.GetString("PasswordMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (the SQL user above is used)
        /// </summary>
        internal static string ServiceAccountNameMessage {
            get {
                return ResourceManager.GetString("ServiceAccountNameMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service account password:
        /// </summary>
        internal static string ServiceAccountPasswordLabel {
            get {
                return ResourceManager.GetString("ServiceAccountPasswordLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service account user name:
        /// </summary>
        internal static string ServiceAccountUsernameLabel {
            get {
                return ResourceManager.GetString("ServiceAccountUsernameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown
        /// </summary>
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name:
        /// </summary>
        internal static string UserLabel {
            get {
                return ResourceManager.GetString("UserLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user name must be given.
        /// </summary>
        internal static string UserNameCannotBeNull {
            get {
                return ResourceManager.GetString("UserNameCannotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database {0} is of this server's kind (Enterprise or Cloud).
        /// </summary>
        internal static string ValidateDbEnvironmentMatchResult {
            get {
                return ResourceManager.GetString("ValidateDbEnvironmentMatchResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database {0} exists.
        /// </summary>
        internal static string ValidateDbExistResult {
            get {
                return ResourceManager.GetString("ValidateDbExistResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database {0} is at version {1}.
        /// </summary>
        internal static string ValidateDbVersionResult {
            get {
                return ResourceManager.GetString("ValidateDbVersionResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connected to server {0}.
        /// </summary>
        internal static string ValidateServerConnectResult {
            get {
                return ResourceManager.GetString("ValidateServerConnectResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test of the connection as {0}:
        /// </summary>
        internal static string ValidateTestResultDescription {
            get {
                return ResourceManager.GetString("ValidateTestResultDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Job Queue Settings
        /// </summary>
        internal static string JobQueueSettings {
            get {
                return ResourceManager.GetString("JobQueueSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Portal Settings
        /// </summary>
        internal static string PortalSettings {
            get {
                return ResourceManager.GetString("PortalSettings", resourceCulture);
            }
        }
    }
}
