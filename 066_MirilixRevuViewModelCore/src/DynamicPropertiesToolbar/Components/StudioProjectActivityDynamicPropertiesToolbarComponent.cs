using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The activity list of a Studio project: its items are read at the binding path, and the
    /// clear command at its own path.
    /// </summary>
    public class StudioProjectActivityDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectActivityDynamicPropertiesToolbarComponent(object sourceObject, string activitiesBindingPath, string clearActivitiesCommandBindingPath)
            : base(sourceObject, activitiesBindingPath, tooltipText: CoreLoc.Translated.StrProjectActivity)
        {
            ClearActivitiesCommandPath = clearActivitiesCommandBindingPath;
        }

        public string ClearActivitiesCommandPath { get; }
    }
}
