/*
 * Declares a managed class that wraps a COM object holding sweep feature data. The class keeps no
 * state of its own, and each member is an extern call that the runtime forwards to the COM object
 * through interop. Reads and writes go straight to the unmanaged side, with nothing cached in
 * managed code. These cover wall thickness, two pairs of twist angles, guide curves, scope bodies
 * and the path alignment direction, so each call reflects the COM object's current state.
 */
namespace Mirilix.Interop.sldworks
{
    /// <summary>
    /// ComImport with the Guid makes new on this class create the COM object registered under that
    /// class ID. ClassInterfaceType.None means no class interface is generated, so callers reach
    /// the members through the implemented interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.Guid("D45B744B-DFDC-405C-AE88-6991FBBC44D2")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class SweepFeatureDataClass : SweepFeatureData, ISweepFeatureData
    {
        /// <summary>
        /// Takes typed interface pointers rather than IDispatch, unlike AccessSelections below. The
        /// bool crosses as a COM VARIANT_BOOL by default, and a failing HRESULT from the COM side
        /// surfaces as an exception rather than as a false return.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool IAccessSelections([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] ModelDoc2 TopDoc, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] Component2 Component);

        /// <summary>
        /// Does the same job as IAccessSelections, but both arguments are marshaled as IDispatch,
        /// so any object exposing IDispatch can be passed. The DispId on each member is what
        /// late-bound IDispatch callers use, so these numbers have to stay as they are.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(2)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool AccessSelections([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object TopDoc, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Component);

        /// <summary>
        /// Takes no arguments and returns nothing, so its only effect is on the COM object's own
        /// state.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(3)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseSelectionAccess();

        /// <summary>
        /// Count is a 16-bit short, so the largest value it can carry is 32767. The result comes
        /// back as an IDispatch pointer wrapped in a managed object, which callers must cast or
        /// late-bind before use.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(10)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object IGetGuideCurves([global::System.Runtime.InteropServices.In] short Count);

        /// <summary>
        /// PDisp is passed by reference as IDispatch, so the callee may replace it, and the
        /// caller's variable then holds whatever object comes back. Count is again a short,
        /// matching IGetGuideCurves.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(11)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ISetGuideCurves([global::System.Runtime.InteropServices.In] short Count, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object PDisp);

        [global::System.Runtime.InteropServices.DispId(15)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool IsThinFeature();

        /// <summary>
        /// The Forward flag picks which of the two thickness values is read. SetWallThickness below
        /// takes the same flag to write the matching one.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(17)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double GetWallThickness([global::System.Runtime.InteropServices.In] bool Forward);

        [global::System.Runtime.InteropServices.DispId(18)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetWallThickness([global::System.Runtime.InteropServices.In] bool Forward, [global::System.Runtime.InteropServices.In] double WallThickness);

        /// <summary>
        /// Returns a short, the same width that IGetGuideCurves and ISetGuideCurves take for Count,
        /// so the result can be passed to them without conversion.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(19)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern short GetGuideCurvesCount();

        [global::System.Runtime.InteropServices.DispId(20)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool IsBossFeature();

        [global::System.Runtime.InteropServices.DispId(24)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetPathType();

        /// <summary>
        /// Marshaled as a VARIANT, so the managed result may be a boxed value or an array converted
        /// from a SAFEARRAY, and its runtime type should be checked before casting.
        /// IGetGuideCurvesType below takes an int Count, unlike the short used by the guide-curve
        /// calls above.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(25)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetGuideCurvesType();

        [global::System.Runtime.InteropServices.DispId(26)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int IGetGuideCurvesType([global::System.Runtime.InteropServices.In] int Count);

        /// <summary>
        /// Returns an int, the width that IGetFeatureScopeBodies and ISetFeatureScopeBodies take
        /// for Count.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(31)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetFeatureScopeBodiesCount();

        /// <summary>
        /// Returns a typed Body2 interface pointer rather than IDispatch, so callers need no cast.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(32)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Body2 IGetFeatureScopeBodies([global::System.Runtime.InteropServices.In] int Count);

        /// <summary>
        /// BodyArr crosses as a single Body2 interface pointer passed by reference, so the callee
        /// can replace it, and the caller's variable then holds the result.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(33)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ISetFeatureScopeBodies([global::System.Runtime.InteropServices.In] int Count, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] ref Body2 BodyArr);

        [global::System.Runtime.InteropServices.DispId(35)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double GetTwistAngle();

        [global::System.Runtime.InteropServices.DispId(36)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTwistAngle([global::System.Runtime.InteropServices.In] double Angle);

        /// <summary>
        /// Gives two results from one call: the IDispatch object as the return value, and Type
        /// written through the out parameter. SetPathAlignmentDirectionVector takes only the object
        /// and no type.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(38)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object GetPathAlignmentDirectionVector(out int Type);

        [global::System.Runtime.InteropServices.DispId(39)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPathAlignmentDirectionVector([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Dir);

        [global::System.Runtime.InteropServices.DispId(43)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetCutSweepOption();

        [global::System.Runtime.InteropServices.DispId(47)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetProfileType();

        /// <summary>
        /// This getter and SetD2TwistAngle use their own dispatch IDs, so they read and write a
        /// value separate from GetTwistAngle and SetTwistAngle above. Both pairs carry plain
        /// doubles with no conversion on the managed side.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(49)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern double GetD2TwistAngle();

        [global::System.Runtime.InteropServices.DispId(50)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetD2TwistAngle([global::System.Runtime.InteropServices.In] double Angle);
    }
}
