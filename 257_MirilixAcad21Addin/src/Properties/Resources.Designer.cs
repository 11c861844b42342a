namespace Mirilix.Acad21Addin.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Acad21Addin.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string MIRILIX_CONVERTER {
            get {
                return ResourceManager.GetString("MIRILIX_CONVERTER", resourceCulture);
            }
        }
        
        internal static string DEFAULT_VIEW_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_VIEW_NAME", resourceCulture);
            }
        }
        
        internal static string ERR_STR_MIRILIX_EXPRESS {
            get {
                return ResourceManager.GetString("ERR_STR_MIRILIX_EXPRESS", resourceCulture);
            }
        }
        
        internal static string ERR_STR_MIRILIX_EXPRESS_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_MIRILIX_EXPRESS_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_CREATING_FILE {
            get {
                return ResourceManager.GetString("ERR_STR_CREATING_FILE", resourceCulture);
            }
        }
        
        internal static string ERR_STR_CREATING_FILE_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_CREATING_FILE_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAY_SETTINGS {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAY_SETTINGS", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAY_SETTINGS_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAY_SETTINGS_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAYING_ABOUT_SCREEN {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAYING_ABOUT_SCREEN", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAYING_BATCH {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAYING_BATCH", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAYING_BATCH_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAYING_BATCH_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAYING_HEPLFILE {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAYING_HEPLFILE", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DISPLAYING_HEPLFILE_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_DISPLAYING_HEPLFILE_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DSIPLAYING_LOG {
            get {
                return ResourceManager.GetString("ERR_STR_DSIPLAYING_LOG", resourceCulture);
            }
        }
        
        internal static string ERR_STR_DSIPLAYING_LOG_EXP {
            get {
                return ResourceManager.GetString("ERR_STR_DSIPLAYING_LOG_EXP", resourceCulture);
            }
        }
        
        internal static string ERR_STR_OUT_OF_MEMORY {
            get {
                return ResourceManager.GetString("ERR_STR_OUT_OF_MEMORY", resourceCulture);
            }
        }
        
        internal static string ERROR_MESSAGE_FILE_OPEN {
            get {
                return ResourceManager.GetString("ERROR_MESSAGE_FILE_OPEN", resourceCulture);
            }
        }
        
        internal static string FILE_FILTER {
            get {
                return ResourceManager.GetString("FILE_FILTER", resourceCulture);
            }
        }
        
        internal static string FILE_FILTER_U3D {
            get {
                return ResourceManager.GetString("FILE_FILTER_U3D", resourceCulture);
            }
        }
        
        internal static string GROUP_NAME {
            get {
                return ResourceManager.GetString("GROUP_NAME", resourceCulture);
            }
        }
        
        internal static string HOME_VIEW_NAME {
            get {
                return ResourceManager.GetString("HOME_VIEW_NAME", resourceCulture);
            }
        }
        
        internal static string MSG_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_COMPLETE", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("SAVE_AS_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string STR_MIRILIX {
            get {
                return ResourceManager.GetString("STR_MIRILIX", resourceCulture);
            }
        }
        
        internal static string STR_MIRILIX_WARNING {
            get {
                return ResourceManager.GetString("STR_MIRILIX_WARNING", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG1 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG1", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG10 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG10", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG11 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG11", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG2 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG2", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG3 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG3", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG4 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG4", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG5 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG5", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG6 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG6", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG7 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG7", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG8 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG8", resourceCulture);
            }
        }
        
        internal static string STR_BSILIST_MSG9 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG9", resourceCulture);
            }
        }
        
        internal static string STR_CM {
            get {
                return ResourceManager.GetString("STR_CM", resourceCulture);
            }
        }
        
        internal static string STR_CRITICAL_ERROR_MSG {
            get {
                return ResourceManager.GetString("STR_CRITICAL_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string STR_CRITICAL_ERROR_TITLE {
            get {
                return ResourceManager.GetString("STR_CRITICAL_ERROR_TITLE", resourceCulture);
            }
        }
        
        internal static string STR_CUSTOM {
            get {
                return ResourceManager.GetString("STR_CUSTOM", resourceCulture);
            }
        }
        
        internal static string STR_ENTER_FILENAME {
            get {
                return ResourceManager.GetString("STR_ENTER_FILENAME", resourceCulture);
            }
        }
        
        internal static string STR_GENERATING_U3D {
            get {
                return ResourceManager.GetString("STR_GENERATING_U3D", resourceCulture);
            }
        }
        
        internal static string STR_INCHES {
            get {
                return ResourceManager.GetString("STR_INCHES", resourceCulture);
            }
        }
        
        internal static string STR_LAYOUT_3D_EXPORT_DISALLOWED {
            get {
                return ResourceManager.GetString("STR_LAYOUT_3D_EXPORT_DISALLOWED", resourceCulture);
            }
        }
        
        internal static string STR_MATERIALTYPE_GLOBAL {
            get {
                return ResourceManager.GetString("STR_MATERIALTYPE_GLOBAL", resourceCulture);
            }
        }
        
        internal static string STR_PROCESSING_ELEMENT {
            get {
                return ResourceManager.GetString("STR_PROCESSING_ELEMENT", resourceCulture);
            }
        }
        
        internal static string STR_PROJNAME {
            get {
                return ResourceManager.GetString("STR_PROJNAME", resourceCulture);
            }
        }
        
        internal static string STR_PROPT_FOR_FILENAME {
            get {
                return ResourceManager.GetString("STR_PROPT_FOR_FILENAME", resourceCulture);
            }
        }
        
        internal static string STR_REG_ACAD_FOLDER {
            get {
                return ResourceManager.GetString("STR_REG_ACAD_FOLDER", resourceCulture);
            }
        }
        
        internal static string STR_REG_ACAD_VERSION_KEY {
            get {
                return ResourceManager.GetString("STR_REG_ACAD_VERSION_KEY", resourceCulture);
            }
        }
        
        internal static string STR_REG_PRINTERCONFIGPATH {
            get {
                return ResourceManager.GetString("STR_REG_PRINTERCONFIGPATH", resourceCulture);
            }
        }
        
        internal static string STR_REG_PROFILE {
            get {
                return ResourceManager.GetString("STR_REG_PROFILE", resourceCulture);
            }
        }
        
        internal static string STR_SAVE_U3D_FILE {
            get {
                return ResourceManager.GetString("STR_SAVE_U3D_FILE", resourceCulture);
            }
        }
        
        internal static string TEMP_FILE_DELETION {
            get {
                return ResourceManager.GetString("TEMP_FILE_DELETION", resourceCulture);
            }
        }
    }
}
