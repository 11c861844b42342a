namespace TorraBex {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TorraBex.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;About...&lt;nl&gt;...
        /// </summary>
        internal static string StrAbout {
            get {
                return ResourceManager.GetString("StrAbout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ch&amp;ange Settings...&lt;nl&gt;Opens the settings dialog to chagne settings affecting 3D PDFs...
        /// </summary>
        internal static string StrChangeSettings {
            get {
                return ResourceManager.GetString("StrChangeSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 3D PDF Conversion Error.
        /// </summary>
        internal static string StrConversionError {
            get {
                return ResourceManager.GetString("StrConversionError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There was a problem when converting your model. Please check the log or contact support..
        /// </summary>
        internal static string StrConversionErrorMessage {
            get {
                return ResourceManager.GetString("StrConversionErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy the current 3D model to the clipboard&lt;nl&gt;Will copy the 3D model to the clipboard so you can paste it into Sweep+ Make+ or other supported products...
        /// </summary>
        internal static string StrCopy3DToClipboard {
            get {
                return ResourceManager.GetString("StrCopy3DToClipboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create 3D PDF&lt;nl&gt;Generates a 3D PDF version of the active 3D model document...
        /// </summary>
        internal static string StrCreate3DPDF {
            get {
                return ResourceManager.GetString("StrCreate3DPDF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create U3D&lt;nl&gt;Generates a U3D version of the active 3D model document...
        /// </summary>
        internal static string StrCreateU3D {
            get {
                return ResourceManager.GetString("StrCreateU3D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;How Do I...&lt;nl&gt;...
        /// </summary>
        internal static string StrHowDoI {
            get {
                return ResourceManager.GetString("StrHowDoI", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PDF files (*.pdf)|*.pdf|All files (*.*)|*.*.
        /// </summary>
        internal static string StrPDFFilter {
            get {
                return ResourceManager.GetString("StrPDFFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing Edges....
        /// </summary>
        internal static string StrProcessingEdges {
            get {
                return ResourceManager.GetString("StrProcessingEdges", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing Geometry....
        /// </summary>
        internal static string StrProcessingGeometry {
            get {
                return ResourceManager.GetString("StrProcessingGeometry", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save U3D File.
        /// </summary>
        internal static string StrSaveU3DFile {
            get {
                return ResourceManager.GetString("StrSaveU3DFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sho&amp;w Log...&lt;nl&gt;...
        /// </summary>
        internal static string StrShowLog {
            get {
                return ResourceManager.GetString("StrShowLog", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to U3D files (*.u3d)|*.u3d|All files (*.*)|*.*.
        /// </summary>
        internal static string StrU3DFilter {
            get {
                return ResourceManager.GetString("StrU3DFilter", resourceCulture);
            }
        }
    }
}
