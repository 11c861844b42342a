/*
 * A toolbar component for inserting a blank page. It also keeps a separate path and source object
 * for reading the view mode.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class InsertBlankPageComponent : BaseDynamicPropertiesToolbarComponent
    {
        public InsertBlankPageComponent(object source, string canEditPath, string viewModePath, object viewModeSource) 
            : base(source, canEditPath: canEditPath)
        {
            // The view-mode source is separate from the base source, so the mode can be read from
            // a different object.
            IsViewModePath = viewModePath;
            IsViewModeSource = viewModeSource;
        }

        public string IsViewModePath { get; }
        public object IsViewModeSource { get; }
    }
}
