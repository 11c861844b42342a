/*
 * Declares a single test of whether a target of type T meets a specification.
 */
using System.Runtime.CompilerServices;

namespace Mirilix.Windows.Tabs.Studio.Specifications
{
  public interface ISpecification<T>
  {
    bool IsSpecifiedBy (T target);
  }
}
