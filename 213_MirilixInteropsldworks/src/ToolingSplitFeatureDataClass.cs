/*
 * Declares a COM-imported wrapper whose extern members forward to the native object created under
 * its Guid. Besides the selection-access members, it repeats one pattern for core, cavity and
 * parting surfaces: an int count getter, a getter that returns one Body2 for an int, and a setter
 * that passes an int with a Body2 reference. The dispatch ids for the three groups run 9 to 11, 12
 * to 14 and 15 to 17. No managed state links the groups.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("A972458F-EC07-4D11-872A-C5C207D6F580")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ToolingSplitFeatureDataClass : IToolingSplitFeatureData, ToolingSplitFeatureData
    {
        /// <summary>
        /// TopDoc is typed as ModelDoc2 here and, like Component, crosses as a typed interface
        /// pointer rather than IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern bool AccessSelections([In(), MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In(), MarshalAs(UnmanagedType.Interface)] Component2 Component);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void ReleaseSelectionAccess();
        /// <summary>
        /// Each count getter returns the native out-retval int, and a failing HRESULT raises an
        /// exception instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern int GetCoreSurfacesCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Body2 IGetCoreSurfaces([In()] int Count);
        /// <summary>
        /// BodyArr goes by reference as a single Body2 interface slot marked In, with Count as a
        /// separate int, and the cavity and parting setters below use the same shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void ISetCoreSurfaces([In()] int Count, [In()] [MarshalAs(UnmanagedType.Interface)] ref Body2 BodyArr);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern int GetCavitySurfacesCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Body2 IGetCavitySurfaces([In()] int Count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void ISetCavitySurfaces([In()] int Count, [In()] [MarshalAs(UnmanagedType.Interface)] ref Body2 BodyArr);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern int GetPartingSurfacesCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Body2 IGetPartingSurfaces([In()] int Count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void ISetPartingSurfaces([In()] int Count, [In()] [MarshalAs(UnmanagedType.Interface)] ref Body2 BodyArr);
    }
}
