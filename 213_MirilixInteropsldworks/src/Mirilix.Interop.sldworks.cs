/*
 * Declares COM coclass wrappers in which every method is an extern InternalCall, so the runtime
 * forwards each call to the underlying COM object and no managed code runs. Each class is a
 * ComImport type with a CLSID Guid and the FCanCreate flag, so constructing one with new asks COM
 * to create the object. ClassInterfaceType.None stops the runtime from generating a class
 * interface, so members are reached through the two interfaces each class lists. Parameters
 * marshalled as Struct travel as VARIANTs, so lists come back as plain object values that the
 * caller must cast. The classes hold no managed state; all data lives in the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// The D1 and D2 increment setters each take a dimension list and a value list as two VARIANTs
	/// in one call, and each getter returns both lists through out parameters.
	/// </summary>
	[Guid("AED74CFB-F9F9-4414-BA46-72DB66FB326A")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class InstanceToVaryOptionsClass : IInstanceToVaryOptions, InstanceToVaryOptions
	{
		/// <summary>
		/// The bool result is whatever the COM side reports; the wrapper does not check that the
		/// two VARIANT lists have the same length.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SetD1IncrementDimensions([In][MarshalAs(UnmanagedType.Struct)] object IncrementDimensions, [In][MarshalAs(UnmanagedType.Struct)] object IncrementDimValues);

		/// <summary>
		/// Both lists arrive as out objects from one call; an empty VARIANT from the COM side
		/// marshals to null, so check for null before casting.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		public virtual extern void GetD1IncrementDimensions([MarshalAs(UnmanagedType.Struct)] out object IncrementDimensions, [MarshalAs(UnmanagedType.Struct)] out object IncrementDimValues);

		/// <summary>
		/// Instance is passed by value and selects the target; GetModifiedDimensions takes the same
		/// int and returns the same pair of VARIANT shapes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		public virtual extern bool ModifyDimensions([In] int Instance, [In][MarshalAs(UnmanagedType.Struct)] object Dimensions, [In][MarshalAs(UnmanagedType.Struct)] object Values);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetModifiedDimensions([In] int Instance, [MarshalAs(UnmanagedType.Struct)] out object Dimensions, [MarshalAs(UnmanagedType.Struct)] out object Values);

		/// <summary>
		/// The D1 and D2 spacing values are set by separate calls that take the same Instance
		/// index; the getters at dispatch ids 9 and 10 take that index and return a double.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ModifyD1SpacingValue([In] int Instance, [In] double Value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		public virtual extern bool ModifyD2SpacingValue([In] int Instance, [In] double Value);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		public virtual extern double GetD1ModifiedSpacingValue([In] int Instance);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern double GetD2ModifiedSpacingValue([In] int Instance);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SetD2IncrementDimensions([In][MarshalAs(UnmanagedType.Struct)] object IncrementDimensions, [In][MarshalAs(UnmanagedType.Struct)] object IncrementDimValues);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		public virtual extern void GetD2IncrementDimensions([MarshalAs(UnmanagedType.Struct)] out object IncrementDimensions, [MarshalAs(UnmanagedType.Struct)] out object IncrementDimValues);

		/// <summary>
		/// ModificationType is passed as a bare int, and the result VARIANT comes back as an
		/// untyped object.
		/// </summary>
		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetModifiedInstances([In] int ModificationType);
	}
	/// <summary>
	/// Exposes a component count, an interface-typed component getter and a body returned as raw
	/// IDispatch.
	/// </summary>
	[Guid("DA88E85D-EBC5-4ED3-8D2B-DEE14ADF2F05")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class InterferenceClass : IInterference, Interference
	{
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetComponentCount();

		/// <summary>
		/// ComponentCount is passed by value, and the result is marshalled as a single Component2
		/// interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Component2 IGetComponents([In] int ComponentCount);

		/// <summary>
		/// Marshalled as IDispatch, so the body arrives as an untyped object that the caller casts
		/// or calls late-bound.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object GetInterferenceBody();
	}
	[Guid("0D82D71B-8C8C-4833-AEF8-3B4B05E01053")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class InterferenceDetectionMgrClass : IInterferenceDetectionMgr, InterferenceDetectionMgr
	{
		/// <summary>
		/// This is the VARIANT form of the interference list; IGetInterferences at dispatch id 3
		/// returns the interface-typed form and takes an int count of the kind GetInterferenceCount
		/// returns.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetInterferences();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetInterferenceCount();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Interference IGetInterferences([In] int InterfernceCount);

		/// <summary>
		/// The interference components follow the same pattern: a VARIANT getter, an int count and
		/// an interface-typed getter at dispatch id 6.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetInterferenceComponents();

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetInterferenceComponentCount();

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Component2 IGetInterferenceComponents([In] int InterfernceComponentCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		public virtual extern void Done();

		/// <summary>
		/// Component and Transform are by-reference interface variables, so the marshaller passes
		/// the address of one interface pointer for each, alongside NumOfComponent.
		/// </summary>
		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetComponentsTransformInterferenceCount([In] int NumOfComponent, [In][MarshalAs(UnmanagedType.Interface)] ref Component2 Component, [In][MarshalAs(UnmanagedType.Interface)] ref MathTransform Transform);

		/// <summary>
		/// Shares its first three parameters with GetComponentsTransformInterferenceCount;
		/// NumOfIntComponent is passed by value, and the interfering component comes back through
		/// an out interface pointer with a bool result.
		/// </summary>
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IGetComponentsTransformInterference([In] int NumOfComponent, [In][MarshalAs(UnmanagedType.Interface)] ref Component2 Component, [In][MarshalAs(UnmanagedType.Interface)] ref MathTransform Transform, [In] int NumOfIntComponent, [MarshalAs(UnmanagedType.Interface)] out Component2 InterferingComponent);

		/// <summary>
		/// Takes the component and transform lists as VARIANTs instead of by-reference interfaces,
		/// and returns the interfering components as an out VARIANT.
		/// </summary>
		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool GetComponentsTransformInterference([In][MarshalAs(UnmanagedType.Struct)] object Component, [In][MarshalAs(UnmanagedType.Struct)] object Transform, [MarshalAs(UnmanagedType.Struct)] out object InterferingComponent);

		/// <summary>
		/// Returns both lists through out VARIANTs together with a bool; SetComponentsAndTransforms
		/// takes them in the same order but returns an int.
		/// </summary>
		[DispId(20)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool GetComponentsAndTransforms([MarshalAs(UnmanagedType.Struct)] out object ComponentList, [MarshalAs(UnmanagedType.Struct)] out object TransformList);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(21)]
		public virtual extern int SetComponentsAndTransforms([In][MarshalAs(UnmanagedType.Struct)] object ComponentList, [In][MarshalAs(UnmanagedType.Struct)] object TransformList);

		/// <summary>
		/// FileName is marshalled as a BSTR, and a null string is passed as a null BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(22)]
		public virtual extern bool ExportResults([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In] bool IncludeThumbnail);
	}
	[Guid("D0772151-CDBB-4EA0-9BBB-03F228BF773A")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class IntersectFeatureDataClass : IIntersectFeatureData, IntersectFeatureData
	{
		/// <summary>
		/// Takes ModelDoc2 and Component2 as typed interfaces, whereas
		/// JogFeatureDataClass.AccessSelections takes raw IDispatch objects and offers this typed
		/// form as IAccessSelections.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern bool AccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

		/// <summary>
		/// This is a separate COM call; nothing in the class links it to AccessSelections, so any
		/// pairing between the two is kept by the caller.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ReleaseSelectionAccess();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern int GetIntersectionsToolsCount();

		[DispId(7)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern object GetIntersectionsTools();

		/// <summary>
		/// Takes the same VARIANT shape that GetIntersectionsTools returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		public virtual extern void SetIntersectionsTools([In][MarshalAs(UnmanagedType.Struct)] object Tools);

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetIntersectionsCount();

		/// <summary>
		/// One call yields two VARIANTs: the return value, and a second one through Excluded.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(10)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetIntersections([MarshalAs(UnmanagedType.Struct)] out object Excluded);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetIntersections([In][MarshalAs(UnmanagedType.Struct)] object Intersections);
	}
	[Guid("CD1CE2AE-A4BB-4280-A193-D8A9D0D73117")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class JogFeatureDataClass : IJogFeatureData, JogFeatureData
	{
		/// <summary>
		/// Both arguments are marshalled as IDispatch, so any COM object can be passed; the typed
		/// check happens only on the COM side.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([In][MarshalAs(UnmanagedType.IDispatch)] object TopDoc, [In][MarshalAs(UnmanagedType.IDispatch)] object Component);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern bool IAccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		public virtual extern void ReleaseSelectionAccess();

		/// <summary>
		/// IGetFixedPoint returns one double, while ISetFixedPoint takes a double by reference, so
		/// the COM side receives the address of the caller's variable.
		/// </summary>
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern double IGetFixedPoint();

		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ISetFixedPoint([In] ref double Point);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(19)]
		public virtual extern int GetOffsetReferenceType();

		/// <summary>
		/// The bend allowance is read and written as a CustomBendAllowance interface pointer; the
		/// setter passes PBendData by value as an interface.
		/// </summary>
		[DispId(20)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern CustomBendAllowance GetCustomBendAllowance();

		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetCustomBendAllowance([In][MarshalAs(UnmanagedType.Interface)] CustomBendAllowance PBendData);
	}
	[Guid("3A47CAB7-6C3D-4DE5-A5BB-41E3C1D7FBD0")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class JoinFeatureDataClass : IJoinFeatureData, JoinFeatureData
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([In][MarshalAs(UnmanagedType.Interface)] ModelDoc2 TopDoc, [In][MarshalAs(UnmanagedType.Interface)] Component2 Component);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void ReleaseSelectionAccess();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		public virtual extern int GetJoinedPartsCount();

		/// <summary>
		/// Count is passed by value, and the result is marshalled as a single Component2 interface
		/// pointer.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Component2 IGetJoinedParts([In] int Count);

		/// <summary>
		/// Count is passed by value and Parts by reference, so the marshaller hands the COM side
		/// the address of one Component2 interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern void ISetJoinedParts([In] int Count, [In][MarshalAs(UnmanagedType.Interface)] ref Component2 Parts);
	}
}
