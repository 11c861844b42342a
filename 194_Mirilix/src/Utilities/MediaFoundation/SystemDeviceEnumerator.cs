// DirectShow's System Device Enumerator COM class (CLSID_SystemDeviceEnum from uuids.h), which
// MFCameraAPI creates.
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.MediaFoundation
{
    [ComImport, Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86")]
    internal class SystemDeviceEnumerator
    {
    }
}
