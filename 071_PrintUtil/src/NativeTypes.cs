// The native Windows structures and handle types, and the C++ runtime start-up types, that the PrintUtil
// sources use. Layouts follow the Windows SDK headers.
using System;
using System.Runtime.InteropServices;

public struct HDC__ { public int unused; }

public struct HWND__ { public int unused; }

public struct HPEN__ { public int unused; }

public struct tagPOINT { public int x; public int y; }

public struct tagRECT { public int left; public int top; public int right; public int bottom; }

/// <summary>DEVMODEW; only the printer fields the code sets are named.</summary>
[StructLayout(LayoutKind.Explicit, Size = 220)]
public struct _devicemodeW
{
    [FieldOffset(72)] public uint dmFields;
    [FieldOffset(76)] public short dmOrientation;
    [FieldOffset(78)] public short dmPaperSize;
    [FieldOffset(86)] public short dmCopies;
    [FieldOffset(100)] public short dmCollate;
}

public unsafe struct _DOCINFOW
{
    public int cbSize;
    public char* lpszDocName;
    public char* lpszOutput;
    public char* lpszDatatype;
    public uint fwType;
}

public unsafe struct _PRINTER_DEFAULTSW
{
    public char* pDatatype;
    public _devicemodeW* pDevMode;
    public uint DesiredAccess;
}

public unsafe struct _PRINTER_INFO_2W
{
    public char* pServerName;
    public char* pPrinterName;
    public char* pShareName;
    public char* pPortName;
    public char* pDriverName;
    public char* pComment;
    public char* pLocation;
    public _devicemodeW* pDevMode;
    public char* pSepFile;
    public char* pPrintProcessor;
    public char* pDatatype;
    public char* pParameters;
    public void* pSecurityDescriptor;
    public uint Attributes;
    public uint Priority;
    public uint DefaultPriority;
    public uint StartTime;
    public uint UntilTime;
    public uint Status;
    public uint cJobs;
    public uint AveragePPM;
}

public unsafe struct _EXCEPTION_POINTERS
{
    public void* ExceptionRecord;
    public void* ContextRecord;
}

internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}

/// <summary>A gcroot holding a string: the GCHandle value kept in 32 bits.</summary>
internal struct ai { public int handle; }

namespace b
{
    internal static class Progress
    {
        internal enum State { NotStarted, Started, Finished }
    }

    /// <summary>A gcroot: the GCHandle value kept in 32 bits.</summary>
    internal struct am { public int handle; }

    /// <summary>Holds the load error message (a gcroot of a string, read as ai).</summary>
    internal struct LanguageSupport { public ai errorMessage; }

    internal sealed class ThisModule { }

    internal sealed class ModuleLoadException : Exception
    {
        internal Exception NestedException;

        internal ModuleLoadException(string message, Exception inner) : base(message, inner) { }
    }
}
