namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrFilesHaveBeenModifiedQuestion {
            get {
                return ResourceManager.GetString("StrFilesHaveBeenModifiedQuestion", resourceCulture);
            }
        }

        public static string StrShare {
            get {
                return ResourceManager.GetString("StrShare", resourceCulture);
            }
        }

        public static string StrNevermind {
            get {
                return ResourceManager.GetString("StrNevermind", resourceCulture);
            }
        }

        public static string StrOpenAnyway {
            get {
                return ResourceManager.GetString("StrOpenAnyway", resourceCulture);
            }
        }

        public static string StrDownloadAnyway {
            get {
                return ResourceManager.GetString("StrDownloadAnyway", resourceCulture);
            }
        }

        public static string StrWarningThisFileMayBeUnsafe {
            get {
                return ResourceManager.GetString("StrWarningThisFileMayBeUnsafe", resourceCulture);
            }
        }

        public static string StrWarningFilesMayBeUnsafe {
            get {
                return ResourceManager.GetString("StrWarningFilesMayBeUnsafe", resourceCulture);
            }
        }

        public static string StrFileMayBeUnsafeWarningMessage {
            get {
                return ResourceManager.GetString("StrFileMayBeUnsafeWarningMessage", resourceCulture);
            }
        }

        public static string StrFolderMayBeUnsafeWarningMessage {
            get {
                return ResourceManager.GetString("StrFolderMayBeUnsafeWarningMessage", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToOpenIt {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOpenIt", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToDownloadIt {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDownloadIt", resourceCulture);
            }
        }

        public static string StrDownloadedFile {
            get {
                return ResourceManager.GetString("StrDownloadedFile", resourceCulture);
            }
        }
    }
}
