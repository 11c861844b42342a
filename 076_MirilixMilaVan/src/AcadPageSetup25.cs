/*
 * Gives the version-25 page setup its printer configuration file names: two PostScript and two
 * PDF, each at high and medium resolution. AcadPlugin25 reads the same constants, so both classes
 * report identical names.
 */
namespace Mirilix.MilaVan
{
    public class AcadPageSetup25 : AcadPageSetup
    {
        // printer names, including file extension
        internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
        internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";
        internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
        internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

        internal override string Pc3PsPrinterHigh => PC3_PS_PRINTER_HIGH;
        internal override string Pc3PsPrinerMed => PC3_PS_PRINTER_MED;
        internal override string Pc3PdfPrinterHigh => PC3_PDF_PRINTER_HIGH;
        internal override string Pc3PdfPrinterMed => PC3_PDF_PRINTER_MED;
    }
}
