/*
 * Declares winspool.drv entry points for opening printers, reading their settings, forms, jobs and
 * capabilities, and sending raw data to a print queue, with the native structures and flags they
 * take. A handle from OpenPrinter feeds the handle-based calls and is released with ClosePrinter.
 * Raw printing runs StartDocPrinter, StartPagePrinter, WritePrinter, EndPagePrinter and
 * EndDocPrinter in that order. GetDataTypes and GetJob use a two-call pattern: ask for the size,
 * allocate unmanaged memory, call again to fill it, copy into managed objects, free the memory,
 * and return null on any failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.Core.Utilities.Interop
{
    public static class WinSpool
    {
        private const string WINSPOOL_DRV = "winspool.drv";

        /// <summary>
        /// SetLastError lets callers read the failure code through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Binds exactly to the wide-character export; pd may be IntPtr.Zero, and on success
        /// hPrinter receives the handle.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "OpenPrinterW", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPWStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

        /// <summary>
        /// ANSI form with an 8-bit device name; DocumentPropertiesW below takes the same parameters
        /// with a Unicode name.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "DocumentProperties", SetLastError = true)]
        static public extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter,
        [MarshalAs(UnmanagedType.LPStr)] string pDeviceName,
        IntPtr pDevModeOutput, IntPtr pDevModeInput, DocumentPropertiesMode fMode);


        /// <summary>
        /// Each legacy name has an alias of equal value, and modes combine by OR, so DM_IN_BUFFER |
        /// DM_OUT_BUFFER is 10; NONE only asks for the needed DEVMODE size.
        /// </summary>
        [Flags]
        public enum DocumentPropertiesMode : int
        {
            NONE = 0,
            DM_UPDATE = 1,
            DM_OUT_DEFAULT = DM_UPDATE,
            DM_COPY = 2,
            DM_OUT_BUFFER = DM_COPY,
            DM_PROMPT = 4,
            DM_IN_PROMPT = DM_PROMPT,
            DM_MODIFY = 8,
            DM_IN_BUFFER = DM_MODIFY,
        }

        [DllImport(WINSPOOL_DRV, EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DocumentPropertiesW(IntPtr hwnd, IntPtr hPrinter,
            [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput,
            DocumentPropertiesMode fMode);


        /// <summary>
        /// Reached only through the public GetJob overload below, which manages the buffer.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "GetJob", SetLastError = true)]
        private static extern bool GetJob(IntPtr hPrinter, Int32 JobId, Int32 Level, IntPtr pJob, Int32 cbBuf, out Int32 pcbNeeded);

        /// <summary>
        /// Like GetForm and GetPrinter, call this first with a zero buffer to learn pcbNeeded, then
        /// again with a buffer of that size.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "EnumForms", SetLastError = true)]
        public static extern bool EnumForms(IntPtr hPrinter, Int32 Level, IntPtr pForm, Int32 cbBuf, ref Int32 pcbNeeded, ref Int32 pcReturned);

        [DllImport(WINSPOOL_DRV, EntryPoint = "GetForm", SetLastError = true)]
        public static extern bool GetForm(IntPtr hPrinter, string pFormName, Int32 Level, IntPtr pForm, Int32 cbBuf, ref Int32 pcbNeeded);

        [DllImport(WINSPOOL_DRV, EntryPoint = "GetPrinter", SetLastError = true)]
        public static extern bool GetPrinter(IntPtr hPrinter, Int32 Level, IntPtr pPrinter, Int32 cbBuf, ref Int32 pcbNeeded);

        /// <summary>
        /// Short-backed so it marshals as a 16-bit capability index; its values run from 1 to 35.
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
            DC_MEDIATYPES = 35,
        }

        [DllImport(WINSPOOL_DRV, EntryPoint = "DeviceCapabilitiesW", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int DeviceCapabilitiesW([MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, [MarshalAs(UnmanagedType.LPWStr)] string pPort, DeviceCapibilitiesFlag fwCapability, IntPtr pOutput, IntPtr pDevMode);

        /// <summary>
        /// Returns the new job id, or 0 on failure; Level 1 matches DOC_INFO_1.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "StartDocPrinter", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern int StartDocPrinter(IntPtr hPrinter, [MarshalAs(UnmanagedType.U4)] int Level, [In] ref DOC_INFO_1 pDocInfo);

        /// <summary>
        /// CharSet.Auto here and on StartDocPrinter keeps the string width the same on both sides.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DOC_INFO_1
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        };

        [DllImport(WINSPOOL_DRV, EntryPoint = "EndDocPrinter", SetLastError = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport(WINSPOOL_DRV, EntryPoint = "StartPagePrinter", SetLastError = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// cdBuf is the number of bytes taken from pBuf; pcWritten receives how many the spooler
        /// accepted.
        /// </summary>
        [DllImport(WINSPOOL_DRV, EntryPoint = "WritePrinter", SetLastError = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, [In] byte[] pBuf, [MarshalAs(UnmanagedType.U4)] int cdBuf, ref int pcWritten);

        [DllImport(WINSPOOL_DRV, EntryPoint = "EndPagePrinter", SetLastError = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport(WINSPOOL_DRV, EntryPoint = "EnumPrintProcessorDatatypes", SetLastError = true)]
        public static extern bool EnumPrintProcessorDatatypes(string pName, string pPrintProcessorName, int pLevel, IntPtr pDataTypes, int pBufSize, ref int pNeeded, ref int pReturned);

        /// <summary>
        /// Looks up the printer's print processor in the registry and lists its data types; returns
        /// null when the key or value is missing, when the second call fails, or when anything
        /// throws.
        /// </summary>
        public static List<string> GetDataTypes(string pPrinterName)
        {
            try
            {
                // OpenSubKey returns null when no key exists for this printer name.
                var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + pPrinterName);
                if (key == null)
                {
                    return null;
                }

                var printProcessor = key.GetValue("Print Processor") as string;
                key.Close();

                if (string.IsNullOrEmpty(printProcessor))
                {
                    return null;
                }

                var bufSize = 0;
                var needed = 0;
                // Size probe: bufSize receives the bytes required, and the variable named needed
                // receives the entry count, not a size.
                WinSpool.EnumPrintProcessorDatatypes(null, printProcessor, 1, IntPtr.Zero, 0, ref bufSize, ref needed);

                var pDataTypes = IntPtr.Zero;

                pDataTypes = Marshal.AllocHGlobal(bufSize);

                try
                {
                    if (WinSpool.EnumPrintProcessorDatatypes(null, printProcessor, 1, pDataTypes, bufSize, ref bufSize, ref needed) == true)
                    {
                        var dataTypes = new List<string>();
                        var datatypeInfo = new DATATYPES_INFO_1();

                        for (var i = 0; i < needed; ++i)
                        {
                            // Entries lie back to back, each the marshalled size of
                            // DATATYPES_INFO_1, so entry i starts i sizes in; the name is copied
                            // to a managed string before the buffer is freed.
                            Marshal.PtrToStructure(new IntPtr(pDataTypes.ToInt64() + (i * Marshal.SizeOf(typeof(DATATYPES_INFO_1)))), datatypeInfo);
                            dataTypes.Add(datatypeInfo.pName);
                        }
                        return dataTypes;
                    }
                }
                finally
                {
                    // Also runs after the return above; by then the list holds managed copies of
                    // every name.
                    Marshal.FreeHGlobal(pDataTypes);
                }
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// Reads the level-1 record for JobId from an open printer handle, or returns null when a
        /// call fails or throws.
        /// </summary>
        public static JOB_INFO_1 GetJob(IntPtr hPrinter, Int32 JobId)
        {
            try
            {
                Int32 dwNeeded;
                // Its result is ignored; only dwNeeded, the byte count of the record, is used.
                GetJob(hPrinter, JobId, 1, IntPtr.Zero, 0, out dwNeeded);

                IntPtr pJob = IntPtr.Zero;

                pJob = Marshal.AllocHGlobal(dwNeeded);

                try
                {
                    if (GetJob(hPrinter, JobId, 1, pJob, dwNeeded, out dwNeeded) == true)
                    {
                        JOB_INFO_1 job = new JOB_INFO_1();

                        // Copies the record, strings included, into the managed object before the
                        // finally frees pJob.
                        Marshal.PtrToStructure(pJob, job);
                        return job;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pJob);
                }
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// No CharSet is set here or on EnumPrintProcessorDatatypes, so both default to ANSI and
        /// pName matches the strings that call writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DATATYPES_INFO_1
        {
            public string pName;
        }


        [StructLayout(LayoutKind.Sequential)]
        public class JOB_INFO_1
        {
            public Int32 JobId;
            public String pPrinterName;
            public String pMachineName;
            public String pUserName;
            public String pDocument;
            public String pDatatype;
            public String pStatus;
            public Int32 Status;
            public Int32 Priority;
            public Int32 Position;
            public Int32 TotalPages;
            public Int32 PagesPrinted;
            public SYSTEMTIME Submitted;
        }

        /// <summary>
        /// Eight 16-bit fields in native order, holding the job's submission time within
        /// JOB_INFO_1.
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
    }
}
