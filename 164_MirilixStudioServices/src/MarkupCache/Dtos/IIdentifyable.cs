/*
 * Exposes the key each cached row type is stored and found by.
 */
namespace Mirilix.Studio.Services.MarkupCache.Dtos
{
    public interface IIdentifyable<TKey>
    {
        TKey Id { get; }
    }
}
