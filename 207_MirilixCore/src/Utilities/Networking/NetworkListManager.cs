using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Networking
{
    /// <summary>
    /// The Windows Network List Manager COM class (CLSID_NetworkListManager) that
    /// INetworkListManager names as its CoClass; `new INetworkListManager()` creates it.
    /// </summary>
    [ComImport]
    [Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B")]
    public class NetworkListManager
    {
    }
}
