/*
 * Declares a COM-backed wrapper that does no work in managed code: the runtime dispatches each
 * extern member to the COM object behind the instance, and no field holds state. One pair of calls
 * opens selection access, either by IDispatch objects or by typed ModelDoc and Component
 * references, and ReleaseSelectionAccess closes it. Top and bottom mate entities are fetched per
 * hole instance and short hole type, as a late-bound object or as a typed Entity. Sketch points
 * and components are each exposed as a count, a VARIANT result and a typed getter taking an int,
 * and get_Size yields a string for an int selector.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// Creating the class with new asks COM for the object registered under this GUID, and an
	/// unregistered class id makes creation fail with COMException. ClassInterfaceType.None exposes
	/// no class interface.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("7DB64C86-0A66-4FB5-8E93-4A1B7D4823DC")]
	public class HoleSeriesFeatureDataClass : Mirilix.Interop.sldworks.IHoleSeriesFeatureData, Mirilix.Interop.sldworks.HoleSeriesFeatureData
	{
		/// <summary>
		/// Both arguments are late-bound IDispatch references, so the marshaller checks nothing
		/// beyond IDispatch, and a failing HRESULT is raised as an exception.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Component);
		
		/// <summary>
		/// This is the typed counterpart of AccessSelections with its own dispatch id. It takes
		/// ModelDoc and Component rather than the Component2 type that IGetComponents returns.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool IAccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.ModelDoc TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Component Component);
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReleaseSelectionAccess();
		
		/// <summary>
		/// HoleInstance is an int but HoleType is a short, so callers holding an int type value
		/// need an explicit cast. The object returned is an IDispatch reference.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(8)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetHoleTopMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		[System.Runtime.InteropServices.DispIdAttribute(9)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetHoleBottomMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		[System.Runtime.InteropServices.DispIdAttribute(10)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Entity IGetHoleTopMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		/// <summary>
		/// This is the typed form of GetHoleBottomMateEntity: it takes the same two inputs, with
		/// the result marshalled as an Entity interface pointer instead of IDispatch.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(11)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Entity IGetHoleBottomMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		/// <summary>
		/// The SpecialName flag marks an accessor, but C# callers still write
		/// get_Size(HoleSeriesWhichPart), and the returned BSTR is turned into a managed string.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(14)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
		[System.Runtime.CompilerServices.SpecialNameAttribute()]
		public virtual extern string get_Size([System.Runtime.InteropServices.InAttribute()] int HoleSeriesWhichPart);
		
		/// <summary>
		/// Returns a plain int directly, unlike the getters that follow, which return through a
		/// VARIANT.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(22)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int GetSketchPointsCount();
		
		/// <summary>
		/// The VARIANT result arrives as object, so the caller has to check or cast its element
		/// type.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(23)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		public virtual extern object GetSketchPoints();
		
		[System.Runtime.InteropServices.DispIdAttribute(24)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.SketchPoint IGetSketchPoints([System.Runtime.InteropServices.InAttribute()] int NCount);
		
		[System.Runtime.InteropServices.DispIdAttribute(25)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int GetComponentsCount();
		
		[System.Runtime.InteropServices.DispIdAttribute(26)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		public virtual extern object GetComponents();
		
		/// <summary>
		/// Hands back one Component2 interface pointer, and NCount goes across only as an int
		/// value.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(27)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Component2 IGetComponents([System.Runtime.InteropServices.InAttribute()] int NCount);
	}
}


#pragma warning restore 1591
