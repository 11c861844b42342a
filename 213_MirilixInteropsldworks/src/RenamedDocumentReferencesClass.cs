/*
 * Forwards each extern member to a COM coclass by DispId and keeps no state in managed code.
 * Search, GetSearchPath and ReferencesArray take no arguments, and the last two return VARIANTs
 * the caller must unpack. The three string members send their argument as a BSTR and return a
 * bool.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("6D71095E-DB15-4AF9-A167-19664AA6129C"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class RenamedDocumentReferencesClass : IRenamedDocumentReferences, RenamedDocumentReferences
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Search();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetSearchPath();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object ReferencesArray();
        /// <summary>
        /// A failing HRESULT surfaces as a COMException, while a false result is simply returned as
        /// a value.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool AddSearchFolder([In, MarshalAs(UnmanagedType.BStr)] string Folder);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool RemoveSearchFolder([In, MarshalAs(UnmanagedType.BStr)] string Folder);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool RemoveReference([In, MarshalAs(UnmanagedType.BStr)] string Reference);
    }
}
