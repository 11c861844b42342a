/*
 * Reads capabilities of the printer named by a PDFPrintSetup. The port name is the one cached
 * value: it is fetched through DevmodeWrapper.GetPrinterInfo2 on first read and kept until
 * ClearPortName resets it. Paper sizes, maximum copies and collation each build a new
 * System.Drawing PrinterSettings pointed at the setup's current PrinterName. Those three therefore
 * follow a printer change without any reset, but each read queries the driver again.
 */
namespace Mirilix.Windows.PDF.PDFPrinting
{
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using Mirilix.Windows.PDF.PDFPrinting.Ticket;

    /// <summary>
    /// Queries capabilities of the selected printer.
    /// </summary>
    internal class PDFDeviceCapabilities
    {
        private object lockObject = new object();
        /// <summary>
        /// Only PrinterName is read from the setup, and it is read at each query rather than copied
        /// at construction.
        /// </summary>
        PDFPrintSetup pPrintSetup;

        /// <summary>
        /// Cache for PortName, where null means not yet fetched. The cache is not tied to a printer
        /// name, so it keeps the old port after PrinterName changes until ClearPortName is called.
        /// </summary>
        private string pPortName;

        // ---------------------------------------------------------------------
        public PDFDeviceCapabilities(PDFPrintSetup pPrintSetup)
        {
            this.pPrintSetup = pPrintSetup;
        }

        // ---------------------------------------------------------------------
        private static string GetPortName(string printerName)
        {
            // Looks up the printer's PRINTER_INFO_2 and returns only its port name.
            PRINTER_INFO_2 printerInfo2 = DevmodeWrapper.GetPrinterInfo2(printerName);
            return printerInfo2.pPortName;
        }

        // ---------------------------------------------------------------------
        public string PortName
        {
            get
            {
                if (pPortName == null)
                {
                    pPortName = GetPortName(pPrintSetup.PrinterName);
                }
                return pPortName;
            }
        }

        // ---------------------------------------------------------------------
        public void ClearPortName()
        {
            pPortName = null;
        }

        /// <summary>
        /// Returns every paper size the driver reports, in the driver's order; no entry is removed.
        /// </summary>
        public List<PageSize> FilterPageSizes()
        {
            var sizes = GetPageSizes();
            return sizes;
        }

        private List<PageSize> GetPageSizes()
        {
            var printerSettings = new PrinterSettings();
            printerSettings.PrinterName = pPrintSetup.PrinterName;
            var res = new List<PageSize>();
            foreach (PaperSize size in printerSettings.PaperSizes)
            {

                // RawKind 0, or any value from 256 up, is flagged as custom. For example, a
                // RawKind of 9 gives false and 256 gives true.
                bool custom = (size.RawKind == 0 || size.RawKind >= 256);
                var ps = new PageSize(custom);
                ps.index = (short)size.RawKind;
                ps.name = size.PaperName;
                // PaperSize reports hundredths of an inch, so width and height are stored
                // unchanged. The public PageSize constructor, by contrast, divides its inputs by
                // 2.54.
                ps.width = size.Width;
                ps.height = size.Height;
                res.Add(ps);
            }
            return res;
        }

        // ---------------------------------------------------------------------
        // The maximum number of printed copies you can assign per document
        // ---------------------------------------------------------------------
        public int MaxCopies
        {
            get
            {
                var printerSettings = new PrinterSettings();
                printerSettings.PrinterName = pPrintSetup.PrinterName;
                int ret = printerSettings.MaximumCopies;

                // -----------------------------------------------------------------
                return ret;
            }
        }

        // ---------------------------------------------------------------------
        // true if the printer's settings collate copies. Collation is when a document is printed in entirety
        // before a second copy is printed
        // ---------------------------------------------------------------------
        public bool CanCollate
        {
            get
            {
                var printerSettings = new PrinterSettings();
                printerSettings.PrinterName = pPrintSetup.PrinterName;
                return printerSettings.Collate;
            }
        }
    }
}
