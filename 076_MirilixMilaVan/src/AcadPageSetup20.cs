/*
 * Page setup variant that supplies the names of four printer configuration files, PostScript and
 * PDF at high and medium resolution. It does so by overriding the base class's name properties
 * with the constants declared here. The file names are the same strings as those in
 * AcadPageSetup19.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using Mirilix.Interop.acad;
using SelviDex;


namespace Mirilix.MilaVan
{
  public class AcadPageSetup20 : AcadPageSetup
  {
    /// <summary>
    /// Each constant is returned by the matching override below; changing one here changes only
    /// this page setup class.
    /// </summary>
    internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
    internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";

    internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
    internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

    internal override string Pc3PsPrinterHigh
    {
      get { return MilaVan.AcadPageSetup20.PC3_PS_PRINTER_HIGH; }
    }

    internal override string Pc3PsPrinerMed
    {
      get { return MilaVan.AcadPageSetup20.PC3_PS_PRINTER_MED; }
    }

    internal override string Pc3PdfPrinterHigh
    {
      get { return MilaVan.AcadPageSetup20.PC3_PDF_PRINTER_HIGH; }
    }

    internal override string Pc3PdfPrinterMed
    {
      get { return MilaVan.AcadPageSetup20.PC3_PDF_PRINTER_MED; }
    }
  } //AcadPageSetup20
}
