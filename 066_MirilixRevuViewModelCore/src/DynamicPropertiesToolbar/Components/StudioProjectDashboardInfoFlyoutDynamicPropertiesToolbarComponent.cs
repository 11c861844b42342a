namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The project flyout of a Studio project dashboard: the paths of the dashboard's project
    /// properties and share-link commands.
    /// </summary>
    public class StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent(object subject, string canEditPath, string subjectBindingPath,
            string showProjectPropertiesCommandBindingPath, string shareLinkCommandBindingPath)
            : base(subject, canEditPath: canEditPath, tooltipText: subjectBindingPath)
        {
            ProjectSettingsCommandPath = showProjectPropertiesCommandBindingPath;
            ShareLinkCommandPath = shareLinkCommandBindingPath;
        }

        public string ProjectSettingsCommandPath { get; }
        public string ShareLinkCommandPath { get; }
    }
}
