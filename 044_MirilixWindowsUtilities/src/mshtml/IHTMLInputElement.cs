/*
 * COM interface over an HTML input element that exposes its type, value and name as read-write
 * strings reached through fixed dispatch IDs. TypeIdentifier lets this local declaration count as
 * equivalent to the interop type with the same Guid.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices.ComTypes;
using Mirilix.Core.Utilities.Web;

namespace mshtml
{
    /// <summary>
    /// Copied from Microsoft.mshtml Editable clone
    /// </summary>
    [Guid("3050F5D2-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [ComImport]
    public interface IHTMLInputElement
    {
        /// <summary>
        /// The getter and setter carry the same DispId as the property, so both map to one COM
        /// property.
        /// </summary>
        [DispId(2000)]
        string type
        {
            // InternalCall means the runtime supplies the body through COM interop, and the string
            // comes back as a BSTR.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2000)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2000)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(-2147413011)]
        string value
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147413011)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147413011)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(-2147418112)]
        string name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147418112)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147418112)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
