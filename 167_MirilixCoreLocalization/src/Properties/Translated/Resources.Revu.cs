namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrProxyAuthenticationRequired {
            get {
                return ResourceManager.GetString("StrProxyAuthenticationRequired", resourceCulture);
            }
        }

        public static string StrYourLanguageSettingsHaveChanged {
            get {
                return ResourceManager.GetString("StrYourLanguageSettingsHaveChanged", resourceCulture);
            }
        }

        public static string StrSelectRectangleInstructions {
            get {
                return ResourceManager.GetString("StrSelectRectangleInstructions", resourceCulture);
            }
        }

        public static string StrResponseFromX {
            get {
                return ResourceManager.GetString("StrResponseFromX", resourceCulture);
            }
        }

        public static string StrXHasReceivedAFormsResponseQuestion {
            get {
                return ResourceManager.GetString("StrXHasReceivedAFormsResponseQuestion", resourceCulture);
            }
        }

        public static string StrRememberThisAction {
            get {
                return ResourceManager.GetString("StrRememberThisAction", resourceCulture);
            }
        }
    }
}
