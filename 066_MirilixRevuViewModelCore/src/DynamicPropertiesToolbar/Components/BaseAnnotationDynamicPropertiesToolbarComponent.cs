using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A toolbar component bound to a markup; whether it can be edited follows the markup it binds to.
    /// </summary>
    public abstract class BaseAnnotationDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// True while the markup behind the component may be changed.
        /// </summary>
        public bool IsEditable => SourceObject is IEditable editable && editable.IsEditable;
    }
}
