namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string ErrStrPleaseChooseSubmitFormOptions {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseSubmitFormOptions", resourceCulture);
            }
        }

        public static string StrBrowserRuntime {
            get {
                return ResourceManager.GetString("StrBrowserRuntime", resourceCulture);
            }
        }

        public static string StrFeatureDarkMode {
            get {
                return ResourceManager.GetString("StrFeatureDarkMode", resourceCulture);
            }
        }

        public static string StrIgnoreDefaultStylesForFieldsCreatedByJavascript {
            get {
                return ResourceManager.GetString("StrIgnoreDefaultStylesForFieldsCreatedByJavascript", resourceCulture);
            }
        }

        public static string StrJSAlwaysImportResponses {
            get {
                return ResourceManager.GetString("StrJSAlwaysImportResponses", resourceCulture);
            }
        }

        public static string StrJSAlwaysSaveResponses {
            get {
                return ResourceManager.GetString("StrJSAlwaysSaveResponses", resourceCulture);
            }
        }

        public static string StrPageSetOpenAdjective {
            get {
                return ResourceManager.GetString("StrPageSetOpenAdjective", resourceCulture);
            }
        }

        public static string StrSyncLanguageWithMirilixID {
            get {
                return ResourceManager.GetString("StrSyncLanguageWithMirilixID", resourceCulture);
            }
        }

        public static string StrAutoDefault {
            get {
                return ResourceManager.GetString("StrAutoDefault", resourceCulture);
            }
        }

        public static string StrEvergreenVersion {
            get {
                return ResourceManager.GetString("StrEvergreenVersion", resourceCulture);
            }
        }

        public static string StrFixedVersion {
            get {
                return ResourceManager.GetString("StrFixedVersion", resourceCulture);
            }
        }
    }
}
