using Mirilix.Admin.Library;
using Mirilix.Admin.Library.Plugin;
using Mirilix.Core.Registration;
using Mirilix.Windows.Utilities;
using System.Globalization;

namespace Mirilix.Admin.Library.Brewery
{
    /// <summary>
    /// A place to put miscellaneous constructs dealing with formatting information.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Global object to format numbers parsed from xml files according to
        /// the application's convention.
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US").NumberFormat;

        private SystemPrinter m_oPrinter;

        public SystemPrinter Printer
        {
            get { return m_oPrinter; }
        }

        public Utilities()
        {
            m_oPrinter = new SystemPrinter();
            m_oPrinter.DefaultPrinterName = BreweryConst.MIRILIX_DEFAULT_PRINTER_NAME;
            m_oPrinter.DriverName = "MirilixPSDriver";
            m_oPrinter.DefaultPortName = "MIRILIXPORT";
        }
    }
}
