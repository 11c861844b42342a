/*
 * Queries a printer's capabilities through DeviceCapabilitiesW and wraps the results in small
 * managed types, next to the start-up and shutdown glue for a module that mixes native and managed
 * code. PaperList asks for each array in two calls, first for the count and then to fill a native
 * buffer from @new. It pairs the name, size and paper-number buffers by index into Paper objects,
 * appends them to a PrintUtil.List, and frees each buffer with delete. The lifecycle methods share
 * static state: the reference count cf, the exitCalled flag, GCHandle slots that hold error
 * messages, and exit-callback tables. ef runs only when a decrement brings cf to zero.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for its whole lifetime, so
    /// native code can hold a pointer to it. OnModuleUnload returns at once while initialized is 0,
    /// and it uses exitCalled as a one-shot latch.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int exitCalled;

    /// <summary>
    /// progressState1 to progressState4 are set back to NotStarted only by the matching Reset
    /// methods below.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State progressState4;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool shouldCallCommonExit;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State progressState2;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int initialized;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State progressState1;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State progressState3;

    /// <summary>
    /// The capacity of the app-domain exit table, set to 32 by _initatexit_app_domain together with
    /// the begin and end pointers.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.am rootHandle;

    /// <summary>
    /// The begin and end pointers of the app-domain exit table. When they are equal the table holds
    /// no entries, which is how _initatexit_app_domain leaves them.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    [System.Runtime.InteropServices.DllImport("winspool.drv", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int EnumPrintersW (uint flags, char* name, uint level, Byte* printerEnum, uint bufferSize, uint* bytesNeeded, uint* returned);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int DeleteObject (void* handle);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int RestoreDC (HDC__* hdc, int savedDC);

    [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int DrawTextW (HDC__* hdc, char* text, int length, tagRECT* rect, uint format);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int LineTo (HDC__* hdc, int x, int y);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int MoveToEx (HDC__* hdc, int x, int y, tagPOINT* point);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe void* SelectObject (HDC__* hdc, void* obj);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe HPEN__* CreatePen (int style, int width, uint color);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int SaveDC (HDC__* hdc);

    [System.Runtime.InteropServices.DllImport("winspool.drv", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int DeviceCapabilitiesW (char* device, char* port, System.UInt16 capability, char* output, _devicemodeW* devMode);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe void free (void* memory);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe HDC__* CreateDCW (char* driver, char* device, char* port, _devicemodeW* devMode);

    [System.Runtime.InteropServices.DllImport("winspool.drv", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int ClosePrinter (void* printer);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe void* malloc (uint size);

    [System.Runtime.InteropServices.DllImport("winspool.drv", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int DocumentPropertiesW (HWND__* hwnd, void* printer, char* deviceName, _devicemodeW* output, _devicemodeW* input, uint mode);

    [System.Runtime.InteropServices.DllImport("winspool.drv", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int OpenPrinterW (char* printerName, void** printer, _PRINTER_DEFAULTSW* defaults);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int wcscpy_s (char* destination, uint size, char* source);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint="free", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe void delete (void* memory);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int StartDocW (HDC__* hdc, _DOCINFOW* docInfo);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint="malloc", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe void* @new (uint size);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int GetDeviceCaps (HDC__* hdc, int index);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int EndPage (HDC__* hdc);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int StartPage (HDC__* hdc);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int EndDoc (HDC__* hdc);

    [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int DeleteDC (HDC__* hdc);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe void* _getFiberPtrId ();

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static void _amsg_exit (int code);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static void __security_init_cookie ();

    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static void Sleep (uint milliseconds);

    /// <summary>
    /// Every Report method throws a ModuleLoadException and never returns normally, so code placed
    /// after a call to one of them does not run.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static void ReportLoadFailure (string message, System.Exception inner) { throw new b.ModuleLoadException (message, inner); }

    [System.Security.SuppressUnmanagedCodeSecurity]
    public static void ReportLoadFailure (string message) { throw new b.ModuleLoadException (message, null); }

    [System.Security.SuppressUnmanagedCodeSecurity]
    public static void ReportFailure () { throw new b.ModuleLoadException (null, null); }

    /// <summary>
    /// The original failure becomes the InnerException, and the exception raised during cleanup is
    /// kept separately in NestedException, so neither is lost.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static void ReportNestedLoadFailure (System.Exception outer, System.Exception inner) { throw new b.ModuleLoadException ("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", outer) { NestedException = inner }; }

    /// <summary>
    /// The handler is subscribed to both DomainUnload and ProcessExit, so it can be invoked twice.
    /// OnModuleUnload guards against this with exitCalled.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static void RegisterUnloadHandler (System.EventHandler handler) { System.AppDomain.CurrentDomain.DomainUnload += handler; System.AppDomain.CurrentDomain.ProcessExit += handler; }

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static void _cexit ();

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public extern static unsafe int __FrameUnwindFilter (_EXCEPTION_POINTERS* pointers);

    internal unsafe static int MaxCopies (char* printer, char* port)
    {
        // Returns the DeviceCapabilitiesW result unchanged, so an error value from the call
        // reaches the caller as is.
        return (int)DeviceCapabilitiesW (printer, port, (ushort)18, (char*)null, (_devicemodeW*)null);
    }

    internal unsafe static bool IsColor (char* printer, char* port)
    {
        // Any nonzero result from the query counts as true.
        int isColor = DeviceCapabilitiesW (printer, port, (ushort)22, (char*)null, (_devicemodeW*)null) != 0 ? 1 : 0;
        return (byte)isColor != 0;
    }

    /// <summary>
    /// The three queries must describe the same papers in the same order, because the loop pairs
    /// entry i of each buffer. The loop runs once per paper number actually filled.
    /// </summary>
    internal unsafe static PrintUtil.List PaperList (char* printer, char* port)
    {
        PrintUtil.List list = new PrintUtil.List ();
        // Each paper-name slot is 64 wide characters. For example, 5 names give 320 chars, and the
        // shift below doubles that to 640 bytes.
        uint nameSlotChars = (uint)((int)DeviceCapabilitiesW (printer, port, (ushort)16, (char*)null, (_devicemodeW*)null) * 64);
        uint nameBufferBytes;
        // Doubling a value above int.MaxValue would overflow, so the byte count is clamped to
        // uint.MaxValue instead.
        if (nameSlotChars <= (uint)int.MaxValue)
            nameBufferBytes = nameSlotChars << 1;
        else
            nameBufferBytes = uint.MaxValue;
        char* nameBuffer = (char*)Module1.@new (nameBufferBytes);
        int namesFilled = (int)DeviceCapabilitiesW (printer, port, (ushort)16, nameBuffer, (_devicemodeW*)null);
        uint sizeCount = (uint)DeviceCapabilitiesW (printer, port, (ushort)3, (char*)null, (_devicemodeW*)null);
        uint sizeBufferBytes;
        // Each size entry is a tagPOINT of two 4-byte values, so the count is shifted left by 3,
        // that is multiplied by 8. 536870911 is the largest count whose product still fits in a
        // uint; larger counts are clamped.
        if (sizeCount <= 536870911U)
            sizeBufferBytes = sizeCount << 3;
        else
            sizeBufferBytes = uint.MaxValue;
        tagPOINT* sizeBuffer = (tagPOINT*)Module1.@new (sizeBufferBytes);
        uint sizesFilled = (uint)DeviceCapabilitiesW (printer, port, (ushort)3, (char*)sizeBuffer, (_devicemodeW*)null);
        uint paperNumberCount = (uint)DeviceCapabilitiesW (printer, port, (ushort)2, (char*)null, (_devicemodeW*)null);
        uint paperNumberBytes;
        // Paper numbers are 2-byte ushorts, so the count is doubled, with the same clamp as for
        // names.
        if (paperNumberCount <= (uint)int.MaxValue)
            paperNumberBytes = paperNumberCount << 1;
        else
            paperNumberBytes = uint.MaxValue;
        System.UInt16* paperNumberBuffer = (System.UInt16*)Module1.@new (paperNumberBytes);
        int paperNumbersFilled = (int)DeviceCapabilitiesW (printer, port, (ushort)2, (char*)paperNumberBuffer, (_devicemodeW*)null);
        int paperIndex = 0;
        if (0 < paperNumbersFilled)
        {
            char* namePtr = nameBuffer;
            do
            {
                // Builds a Paper from three parts. The name is read as a null-terminated string
                // starting at the current slot. The size uses the two 4-byte values at byte
                // offsets i*8 and i*8+4. The paper number is the ushort at byte offset i*2.
                list.@add (new PrintUtil.Paper (new string (namePtr), new PrintUtil.Size (*(uint*)((byte*)sizeBuffer + paperIndex * 8), *(uint*)((byte*)sizeBuffer + paperIndex * 8 + 4)), *(ushort*)((byte*)paperNumberBuffer + paperIndex * 2)));
                paperIndex = paperIndex + 1;
                // Moves to the next name slot: 64 chars times 2 bytes is 128 bytes.
                namePtr = (char*)((byte*)namePtr + 128);
            }
            while (paperIndex < paperNumbersFilled);
        }
        // All three buffers are freed before returning. The Paper objects hold managed copies, not
        // pointers into these buffers.
        Module1.delete ((void*)sizeBuffer);
        Module1.delete ((void*)nameBuffer);
        Module1.delete ((void*)paperNumberBuffer);
        return list;
    }

    internal unsafe static int DrawText (HDC__* hdc, char* lpchText, int cchText, tagRECT* lprc, uint format)
    {
        // A thin pass-through: every argument goes to DrawTextW unchanged, and its return value
        // comes back unchanged.
        return Module1.DrawTextW (hdc, lpchText, cchText, lprc, format);

    }

    internal static bool IsDllMainReasonValid()
    {
        // uint.MaxValue marks a DllMain reason that has not been recorded.
        int isValid = Module1.__native_dllmain_reason != uint.MaxValue ? 1 : 0;
        return (byte)isValid != 0;
    }

  	internal static bool IsDllMainReasonAttach()
	{
        int isAttach = Module1.__native_dllmain_reason == 1U ? 1 : 0;
        return (byte)isAttach != 0;
    }

    internal static bool IsDllMainReasonDetach()
    {
        int isDetach = Module1.__native_dllmain_reason == 0U ? 1 : 0;
        return (byte)isDetach != 0;
    }

    internal static bool IsVcclritReasonValid()
    {
        int isValid = Module1.__native_vcclrit_reason != uint.MaxValue ? 1 : 0;
        return (byte)isValid != 0;
    }

    /// <summary>
    /// Returns true when no DllMain reason is recorded or when a vcclrit reason is set. Otherwise
    /// it returns true only for reasons above 1: reason 0 or 1 gives false, and 2 gives true.
    /// </summary>
    internal static bool CrtNeedsInit()
    {
        if ((int)Module1.__native_dllmain_reason == -1 || (int)Module1.__native_vcclrit_reason != -1)
            return true;
        int needsInit = (uint)Module1.__native_dllmain_reason <= 1U ? 0 : 1;
        return (byte)needsInit != 0;
    }

    internal unsafe static int NoOpCallback(void *cookie)
    {
        // The callback does nothing but return 0. The KeepAlive call on a boxed constant has no
        // effect on the result.
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    internal static bool NeedsUninitialize()
    {
        // True in two cases: dj() holds while cc is false, or dk() holds while ce is false and the
        // startup state is still __uninitialized.
        int needsUninitialize = (dj() && !cc) || (dk() && !ce && Module1.__native_startup_state == __enative_startup_state.__uninitialized) ? 1 : 0;
        return (byte)needsUninitialize != 0;
    }

    internal static bool IsInitFlagSet()
    {
        return cd;
    }

    internal static void ResetInitialized ()
    {
        Module1.initialized = 0;
    }

    internal static void ResetExitCalled ()
    {
        Module1.exitCalled = 0;
    }

    internal static void ResetShouldCallCommonExit ()
    {
        Module1.shouldCallCommonExit = false;
    }

    internal static void ResetProgressState1 ()
    {
        Module1.progressState1 = b.Progress.State.NotStarted;
    }

    internal static void ResetProgressState2 ()
    {
        Module1.progressState2 = b.Progress.State.NotStarted;
    }

    internal static void ResetProgressState3 ()
    {
        Module1.progressState3 = b.Progress.State.NotStarted;
    }


    internal static void ResetProgressState4 ()
    {
        Module1.progressState4 = b.Progress.State.NotStarted;
    }


    /// <summary>
    /// Stores the message in the handle slot first, so a later GetHandleString on the same object
    /// reports this text, and then calls dn.
    /// </summary>
    internal unsafe static void OnDefaultDomainLoadFailure (b.LanguageSupport* languageSupport)
    {
        Module1.SetHandleString((ai*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.dn ();
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void OnUnloadRegistrationFailure (b.LanguageSupport* languageSupport)
    {
        // Stores the failure message before registering, so that if RegisterUnloadHandler throws,
        // the slot already describes this stage.
        Module1.SetHandleString((ai*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        Module1.RegisterUnloadHandler (new System.EventHandler(Module1.OnModuleUnload));
    }

    internal static void RunAppExitCallback ()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// The order matters here. _exit_callback runs first, then _cexit runs only when cn is set, and
    /// both cn and the startup state are reset together so a later check does not see a
    /// half-torn-down CRT. Returns 0 to fit the cookie-callback signature.
    /// </summary>
    internal unsafe static int UninitializeDomain (void *cookie)
    {
        Module1._exit_callback ();
        Module1.cc = false;
        if (Module1.cn)
        {
            Module1._cexit ();
            Module1.__native_startup_state = __enative_startup_state.__uninitialized;
            Module1.cn = false;
        }
        Module1.ce = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnModuleUnload (object source, System.EventArgs arguments)
    {
        // Does nothing until initialized is set. The Interlocked.Exchange lets only the first of
        // the DomainUnload and ProcessExit invocations go on; any later call sees 1 and returns.
        if ((int)Module1.initialized == 0)
            return;
        if (System.Threading.Interlocked.Exchange (ref Module1.exitCalled, 1) != 0)
            return;
        // The decrement result is taken before the app exit callback runs. The callback always
        // runs, but ef runs only for the call that brought cf to zero. For example, with cf at 2
        // the count drops to 1 and ef is skipped.
        int isLastReference = System.Threading.Interlocked.Decrement (ref Module1.cf) == 0 ? 1 : 0;
        Module1._app_exit_callback ();
        if ((byte)isLastReference == 0)
            return;
        Module1.ef ();
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal unsafe static void OnDomainInitFailureCleanup (b.LanguageSupport* languageSupport, System.Exception currException)
    {
        // Undoes the increment made in OnDomainInitFailure. Any exception thrown here is rethrown
        // as a nested load failure that carries both the original and the new exception.
        try
        {
            int isLastReference = System.Threading.Interlocked.Decrement (ref Module1.cf) != 0 ? 0 : 1;
            Module1.RunAppExitCallback ();
            if (isLastReference == 0)
                return;
            Module1.ef ();
        }
        catch (System.Exception ex)
        {
            Module1.ReportNestedLoadFailure (currException, ex);
        }
        catch
        {
            Module1.ReportNestedLoadFailure (currException, (System.Exception)null);
        }
    }


    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal unsafe static void OnDomainInitFailure (b.LanguageSupport* languageSupport)
    {
        // The flag records whether cf was incremented, so the catch blocks decrement only a count
        // that was actually raised.
        bool flag = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions ();
        try
        {
            // The message is set before any other work so that the catch blocks can always read a
            // meaningful text from the handle slot.
            Module1.SetHandleString ((ai*)languageSupport, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions ();
            try
            {}
            finally
            {
                System.Threading.Interlocked.Increment (ref cf);
                flag = true;
            }
            // Runs ec with the count already raised. If ec throws, the catch blocks undo the count
            // and then rethrow as a ModuleLoadException carrying the stored message.
            Module1.ec (languageSupport);
        }
        catch (System.Exception ex)
        {
            if (flag)
                Module1.OnDomainInitFailureCleanup (languageSupport, ex);
            // Cleanup must come before ReportLoadFailure because ReportLoadFailure always throws.
            Module1.ReportLoadFailure (Module1.GetHandleString ((ai*)languageSupport), ex);
        }
        catch
        {
            if (flag)
                Module1.OnDomainInitFailureCleanup (languageSupport, (System.Exception)null);
            Module1.ReportLoadFailure (Module1.GetHandleString ((ai*)languageSupport), (System.Exception)null);
        }
    }

    /// <summary>
    /// Must be called before SetHandleString or GetHandleString are used on the same object,
    /// because those read the GCHandle that AllocHandle stores.
    /// </summary>
    internal unsafe static b.LanguageSupport* InitLanguageSupport (b.LanguageSupport* languageSupport)
    {
        Module1.AllocHandle ((ai*)languageSupport);
        return languageSupport;
    }

    internal unsafe static void DestroyLanguageSupport (b.LanguageSupport* languageSupport)
    {
        Module1.FreeHandle ((ai*)languageSupport);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ai* AllocHandle (ai* handle)
    {
        // Allocates a normal GCHandle with a null target and stores its value in the first 4 bytes
        // of the object. The target is filled in later by SetHandleString.
        System.IntPtr gchandle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*) handle = (int)gchandle;
        return handle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeHandle (ai* handle)
    {
        // Frees the handle and zeroes the slot. The slot must hold a live handle: converting a
        // zero IntPtr to a GCHandle throws InvalidOperationException.
        System.IntPtr gchandle = new System.IntPtr(*(int*) handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle) gchandle;
        gcHandle.Free();
        *(int*) handle = 0;
    }


    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ai* SetHandleString (ai* handle, string value)
    {
        System.IntPtr gchandle = new System.IntPtr(*(int*) handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)gchandle;
        // Replaces only the target. The handle itself stays the same, so calling this several
        // times does not leak handles.
        gcHandle.Target = (object) (string) value;
        return handle;
    }

    internal unsafe static string GetHandleString(ai* handle)
    {
        System.IntPtr gchandle = new System.IntPtr(*(int*) handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle) gchandle;
        // Returns null when no string has been stored since AllocHandle.
        return (string) gcHandle.Target;
    }

    internal unsafe static void RegisterAppDomainExit ()
    {
        Module1._atexit_m_appdomain ((delegate*<void>)(&eu));
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bool AcquireLock()
    {
        // Calls ep only when eq reports false, then asks eq again, so the result reflects the
        // state after the attempt.
        if (!Module1.eq())
            Module1.ep();
        return Module1.eq();
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        // Returns 0 when AcquireLock fails and leaves the table pointers untouched. On success it
        // returns 1.
        bool flag = true;
        int result = 0;
        if (AcquireLock() == flag)
        {
            // A 128-byte block with a recorded capacity of 32. Setting begin (cv) and end (cu) to
            // the same address marks the table as empty.
            System.IntPtr tableMemory = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            cv = (delegate*<void>*)tableMemory.ToPointer();
            cu = cv;
            ct = 32U;
            result = 1;
        }
        return result;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when AcquireLock fails, and in that case it
        // does not allocate.
        if (!(AcquireLock() == true))
            return 1;
        System.IntPtr tableMemory = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
        Module1.__onexitbegin_app_domain = (delegate*<void>*)tableMemory.ToPointer();
        Module1.__onexitend_app_domain = (delegate*<void>*)tableMemory.ToPointer();
        Module1.__exit_list_size_app_domain = 32U;
        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void InitHandleRoot(b.am* root, object value)
    {
        *(int*) root = 0;
        Module1.fc(root, value);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static ValueType GetHandleValue(b.am* root)
    {
        // A zero slot means no handle, and the method returns null instead of converting zero,
        // which would throw.
        uint handleValue = (uint)*(int*) root;
        if ((int)handleValue != 0)
        {
            System.IntPtr gcHandle = new System.IntPtr(handleValue);
            return (ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(gcHandle);
        }
        else
            return (ValueType)null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        // The pointer's value is used as a metadata token, resolved against this module, and
        // turned into a native function pointer.
        return (delegate*<void*>)Module1.GetModuleHandle().ResolveMethodHandle ((int)(void*)methodToken).GetFunctionPointer ().ToPointer ();
    }
}

namespace PrintUtil
{
    /// <summary>
    /// Paper derives from this type, so papers chain directly through _next without separate node
    /// objects.
    /// </summary>
    public class ListNode
    {
        private ListNode _node;

        private ListNode _next;

        public ListNode()
        {
            _next = null;
        }

        public void setNext(ListNode node)
        {
            _next = node;
        }

        public ListNode node()
        {
            return _node;
        }

        public ListNode next()
        {
            return _next;
        }
    }

    public class List
    {
        private ListNode _head;

        private ListNode _tail;

        public List()
        {
            this._head = null;
            this._tail = null;
        }

        /// <summary>
        /// Appends at the tail in constant time. When the list is empty, the node becomes both head
        /// and tail. The node's own _next is left as it is.
        /// </summary>
        public void add(ListNode node)
        {
            if (_head != null)
            {
                this._tail.setNext(node);
                this._tail = node;
                return;
            }
            this._tail = node;
            this._head = node;
        }

        public ListNode head()
        {
            return this._head;
        }
    }

    public class Size
    {
        private uint _x;

        private uint _y;

        /// <summary>
        /// Copies both stored values from another Size, so the new object does not share state with
        /// the original.
        /// </summary>
        public Size(Size size)
        {
            this._x = size._x;
            this._y = size._y;
        }

        public Size(uint x, uint y)
        {
            this._x = x;
            this._y = y;
        }

        public uint height()
        {
            return this._x;
        }

        public uint width()
        {
            return this._y;
        }
    }

    public sealed class Paper : ListNode
    {
        /// <summary>
        /// These values are used with setOrientation. A new Paper starts at 1, which is Portrait.
        /// </summary>
        public const int Landscape = 0;

        public const int Portrait = 1;

        private Size _paper;

        private string _name;

        private int _orientation;

        private ushort _paperNum;

        public Paper(string name, Size paper, ushort paperNum)
        {
            // Orientation defaults to Portrait, and callers change it only through setOrientation.
            this._orientation = 1;
            this._paperNum = paperNum;
            this._name = (string) name;
            this._paper = paper;
        }

        public Size size()
        {
            return this._paper;
        }

        /// <summary>
        /// Returns the paper name as read from the driver, so the object prints as that name
        /// wherever it is shown as text.
        /// </summary>
        public sealed override string ToString()
        {
            return this._name;
        }

        public ushort paperNum()
        {
            return this._paperNum;
        }

        public int orientation()
        {
            return this._orientation;
        }

        public void setOrientation(int o)
        {
            this._orientation = o;
        }
    }
}
