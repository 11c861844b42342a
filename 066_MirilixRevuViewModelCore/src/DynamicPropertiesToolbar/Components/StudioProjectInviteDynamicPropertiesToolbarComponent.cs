namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The invite button of a Studio project dashboard, bound to the invite command's path.
    /// </summary>
    public class StudioProjectInviteDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectInviteDynamicPropertiesToolbarComponent(object sourceObject, string inviteCommandBindingPath, string title)
            : base(sourceObject, tooltipText: title)
        {
            InviteCommandPath = inviteCommandBindingPath;
        }

        public string InviteCommandPath { get; }
    }
}
