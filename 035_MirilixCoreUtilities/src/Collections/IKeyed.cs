/*
 * Requires implementers to expose a read-only string Key property.
 */
namespace Mirilix.Core.Utilities.Collections
{
    public interface IKeyed
    {
        string Key { get; }
    }
}
