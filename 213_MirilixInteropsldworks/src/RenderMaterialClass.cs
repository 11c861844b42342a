/*
 * Forwards each extern member of a COM coclass by DispId and has no managed fields, so every value
 * read or written lives in the COM object. Direction and centre values appear in two forms:
 * members taking a single double by out or ref, and the 2-suffixed members that pass X, Y and Z as
 * three separate doubles. Entities can be counted, read as a VARIANT or with an explicit Count,
 * added one at a time through IDispatch, or all removed at once.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("4434D3C8-11BD-4C32-93B4-1794741C59EB"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class RenderMaterialClass : IRenderMaterial, RenderMaterial
    {
        /// <summary>
        /// The marshaler hands back exactly one double here; the three-axis form is GetUDirection2.
        /// </summary>
        [DispId(22), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetUDirection(out double UDir);
        [DispId(23), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetUDirection([In] ref double UDir);
        [DispId(24), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetVDirection(out double VDir);
        [DispId(25), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetVDirection([In] ref double VDir);
        [DispId(26), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetCenterPoint(out double CenterPt);
        [DispId(27), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetCenterPoint([In] ref double CenterPt);
        [DispId(29), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetEntitiesCount();
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetEntities();
        /// <summary>
        /// Unlike GetEntities, this form takes an int Count and returns one IDispatch object rather
        /// than a VARIANT.
        /// </summary>
        [DispId(31), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public extern virtual object IGetEntities([In] int Count);
        /// <summary>
        /// Entity is marshaled as IDispatch, so the object passed must be exposable to COM through
        /// that interface; the bool comes from the COM member.
        /// </summary>
        [DispId(63), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool AddEntity([In, MarshalAs(UnmanagedType.IDispatch)] object Entity);
        [DispId(73), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void RemoveAllEntities();
        /// <summary>
        /// Both ids arrive through out parameters, so the method itself returns nothing.
        /// </summary>
        [DispId(78), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetMaterialIds(out int PWMaterialId1, out int PWMaterialId2);
        [DispId(79), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetUDirection2(out double UDir_X, out double UDir_Y, out double UDir_Z);
        [DispId(80), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetUDirection2([In] double UDir_X, [In] double UDir_Y, [In] double UDir_Z);
        [DispId(81), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetVDirection2(out double VDir_X, out double VDir_Y, out double VDir_Z);
        [DispId(82), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetVDirection2([In] double VDir_X, [In] double VDir_Y, [In] double VDir_Z);
        [DispId(83), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetCenterPoint2(out double CenterPt_X, out double CenterPt_Y, out double CenterPt_Z);
        [DispId(84), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetCenterPoint2([In] double CenterPt_X, [In] double CenterPt_Y, [In] double CenterPt_Z);
        [DispId(85), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetLinkedDisplayStates();
        /// <summary>
        /// DisplayStateNames crosses as a VARIANT and DisplayStateOption as a plain int whose
        /// meaning is decided on the COM side.
        /// </summary>
        [DispId(86), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool SetLinkedDisplayStates([In] int DisplayStateOption, [In, MarshalAs(UnmanagedType.Struct)] object DisplayStateNames);
    }
}
