/*
 * Page setup variant that names four fixed plotter configuration files, PostScript and PDF each at
 * high and medium resolution, and returns each one through the matching override of the base page
 * setup.
 */
using System.Xml.Serialization;

using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Logger;

namespace Mirilix.MilaVan
{
    public class AcadPageSetup24 : AcadPageSetup
    {
        /// <summary>
        /// AcadPlugin24 returns the same four names from literals of its own, so changing the names
        /// here does not change the ones it reports.
        /// </summary>
        internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
        internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";
        internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
        internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

        internal override string Pc3PsPrinterHigh
        {
            get { return PC3_PS_PRINTER_HIGH; }
        }

        internal override string Pc3PsPrinerMed
        {
            get { return PC3_PS_PRINTER_MED; }
        }

        internal override string Pc3PdfPrinterHigh
        {
            get { return PC3_PDF_PRINTER_HIGH; }
        }

        internal override string Pc3PdfPrinterMed
        {
            get { return PC3_PDF_PRINTER_MED; }
        }
    }
}
