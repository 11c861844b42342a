/*
 * Contract for an object that copies values from a source of type T.
 */
namespace Mirilix.Studio.Client.Cache
{
    public interface ICopyable<T>
    {
        void CopyFrom(T source);
    }
}
