using System.Globalization;
using Mirilix.Brewery; // BreweryConst: the Brewery's own (129), the fuller copy of 099's Brewery/BreweryConst.cs


namespace Mirilix.Admin.Library.Brewery
{
    /// <summary>
    /// Builds the printer wrapper preset with the Mirilix default name, driver and port, ready for
    /// install, removal and page size sync.
    /// </summary>
    public class BrewUtilities
    {
        private SystemPrinter m_oPrinter;
        public SystemPrinter Printer
        {
            get { return m_oPrinter; }
        }

        /// <summary>
        /// Fixed en-US number format so page sizes in the XML parse with a dot decimal separator
        /// whatever the machine culture.
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US").NumberFormat; 

        public BrewUtilities()
        {
            m_oPrinter = new SystemPrinter();
            m_oPrinter.DefaultPrinterName = BreweryConst.MIRILIX_DEFAULT_PRINTER_NAME;
            m_oPrinter.DriverName = BreweryConst.MIRILIX_PRINTER_DRIVER;
            m_oPrinter.DefaultPortName = BreweryConst.MIRILIX_PORT_NAME;
        }
    }
}
