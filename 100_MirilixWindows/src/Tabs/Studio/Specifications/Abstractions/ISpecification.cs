/*
 * Generic predicate reporting whether a target of type T meets it.
 */
namespace Mirilix.Windows.Tabs.Studio.Specifications.Abstractions
{
    public interface ISpecification<T>
    {
        bool IsSpecifiedBy(T target);
    }
}
