/*
 * Base for toolbar components made of child components; it keeps only the source object and leaves
 * binding path, edit path and tooltip null.
 */
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public abstract class BaseCompositeDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public abstract IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        protected BaseCompositeDynamicPropertiesToolbarComponent(object sourceObject)
            : base(sourceObject, null, null, null)
        {
        }
    }
}
