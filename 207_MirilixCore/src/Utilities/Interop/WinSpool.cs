using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Mirilix.Core.Utilities.Interop;

public static class WinSpool
{
    private const string WINSPOOL_DRV = "winspool.drv";

    [DllImport(WINSPOOL_DRV, SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool ClosePrinter(IntPtr hPrinter);

    /// <summary>
    /// A handle opened here must be released with ClosePrinter.
    /// </summary>
    [DllImport(WINSPOOL_DRV, EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPWStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

    /// <summary>
    /// With a zero mode and a null output buffer this returns the byte size of the driver's
    /// DEVMODE, which the caller allocates before the real call.
    /// </summary>
    [DllImport(WINSPOOL_DRV, SetLastError =  true)]
    public static extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, DocumentPropertiesMode fMode);

    [DllImport(WINSPOOL_DRV, SetLastError =  true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern int DocumentPropertiesW(IntPtr hwnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, DocumentPropertiesMode fMode);

    // See here - https://msdn.microsoft.com/en-us/library/windows/desktop/dd162481(v=vs.85).aspx
    [Flags]
    public enum DocumentPropertiesMode
    {
        NONE            = 0,
        DM_UPDATE       = 1, // Requests the driver to update the specified device's environment and profile(s) to be consistent with the other specified parameters.
        DM_OUT_DEFAULT  = 1, // When the fMode parameter is set to zero, this value causes the information returned by the function to be based on the default driver initialization data contained in the registry. For example, if the pDevModeOutput member of the DEVMODE structure specifies the paper source, the user value (the default value specified by the user) is the value returned by the call to the function.
        DM_COPY         = 2, // Copies the device initialization information to the buffer pointed to by pDevModeOutput. If this value is not present, the function retrieves the current device settings from the user portion of the registry, but does not copy this information into the pDevModeOutput buffer.
        DM_OUT_BUFFER   = 2, // When the fMode parameter is set to zero, this value causes the user-defined driver initialization data specified in the user portion of the registry to be copied to the buffer pointed to by the pDevModeOutput member. If you call this function as follows: DocumentProperties(hDlg,hPrinter,pszDevice,pDM,NULL,DM_OUT_BUFFER); the user-defined data is returned in pDM.
        DM_PROMPT       = 4, // Displays the driver's modal property sheet. If fMode is zero, the calling application is blocked until that user dismisses the dialog box. If the call succeeds, the function returns a value greater than zero. If the call fails, the function returns a negative value. If the user cancels the print options, the return value is IDCANCEL.
        DM_IN_PROMPT    = 4, // Displays the driver's modal property sheet. If fMode is zero, the calling application is blocked until that user dismisses the dialog box. If the call succeeds, the function returns a value greater than zero. If the call fails, the function returns a negative value. If the user cancels the print options, the return value is IDCANCEL.
        DM_MODIFY       = 8, // Requests that the driver modify, but not update, the profile(s) to be consistent with the given parameters.
        DM_IN_BUFFER    = 8 // Requests that the driver modify, but not update, the profile(s) to be consistent with the given parameters.
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DOC_INFO_1
    {
        public string pDocName;
        public string pOutputFile;
        public string pDataType;
    }

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    private static extern bool GetJob(IntPtr hPrinter, int JobId, int Level, IntPtr pJob, int cbBuf, out int pcbNeeded);

    /// <summary>
    /// Same two-call pattern: a zero buffer size reports the bytes needed in pcbNeeded.
    /// </summary>
    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool EnumForms(IntPtr hPrinter, int Level, IntPtr pForm, int cbBuf, ref int pcbNeeded, ref int pcReturned);

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool GetForm(IntPtr hPrinter, string pFormName, int Level, IntPtr pForm, int cbBuf, ref int pcbNeeded);

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool GetPrinter(IntPtr hPrinter, int Level, IntPtr pPrinter, int cbBuf, ref int pcbNeeded);

    /// <summary>
    /// Backed by short because fwCapability is a 16-bit WORD in the native signature.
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

    /// <summary>
    /// With a null pOutput this returns the number of entries the capability would write, so
    /// callers can size the buffer. A return of -1 means failure or an unsupported capability.
    /// </summary>
    [DllImport(WINSPOOL_DRV, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    public static extern int DeviceCapabilitiesW([MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, [MarshalAs(UnmanagedType.LPWStr)] string pPort, DeviceCapibilitiesFlag fwCapability, IntPtr pOutput, IntPtr pDevMode);

    /// <summary>
    /// Returns the new job id, or zero on failure. The calls must run in order: StartDocPrinter,
    /// StartPagePrinter, WritePrinter, EndPagePrinter, EndDocPrinter.
    /// </summary>
    [DllImport(WINSPOOL_DRV, SetLastError = true, CharSet = CharSet.Auto)]
    [return : MarshalAs(UnmanagedType.U4)]
    public static extern int StartDocPrinter(nint hPrinter, [MarshalAs(UnmanagedType.U4)] int Level, [In] ref DOC_INFO_1 pDocInfo);

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool EndDocPrinter(nint hPrinter);

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool StartPagePrinter(nint hPrinter);

    /// <summary>
    /// pcWritten can come back smaller than cdBuf, so callers compare it with the count they asked
    /// to send.
    /// </summary>
    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool WritePrinter(nint hPrinter, [In] byte[] pBuf, [MarshalAs(UnmanagedType.U4)] int cdBuf,
                                           ref int pcWritten);

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool EndPagePrinter(nint hPrinter);

    [StructLayout(LayoutKind.Sequential)]
    internal class DATATYPES_INFO_1
    {
        public string pName;
    }

    [DllImport(WINSPOOL_DRV, SetLastError = true)]
    public static extern bool EnumPrintProcessorDatatypes(
        string pName,
        string pPrintProcessorName,
        int pLevel,
        IntPtr pDataTypes,
        int pBufSize,
        ref int pNeeded,
        ref int pReturned);

    /// <summary>
    /// Returns null when the printer has no registry key, no print processor value, the enumeration
    /// fails or anything throws. Otherwise it returns one name per supported data type, which may
    /// be an empty list.
    /// </summary>
    public static List<string> GetDataTypes(string pPrinterName)
    {
        // taken from:
        // http://stackoverflow.com/questions/3466144/how-can-i-get-the-list-of-supported-data-types-for-a-printer-using-c-sharp
        try
        {
            var printerKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + pPrinterName);
            if (printerKey == null)
            {
                return null;
            }

            // Name of the print processor that the data types are enumerated for.
            var printerProcessor = printerKey.GetValue("Print Processor") as string;
            printerKey.Close();
            if (string.IsNullOrEmpty(printerProcessor))
            {
                return null;
            }

            var numBytesNeeded = 0;
            var numDatatypesConfigured = 0;
            // Size query only: with a zero-length buffer the call fails but sets numBytesNeeded,
            // which sizes the allocation below. The second call then fills the buffer and sets the
            // entry count.
            EnumPrintProcessorDatatypes(null, printerProcessor, 1, IntPtr.Zero, 0, ref numBytesNeeded, ref numDatatypesConfigured);

            var pData = IntPtr.Zero;
            IntPtr returned_datatypes;
            pData = Marshal.AllocHGlobal(numBytesNeeded);
            returned_datatypes = pData;
            try
            {
                // A null server name asks the local machine. If this call fails, the method falls
                // through and returns null.
                if (EnumPrintProcessorDatatypes(null, printerProcessor, 1, pData, numBytesNeeded, ref numBytesNeeded, ref numDatatypesConfigured))
                {
                    var datatypes = new List<string>();

                    var di1 = new DATATYPES_INFO_1();

                    for (var i = 0; i < numDatatypesConfigured; i++)
                    {
                        // Each entry is one string pointer, so entry i sits at i times the pointer
                        // size: with 8-byte pointers, entry 2 starts 16 bytes in. PtrToStructure
                        // copies the string into a managed string, so reusing di1 keeps earlier
                        // list items intact and freeing the buffer afterwards is fine.
                        Marshal.PtrToStructure(new IntPtr(pData.ToInt64() + i * Marshal.SizeOf(typeof(DATATYPES_INFO_1))), di1);
                        datatypes.Add(di1.pName);
                    }

                    return datatypes;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(returned_datatypes);
            }
        }
        catch
        {
            // do nothing - just return null below
        }

        return null;
    }

    // This comes from https://docs.microsoft.com/en-us/windows/desktop/printdocs/job-info-1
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
    /// Returns null if the job cannot be read or anything throws.
    /// </summary>
    public static JOB_INFO_1 GetJob(nint hPrinter, int JobId)
    {
        try
        {
            int cbNeeded = 0;
            // Size query only: the return value is ignored because this call is expected to fail
            // while reporting the required size in cbNeeded.
            GetJob(hPrinter, JobId, 1, IntPtr.Zero, 0, out cbNeeded);
            
            IntPtr ptrJob = IntPtr.Zero;
            ptrJob = Marshal.AllocHGlobal(cbNeeded);
            try
            {
                if (GetJob(hPrinter, JobId, 1, ptrJob, cbNeeded, out cbNeeded))
                {
                    var job = new JOB_INFO_1();
                    // Copies the string fields out of ptrJob, so the returned object stays usable
                    // after the buffer is freed.
                    Marshal.PtrToStructure(ptrJob, job);
                    return job;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(ptrJob);
            }
        }
        catch
        {
            // do nothing
        }

        return null;
    }
}
