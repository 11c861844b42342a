/*
 * Shared settings for the brewery code: DPI bounds, folder and file names, printer driver and port
 * names, and default registry values stored as strings. Three static fields are computed from
 * UtilitiesFactory.Worker.GetBrand() when the type is initialized, before first use. If that call
 * throws, using any of them fails with a TypeInitializationException.
 */
using System;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Brewery
{
    public static class BreweryConst
    {
        public const int MAX_DPI = 3200;
        public const int MIN_DPI = 4;
        public const int PROCESS_MAX_SIZE = 1000;
        /// <summary>
        /// Relative folder name with a trailing backslash.
        /// </summary>
        public const string TEMP_MIRILIX_FOLDER = @"Mirilix Software\";
        public const string FILENAME_NETCONFIG = "Netcfg.Reg";
        public const string FILENAME_PTR_PAGE = "prtPages.xml";
        public const string MIRILIX_PRINTER_DRIVER = "MirilixPSDriver";
        public const string MIRILIX_PORT_NAME = "MIRILIXPORT";
        public const string PRINTER_DRIVER_KEY = "Printer Driver";
        /// <summary>
        /// Static but not readonly, so it can be reassigned after initialization.
        /// </summary>
        public static string DOCINFO_PRODUCER = UtilitiesFactory.Worker.GetBrand().BrewProducer;

        #region Default Registry Settings
        /// <summary>
        /// Defaults are kept as strings, the flag-like ones as "0" or "1".
        /// </summary>
        public const string BREW_DEFAULT_OPENINVIEWER = "1";
        public const string BREW_DEFAULT_DELETETARGETPS = "1";
        public const string BREW_DEFAULT_PROMPTFORSETTINGS = "0";
        public const string BREW_DEFAULT_PROMPTFORFILENAME = "1";
        public const string BREW_DEFAULT_SHOW_ADVANCED = "0";
        public const string BREW_DEFAULT_CONVERTER = "0";
        public const string BREW_DEFAULT_JOBOPTIONS = "Standard Document.JobOptions";
        public const string BREW_DEFAULT_DELETESOURCEPS = "1";
        public const string BREW_DEFAULT_LINE_QUALITY = "0";
        public const string BREW_DEFAULT_FILETYPE_EXT = ".pdf";
        public const string BREW_DEFAULT_COLOR_DEPTH = "4";
        public const string BREW_DEFAULT_APPEND_MODE = "0";
        #endregion

        public static string MIRILIX_DEFAULT_PRINTER_NAME = UtilitiesFactory.Worker.GetBrand().PrinterName;

        /// <summary>
        /// The key path includes the brand's ProductYear and ends with a backslash.
        /// </summary>
        public static readonly String BREWERY_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";
    }
}
