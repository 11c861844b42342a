/*
 * Declares a COM-backed wrapper with one extern member, Sort, which the runtime forwards to the
 * COM object with a column index and an ascending flag; its bool result comes from that object.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.GuidAttribute("48CFE729-7BA8-4274-986C-CD5E068DBCAB")]
	public class HoleTableAnnotationClass : Mirilix.Interop.sldworks.IHoleTableAnnotation, Mirilix.Interop.sldworks.HoleTableAnnotation
	{
		/// <summary>
		/// Late-bound callers must invoke Sort by this dispatch id.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(196610)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern bool Sort([System.Runtime.InteropServices.InAttribute()] int ColumnIndex, [System.Runtime.InteropServices.InAttribute()] bool SortAscending);
	}
}


#pragma warning restore 1591
