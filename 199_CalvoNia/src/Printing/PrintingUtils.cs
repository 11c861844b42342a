using System;
using System.Runtime.InteropServices;

namespace CalvoNia.Printing
{
    /// <summary>
    /// The custom paper sizes (forms) of a Windows printer, as the print spooler keeps them.
    /// </summary>
    public static class PrintingUtils
    {
        /// <summary>
        /// Forms are changed only through a handle opened for administering the printer.
        /// </summary>
        private const int PRINTER_ACCESS_ADMINISTER = 0x4;
        private const int PRINTER_ACCESS_USE = 0x8;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype;
            public IntPtr pDevMode;
            public int DesiredAccess;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, ref PRINTER_DEFAULTS defaults);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr printer);

        [DllImport("winspool.drv", EntryPoint = "DeleteFormW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool DeleteForm(IntPtr printer, string formName);

        /// <summary>
        /// Deletes the printer's custom paper size of the given name. False when the printer cannot be
        /// opened or has no form of that name.
        /// </summary>
        public static bool DeleteCustomPaperSize(string printerName, string paperSizeName)
        {
            var defaults = new PRINTER_DEFAULTS { DesiredAccess = PRINTER_ACCESS_ADMINISTER | PRINTER_ACCESS_USE };
            if (!OpenPrinter(printerName, out IntPtr printer, ref defaults))
            {
                return false;
            }

            try
            {
                return DeleteForm(printer, paperSizeName);
            }
            finally
            {
                ClosePrinter(printer);
            }
        }
    }
}
