/*
 * Contract for objects that convert themselves to a T; it is covariant in T.
 */
namespace Mirilix.Studio.Client.Cache
{
    public interface ITranslatable<out T>
    {
        T Translate();
    }
}
