using Mirilix.Admin.Library.Properties;
using Mirilix.Core.Utilities.Dependencies;
using System;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Static readonly fields here are set in textual order when the class first initialises, so a
    /// failure in UtilitiesFactory.Worker.GetBrand() makes the whole class unusable, constants
    /// aside.
    /// </summary>
    public static class AdminConst
    {
        /// <summary>
        /// Backing cache for APP_NAME; being public, anything assigned here before the first read
        /// replaces the brand name.
        /// </summary>
        public static String s_sAppName;

        public static readonly String REG_KEY_MIRILIX_BASE = @"Software\Mirilix Software\";
        /// <summary>
        /// Keys built with ProductYear fix the year once per process; the _FMT variants take the
        /// year as {0} so other product years can be addressed.
        /// </summary>
        public static readonly String REG_KEY_MIRILIX = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}";
        public static readonly String REG_KEY_MIRILIX_WOW = @"SOFTWARE\Wow6432Node\Mirilix Software";
        public const String REG_KEY_OFFICE = @"Software\Microsoft\Office";
        public const String REG_KEY_OFFICE_WOW32 = @"Software\Wow6432Node\Microsoft\Office";
        public static readonly String REG_KEY_PLUGINS = $@"SOFTWARE\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins";
        public static readonly String REG_KEY_PLUGINS_FMT = @"SOFTWARE\Mirilix Software\{0}\Plugins";
        public static readonly String REG_KEY_PLUGINS_PLUGINS = $@"SOFTWARE\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Plugins";
        public static readonly String REG_KEY_PLUGINS_TABINS = $@"SOFTWARE\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Tabins";
        public static readonly String REG_KEY_APPLICATIONS_REVU = @"Applications\Revu.exe\shell\Open\command";
        /// <summary>
        /// The doubled braces survive interpolation as a literal {0}, so the result is still a
        /// format string, e.g. HKEY_LOCAL_MACHINE\Software\Mirilix Software\{0}\Licenses, to be
        /// filled with a year.
        /// </summary>
        public static readonly String REG_KEY_LICENSES_KEY_FMT = $@"HKEY_LOCAL_MACHINE\{REG_KEY_MIRILIX_BASE}{{0}}\Licenses";
        public static readonly String REG_KEY_LICENSES_REGISTERED_VALUE = "Registered";
        public static readonly String OFFICE_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Office";
        public static readonly String ADMIN_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Administrator";
        public static readonly String BREWERY_REG_KEY_FMT = @"Software\Mirilix Software\{0}\Brewery\V45";
        public static readonly String BREWERY_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Brewery\V45";
        public static readonly String BREWERY_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Brewery\V45\Plugins";
        public static readonly String BREWERY_IMAGERES_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Brewery\V45\ImageResolutions";
        public static readonly String BREWERY_IMAGERES_REG_KEY_WOW32 = $@"Software\Wow6432Node\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Brewery\V45\ImageResolutions";
        public static readonly String PRINTER_DRIVER_REG_KEY_FMT = @"Software\Mirilix Software\{0}\Brewery\V45\Printer Driver";
        public static readonly String REVU_PBPDF_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu";
        public static readonly string REVU_IS_BLUE_KEY = "IsBlue";
        public static readonly String SERVER_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Server";
        public static readonly String STAPLER_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Stapler";
        public static readonly String STAMPEDITOR_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\StampEditor";
        public static readonly String MEDIA_PLUGINS_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins\Media";

        public static readonly String REG_KEY_MIRILIX_BASE_MIP = @"Software\Mirilix Software\{0}\MIP";

        internal const String STAPLER_SUBPATH = @"\Stapler.exe";
        internal const string LNK_REVU = "Mirilix Revu";
        internal const String LNK_EXT = ".lnk";

        internal const String VERSION = "Version";
        internal const String VERSION_ACAD = "VersionACAD";
        internal const String VERSION_SW = "VersionSW";
        public const String INSTALL_FOLDER = "InstallFolder";
        internal const String PRIMARY_CODE = "PrimaryCode";

        internal const String BREW_PROMPTFORFILENAME = "PromptForFileName";
        internal const String BREW_DELETESOURCEPSFILE = "DeleteSourcePs";
        internal const String BREW_DELETETEMPPSFILE = "DeleteTargetPs";
        internal const String BREW_OPENINVIEWER = "OpenInViewer";
        internal const String STAPLER_CONTEXT_MENU_HANDLER = "StaplerContextMenuHandler";
        internal const String BREW_DEFAULT_PAGE_SIZE = "DefaultPageSize";
        internal const String BREW_USE_LAST_FOLDER = "UseLastFolder";
        internal const String BREW_PROJECTS_FOLDER = "ProjectsFolder";

        internal const String BREW_DEFAULT_PROMPTFORFILENAME = "1";
        internal const String BREW_DEFAULT_DELETESOURCEPSFILE = "0";
        internal const String BREW_DEFAULT_DELETETEMPPSFILE = "1";
        internal const String BREW_DEFAULT_OPENINVIEWER = "1";
        internal const String DEFAULT_STAPLER_CONTEXT_MENU_HANDLER = "1";
        /// <summary>
        /// Read from resources rather than a literal so the default page size can differ by
        /// culture.
        /// </summary>
        internal static readonly String BREW_DEFAULT_DEFAULT_PAGE_SIZE = Resources.DefaultPrinterPageSize;
        internal const String BREW_DEFAULT_USE_LAST_FOLDER = "0";
        /// <summary>
        /// Resolved once at type initialisation, so it reflects the Personal folder of the user
        /// running this process.
        /// </summary>
        internal static readonly String BREW_DEFAULT_PROJECTS_FOLDER = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        internal const String REVU_SHELL_KEY = @"RedlinePDFfile";
        internal const String REVU_SHELL_FDF_KEY = @"RedlineFDFfile";

        /// <summary>
        /// Shell change-notify event meaning a file association changed; sent after the shell keys
        /// below are rewritten so Explorer refreshes.
        /// </summary>
        internal const int SHCNE_ASSOCCHANGED = 0x08000000;
        /// <summary>
        /// Flag telling the shell the notify item arguments are ID lists; zero, so it adds no bits
        /// when combined.
        /// </summary>
        internal const int SHCNF_IDLIST = 0x0000;

        public static String APP_NAME
        {
            get
            {
                // Lazy fill; no lock, so concurrent first reads may both call GetBrand, which is
                // harmless as they store the same value. A null brand name is fetched again on
                // every read.
                if (s_sAppName == null)
                {
                    s_sAppName = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
                }

                return s_sAppName;
            }
        }
    }
}
