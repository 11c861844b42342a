/*
 * Shows a bound text with a label: the text path is resolved against sourceObject, and the label
 * path against a separate localization source.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LabeledTextDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// By default the component stays visible even when the bound text is empty.
        /// </summary>
        public LabeledTextDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, object localizationSource,
            string labelBindingPath, bool hideIfTextIsEmpty = false) 
            : base(sourceObject, bindingPath)
        {
            // All three values are stored as given and fixed after construction.
            LabelBindingPath = labelBindingPath;
            LocalizationSource = localizationSource;
            HideIfTextIsEmpty = hideIfTextIsEmpty;
        }

        public object LocalizationSource { get; }
        public string LabelBindingPath { get; }
        public bool HideIfTextIsEmpty { get; }
    }
}
