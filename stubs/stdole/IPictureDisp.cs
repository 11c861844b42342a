// Stand-in for OLE Automation's picture interface (stdole.dll, stdole.IPictureDisp): the type that
// AxHost.GetIPictureDispFromPicture's result is cast to for the office command bar buttons' faces
// (032's AddinShared, stubs/Office's CommandBarButton.Picture/Mask). No member is called.
using System.Runtime.InteropServices;

namespace stdole
{
	[ComImport]
	[Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IPictureDisp
	{
	}
}
