namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Obj that can perform a deep copy
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IDeepCopyable<T>
    {
        /// <summary>
        /// Returns a new T object that is a deep copy
        /// </summary>
        /// <returns></returns>
        T DeepCopy();
    }
}
