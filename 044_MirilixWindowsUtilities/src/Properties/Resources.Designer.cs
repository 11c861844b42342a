// The resource class Mirilix.Windows.Utilities.Properties.Resources. Its one reader, 044's LocalizationUtil
// (GetLocalizedKeyword, GetUnlocalizedKeyword, GetDescriptorWithTabLabel), reads the 32 strings below; their
// values are in Resources.resx beside this file (plain words), embedded by the core project under the manifest
// name the ResourceManager asks for.
namespace Mirilix.Windows.Utilities.Properties {
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Windows.Utilities.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string StrAll {
            get {
                return ResourceManager.GetString("StrAll", resourceCulture);
            }
        }

        internal static string StrAllLayouts {
            get {
                return ResourceManager.GetString("StrAllLayouts", resourceCulture);
            }
        }

        internal static string StrAllLayoutsByName {
            get {
                return ResourceManager.GetString("StrAllLayoutsByName", resourceCulture);
            }
        }

        internal static string StrAllPages {
            get {
                return ResourceManager.GetString("StrAllPages", resourceCulture);
            }
        }

        internal static string StrAllPagesByName {
            get {
                return ResourceManager.GetString("StrAllPagesByName", resourceCulture);
            }
        }

        internal static string StrAllSheets {
            get {
                return ResourceManager.GetString("StrAllSheets", resourceCulture);
            }
        }

        internal static string StrAllSheetsByName {
            get {
                return ResourceManager.GetString("StrAllSheetsByName", resourceCulture);
            }
        }

        internal static string StrAllSlides {
            get {
                return ResourceManager.GetString("StrAllSlides", resourceCulture);
            }
        }

        internal static string StrAllSlidesByName {
            get {
                return ResourceManager.GetString("StrAllSlidesByName", resourceCulture);
            }
        }

        internal static string StrAllViews {
            get {
                return ResourceManager.GetString("StrAllViews", resourceCulture);
            }
        }

        internal static string StrAllViewsByName {
            get {
                return ResourceManager.GetString("StrAllViewsByName", resourceCulture);
            }
        }

        internal static string StrCurrentAsterisks {
            get {
                return ResourceManager.GetString("StrCurrentAsterisks", resourceCulture);
            }
        }

        internal static string StrCustom {
            get {
                return ResourceManager.GetString("StrCustom", resourceCulture);
            }
        }

        internal static string StrDefault {
            get {
                return ResourceManager.GetString("StrDefault", resourceCulture);
            }
        }

        internal static string StrGlobal {
            get {
                return ResourceManager.GetString("StrGlobal", resourceCulture);
            }
        }

        internal static string StrLayout {
            get {
                return ResourceManager.GetString("StrLayout", resourceCulture);
            }
        }

        internal static string StrLayoutTab {
            get {
                return ResourceManager.GetString("StrLayoutTab", resourceCulture);
            }
        }

        internal static string StrLayouts {
            get {
                return ResourceManager.GetString("StrLayouts", resourceCulture);
            }
        }

        internal static string StrNative {
            get {
                return ResourceManager.GetString("StrNative", resourceCulture);
            }
        }

        internal static string StrPage {
            get {
                return ResourceManager.GetString("StrPage", resourceCulture);
            }
        }

        internal static string StrPageTab {
            get {
                return ResourceManager.GetString("StrPageTab", resourceCulture);
            }
        }

        internal static string StrPages {
            get {
                return ResourceManager.GetString("StrPages", resourceCulture);
            }
        }

        internal static string StrSheet {
            get {
                return ResourceManager.GetString("StrSheet", resourceCulture);
            }
        }

        internal static string StrSheetTab {
            get {
                return ResourceManager.GetString("StrSheetTab", resourceCulture);
            }
        }

        internal static string StrSheets {
            get {
                return ResourceManager.GetString("StrSheets", resourceCulture);
            }
        }

        internal static string StrSlide {
            get {
                return ResourceManager.GetString("StrSlide", resourceCulture);
            }
        }

        internal static string StrSlideTab {
            get {
                return ResourceManager.GetString("StrSlideTab", resourceCulture);
            }
        }

        internal static string StrSlides {
            get {
                return ResourceManager.GetString("StrSlides", resourceCulture);
            }
        }

        internal static string StrView {
            get {
                return ResourceManager.GetString("StrView", resourceCulture);
            }
        }

        internal static string StrViewTab {
            get {
                return ResourceManager.GetString("StrViewTab", resourceCulture);
            }
        }

        internal static string StrViews {
            get {
                return ResourceManager.GetString("StrViews", resourceCulture);
            }
        }

        internal static string StrWordSec {
            get {
                return ResourceManager.GetString("StrWordSec", resourceCulture);
            }
        }
    }
}
