/*
 * Declares a managed class that wraps a COM object holding swept flange feature data. It has no
 * state of its own, and every member is an extern call forwarded through COM interop. Custom bend
 * allowance and gauge table parameters cross as IDispatch objects in both directions, so a value
 * returned by either getter has the type its matching setter accepts. Path type and error codes
 * come back as plain ints.
 */
namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// ComImport with the Guid lets new create the registered COM object. With
    /// ClassInterfaceType.None, the members are reached through the implemented interfaces rather
    /// than through a generated class interface.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("560835F9-250E-4958-BE6E-015B896F45CE")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class SweptFlangeFeatureDataClass : SweptFlangeFeatureData, ISweptFlangeFeatureData
    {
        /// <summary>
        /// Unlike the sweep data class, this class has no typed-interface variant, so both
        /// arguments must expose IDispatch. The bool crosses as a VARIANT_BOOL, and a failing
        /// HRESULT surfaces as an exception.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool AccessSelections([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object TopDoc, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Component);

        [global::System.Runtime.InteropServices.DispId(2)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseSelectionAccess();

        [global::System.Runtime.InteropServices.DispId(7)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetPathType();

        /// <summary>
        /// The result is an IDispatch object that callers must cast or late-bind.
        /// SetCustomBendAllowance takes the same kind of object, so a value read here can be passed
        /// back to it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(8)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object GetCustomBendAllowance();

        [global::System.Runtime.InteropServices.DispId(9)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetCustomBendAllowance([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object PBendData);

        /// <summary>
        /// Works like the bend allowance pair: the getter returns an IDispatch object and
        /// SetGaugeTableParameters accepts one, so a value read here has the type the setter takes.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(29)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object GetGaugeTableParameters();

        [global::System.Runtime.InteropServices.DispId(30)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetGaugeTableParameters([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object DispIn);

        /// <summary>
        /// Returns a plain int with no conversion, and its values are defined on the COM side.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(31)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetErrorCodes();
    }
}
