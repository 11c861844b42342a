/*
 * A font-picker toolbar component. It adds a rich-text flag and a separate object for edit-state
 * lookup to the base binding setup.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class FontPickerDynamicPropertisToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public FontPickerDynamicPropertisToolbarComponent(object sourceObject, string bindingPath, string canEditPath, 
            string tooltipText, bool isRichText, object canEditSource) 
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            IsRichText = isRichText;
            // CanEditSource is kept apart from the base source object, so edit state can come from
            // a different object.
            CanEditSource = canEditSource;
        }

        public bool IsRichText { get; }
        public object CanEditSource { get; }
    }
}
