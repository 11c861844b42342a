/*
 * Supplies four pc3 printer configuration file names, PostScript and PDF at high and medium
 * resolution, through the overridden page setup properties; AcadNativeDoc21 and AcadPlugin21 both
 * create this class from CreatePageSetup.
 */
using System;

namespace Mirilix.MilaVan
{
    public class AcadPageSetup21 : AcadPageSetup
    {
        /// <summary>
        /// These constants are internal so AcadPlugin21 returns the same names without creating a
        /// page setup.
        /// </summary>
        internal const String PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
        internal const String PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";
        internal const String PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
        internal const String PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

        internal override string Pc3PsPrinterHigh
        {
            get { return AcadPageSetup21.PC3_PS_PRINTER_HIGH; }
        }

        internal override string Pc3PsPrinerMed
        {
            get { return AcadPageSetup21.PC3_PS_PRINTER_MED; }
        }

        internal override string Pc3PdfPrinterHigh
        {
            get { return AcadPageSetup21.PC3_PDF_PRINTER_HIGH; }
        }

        internal override string Pc3PdfPrinterMed
        {
            get { return AcadPageSetup21.PC3_PDF_PRINTER_MED; }
        }

    }
}
