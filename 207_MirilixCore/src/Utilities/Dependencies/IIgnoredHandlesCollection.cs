namespace Mirilix.Core.Utilities.Dependencies;
/// <summary>
/// Native handles are held as nint, so the same code works in 32-bit and 64-bit processes.
/// </summary>
public interface IIgnoredHandlesCollection
{
    void Add(nint handle);
    void Remove(nint handle);
    bool Contains(nint handle);
}
