// Module1: the C++/CLI module's native entry points that Functions and ManagedJSAutoCompartment call, and the
// engine's native types. The calls stay native: the engine's exports from the product's own "Mirilix Javascript
// Library.dll" and the C++ runtime's operator new/delete (msvcrt), both Windows only (the C++ entry names are the
// x64 ones).
using System.Runtime.InteropServices;
using System.Security;

namespace LorlaNia
{
    /// <summary>Opaque engine types: only their addresses are handled.</summary>
    public struct JSRuntime { }
    public struct JSContext { }
    public struct JSObject { }
    /// <summary>The engine's scope guard object (8 bytes: the saved compartment).</summary>
    public struct JSAutoCompartment { }

    public enum JSUseHelperThreads
    {
        JS_NO_HELPER_THREADS,
        JS_USE_HELPER_THREADS
    }

    internal static unsafe class Module1
    {
        private const string EngineLibrary = "Mirilix Javascript Library.dll";

        [DllImport(EngineLibrary, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern JSRuntime* JS_NewRuntime(uint maxbytes, JSUseHelperThreads useHelperThreads);

        [DllImport(EngineLibrary, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern JSContext* JS_NewContext(JSRuntime* rt, uint stackChunkSize);

        /// <summary>JSAutoCompartment::JSAutoCompartment(JSContext*, JSObject*): builds the guard in place.</summary>
        [DllImport(EngineLibrary, EntryPoint = "??0JSAutoCompartment@@QEAA@PEAUJSContext@@PEAVJSObject@@@Z", CallingConvention = CallingConvention.ThisCall)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern JSAutoCompartment* jh(JSAutoCompartment* @this, JSContext* cx, JSObject* target);

        /// <summary>JSAutoCompartment::~JSAutoCompartment(): leaves the compartment.</summary>
        [DllImport(EngineLibrary, EntryPoint = "??1JSAutoCompartment@@QEAA@XZ", CallingConvention = CallingConvention.ThisCall)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void ji(JSAutoCompartment* @this);

        /// <summary>operator new(size_t).</summary>
        [DllImport("msvcrt.dll", EntryPoint = "??2@YAPEAX_K@Z", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void* @new(ulong size);

        /// <summary>operator delete(void*).</summary>
        [DllImport("msvcrt.dll", EntryPoint = "??3@YAXPEAX@Z", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void delete(void* memory);
    }
}
