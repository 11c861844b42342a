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
    }
}
