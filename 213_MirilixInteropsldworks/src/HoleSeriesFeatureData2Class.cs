/*
 * Declares a COM-backed wrapper whose extern members all forward to the underlying COM object, so
 * the class itself holds no data. Selections are opened either with late-bound IDispatch arguments
 * or with typed ModelDoc and Component references, and released with ReleaseSelectionAccess. Mate
 * entities for a hole are read by an int instance and a short type, each in an IDispatch form
 * returning object and an interface form returning Entity. Sketch points and components each offer
 * a count, a VARIANT-returning getter and an interface getter that takes an int count, while
 * get_Size returns a string per int selector.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// ComImport and this GUID let new create the COM object registered under that class id, and
	/// creation throws COMException if no such class is registered. ClassInterfaceType.None adds no
	/// class interface.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("F61A225D-BFBC-4510-B2CF-448F0C5B6357")]
	public class HoleSeriesFeatureData2Class : Mirilix.Interop.sldworks.IHoleSeriesFeatureData2, Mirilix.Interop.sldworks.HoleSeriesFeatureData2
	{
		/// <summary>
		/// TopDoc and Component go as IDispatch, so the call accepts any COM object exposing
		/// IDispatch and leaves type checks to the COM side.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Component);
		
		/// <summary>
		/// This is the typed selection call under its own dispatch id. It takes ModelDoc and
		/// Component, while the component getters below return Component2.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool IAccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.ModelDoc TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Component Component);
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReleaseSelectionAccess();
		
		/// <summary>
		/// HoleType is a 16-bit short, so an int value must be cast before it is passed. The result
		/// is an IDispatch typed as object and needs a cast or late binding.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(8)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetHoleTopMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		[System.Runtime.InteropServices.DispIdAttribute(9)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetHoleBottomMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		/// <summary>
		/// Takes the same inputs as GetHoleTopMateEntity, but the result is marshalled as a typed
		/// Entity interface pointer, so no cast is needed.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(10)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Entity IGetHoleTopMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		[System.Runtime.InteropServices.DispIdAttribute(11)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Entity IGetHoleBottomMateEntity([System.Runtime.InteropServices.InAttribute()] int HoleInstance, [System.Runtime.InteropServices.InAttribute()] short HoleType);
		
		/// <summary>
		/// SpecialName marks this as an accessor, yet from C# it is called as the method get_Size
		/// with HoleSeriesWhichPart as its argument. The BSTR result becomes a managed string.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(14)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
		[System.Runtime.CompilerServices.SpecialNameAttribute()]
		public virtual extern string get_Size([System.Runtime.InteropServices.InAttribute()] int HoleSeriesWhichPart);
		
		[System.Runtime.InteropServices.DispIdAttribute(22)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int GetSketchPointsCount();
		
		/// <summary>
		/// Returns a VARIANT as object, so the caller must unbox or cast whatever the COM object
		/// puts in it.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(23)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		public virtual extern object GetSketchPoints();
		
		/// <summary>
		/// Returns one SketchPoint interface reference even though it takes NCount, and the int
		/// only travels as a value.
		/// </summary>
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
		/// Returns a single Component2 reference, and NCount is passed as a plain int value.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(27)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Component2 IGetComponents([System.Runtime.InteropServices.InAttribute()] int NCount);
	}
}


#pragma warning restore 1591
