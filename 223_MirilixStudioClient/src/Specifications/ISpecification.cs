namespace Mirilix.Studio.Client.Specifications
{
    /// <summary>
    /// Defines an object that can accept or reject a target of the specified type T
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISpecification<T>
    {
        /// <summary>
        /// Return true or false depending on if the target is acceptable to this specification or not.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        bool IsSpecifiedBy(T target);
    }
}
