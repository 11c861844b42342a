/*
 * Declares a dual COM interface made only of read/write properties, with no base interface and no
 * methods. Integer values cover the action, provider type, algorithm and key length, and BSTR
 * strings cover the rest. Each setter passes its value straight to the COM object, with no check
 * on the managed side.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("01AEF2A5-2F4E-4CB7-B726-742B3FB7BEB2")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSecurityParams
    {
        /// <summary>
        /// Action, ProviderType and Algorithm are plain int rather than enums, so the caller must
        /// supply the numeric codes the server expects, and nothing here limits them.
        /// </summary>
        int Action { [DispId(1)] get; [param: In] [DispId(1)] set; }

        string Password { [DispId(2)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(2)] set; }

        int ProviderType { [DispId(3)] get; [param: In] [DispId(3)] set; }

        string ProviderName { [DispId(4)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(4)] set; }

        int Algorithm { [DispId(5)] get; [param: In] [DispId(5)] set; }

        int KeyLength { [DispId(6)] get; [param: In] [DispId(6)] set; }

        string Subject { [DispId(7)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(7)] set; }

        string Issuer { [DispId(8)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(8)] set; }

        string SerialNumber { [DispId(9)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(9)] set; }

        string Comment { [DispId(10)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(10)] set; }

        string TimeServer { [DispId(11)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(11)] set; }
    }
}
