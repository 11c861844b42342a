/*
 * Declares a COM-backed wrapper class whose members are all extern, so the runtime dispatches each
 * call to the underlying COM object and nothing is computed or stored in managed code. Its members
 * pair an int count getter with face getters and setters that move Face2 interface references. A
 * void HealEdges call sits beside GetEdgeInformation, which hands back two counts through out
 * parameters.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// With ComImport and this GUID, new creates the COM object registered for that class id, and
	/// ClassInterfaceType.None generates no class interface.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("E37BDC96-2B2F-45C3-B905-167387B4BD66")]
	public class HealEdgesFeatureDataClass : Mirilix.Interop.sldworks.IHealEdgesFeatureData, Mirilix.Interop.sldworks.HealEdgesFeatureData
	{
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.ModelDoc2 TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Component2 Component);
		
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReleaseSelectionAccess();
		
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int GetFacesCount();
		
		/// <summary>
		/// Returns one Face2 interface reference, and the int Count goes across as a plain value.
		/// Nothing in this declaration tells the marshaller to return more than a single reference.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern Mirilix.Interop.sldworks.Face2 IGetFaces([System.Runtime.InteropServices.InAttribute()] int Count);
		
		/// <summary>
		/// EntIn is passed by reference as one interface pointer, with Count sent separately as an
		/// int. The In attribute asks the marshaller to copy the value only toward the COM side.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ISetFaces([System.Runtime.InteropServices.InAttribute()] int Count, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref Mirilix.Interop.sldworks.Face2 EntIn);
		
		[System.Runtime.InteropServices.DispIdAttribute(9)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void HealEdges();
		
		/// <summary>
		/// Both counts come back through out parameters, so the COM call assigns them and they need
		/// no initial value.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(10)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetEdgeInformation(out int EdgeCountBefore, out int EdgeCountAfter);
	}
}


#pragma warning restore 1591
