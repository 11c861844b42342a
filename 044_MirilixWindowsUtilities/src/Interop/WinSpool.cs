using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.Windows.Utilities.Interop
{
    public static class WinSpool
    {
        private const string WINSPOOL_DRV = "winspool.drv";

        #region Printer Functions

        /// <summary>
        /// Closes a printer object.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Retrieves a handle to a printer or print server object.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);

        /// <summary>
        /// The DocumentProperties function retrieves or modifies printer initialization information or the printer configuration data.
        /// </summary>
        /// <returns>If the function succeeds, the return value is IDOK, which, used as an argument to either the DocumentProperties or ExtDeviceMode function, indicates that the user can configure printer options.</returns>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, DocumentPropertiesMode fMode);
        /// <summary>
        /// The DocumentProperties function retrieves or modifies printer initialization information or the printer configuration data.
        /// </summary>
        /// <returns>If the function succeeds, the return value is IDOK, which, used as an argument to either the DocumentProperties or ExtDeviceMode function, indicates that the user can configure printer options.</returns>
        [DllImport(WINSPOOL_DRV, SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern int DocumentPropertiesW(IntPtr hwnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, DocumentPropertiesMode fMode);

        /// <summary>
        /// The GetJob function retrieves job data for a print job.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        private static extern bool GetJob(IntPtr hPrinter, Int32 JobId, Int32 Level, IntPtr pJob, Int32 cbBuf, out Int32 pcbNeeded);

        /// <summary>
        /// Enumerates forms.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool EnumForms(IntPtr hPrinter, int Level, IntPtr pForm, int cbBuf, ref int pcbNeeded, ref int pcReturned);


        /// <summary>
        /// Returns information about a specified form.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool GetForm(IntPtr hPrinter, string pFormName, int Level, IntPtr pForm, int cbBuf, ref int pcbNeeded);


        /// <summary>
        /// Retrieves information about a specified printer.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool GetPrinter(IntPtr hPrinter, int Level, IntPtr pPrinter, int cbBuf, ref int pcbNeeded);


        /// <summary>
        /// Retrieves the capabilities of a printer driver.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int DeviceCapabilitiesW([MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, [MarshalAs(UnmanagedType.LPWStr)] string pPort, DeviceCapibilitiesFlag fwCapability, IntPtr pOutput, IntPtr pDevMode);


        #endregion

        #region Document Functions
        /// <summary>
        /// The StartDocPrinter function notifies the spooler that a document is to be spooled for printing.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern Int32 StartDocPrinter(IntPtr hPrinter, [MarshalAs(UnmanagedType.U4)] Int32 Level, [In] ref DOC_INFO_1 pDocInfo);


        /// <summary>
        /// The EndDocPrinter function ends a print job for the specified printer.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);


        /// <summary>
        /// The StartPagePrinter function notifies the spooler that a page is about to be spooled.
        /// Note: The graphics device interface (GDI) always includes this information when the application uses GDI to provide output.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);


        /// <summary>
        /// The WritePrinter function writes data to a printer or to a print job.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, [In] byte[] pBuf, [MarshalAs(UnmanagedType.U4)] int cdBuf, ref int pcWritten);


        /// <summary>
        /// The EndPagePrinter function notifies the spooler that the application is finished writing a page.
        /// Note: Every call to StartPagePrinter must have a corresponding call to EndPagePrinter.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);
        
        #endregion

        #region Data type methods

        /// <summary>
        /// Retrieves information about available data types for a specified print processor.
        /// </summary>
        [DllImport(WINSPOOL_DRV, SetLastError = true)]
        public static extern bool EnumPrintProcessorDatatypes(string pName, string pPrintProcessorName, int pLevel, IntPtr pDataTypes, int pBufSize, ref int pNeeded, ref int pReturned);

        /// <summary>
        /// Loops through all datatypes and returns a list of the valid print datatypes for a specifed printer
        /// </summary>
        public static List<string> GetDataTypes(string pPrinterName)
        {
            // Returns null when the printer has no key under the local machine Printers registry
            // path, when that key has no Print Processor value, when the spooler call fails, or on
            // any exception. A successful call that reports zero data types returns an empty list
            // instead.
            try
            {
                // Get the print processor (registry does not return it as lower case it seems to be case sensitive)
                var instance = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Printers\\" + pPrinterName);
                if (instance == null)
                {
                    return null;
                }

                // The processor name is passed to the spooler as read from the registry, without
                // changing its case.
                string printProcessor;
                try
                {
                    printProcessor = instance.GetValue("Print Processor") as string;
                }
                finally
                {
                    instance.Close();
                }
                if (string.IsNullOrEmpty(printProcessor))
                {
                    return null;
                }

                // Get the list of data types from unmanaged api
                int pBytesNeeded = 0;
                int pReturned = 0;
                // Size probe with no buffer. Its return value is ignored because only pBytesNeeded
                // matters here.
                EnumPrintProcessorDatatypes(null, printProcessor, 1, IntPtr.Zero, 0, ref pBytesNeeded, ref pReturned);
                IntPtr pAddr = IntPtr.Zero;

                // Allocate required bytes and obtain ptr to memory block
                pAddr = Marshal.AllocHGlobal(pBytesNeeded);

                try
                {
                    // The second call gets the buffer sized by the probe. pReturned then holds the
                    // number of entries written.
                    if (EnumPrintProcessorDatatypes(null, printProcessor, 1, pAddr, pBytesNeeded, ref pBytesNeeded, ref pReturned))
                    {
                        //Get the list of datatypes
                        List<string> lst = new List<string>();
                        // One instance is reused for every entry. Each PtrToStructure overwrites
                        // pName, and the string is added to the list before the next pass.
                        DATATYPES_INFO_1 pInfo = new DATATYPES_INFO_1();
                        for (int i = 0; i < pReturned; i++)
                        {
                            // Entries sit back to back from pAddr, each the size of
                            // DATATYPES_INFO_1 (one pointer). On 64-bit that is 8 bytes, so entry
                            // 2 starts at pAddr + 16.
                            Marshal.PtrToStructure(new System.IntPtr((pAddr.ToInt64() + (i * Marshal.SizeOf(typeof(DATATYPES_INFO_1))))), pInfo);
                            lst.Add(pInfo.pName);
                        }

                        return lst;
                    }
                    else
                    {
                        return null;
                    }
                }
                finally
                {
                    // Runs after the list is built. PtrToStructure has already copied each pName
                    // into a managed string by then.
                    Marshal.FreeHGlobal(pAddr);
                }
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// The GetJob function retrieves job data for a print job.
        /// </summary>
        public static JOB_INFO_1 GetJob(IntPtr hPrinter, Int32 JobId)
        {
            // Returns null when the job cannot be read at level 1 or any exception occurs.
            try
            {
                Int32 cbNeeded;
                // Size probe for level 1 (JOB_INFO_1). Only cbNeeded is used from it.
                GetJob(hPrinter, JobId, 1, IntPtr.Zero, 0, out cbNeeded);
                IntPtr jobInfo = IntPtr.Zero;
                // Allocate the enumerator buffer
                jobInfo = Marshal.AllocHGlobal(cbNeeded);
                try
                {
                    if (GetJob(hPrinter, JobId, 1, jobInfo, cbNeeded, out cbNeeded))
                    {
                        JOB_INFO_1 job = new JOB_INFO_1();
                        // The fields, including the strings, are marshaled into the managed object
                        // here, before the finally block frees the buffer.
                        Marshal.PtrToStructure(jobInfo, job);
                        return job;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(jobInfo);
                }
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// Mirrors the native level-1 data type entry, which holds a single string pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DATATYPES_INFO_1
        {
            public string pName;
        }


        /// <summary>
        /// PtrToStructure reads fields by position, so order and types must match the native
        /// JOB_INFO_1. Moving or adding a field shifts every later one. It is a class so
        /// PtrToStructure can fill an existing instance.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class JOB_INFO_1
        {
            public Int32 JobId;
            public string pPrinterName;
            public string pMachineName;
            public string pUserName;
            public string pDocument;
            public string pDatatype;
            public string pStatus;
            public Int32 Status;
            public Int32 Priority;
            public Int32 Position;
            public Int32 TotalPages;
            public Int32 PagesPrinted;
            public SYSTEMTIME Submitted;
        }


        /// <summary>
        /// Eight 16-bit fields, 16 bytes in all, in the order of the native SYSTEMTIME.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SYSTEMTIME
        {
            public UInt16 wYear;
            public UInt16 wMonth;
            public UInt16 wDayOfWeek;
            public UInt16 wDay;
            public UInt16 wHour;
            public UInt16 wMinute;
            public UInt16 wSecond;
            public UInt16 wMilliseconds;
        }


        /// <summary>
        /// The three strings are read in this order, so they must not be reordered.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DOC_INFO_1
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pDocName;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pOutputFile;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pDataType;
        }
        #endregion

        #region Enums
        /// <summary>
        /// Several names share one value: DM_UPDATE and DM_OUT_DEFAULT are both 1, DM_COPY and
        /// DM_OUT_BUFFER both 2, and so on. ToString of such a value may show either name. Input
        /// and output flags combine, e.g. DM_IN_BUFFER | DM_OUT_BUFFER = 10.
        /// </summary>
        [Flags]
        public enum DocumentPropertiesMode
        {
            NONE = 0,
            DM_UPDATE = 1, // 1 update printer initialization information and retrieves public Devmode and private Devmode.
            DM_OUT_DEFAULT = 1, // 1 - used in only some scenarios
            DM_COPY = 2,
            DM_OUT_BUFFER = 2, // 2 Retrieves printer initialization information and copies it into public Devmode.
            DM_PROMPT = 4, //4 (only valid when hWnd is a valid handle)
            DM_IN_PROMPT = 4,// 4 Displays a modal driver property sheet. As the user changes configuration options, the driver changes initialization information in the public Devmode.
            DM_MODIFY = 8, //Modifies printer initialization information based on the public Devmode and private Devmode.
            DM_IN_BUFFER = 8, // 8	Takes printer initialization information from the public Devmode.
        }

        /// <summary>
        /// Passed as the capability index, so each number must stay as the spooler defines it. The
        /// 16-bit underlying type is part of the call signature.
        /// </summary>
        public enum DeviceCapibilitiesFlag : short
        {
            DC_FIELDS = 1,
            DC_PAPERS = 2,
            DC_PAPERSIZE = 3,
            DC_MINEXTENT = 4,
            DC_MAXEXTENT = 5,
            DC_BINS = 6,
            DC_DUPLEX = 7,
            DC_SIZE = 8,
            DC_EXTRA = 9,
            DC_VERSION = 10,
            DC_DRIVER = 11,
            DC_BINNAMES = 12,
            DC_ENUMRESOLUTIONS = 13,
            DC_FILEDEPENDENCIES = 14,
            DC_TRUETYPE = 15,
            DC_PAPERNAMES = 16,
            DC_ORIENTATION = 17,
            DC_COPIES = 18,
            DC_BINADJUST = 19,
            DC_EMF_COMPLIANT = 20,
            DC_DATATYPE_PRODUCED = 21,
            DC_COLLATE = 22,
            DC_MANUFACTURER = 23,
            DC_MODEL = 24,
            DC_PERSONALITY = 25,
            DC_PRINTRATE = 26,
            DC_PRINTRATEUNIT = 27,
            DC_PRINTERMEM = 28,
            DC_MEDIAREADY = 29,
            DC_STAPLE = 30,
            DC_PRINTRATEPPM = 31,
            DC_COLORDEVICE = 32,
            DC_NUP = 33,
            DC_MEDIATYPENAMES = 34,
            DC_MEDIATYPES = 35
        }

        #endregion
    }
}
