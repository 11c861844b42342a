using System;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Constants for use in Brewery.
	/// </summary>
	public static class BreweryConst
	{
        /// <summary>
        /// Reads the brand at type initialization, so the key includes the product year from
        /// UtilitiesFactory.
        /// </summary>
        public static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";
		/// <summary>
		/// Upper limit of the allowed resolution range, whose lower limit is MIN_DPI.
		/// </summary>
		public const int MAX_DPI = 3200; //  (was originally 1600) Upped to 3200 in 9.0, since 72 pdfpt == 1 in is capped in size at only 16in
		public const int MIN_DPI = 4;
		public const int PROCESS_MAX_SIZE = 1000;

		/// <summary>
		/// The trailing backslash lets callers append a file name directly.
		/// </summary>
		public const string TEMP_MIRILIX_FOLDER =  @"Mirilix Software\";

		public static string DOCINFO_PRODUCER = UtilitiesFactory.Worker.GetBrand().BrewProducer;
        public static string MIRILIX_DEFAULT_PRINTER_NAME = UtilitiesFactory.Worker.GetBrand().PrinterName;

		public const string FILENAME_NETCONFIG = @"Netcfg.Reg";

		public const string FILENAME_PTR_PAGE = @"prtPages.xml";


        public const string MIRILIX_PRINTER_DRIVER = "MirilixPSDriver";
        public const string MIRILIX_PORT_NAME = "MIRILIXPORT";
        public const string PRINTER_DRIVER_KEY = "Printer Driver";

        #region Registry Constants
        // Registry keys--constants used to set the defaults in the Brewery DIALOGS

        public const string BREW_DEFAULT_OPENINVIEWER = "1";
        /// <summary>
        /// Dialog defaults are stored as strings, where "1" means on and "0" means off.
        /// </summary>
        public const string BREW_DEFAULT_DELETETARGETPS = "1";
        public const string BREW_DEFAULT_PROMPTFORSETTINGS = "0";
        public const string BREW_DEFAULT_PROMPTFORFILENAME = "1";

        public const string BREW_DEFAULT_SHOW_ADVANCED = "0";
        public const string BREW_DEFAULT_CONVERTER = "0";
        /// <summary>
        /// A job-options file name that is looked up by name, not a full path.
        /// </summary>
        public const string BREW_DEFAULT_JOBOPTIONS = "Standard Document.JobOptions";
        public const string BREW_DEFAULT_DELETESOURCEPS = "1";  // Delete any source .ps files
        public const string BREW_DEFAULT_LINE_QUALITY = "0";
        public const string BREW_DEFAULT_FILETYPE_EXT = ".pdf";

        public const string BREW_DEFAULT_COLOR_DEPTH = "4";     //Default color depth
        /// <summary>
        /// "0" converts each PostScript file separately instead of joining them.
        /// </summary>
        public const string BREW_DEFAULT_APPEND_MODE = "0"; //Convert each .PS file separately, do not append
        #endregion

    }
}
