/*
 * A factory builds a toolbar for a given active object. The toolbar exposes its components in two
 * separate sequences: Components and AddOns.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar
{
  public interface IDynamicPropertiesToolbar
  {
    IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
    IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
  }

  public interface IDynamicPropertiesToolbarFactory
  {
    /// <summary>
    /// The parameter is typed object, so each implementation decides which kinds of active object
    /// it handles.
    /// </summary>
    IDynamicPropertiesToolbar Create(object activeObject);
  }
}
