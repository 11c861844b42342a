/*
 * Gives the page setup base class four PC3 file names, PostScript and PDF at high and medium
 * resolution, each property returning its matching constant.
 */
namespace Mirilix.MilaVan
{
    public class AcadPageSetup23 : AcadPageSetup
	{
        internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
        internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";
        internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
        internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

        internal override string Pc3PsPrinterHigh
        {
            get { return PC3_PS_PRINTER_HIGH; }
        }
        /// <summary>
        /// The name Pc3PsPrinerMed has to match the base member it overrides, so renaming it here
        /// alone breaks compilation.
        /// </summary>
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
