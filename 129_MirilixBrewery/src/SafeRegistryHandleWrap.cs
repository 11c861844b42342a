using Microsoft.Win32.SafeHandles;

namespace Mirilix.Brewery;

#pragma warning disable S3218 // Inner class fields should not shadow outer class fields

/// <summary>
/// A Mirilix Wrapper class for the Microsoft Win32 SafeRegistryHandle class.
/// </summary>
public class SafeRegistryHandleWrap : ISafeRegistryHandle
{
    /// <summary>
    /// Gets a SafeRegistryHandle instance that wraps the operating system handle contained
    /// in the key represented by the current instance.
    /// </summary>
    /// <param name="safeRegistryHandle">A Mirilix wrapper class for the Microsoft Win32 SafeRegistryHandle class.</param>
    public SafeRegistryHandleWrap(SafeRegistryHandle safeRegistryHandle)
    {
        // Holds the same SafeRegistryHandle object that was passed in. No copy is made, so
        // disposing this wrapper affects every holder of that handle.
        SafeRegistryHandleInstance = safeRegistryHandle;
    }

    ///<inheritdoc/>
    public void Dispose()
    {
        // Releases the wrapped handle, including one obtained from a live RegistryKey.
        SafeRegistryHandleInstance.Dispose();
    }

    /// <summary>
    /// Gets the Mirilix wrapped instance of the SafeRegistryHandle.
    /// </summary>
    public SafeRegistryHandle SafeRegistryHandleInstance { get; private set; }
}
