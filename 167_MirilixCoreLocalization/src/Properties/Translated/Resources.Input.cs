namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrMultiSelectToolSetItemMsg {
            get {
                return ResourceManager.GetString("StrMultiSelectToolSetItemMsg", resourceCulture);
            }
        }

        public static string StrSelectHyperlinkInstructions {
            get {
                return ResourceManager.GetString("StrSelectHyperlinkInstructions", resourceCulture);
            }
        }
    }
}
