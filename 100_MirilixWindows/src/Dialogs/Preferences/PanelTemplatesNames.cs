namespace Mirilix.Windows.Dialogs.Preferences
{
    /// <summary>
    /// The resource keys of the preference panels' data templates: each panel's template is named
    /// after its identifier, as in "WebTabTemplate".
    /// </summary>
    public static class PanelTemplatesNames
    {
        private const string TEMPLATE_SUFFIX = "Template";

        public static string GetTemplateNameFromId(DialogPreferencesViewModel.PreferencePanel pPanel)
        {
            return pPanel.ToString() + TEMPLATE_SUFFIX;
        }
    }
}
