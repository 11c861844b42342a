// Written for the build: MFCameraAPI creates DirectShow's System Device Enumerator COM class as
// CreateDevEnum (CLSID_SystemDeviceEnum from uuids.h); its declaration stands nowhere in the tree.
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.MediaFoundation
{
    [ComImport, Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86")]
    internal class CreateDevEnum
    {
    }
}
