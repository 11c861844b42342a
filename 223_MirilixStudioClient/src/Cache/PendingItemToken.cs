/*
 * A value type pairing a serialized string with a Guid ID.
 */
namespace Mirilix.Studio.Client.Cache
{
    public struct PendingItemToken
    {
        public string serialized;
        public System.Guid ID;
    }
}
