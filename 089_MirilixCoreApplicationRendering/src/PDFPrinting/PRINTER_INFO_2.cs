// The managed PRINTER_INFO_2 that DevmodeWrapper.GetPrinterInfo2 fills with Marshal.PtrToStructure from
// winspool's GetPrinter (level 2), and its Status flags. The field layout is the Windows SDK's PRINTER_INFO_2
// (as 071_PrintUtil/src/NativeTypes.cs's _PRINTER_INFO_2W), the status values those of 033_DradeZa's
// PRINTER_INFO_2_STATUS. A class (the callers return null for "no printer"); strings are ANSI like the
// GetPrinter import (035 WinSpool).
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    [StructLayout(LayoutKind.Sequential)]
    public class PRINTER_INFO_2
    {
        public string pServerName;
        public string pPrinterName;
        public string pShareName;
        public string pPortName;
        public string pDriverName;
        public string pComment;
        public string pLocation;
        public IntPtr pDevMode;
        public string pSepFile;
        public string pPrintProcessor;
        public string pDatatype;
        public string pParameters;
        public IntPtr pSecurityDescriptor;
        public uint Attributes;
        public uint Priority;
        public uint DefaultPriority;
        public uint StartTime;
        public uint UntilTime;
        public DradeZa.PDFPrinting.PRINTER_INFO_2_STATUS Status;
        public uint cJobs;
        public uint AveragePPM;
    }
}

namespace DradeZa.PDFPrinting
{
    /// <summary>PRINTER_INFO_2.Status bits (033_DradeZa/src/DradeZa/PDFPrinting.cs).</summary>
    [Flags]
    public enum PRINTER_INFO_2_STATUS : uint
    {
        PRINTER_STATUS_PAUSED = 0x00000001,
        PRINTER_STATUS_ERROR = 0x00000002,
        PRINTER_STATUS_PENDING_DELETION = 0x00000004,
        PRINTER_STATUS_PAPER_JAM = 0x00000008,
        PRINTER_STATUS_PAPER_OUT = 0x00000010,
        PRINTER_STATUS_MANUAL_FEED = 0x00000020,
        PRINTER_STATUS_PAPER_PROBLEM = 0x00000040,
        PRINTER_STATUS_OFFLINE = 0x00000080,
        PRINTER_STATUS_IO_ACTIVE = 0x00000100,
        PRINTER_STATUS_BUSY = 0x00000200,
        PRINTER_STATUS_PRINTING = 0x00000400,
        PRINTER_STATUS_OUTPUT_BIN_FULL = 0x00000800,
        PRINTER_STATUS_NOT_AVAILABLE = 0x00001000,
        PRINTER_STATUS_WAITING = 0x00002000,
        PRINTER_STATUS_PROCESSING = 0x00004000,
        PRINTER_STATUS_INITIALIZING = 0x00008000,
        PRINTER_STATUS_WARMING_UP = 0x00010000,
        PRINTER_STATUS_TONER_LOW = 0x00020000,
        PRINTER_STATUS_NO_TONER = 0x00040000,
        PRINTER_STATUS_PAGE_PUNT = 0x00080000,
        PRINTER_STATUS_USER_INTERVENTION = 0x00100000,
        PRINTER_STATUS_OUT_OF_MEMORY = 0x00200000,
        PRINTER_STATUS_DOOR_OPEN = 0x00400000,
        PRINTER_STATUS_SERVER_UNKNOWN = 0x00800000,
        PRINTER_STATUS_POWER_SAVE = 0x01000000,
    }
}
