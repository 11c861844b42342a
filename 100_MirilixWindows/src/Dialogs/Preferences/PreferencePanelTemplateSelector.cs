using System.Windows;
using System.Windows.Controls;
using Mirilix.Windows.Dialogs.Preferences;

namespace Mirilix.Windows.Dialogs.Preferences
{
    /// <summary>
    /// Template selector for Preference dialog's context area.
    /// </summary>
    public class PreferencePanelTemplateSelector : DataTemplateSelector
    {
        #region DataTemplateSelector Members

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="gic:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="gic:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only preference panel identifiers are mapped to named templates. Any other item
            // falls back to the default selection.
            if (item is DialogPreferencesViewModel.PreferencePanel)
            {
                string templateName = PanelTemplatesNames.GetTemplateNameFromId((DialogPreferencesViewModel.PreferencePanel)item);
                // The lookup walks up from the container, so each template key must be defined in
                // a resource dictionary it can reach. A missing key makes FindResource throw. A
                // resource that is not a DataTemplate gives null.
                return ((FrameworkElement)container).FindResource(templateName) as DataTemplate;
            }
            else
            {
                return base.SelectTemplate(item, container);
            }
        }
        #endregion
    }
}
