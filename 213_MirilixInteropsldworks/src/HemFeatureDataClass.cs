/*
 * Declares a COM-backed wrapper with extern members only, so every call is forwarded to the
 * underlying COM object and the class stores nothing. Selections can be opened through two entry
 * points: one takes late-bound IDispatch objects and the other takes typed ModelDoc2 and
 * Component2 references. ReleaseSelectionAccess releases them. Edges are read as a count plus an
 * IDispatch object and written back by reference, and a CustomBendAllowance object can be fetched
 * or replaced.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// ComImport and this GUID make new create the COM object registered under that class id, and
	/// creation throws COMException if that class is not registered.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("59675115-A0F0-4AA1-9FED-89B10EB36D12")]
	public class HemFeatureDataClass : Mirilix.Interop.sldworks.IHemFeatureData, Mirilix.Interop.sldworks.HemFeatureData
	{
		/// <summary>
		/// Both arguments go as IDispatch, so any COM object exposing IDispatch can be passed. Type
		/// checking is left to the COM side, unlike IAccessSelections below.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Component);
		
		/// <summary>
		/// This is the typed form of the selection call under a separate dispatch id, so late-bound
		/// callers reach it by that id and not by AccessSelections' id.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool IAccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.ModelDoc2 TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Component2 Component);
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReleaseSelectionAccess();
		
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int GetEdgesCount();
		
		/// <summary>
		/// The result is marshalled as IDispatch and typed as object, so callers must cast or
		/// late-bind it themselves.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object IGetEdges([System.Runtime.InteropServices.InAttribute()] int EdgeCount);
		
		/// <summary>
		/// EdgeArr is one IDispatch reference passed by reference, with EdgeCount sent as a
		/// separate int.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(7)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ISetEdges([System.Runtime.InteropServices.InAttribute()] int EdgeCount, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object EdgeArr);
		
		[System.Runtime.InteropServices.DispIdAttribute(16)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.CustomBendAllowance GetCustomBendAllowance();
		
		[System.Runtime.InteropServices.DispIdAttribute(17)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetCustomBendAllowance([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.CustomBendAllowance PBendData);
	}
}


#pragma warning restore 1591
