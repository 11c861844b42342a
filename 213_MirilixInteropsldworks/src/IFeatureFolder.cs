/*
 * Declares a dual COM interface whose dispatch-ID calls report a feature count and return
 * features.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.sldworks
{
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("150E0065-4FCD-4111-8789-99F2EA6CC596")]
	public interface IFeatureFolder
	{
		[DispId(1)]
		int GetFeatureCount();

		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetFeatures();

		[DispId(3)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Feature IGetFeatures([In] int NumOfFeatures);
	}
}
