using Mirilix.Core.SharedUtilities;
using Mirilix.Interop.acad;
using static Mirilix.Plugin.Localization.CoreLoc;
using SelviDex;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// ACad Page Setup
    /// </summary>
    public class AcadPageSetup241 : AcadPageSetup
    {
        /// <summary>
        /// Mirilix PS10 high resolution driver
        /// </summary>
        internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";

        /// <summary>
        /// Mirilix PS10 medium resolution driver
        /// </summary>
        internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";

        /// <summary>
        /// Mirilix PDF10 high resolution driver
        /// </summary>
        internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";

        /// <summary>
        /// Mirilix PDF10 medium resolution driver
        /// </summary>
        internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

        /// <summary>
        /// The strings are the same as in AcadPageSetup242, so both releases look for identical PC3
        /// file names.
        /// </summary>
        internal override string Pc3PsPrinterHigh
        { get { return PC3_PS_PRINTER_HIGH; } }

        /// <summary>
        /// The override name is spelled as the base class declares it; renaming it here would stop
        /// it overriding.
        /// </summary>
        internal override string Pc3PsPrinerMed
        { get { return PC3_PS_PRINTER_MED; } }

        internal override string Pc3PdfPrinterHigh
        { get { return PC3_PDF_PRINTER_HIGH; } }

        internal override string Pc3PdfPrinterMed
        { get { return PC3_PDF_PRINTER_MED; } }
    }
}
