using Mirilix.Core.SharedUtilities;
using Mirilix.Interop.acad;
using static Mirilix.Plugin.Localization.CoreLoc;
using SelviDex;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// ACad Page Setup
    /// </summary>
    public class AcadPageSetup242 : AcadPageSetup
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
        /// Uses the same driver file names as the 24.1 page setup, so the same installed PC3 files
        /// serve both releases.
        /// </summary>
        internal override string Pc3PsPrinterHigh
        { get { return PC3_PS_PRINTER_HIGH; } }

        /// <summary>
        /// The override name is spelled as the base class declares it; keep it as it is, or it no
        /// longer overrides.
        /// </summary>
        internal override string Pc3PsPrinerMed
        { get { return PC3_PS_PRINTER_MED; } }

        internal override string Pc3PdfPrinterHigh
        { get { return PC3_PDF_PRINTER_HIGH; } }

        internal override string Pc3PdfPrinterMed
        { get { return PC3_PDF_PRINTER_MED; } }
    }
}
