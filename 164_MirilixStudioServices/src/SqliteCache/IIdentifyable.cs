/*
 * Anything with a read-only key of type TKey, as IRepository requires of its entities.
 */
namespace Mirilix.Studio.Services.SqliteCache
{
    public interface IIdentifyable<TKey>
    {
        TKey Id { get; }
    }
}
