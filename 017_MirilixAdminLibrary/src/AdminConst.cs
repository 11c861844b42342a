using System;

using Mirilix.Plugin.Localization;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Constants used by Administrator and Stapler plugins.
    /// </summary>
    public static partial class AdminConst // partial: 099's src/AdminConst.cs adds the members only it held
    {
        /// <summary>
        /// Gets the "App" name used during license registration.
        /// </summary>
        public static string APP_NAME
        {
            // The getter does no locking. Readers on several threads may each run the lookup once,
            // and the last assignment wins. Each of them still returns a value obtained from the
            // same brand.
            get
            {
                // The null check defers the brand lookup until APP_NAME is first read and then
                // caches the result. If ProductNameShort itself comes back null, nothing is cached
                // and the lookup runs again on the next read.
                if (s_sAppName == null)
                {
                    // Only this member asks for the brand at read time. The static readonly keys
                    // below call GetBrand when the class is initialised. If that call throws
                    // there, the type initialiser fails and every static field and property of
                    // AdminConst becomes unusable. Const members are not affected, because their
                    // values are copied into callers when those callers are compiled.
                    s_sAppName = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductNameShort;
                }
                // This can return null when the brand supplies no short name. Callers that format
                // registry or licence strings with it get an empty segment in that case.
                return s_sAppName;
            }
        }
        /// <summary>
        /// This is a public, writable static field, so code outside the class can assign it.
        /// Assigning it before the first read of APP_NAME replaces the brand's short name. Setting
        /// it back to null makes the next read query the brand again.
        /// </summary>
        public static string s_sAppName;

        /// <summary>
        /// CAD Type.
        /// </summary>
        public const string AUTO_CAD23 = "AutoCAD23";

        /// <summary>
        /// CAD Type.
        /// </summary>
        public const string AUTO_CAD231 = "AutoCAD231";

        /// <summary>
        /// CAD Type.
        /// </summary>
        public const string AUTO_CAD24 = "AutoCAD24";

        /// <summary>
        /// CAD Type.
        /// </summary>
        public const string AUTO_CAD241 = "AutoCAD241";

        /// <summary>
        /// CAD Type.
        /// </summary>
        public const string AUTO_CAD242 = "AutoCAD242";

        /// <summary>
        /// CAD Type.
        /// </summary>
        public const string AUTO_CAD243 = "AutoCAD243";

        /// <summary>
        /// Like every public const here, this value is copied into referencing assemblies when they
        /// are compiled. Changing it has no effect on them until they are rebuilt. The static
        /// readonly keys below are read at run time instead.
        /// </summary>
        public const int RevuWithPbPDFKey = 2018;

        /// <summary>
        /// Registry, e.g., SOFTWARE\Mirilix Software\Mirilix Revu\18\Pushbutton PDF
        /// </summary>
        public const string REG_KEY_PBPDF_FMT = @"SOFTWARE\Mirilix Software\{0}\Pushbutton PDF";

        /// <summary>
        /// Registry, e.g., SOFTWARE\Mirilix Software\Mirilix Revu\18\Plugins
        /// </summary>
        public const string REG_KEY_PLUGINS_FMT = @"SOFTWARE\Mirilix Software\{0}\Plugins";

        /// <summary>
        /// Registry, e.g., SOFTWARE\Mirilix Software\Mirilix Revu\18\Pushbutton PDF\Plugins
        /// </summary>
        public const string REG_KEY_PBPDF_PLUGINS_FMT = @"SOFTWARE\Mirilix Software\{0}\Pushbutton PDF\Plugins";

        /// <summary>
        /// Registry, e.g., SOFTWARE\Mirilix Software\Mirilix Revu\18\Plugins\Plugins
        /// </summary>
        public const string REG_KEY_PLUGINS_PLUGINS_FMT = @"SOFTWARE\Mirilix Software\{0}\Plugins\Plugins";

        /// <summary>
        /// Registry
        /// </summary>
        public const string REG_KEY_LICENSES_REGISTERED_VALUE = "Registered";

        /// <summary>
        /// Registry
        /// </summary>
        public static readonly string REG_KEY_MIRILIX_BASE = @"Software\Mirilix Software\";

        /// <summary>
        /// Registry
        /// </summary>
        public static readonly string REG_KEY_MIRILIX = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;

        /// <summary>
        /// Registry
        /// </summary>
        public static readonly string REG_KEY_MIRILIX_WOW = @"SOFTWARE\Wow6432Node\Mirilix Software";

        /// <summary>
        /// Registry
        /// </summary>
        public static readonly string REG_KEY_PLUGINS = @"SOFTWARE\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins";

        /// <summary>
        /// Registry.
        /// </summary>
        public static readonly string REG_KEY_PLUGINS_PLUGINS = @"SOFTWARE\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Plugins";

        /// <summary>
        /// Registry
        /// </summary>
        public static readonly string REG_KEY_PLUGINS_TABINS = @"SOFTWARE\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Tabins";

        /// <summary>
        /// Registry Format String
        /// </summary>
        public static readonly string REG_KEY_LICENSES_KEY_FMT = @"HKEY_LOCAL_MACHINE\" + REG_KEY_MIRILIX_BASE + "{0}\\Licenses";

        /// <summary>
        /// Registry
        /// </summary>
        public static readonly string ADMIN_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Administrator";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R23_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R23\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R24_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R24\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R25_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R25\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R26_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R26\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R27_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R27\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R28_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R28\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R29_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R29\";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R30_LT = @"SOFTWARE\Autodesk\AutoCAD LT\R30\";

        /// <summary>
        /// Registry bit
        /// </summary>
        public const string REG_KEY_AUTOCAD_R23 = @"SOFTWARE\Autodesk\AutoCAD\R23.0";

        /// <summary>
        /// Registry bit
        /// </summary>
        public const string REG_KEY_AUTOCAD_R23_WOW32 = @"SOFTWARE\Wow6432Node\Autodesk\AutoCAD\R23.0";
 
        /// <summary>
        /// Registry bit
        /// </summary>
        public const string REG_KEY_AUTOCAD_R231 = @"SOFTWARE\Autodesk\AutoCAD\R23.1";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R24 = @"SOFTWARE\Autodesk\AutoCAD\R24.0";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R241 = @"SOFTWARE\Autodesk\AutoCAD\R24.1";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R242 = @"SOFTWARE\Autodesk\AutoCAD\R24.2";

        /// <summary>
        /// Registry bit
        /// </summary>
        internal const string REG_KEY_AUTOCAD_R243 = @"SOFTWARE\Autodesk\AutoCAD\R24.3";

        /// <summary>
        /// Labs folder for Navisworks
        /// </summary>
        internal const string NAVISWORKS_LABS_FOLDER = "Navisworks{0}Labs";

        /// <summary>
        /// Labs DLL for Revit
        /// </summary>
        internal const string REVIT_LABS_DLL = "Revit{0}_2BB.dll";

        /// <summary>
        /// Revit Addin content
        /// </summary>
        internal const string REVIT_ADDIN = "Mirilix.WelvoDor.RevitAddin";

        /// <summary>
        /// Revit Addin content for labs
        /// </summary>
        internal const string REVIT_LABS_ADDIN = "CalvoNia.Main";

        /// <summary>
        /// Revit Labs year
        /// </summary>
        internal const string REVU_YEAR_LABS = "21";

        /// <summary>
        /// Labs
        /// </summary>
        internal const string LABS = "Labs";

        /// <summary>
        /// Registry bit for Office
        /// </summary>
        public const string REG_KEY_OFFICE = @"Software\Microsoft\Office";

        /// <summary>
        /// Registry bit for Office WOW32
        /// </summary>
        public const string REG_KEY_OFFICE_WOW32 = @"Software\Wow6432Node\Microsoft\Office";
        /// <summary>
        /// Like the other year-based plugin keys, this concatenates ProductYear between the vendor
        /// folder and \Plugins. It produces the same text that REG_KEY_PLUGINS_FMT would give when
        /// formatted with that year. Unlike the _FMT constants, it is fixed to the running
        /// product's year, so it cannot address another installed year.
        /// </summary>
        public static readonly string OFFICE_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office";

        /// <summary>
        /// Registry bit for SolidWorks.
        /// </summary>
        public const string REG_KEY_SOLIDWORKS = @"Software\SolidWorks";
        /// <summary>
        /// The SolidWorks detection key above has no Wow6432Node twin here, so only the view the
        /// caller opens is searched. This key holds the plugin's own settings under the current
        /// product year and is fixed once the class is initialised.
        /// </summary>
        public static readonly string SOLIDWORKS_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SolidWorks";

        /// <summary>
        /// Registry bit
        /// </summary>
        public static readonly string SERVER_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Server";

        /// <summary>
        /// Registry bit
        /// </summary>
        public static readonly string STAPLER_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Stapler";

        /// <summary>
        /// Registry for StampEditor to disable itself if needed
        /// </summary>
        public static readonly string STAMPEDITOR_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\StampEditor";
        /// <summary>
        /// This key is built the same way as the other plugin keys and shares their lifetime. A
        /// change to the brand's ProductYear after initialisation is not reflected until the
        /// process restarts.
        /// </summary>
        public static readonly string MEDIA_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Media";

        /// <summary>
        /// Registry bit for Projectwise.
        /// </summary>
        public const string REG_KEY_PROJECTWISE = @"SOFTWARE\Bentley\ProjectWise Explorer";

        /// <summary>
        /// Registry bit for Projectwise WOW32
        /// </summary>
        public const string REG_KEY_PROJECTWISE_WOW32 = @"SOFTWARE\Wow6432Node\Bentley\ProjectWise Explorer";

        /// <summary>
        /// Registry bit for Projectwise Explorer.
        /// </summary>
        public const string REG_KEY_PROJECTWISE_EXPLORER = @"SOFTWARE\Bentley\ProjectWise\ProjectWise Explorer";

        /// <summary>
        /// Registry bit for Projectwise Explorer WOW32.
        /// </summary>
        public const string REG_KEY_PROJECTWISE_EXPLORER_WOW32 = @"SOFTWARE\Wow6432Node\Bentley\ProjectWise\ProjectWise Explorer";

        /// <summary>
        /// Registry.
        /// </summary>
        public static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45";

        /// <summary>
        /// Registry Format String
        /// </summary>
        public const string BREWERY_REG_KEY_FMT = @"Software\Mirilix Software\{0}\Brewery\V45";

        /// <summary>
        /// Registry.
        /// </summary>
        public static readonly string BREWERY_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\Plugins";

        /// <summary>
        /// The path is built once per process from ProductYear. If ProductYear were "21", the key
        /// would be Software\Mirilix Software\21\Brewery\V45\ImageResolutions. Relative keys like
        /// this carry no hive, so the caller chooses the hive and the registry view. The separators
        /// have no doubled backslash only because the year text contains none.
        /// </summary>
        public static readonly string BREWERY_IMAGERES_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\ImageResolutions";
        /// <summary>
        /// This differs from the key above only by the Wow6432Node segment after Software. That
        /// segment is where 64-bit Windows keeps the 32-bit registry view. The two keys must stay
        /// identical below that point, or one view will be read while the other is written.
        /// Example: year "21" gives Software\Wow6432Node\Mirilix
        /// Software\21\Brewery\V45\ImageResolutions.
        /// </summary>
        public static readonly string BREWERY_IMAGERES_REG_KEY_WOW32 = @"Software\Wow6432Node\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\ImageResolutions";

        /// <summary>
        /// "Software\Mirilix Software\{0}\Brewery\V45\Printer Driver"
        /// </summary>
        public const string PRINTER_DRIVER_REG_KEY_FMT = @"Software\Mirilix Software\{0}\Brewery\V45\Printer Driver";

        /// <summary>
        /// Registry.
        /// </summary>
        public static readonly string ACAD_PLUGINS_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";

        /// <summary>
        /// Registry.
        /// </summary>
        public const string REVU_IS_BLUE_KEY = "IsBlue";

        /// <summary>
        /// Registry.
        /// </summary>
        public const string INSTALL_FOLDER = "InstallFolder";

        /// <summary>
        /// Registry.
        /// </summary>
        public const string COMMON_FILES_FOLDER = "CommonFilesFolder";

        /// <summary>
        /// Path
        /// </summary>
        internal const string STAPLER_SUBPATH = @"\Stapler.exe";

        /// <summary>
        /// Path
        /// </summary>
        internal const string LNK_REVU = "Mirilix Revu";

        /// <summary>
        /// Ext
        /// </summary>
        internal const string LNK_EXT = ".lnk";

        /// <summary>
        /// Registry value.
        /// </summary>
        public const string VERSION = "Version";

        /// <summary>
        /// Registry value.
        /// </summary>
        public const string VERSION_ACAD = "VersionACAD";

        /// <summary>
        /// Registry value.
        /// </summary>
        public const string VERSION_SW = "VersionSW";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string PRIMARY_CODE = "PrimaryCode";
        
        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_PROMPTFORFILENAME = "PromptForFileName";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_DELETETEMPPSFILE = "DeleteTargetPs";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_OPENINVIEWER = "OpenInViewer";
        
        /// <summary>
        /// Registry value.
        /// </summary>
        public const string STAPLER_CONTEXT_MENU_HANDLER = "StaplerContextMenuHandler";

        /// <summary>
        /// Registry value.
        /// </summary>
        public const string BREW_DEFAULT_PAGE_SIZE = "DefaultPageSize";

        /// <summary>
        /// Default.
        /// </summary>
        internal static readonly string BREW_DEFAULT_DEFAULT_PAGE_SIZE = CoreLoc.Translated.DefaultPrinterPageSize;
        
        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_USE_LAST_FOLDER = "UseLastFolder";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_PROJECTS_FOLDER = "ProjectsFolder";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_DEFAULT_PROMPTFORFILENAME = "1";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_DEFAULT_DELETETEMPPSFILE = "1";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_DEFAULT_OPENINVIEWER = "1";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string DEFAULT_STAPLER_CONTEXT_MENU_HANDLER = "1";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal const string BREW_DEFAULT_USE_LAST_FOLDER = "0";

        /// <summary>
        /// Registry value.
        /// </summary>
        internal static readonly string BREW_DEFAULT_PROJECTS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    }
}
