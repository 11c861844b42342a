namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrAreYouSureToolSetItems {
            get {
                return ResourceManager.GetString("StrAreYouSureToolSetItems", resourceCulture);
            }
        }

        public static string StrBeta {
            get {
                return ResourceManager.GetString("StrBeta", resourceCulture);
            }
        }

        public static string StrDarkModeDescription {
            get {
                return ResourceManager.GetString("StrDarkModeDescription", resourceCulture);
            }
        }

        public static string StrDeleteToolSetItems {
            get {
                return ResourceManager.GetString("StrDeleteToolSetItems", resourceCulture);
            }
        }

        public static string StrEyeStrain {
            get {
                return ResourceManager.GetString("StrEyeStrain", resourceCulture);
            }
        }

        public static string StrManageYourMarkups {
            get {
                return ResourceManager.GetString("StrManageYourMarkups", resourceCulture);
            }
        }

        public static string StrMarkupListDescription {
            get {
                return ResourceManager.GetString("StrMarkupListDescription", resourceCulture);
            }
        }

        public static string StrToolChest {
            get {
                return ResourceManager.GetString("StrToolChest", resourceCulture);
            }
        }
    }
}
