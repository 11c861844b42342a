namespace NavisworksRibbon2016.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NavisworksRibbon2016.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Mirilix 3D Converter.
        /// </summary>
        internal static string MIRILIX_CONVERTER {
            get {
                return ResourceManager.GetString("MIRILIX_CONVERTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is not enough physical memory to finish the conversion.
        ///Try to split your model in multiple files and convert them independently..
        /// </summary>
        internal static string ERR_STR_OUT_OF_MEMORY {
            get {
                return ResourceManager.GetString("ERR_STR_OUT_OF_MEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generated all categories..
        /// </summary>
        internal static string strAllCategoriesGenerated {
            get {
                return ResourceManager.GetString("strAllCategoriesGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generated all elements..
        /// </summary>
        internal static string strAllElementsGenerated {
            get {
                return ResourceManager.GetString("strAllElementsGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to cm.
        /// </summary>
        internal static string strCM {
            get {
                return ResourceManager.GetString("strCM", resourceCulture);
            }
        }

        internal static string StrConversionError {
            get {
                return ResourceManager.GetString("StrConversionError", resourceCulture);
            }
        }
        
        internal static string StrConversionErrorMessage {
            get {
                return ResourceManager.GetString("StrConversionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save 3D file as U3D.
        /// </summary>
        internal static string strCreateU3DFile {
            get {
                return ResourceManager.GetString("strCreateU3DFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        internal static string strCustom {
            get {
                return ResourceManager.GetString("strCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navisworks.pdf.
        /// </summary>
        internal static string strDefaultPDFFile {
            get {
                return ResourceManager.GetString("strDefaultPDFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navisworks.u3d.
        /// </summary>
        internal static string strDefaultU3DFile {
            get {
                return ResourceManager.GetString("strDefaultU3DFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error!.
        /// </summary>
        internal static string strError {
            get {
                return ResourceManager.GetString("strError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generating Categories....
        /// </summary>
        internal static string strGeneratingCategories {
            get {
                return ResourceManager.GetString("strGeneratingCategories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generating U3D Objects....
        /// </summary>
        internal static string strGenerationU3DObjects {
            get {
                return ResourceManager.GetString("strGenerationU3DObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to in.
        /// </summary>
        internal static string strInches {
            get {
                return ResourceManager.GetString("strInches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No objects found to create a U3D file..
        /// </summary>
        internal static string strNoObjectsSelected {
            get {
                return ResourceManager.GetString("strNoObjectsSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No U3D objects were generated..
        /// </summary>
        internal static string strNoU3DObjectsGenerated {
            get {
                return ResourceManager.GetString("strNoU3DObjectsGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDF Files (*.pdf)|*.pdf|All files (*.*)|*.*.
        /// </summary>
        internal static string strPDFFilter {
            get {
                return ResourceManager.GetString("strPDFFilter", resourceCulture);
            }
        }
        
        internal static string StrProcessingElement {
            get {
                return ResourceManager.GetString("StrProcessingElement", resourceCulture);
            }
        }
        
        internal static string StrProcessingSingleElement {
            get {
                return ResourceManager.GetString("StrProcessingSingleElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving PDF file....
        /// </summary>
        internal static string strSavingPDFFile {
            get {
                return ResourceManager.GetString("strSavingPDFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving 3D file....
        /// </summary>
        internal static string strSavingU3DFile {
            get {
                return ResourceManager.GetString("strSavingU3DFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Universal 3D Files (*.u3d)|*.u3d|All files (*.*)|*.*.
        /// </summary>
        internal static string strU3DFilter {
            get {
                return ResourceManager.GetString("strU3DFilter", resourceCulture);
            }
        }
    }
}
