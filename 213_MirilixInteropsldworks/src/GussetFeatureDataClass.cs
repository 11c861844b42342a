#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// ComImport with this GUID makes new on the class ask COM for the object registered under that
	/// class id, and creation throws COMException if none is registered. ClassInterfaceType.None
	/// exposes no class interface of its own.
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("55E2E1E1-0A43-4BA3-BD44-FB08A46268E9")]
	public class GussetFeatureDataClass : Mirilix.Interop.sldworks.IGussetFeatureData, Mirilix.Interop.sldworks.GussetFeatureData
	{
		/// <summary>
		/// TopDoc and Component are marshalled as typed interface pointers, so only objects
		/// exposing those interfaces can be passed. A failing HRESULT surfaces as an exception,
		/// while false is the COM method's own answer.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool AccessSelections([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.ModelDoc2 TopDoc, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Component2 Component);
		
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ReleaseSelectionAccess();
		
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool GetSupportingFaces([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out Mirilix.Interop.sldworks.Face2 PFace1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out Mirilix.Interop.sldworks.Face2 PFace2);
		
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool SetSupportingFaces([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Face2 PFace1, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Mirilix.Interop.sldworks.Face2 PFace2);
	}
}


#pragma warning restore 1591
