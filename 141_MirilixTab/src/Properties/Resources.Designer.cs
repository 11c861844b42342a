// Its readers: FileAttachForm (MSG_ERR_ATTACH_INPUTS, the message when the file name or a coordinate is left
// empty) and FileAttachTab.RemoveSheetPrefix (vtDrawingSheet, the sheet prefix it strips). Their values are in
// Resources.resx beside this file (plain words), embedded by 141's project under the manifest name the
// ResourceManager asks for.
namespace Mirilix.Tab.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Tab.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string MSG_ERR_ATTACH_INPUTS {
            get {
                return ResourceManager.GetString("MSG_ERR_ATTACH_INPUTS", resourceCulture);
            }
        }

        internal static string vtDrawingSheet {
            get {
                return ResourceManager.GetString("vtDrawingSheet", resourceCulture);
            }
        }
    }
}
