using Microsoft.Win32.SafeHandles;

namespace SelviDex
{
    //
    // Summary:
    //     Represents a wrapper class for a registry key handle.
    public interface ISafeRegistryHandle
    {
        // Summary:
        //     Gets the SafeRegistryHandle.
        //
        // Return:
        //     The SafeRegistryKey.
        SafeRegistryHandle SafeRegistryHandleInstance { get; }
    }
}
