/*
 * Names three sync states; Passive comes first, so it is the default value.
 */
namespace Mirilix.Studio.Client.Cache
{
    public enum SyncState
    {
        Passive, Include, Exclude
    }
}
