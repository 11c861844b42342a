/*
 * Supplies four version-18 .pc3 printer file names to the AcadPageSetup base class through its
 * overrides: PostScript and PDF, each at high and medium resolution. AcadPlugin18 repeats the same
 * strings as separate literals, so renaming one copy leaves the other unchanged unless both are
 * edited.
 */
namespace Mirilix.MilaVan
{
    public class AcadPageSetup18 : AcadPageSetup
    {
        #region Fields

        internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
        internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";
        internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
        internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

        #endregion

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
