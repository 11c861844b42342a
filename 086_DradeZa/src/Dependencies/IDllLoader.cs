using System;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// PDF Dll loader
    /// </summary>
    public interface IDllLoader
    {
        /// <summary>
        /// A dependent Load Library Method
        /// </summary>
        /// <param name="dllFilePath">The DLL File Path</param>
        /// <returns>the DLL pointer</returns>
        IntPtr LoadLibrary(string dllFilePath);

        /// <summary>
        /// A dependent Get Proc Address method
        /// </summary>
        /// <param name="dllPointer">the DLL pointer</param>
        /// <param name="functionName">the function name</param>
        /// <returns></returns>
        IntPtr GetProcAddress(IntPtr dllPointer, string functionName);
    }
}
