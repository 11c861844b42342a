using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Mirilix.Hydra.Job.WindowHandler
{
    /// <summary>
    /// P/Invoke declarations for kernel32 and psapi process and module calls.
    /// </summary>
    public class Kernel32
    {
        /// <summary>
        /// Creates a thread that runs in the virtual address space of another process.
        /// </summary>
        /// <param name="hProcess">A handle to the process in which the thread is to be created. The handle must have the PROCESS_CREATE_THREAD, PROCESS_QUERY_INFORMATION, PROCESS_VM_OPERATION, PROCESS_VM_WRITE, and PROCESS_VM_READ access rights, and may fail without these rights on certain platforms, depending on the security descriptor of the target process.</param>
        /// <param name="lpThreadAttributes">A pointer to a SECURITY_ATTRIBUTES structure that specifies a security descriptor for the new thread and determines whether child processes can inherit the returned handle. If lpThreadAttributes is NULL, the thread gets a default security descriptor and the handle cannot be inherited. The default security descriptor is that of the calling process.</param>
        /// <param name="dwStackSize">The initial size of the stack, in bytes. The system rounds this value to the nearest page. If this parameter is 0 (zero), the new thread uses the default size for the executable.</param>
        /// <param name="lpStartAddress">A pointer to the application-defined function to be executed by the thread and represents the starting address of the thread in the remote process. The function must exist in the remote process. For more information, see ThreadProc.</param>
        /// <param name="lpParameter">A pointer to a variable to be passed to the thread function.</param>
        /// <param name="dwCreationFlags">The flags that control the creation of the thread.</param>
        /// <param name="lpThreadId">A pointer to a variable that receives the thread identifier. If this parameter is NULL, the thread identifier is not returned.</param>
        /// <returns>If the function succeeds, the return value is a handle to the new thread.</returns>
        /// <remarks>WindowType: WinBase.h (include Windows.h)</remarks>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr CreateRemoteThread(IntPtr hProcess, IntPtr lpThreadAttributes, int dwStackSize, ThreadDelegate lpStartAddress, IntPtr lpParameter, uint dwCreationFlags, ref IntPtr lpThreadId);

        /// <summary>
        /// Loads the specified module into the address space of the calling process. The specified module may cause other modules to be loaded. 
        /// </summary>
        /// <param name="lpFileName">The name of the module. This can be either a library module (a .dll file) or an executable module (an .exe file).</param>
        /// Return Value: If the function succeeds, the return value is a handle to the module.
        /// If the function fails, the return value is NULL. To get extended error information, call the GetLastError function.
        /// If the specified module is a DLL that has not been loaded for the calling process, the function calls the DLL's entry-point function, but does not call the entry-point function for any DLLs to which the specified DLL refers.
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        public static extern IntPtr LoadLibraryRemote(IntPtr lpFileName);

        /// <summary>
        /// Loads the specified module into the address space of the calling process. The specified module may cause other modules to be loaded. 
        /// </summary>
        /// <param name="lpFileName">The name of the module. This can be either a library module (a .dll file) or an executable module (an .exe file).</param>
        /// Return Value: If the function succeeds, the return value is a handle to the module.
        /// If the function fails, the return value is NULL. To get extended error information, call the GetLastError function.
        /// If the specified module is a DLL that has not been loaded for the calling process, the function calls the DLL's entry-point function, but does not call the entry-point function for any DLLs to which the specified DLL refers.
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Every handle from OpenProcess or CreateRemoteThread has to be passed here once;
        /// otherwise the handle stays open.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Copies the module path into lpFilename, limited to nSize characters. The StringBuilder
        /// must have at least that capacity.
        /// </summary>
        [DllImport("Psapi.dll", SetLastError = true)]
        public static extern uint GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, System.Text.StringBuilder lpFilename, int nSize);

        /// <summary>
        /// The access flags can be combined. A zero return means failure, and SetLastError keeps
        /// the reason.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(OpenProcessEnum dwDesiredAccess,
            [MarshalAs(UnmanagedType.Bool)]
            Boolean bInheritHandle, uint dwProcessId);


        /// <summary>
        /// Only the access rights listed here are declared for OpenProcess.
        /// </summary>
        public enum OpenProcessEnum : uint
        {
            /// <summary>
            /// Access right that allows querying information about the process.
            /// </summary>
            PROCESS_QUERY_INFORMATION = 0x0400,
            /// <summary>
            /// Access right that allows reading the memory of the process.
            /// </summary>
            PROCESS_VM_READ = 0x0010,
        }

        /// <summary>
        /// Signature of the thread start routine that is marshalled as a function pointer for
        /// CreateRemoteThread.
        /// </summary>
        public delegate IntPtr ThreadDelegate(IntPtr lpParameter);
    }
}
