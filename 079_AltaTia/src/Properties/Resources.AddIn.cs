// Keys of the library's resource class (052's Properties/Resources.Designer.cs, one assembly with this part)
// that the add-in class (PushbuttonPlusBase, this part) reads. Same form as the Designer's members; the values
// are in 052's Properties/Resources.resx.
namespace Mirilix.AltaTia.Properties {
    internal partial class Resources {

        internal static string MenuCreatePDF {
            get {
                return ResourceManager.GetString("MenuCreatePDF", resourceCulture);
            }
        }

        internal static string MenuChangeSettings {
            get {
                return ResourceManager.GetString("MenuChangeSettings", resourceCulture);
            }
        }

        internal static string MenuBatchPDF {
            get {
                return ResourceManager.GetString("MenuBatchPDF", resourceCulture);
            }
        }

        internal static string MenuShowLog {
            get {
                return ResourceManager.GetString("MenuShowLog", resourceCulture);
            }
        }

        internal static string MenuHelp {
            get {
                return ResourceManager.GetString("MenuHelp", resourceCulture);
            }
        }

        internal static string MenuAbout {
            get {
                return ResourceManager.GetString("MenuAbout", resourceCulture);
            }
        }

        internal static string CommandGroupTitle {
            get {
                return ResourceManager.GetString("CommandGroupTitle", resourceCulture);
            }
        }

        internal static string ToolbarCreatePDFToolTip {
            get {
                return ResourceManager.GetString("ToolbarCreatePDFToolTip", resourceCulture);
            }
        }

        internal static string ToolbarChangeSettingsToolTip {
            get {
                return ResourceManager.GetString("ToolbarChangeSettingsToolTip", resourceCulture);
            }
        }

        internal static string ToolbarBatchPDFToolTip {
            get {
                return ResourceManager.GetString("ToolbarBatchPDFToolTip", resourceCulture);
            }
        }

        internal static string MsgSolidworks2004Required {
            get {
                return ResourceManager.GetString("MsgSolidworks2004Required", resourceCulture);
            }
        }
    }
}
