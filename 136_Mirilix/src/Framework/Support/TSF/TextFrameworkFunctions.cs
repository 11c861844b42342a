/*
 * P/Invoke entry points into msctf.dll that create Text Services Framework manager objects. Each
 * function takes a single out parameter, marshaled as a COM interface, that receives the created
 * manager. The declarations name only the DLL, so the runtime binds each one by its method name.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Static, with no fields, so these calls share no managed state and need no set order.
    /// </summary>
    public static class TextFrameworkFunctions
    {
        /// <summary>
        /// Creates an instance of the TSF thread manager.
        /// </summary>
        /// <param name="pptim"></param>
        [DllImport("msctf.dll")]
        public static extern void TF_CreateThreadMgr([MarshalAs(UnmanagedType.Interface)] out ITfThreadMgr pptim);

        /// <summary>
        /// Creates a reference to the thread manager for the current thread.
        /// </summary>
        /// <param name="pptim"></param>
        [DllImport("msctf.dll")]
        public static extern void TF_GetThreadMgr([MarshalAs(UnmanagedType.Interface)] out ITfThreadMgr pptim);

        /// <summary>
        /// Receives the input-processor profiles manager as a COM interface.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern void TF_CreateInputProcessorProfiles([MarshalAs(UnmanagedType.Interface)] out ITfInputProcessorProfiles ppipr);

        /// <summary>
        /// Receives the display-attribute manager.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern void TF_CreateDisplayAttributeMgr([MarshalAs(UnmanagedType.Interface)] out ITfDisplayAttributeMgr ppdam);

        /// <summary>
        /// Receives the language-bar manager.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern void TF_CreateLangBarMgr([MarshalAs(UnmanagedType.Interface)] out ITfLangBarMgr pppbm);

        /// <summary>
        /// Receives the language-bar item manager.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern void TF_CreateLangBarItemMgr([MarshalAs(UnmanagedType.Interface)] out ITfLangBarItemMgr pplbim);

        /// <summary>
        /// Receives the category manager through the same out-interface pattern.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern void TF_CreateCategoryMgr([MarshalAs(UnmanagedType.Interface)] out ITfCategoryMgr ppcat);
    }
}
