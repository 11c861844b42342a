namespace Mirilix.Brewery;

/// <summary>
/// A Mirilix Registry factory that provides mocking functionality for Unit tests.
/// </summary>
public static class BBRegistryFactory
{
#pragma warning disable S2223
    // S2223 is non-primitive fields should not be "visible" - This is the intended use of the class.
    private static IBBRegistry _registry = new BBRegistry();
#pragma warning restore S2223

    /// <summary>
    /// Gets an instance of the registry.
    /// </summary>
    /// <returns>An IBBRegistry instance.</returns>
    public static IBBRegistry GetRegistry()
    {
        // Process-wide. Every caller gets whatever SetRegistry last stored, until Reset runs.
        return _registry;
    }

    /// <summary>
    /// Sets the registry instance.
    /// </summary>
    /// <param name="pRegistry">The new instance of the registry.</param>
    public static void SetRegistry(IBBRegistry pRegistry)
    {
        // The instance is stored as given, with no check, so a null here makes GetRegistry return
        // null.
        _registry = pRegistry;
    }

    /// <summary>
    /// Resets the registry instance to a new instance.
    /// </summary>
    public static void Reset()
    {
        // Restores a real BBRegistry, so a substitute set by one test does not reach later
        // callers.
        _registry = new BBRegistry();
    }
}
