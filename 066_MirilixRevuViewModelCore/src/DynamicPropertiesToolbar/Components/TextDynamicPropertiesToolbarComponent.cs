namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A plain text label on the toolbar: the text is the locale's string named locText, so the
    /// locale is the source object and the string's name the binding path. Whether the label is
    /// shown enabled is read from enabledPropertyName on the item the label belongs to.
    /// </summary>
    public class TextDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public TextDynamicPropertiesToolbarComponent(object locale, string locText, string enabledPropertyName, object sourceObject)
            : base(locale, locText, enabledPropertyName)
        {
            CanEditSource = sourceObject;
        }

        /// <summary>
        /// The item whose CanEditPath property decides whether the label is enabled.
        /// </summary>
        public object CanEditSource { get; }
    }
}
