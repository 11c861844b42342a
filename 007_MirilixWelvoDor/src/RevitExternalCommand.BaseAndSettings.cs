/*
 * Holds the shared state and helpers used by the Revit commands, a table of string constants, and
 * a registry-backed store of 3D export settings. RevitExternalCommandBase keeps the PushbuttonPub
 * instance, its ready flag and the Revit UIApplication in static fields, so every command instance
 * sees the same objects. The base version of Initialize only returns a failure code.
 * ThreeDSettings starts with built-in defaults, Load overwrites them from HKEY_CURRENT_USER under
 * a path built from the brand's product year, and Save writes the values it stores as strings in
 * the forms Load parses.
 */
#region Namespaces
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.Analytics;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using SelviDex;

#endregion

namespace Mirilix.WelvoDor
{
    public class RevitExternalCommandBase
    {
        #region Attributes

        //
        // Mirilix PushbuttonPub SDK and Callback receiver.
        //---------------------------------------------------------
        protected static PushbuttonPub m_oPushbuttonPub;
        /// <summary>
        /// Static, so one flag is shared by every command; IsInitialized reads it, and nothing in
        /// this class sets it.
        /// </summary>
        public static bool m_bPushbuttonPub;

        /// <summary>
        /// This static Revit application is shared by all commands. CheckRegistration reads its
        /// version name, so it must be assigned before that call.
        /// </summary>
        protected static Autodesk.Revit.UI.UIApplication m_oApplication;

        #endregion

        #region Properties
        /// <summary>
        /// Evaluated on each access, and yields null when UtilitiesFactory.Worker is null, so
        /// callers use ?. on it.
        /// </summary>
        protected static IAnalytics _analytics
        {
            get
            {
                return UtilitiesFactory.Worker?.GetAnalytics();
            }
        }

        /// <summary>
        /// Called when a view is activated.
        /// </summary>
        public static void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            // Stores the newly activated view's title in the static APlugin.ActiveViewName,
            // replacing the previous value.
            string viewName = e.CurrentActiveView.Title;
            APlugin.ActiveViewName = viewName;
        }
        #endregion

        #region Operations
        //---------------------------------------------------------------------------
        protected bool IsInitialized()
        {
            return m_bPushbuttonPub;
        }

        /// <summary>
        /// Builds a fresh set of three product codes on every get, so changes made to a returned
        /// set do not carry over to the next read.
        /// </summary>
        protected System.Collections.Generic.HashSet<ProductCodeEnum> productCodes
        {
            get
            {
                return new System.Collections.Generic.HashSet<ProductCodeEnum> { 
                    ProductCodeEnum.PlumsailForRevit,
                    ProductCodeEnum.StudioSolo,
                    ProductCodeEnum.Revu
                };
            }
        }

        protected bool CheckRegistration()
        {
            // The current process's main window, Revit's, is passed as the parent of the
            // registration dialog. The sub-product string joins the translated Revit plugin name,
            // a hyphen and Revit's version name.
            Process currentProcess = Process.GetCurrentProcess();
            IntPtr windowHandle = currentProcess.MainWindowHandle;
            return PushbuttonPub.ShowRegister(windowHandle, pbPluginType.Revit, false, CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName);
        }

        protected void ReleaseLicense()
        {
            // Static call, so it does not depend on m_oPushbuttonPub having been set.
            PushbuttonPub.ReleaseLicense();
        }

        protected virtual pbResult Initialize(ExternalCommandData commandData)
        {
            // Returns the plugin-creation failure code unless overridden; the Execute methods
            // treat any value other than pbSuccess as failure.
            return pbResult.pbCreateNativeAppPluginFailed;
        }

        //----------------------------------------------------------------------------------
        protected string GetErrorMessageString(pbResult result)
        {
            string msgString = string.Empty;
            // The switch uses the offset from pbCreateNativeAppFailed, so cases 0, 1 and 2 are
            // that code and the codes whose underlying values are one and two higher. E.g. a
            // result equal to pbCreateNativeAppFailed gives 0 and "Create native application
            // failed.". Any other offset, negative ones included, falls to "Undefined error.".
            switch (result - pbResult.pbCreateNativeAppFailed)
            {
                case (0):
                    msgString = "Create native application failed.";
                    break;
                case (1):
                    msgString = "Could not create Mirilix Plugin for Revit.";
                    break;
                case (2):
                    msgString = "Native application type unknown.";
                    break;
                default:
                    msgString = "Undefined error.";
                    break;
            }
            return msgString;
        }

        protected virtual string GetOutputFileName(UIDocument doc, View3D activeView)
        {
            string filename = string.Empty;
            string seperator = string.Empty;

            if(!string.IsNullOrEmpty(doc.Document?.Title))
            {
                filename = Path.GetFileNameWithoutExtension(doc.Document.Title);
                seperator = " - ";
            }

            if (!string.IsNullOrEmpty(activeView.Title))
            {
                filename += seperator + activeView.Title;
            }
            // Splitting on the characters Windows forbids in file names and joining with "_"
            // replaces each one, e.g. "Tower - Level 1: East" becomes "Tower - Level 1_ East".
            filename = string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
            //keep the file name length to a max of 252 characters (minus 3 for the suffix)
            if (filename.Length > 252)
            {
                // A longer name is cut to its first 252 characters, so the end of the view title
                // is lost first.
                filename = filename.Substring(0, 252);
            }

            return filename;
        }
        #endregion

        public static void ClosePlugin()
        {
            // Requires m_oPushbuttonPub to be set; because it is static, this asks the plugin
            // shared by all commands to quit.
            m_oPushbuttonPub.Plugin.QuitApp();
        }
    }

    /// <summary>
    /// Fixed names and error texts. ERROR_IN_3D_SETTINGS is the text sent to analytics when the 3D
    /// settings dialog throws.
    /// </summary>
    public class RevitConstants
    {
        #region Constants
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string SAVE_VIEWS_SETTINGS = "SaveViewsSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";
        public const string EXPORT_ROOMS_TO_SPACES = "ExportRoomsToSpaces";

        public const string SAVE_3D_SETTINGS = "Save3DSettings";
        public const string COPY_3D_TO_CLIPBOARD = "Copy3DToClipboard";
        public const string BEGIN_GENERATE_3D_PDF = "BeginGenerate3DPDFFile";
        public const string GENERATE_3D_PDF = "Generate3DPDFFile";
        public const string BEGIN_GENERATE_U3D = "BeginGenerateU3DFile";
        public const string GENERATE_U3D = "GenerateU3DFile";
        public const string ERROR_CREATING_PDF = "Error creating 2D PDF from Revit";
        public const string ERROR_PRINTING = "Error during printing 2D PDF from Revit";
        public const string ERROR_COPYING_3D_TO_CLIPBOARD = "Error copying 3D clipboard PDF from Revit";
        public const string ERROR_CREATING_3D_PDF = "Error creating 3D PDF from Revit";
        public const string ERROR_CREATING_3D_U3D = "Error creating 3D U3D from Revit";
        public const string ERROR_IN_3D_SETTINGS = "Error in Revit 3D settings";

        #endregion
    }

    /// <summary>
    /// Holds the 3D export options. The field initializers and the constructor give the defaults in
    /// effect before Load runs, such as a width of 11 and a height of 8.5 in landscape with a white
    /// background.
    /// </summary>
    public class ThreeDSettings
    {
        #region Private Variables
        /// <summary>
        /// These three start false. When the registry has no value, Load also leaves
        /// RemoveCharacters and AddAdvanced3DViews false but sets UseSectionBox true.
        /// </summary>
        protected bool m_bAddAdvanced3DViews, m_bUseSectionBox, m_bRemoveCharacters;
        protected float m_fWidth = 11.0f, m_fHeight = 8.5f;
        protected bool m_bAddFileViews = true;
        protected View3DAddType m_eView3DAddType = View3DAddType.Front_Orthoginal;
        protected System.Drawing.Color m_oBackground = System.Drawing.Color.White;
        protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
        protected RenderModeEnum m_eRenderMode = RenderModeEnum.Solid;
        protected bool m_bLandscape = true, m_bExportPolyLines = true, m_bExportProperties = true, m_bUseRevitID = true;

        /// <summary>
        /// Static readonly, so the path is built once, when the type is first used.
        /// UtilitiesFactory.Worker must be available then; otherwise the type initializer throws
        /// and ThreeDSettings cannot be used.
        /// </summary>
        private static readonly string PLUGINS_REVIT_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear +
                                                                    @"\Plugins\Revit";
        #endregion

        #region Constructors

        //----------------------------------------------------------------------------------
        public ThreeDSettings()
        {
            // The auto-property has no initializer, so its true default is set here.
            this.ExportLinkedModels = true;
        }
        #endregion

        #region Properties
        public float Width
        {
            get
            {
                return m_fWidth;
            }
            set
            {
                m_fWidth = value;
            }
        }

        //----------------------------------------------------------------------------------
        public float Height
        {
            get
            {
                return m_fHeight;
            }
            set
            {
                m_fHeight = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool AddFileViews
        {
            get
            {
                return m_bAddFileViews;
            }
            set
            {
                m_bAddFileViews = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool AddAdvanced3DViews
        {
            get
            {
                return m_bAddAdvanced3DViews;
            }
            set
            {
                m_bAddAdvanced3DViews = value;
            }
        }

        //----------------------------------------------------------------------------------
        public View3DAddType View3DAddType
        {
            get
            {
                return m_eView3DAddType;
            }
            set
            {
                m_eView3DAddType = value;
            }
        }

        //----------------------------------------------------------------------------------
        public System.Drawing.Color Background
        {
            get
            {
                return m_oBackground;
            }
            set
            {
                m_oBackground = value;
            }
        }

        //----------------------------------------------------------------------------------
        public Lighting3DEnum Lighting
        {
            get
            {
                return m_eLighting;
            }
            set
            {
                m_eLighting = value;
            }
        }

        //----------------------------------------------------------------------------------
        public RenderModeEnum RenderMode
        {
            get
            {
                return m_eRenderMode;
            }
            set
            {
                m_eRenderMode = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool Landscape
        {
            get
            {
                return m_bLandscape;
            }
            set
            {
                m_bLandscape = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool UseSectionBox
        {
            get
            {
                return m_bUseSectionBox;
            }
            set
            {
                m_bUseSectionBox = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool ExportPolyLines
        {
            get
            {
                return m_bExportPolyLines;
            }
            set
            {
                m_bExportPolyLines = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool ExportProperties
        {
            get
            {
                return m_bExportProperties;
            }
            set
            {
                m_bExportProperties = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool RemoveCharacters
        {
            get
            {
                return m_bRemoveCharacters;
            }
            set
            {
                m_bRemoveCharacters = value;
            }
        }

        //----------------------------------------------------------------------------------
        public bool UseRevitID
        {
            get
            {
                return m_bUseRevitID;
            }
            set
            {
                m_bUseRevitID = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the revit model should include Linked Models in the 3D PDF or U3D
        /// </summary>
        public bool ExportLinkedModels
        {
            get; set;
        }
        #endregion

        #region Operations

        //----------------------------------------------------------------------------------
        public void Load()
        {
            // CreateSubKey opens the key or creates an empty one, so on a first run every GetValue
            // below returns its fallback string.
            var oRegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_REVIT_SETTINGS_KEY);
            if (oRegistryKey != null)
            {
                // Values are read as strings because Save writes strings, and a non-string value
                // under a name would make the cast throw. Width and Height are parsed with
                // NumberUtil.NFI, the same format Save uses, and text that is not a number throws
                // FormatException.
                string szValue = (string)oRegistryKey.GetValue("3DWidth", "11.0");
                Width = (float)Convert.ToDouble(szValue, NumberUtil.NFI);

                szValue = (string)oRegistryKey.GetValue("3DHeight", "8.5");
                Height = (float)Convert.ToDouble(szValue, NumberUtil.NFI);

                int arb;


                szValue = (string)oRegistryKey.GetValue("3DBackground", "0");
                // TryParse sets arb to 0 on failure, so a bad value behaves like the fallback "0"
                // and never carries over the previous setting's number.
                int.TryParse(szValue, out arb);
                // 0 is treated as unset and mapped to White. A saved white is stored as -1, its
                // ARGB 0xFFFFFFFF, which is non-zero and restores through FromArgb.
                if (arb != 0)
                {
                    Background = System.Drawing.Color.FromArgb(arb);
                }
                else
                {
                    Background = System.Drawing.Color.White;
                }
                szValue = (string)oRegistryKey.GetValue("3DRenderMode", "Solid");
                // IsDefined matches declared names exactly and case-sensitively, so a name in a
                // different case, or a numeric string, falls to RenderModeEnum.None even though
                // Parse would accept it.
                bool bChk = Enum.IsDefined(typeof(RenderModeEnum), szValue);
                if (bChk)
                {
                    RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), szValue, true);
                }
                else
                {
                    RenderMode = RenderModeEnum.None;
                }
                szValue = (string)oRegistryKey.GetValue("3DLighting", "0");
                int.TryParse(szValue, out arb);
                // Cast through byte, matching Save. Values above 255 wrap, e.g. 257 becomes 1, and
                // nothing checks that the result is a declared member.
                Lighting = (Lighting3DEnum)(byte)arb;

                szValue = (string)oRegistryKey.GetValue("3DViewType", ((int)View3DAddType.Front_Orthoginal).ToString());
                int.TryParse(szValue, out arb);
                // There is no range check, so any integer becomes a View3DAddType value, whether
                // or not it is declared.
                View3DAddType = (View3DAddType)arb;

                szValue = (string)oRegistryKey.GetValue("3DLandscape", "1");
                int.TryParse(szValue, out arb);
                // Only exactly 1 counts as true; 0, 2 or text that fails to parse all give false.
                // The same rule applies to every flag below.
                Landscape = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DAddFileViews", "1");
                int.TryParse(szValue, out arb);
                AddFileViews = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DUseSectionBox", "1");
                int.TryParse(szValue, out arb);
                UseSectionBox = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DExportPolyLines", "1");
                int.TryParse(szValue, out arb);
                ExportPolyLines = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DExportProperties", "1");
                int.TryParse(szValue, out arb);
                ExportProperties = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DRemoveCharacters", "0");
                int.TryParse(szValue, out arb);
                RemoveCharacters = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DUseRevitID", "1");
                int.TryParse(szValue, out arb);
                UseRevitID = (arb == 1) ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DExportLinkedModels", "1");
                int.TryParse(szValue, out arb);
                ExportLinkedModels = arb == 1 ? true : false;

                szValue = (string)oRegistryKey.GetValue("3DAdvancedViews", "0");
                int.TryParse(szValue, out arb);
                AddAdvanced3DViews = (arb == 1) ? true : false;

                oRegistryKey.Close();
            }
        }

        //----------------------------------------------------------------------------------
        public void Save()
        {
            // Writes each value as a registry string in the form Load reads back: numbers with
            // NumberUtil.NFI, the colour as a signed ARGB integer, RenderMode by name, Lighting
            // and the view type as numbers, and flags as "1" or "0".
            var oRegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_REVIT_SETTINGS_KEY);
            if (oRegistryKey != null)
            {
                string szValue = Width.ToString(NumberUtil.NFI);
                oRegistryKey.SetValue("3DWidth", szValue);

                szValue = Height.ToString(NumberUtil.NFI);
                oRegistryKey.SetValue("3DHeight", szValue);

                szValue = Background.ToArgb().ToString();
                oRegistryKey.SetValue("3DBackground", szValue);

                szValue = RenderMode.ToString();
                oRegistryKey.SetValue("3DRenderMode", szValue);

                // The byte cast mirrors Load, which reads this value back through a byte.
                szValue = ((byte)Lighting).ToString();
                oRegistryKey.SetValue("3DLighting", szValue);

                szValue = ((int)View3DAddType).ToString();
                oRegistryKey.SetValue("3DViewType", szValue);

                szValue = "0";
                if (AddFileViews)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DAddFileViews", szValue);

                szValue = "0";
                if (Landscape)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DLandscape", szValue);

                szValue = "0";
                if (UseSectionBox)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DUseSectionBox", szValue);

                szValue = "0";
                if (ExportPolyLines)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DExportPolyLines", szValue);

                szValue = "0";
                if (ExportProperties)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DExportProperties", szValue);

                szValue = "0";
                if (ExportLinkedModels)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DExportLinkedModels", szValue);

                szValue = "0";
                if (AddAdvanced3DViews)
                {
                    szValue = "1";
                }
                oRegistryKey.SetValue("3DAdvancedViews", szValue);

                oRegistryKey.Close();
            }
        }
        #endregion
    }
}
