// Members of Module1 that PrintUtil.cs calls. The printer functions (GetPrintersInfo, CreateDCEx, DrawTest)
// are the native half of PrintUtil, over the Windows calls declared in PrintUtil.cs; the rest is the C++
// runtime's start-up and exit state that PrintUtil.cs reads and writes.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Lists the local and connected printers (EnumPrintersW, level 2), one Printer each.
    /// </summary>
    internal unsafe static PrintUtil.List GetPrintersInfo()
    {
        PrintUtil.List list = new PrintUtil.List();
        uint needed = 0, returned = 0;
        // PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS; the first call only asks for the size.
        EnumPrintersW(6u, null, 2u, null, 0u, &needed, &returned);
        byte* buffer = (byte*)Module1.@new(needed);
        if (EnumPrintersW(6u, null, 2u, buffer, needed, &needed, &returned) != 0)
        {
            _PRINTER_INFO_2W* info = (_PRINTER_INFO_2W*)buffer;
            for (uint i = 0; i < returned; i++)
                list.@add(new PrintUtil.Printer(info[i].pPrinterName, info[i].pPortName, info[i].pDriverName));
        }
        Module1.delete(buffer);
        return list;
    }

    /// <summary>
    /// Creates a printer DC whose DEVMODE carries the paper number, orientation (Paper.Landscape
    /// or Paper.Portrait), copy count and collation.
    /// </summary>
    internal unsafe static PrintUtil.DeviceContext CreateDCEx(char* driver, char* name, ushort paperNum, int orientation, int numCopies, bool collate)
    {
        void* printer = null;
        _devicemodeW* devMode = null;
        if (OpenPrinterW(name, &printer, null) != 0)
        {
            int size = DocumentPropertiesW(null, printer, name, null, null, 0u);
            if (size > 0)
            {
                devMode = (_devicemodeW*)Module1.@new((uint)size);
                // DM_OUT_BUFFER fills the driver's current settings.
                if (DocumentPropertiesW(null, printer, name, devMode, null, 2u) > 0)
                {
                    // DM_ORIENTATION | DM_PAPERSIZE | DM_COPIES | DM_COLLATE
                    devMode->dmFields |= 0x1u | 0x2u | 0x100u | 0x8000u;
                    // DMORIENT_LANDSCAPE is 2, DMORIENT_PORTRAIT is 1.
                    devMode->dmOrientation = (short)(orientation == PrintUtil.Paper.Landscape ? 2 : 1);
                    devMode->dmPaperSize = (short)paperNum;
                    devMode->dmCopies = (short)numCopies;
                    devMode->dmCollate = (short)(collate ? 1 : 0);
                    // DM_IN_BUFFER | DM_OUT_BUFFER lets the driver merge and validate the changes.
                    DocumentPropertiesW(null, printer, name, devMode, devMode, 10u);
                }
            }
            ClosePrinter(printer);
        }
        HDC__* hdc = CreateDCW(driver, name, null, devMode);
        if (devMode != null)
            Module1.delete(devMode);
        return new PrintUtil.DeviceContext(hdc);
    }

    /// <summary>
    /// Draws a test page: a frame round the printable area, its diagonals and a centred line of
    /// text.
    /// </summary>
    internal unsafe static void DrawTest(HDC__* hdc)
    {
        int saved = SaveDC(hdc);
        int width = GetDeviceCaps(hdc, 8);
        int height = GetDeviceCaps(hdc, 10);
        HPEN__* pen = CreatePen(0, 1, 0u);
        SelectObject(hdc, pen);
        MoveToEx(hdc, 0, 0, null);
        LineTo(hdc, width - 1, 0);
        LineTo(hdc, width - 1, height - 1);
        LineTo(hdc, 0, height - 1);
        LineTo(hdc, 0, 0);
        LineTo(hdc, width - 1, height - 1);
        MoveToEx(hdc, width - 1, 0, null);
        LineTo(hdc, 0, height - 1);
        tagRECT rect;
        rect.left = 0;
        rect.top = 0;
        rect.right = width;
        rect.bottom = height;
        fixed (char* text = "PrintUtil test page")
        {
            // DT_CENTER | DT_VCENTER | DT_SINGLELINE
            DrawText(hdc, text, -1, &rect, 0x25u);
        }
        RestoreDC(hdc, saved);
        DeleteObject(pen);
    }

    // C++ runtime start-up state.
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    /// <summary>Per-process part initialised.</summary>
    internal static bool cc;
    /// <summary>Vtables initialised.</summary>
    internal static bool cd;
    /// <summary>Native part initialised.</summary>
    internal static bool ce;
    /// <summary>Native part started here, so it is torn down with _cexit.</summary>
    internal static bool cn;
    /// <summary>Count of loads holding the module.</summary>
    internal static int cf;
    /// <summary>Process exit table: start, end and size (in 4-byte slots, as _initatexit_m sets it).</summary>
    internal static unsafe delegate*<void>* cv;
    internal static unsafe delegate*<void>* cu;
    internal static uint ct;
    private static object atExitLock;

    /// <summary>
    /// Whether the module has per-process (dj) and native (dk) initialisers. Their tables are not
    /// part of the decompiled source, so the module has none of either.
    /// </summary>
    internal static bool dj() { return false; }

    internal static bool dk() { return false; }

    internal static bool eq() { return atExitLock != null; }

    internal static void ep() { Interlocked.CompareExchange(ref atExitLock, new object(), null); }

    /// <summary>Brings up the default domain's native and per-process parts where needed.</summary>
    internal static void dn()
    {
        if (!Module1.NeedsUninitialize())
            return;
        if (dk() && __native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initialized;
            ce = true;
            cn = true;
        }
        if (dj())
            cc = true;
    }

    /// <summary>Initialises the module for this domain; each step records its failure text first.</summary>
    internal unsafe static void ec(b.LanguageSupport* languageSupport)
    {
        Module1.OnDefaultDomainLoadFailure(languageSupport);
        Module1._initatexit_m();
        Module1._initatexit_app_domain();
        Module1.RegisterAppDomainExit();
        Module1.OnUnloadRegistrationFailure(languageSupport);
        Module1.initialized = 1;
    }

    /// <summary>Tears the module down in the default domain.</summary>
    internal unsafe static void ef()
    {
        Module1.UninitializeDomain(null);
    }

    /// <summary>Registered per domain: resets the module's fixed-address statics.</summary>
    internal static void eu()
    {
        Module1.ResetInitialized();
        Module1.ResetExitCalled();
        Module1.ResetShouldCallCommonExit();
        Module1.ResetProgressState1();
        Module1.ResetProgressState2();
        Module1.ResetProgressState3();
        Module1.ResetProgressState4();
    }

    /// <summary>Stores a new GCHandle to value in the root's 32-bit slot.</summary>
    internal unsafe static void fc(b.am* root, object value)
    {
        *(int*)root = (int)(IntPtr)GCHandle.Alloc(value);
    }

    internal unsafe static int _atexit_m_appdomain(delegate*<void> func)
    {
        return AddExit(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain, func);
    }

    internal unsafe static void _exit_callback()
    {
        RunExits(ref cv, ref cu, ref ct);
    }

    internal unsafe static void _app_exit_callback()
    {
        RunExits(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain);
    }

    /// <summary>Appends to an exit table, doubling it when full. Returns -1 if it was never set up.</summary>
    private unsafe static int AddExit(ref delegate*<void>* begin, ref delegate*<void>* end, ref uint size, delegate*<void> func)
    {
        if (begin == null)
            return -1;
        long used = end - begin;
        if (used >= size * 4L / sizeof(delegate*<void>))
        {
            IntPtr grown = Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(size * 8L));
            begin = (delegate*<void>*)grown.ToPointer();
            end = begin + used;
            size *= 2;
        }
        *end = func;
        end++;
        return 0;
    }

    /// <summary>Calls the table's entries last first, then frees it.</summary>
    private unsafe static void RunExits(ref delegate*<void>* begin, ref delegate*<void>* end, ref uint size)
    {
        if (begin == null)
            return;
        for (delegate*<void>* entry = end - 1; entry >= begin; entry--)
        {
            if (*entry != null)
                (*entry)();
        }
        Marshal.FreeHGlobal((IntPtr)begin);
        begin = null;
        end = null;
        size = 0;
    }
}
