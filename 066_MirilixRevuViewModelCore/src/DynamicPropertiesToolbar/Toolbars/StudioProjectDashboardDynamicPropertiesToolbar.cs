namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;

    using global::Mirilix.Core.Localization;

    using Studio;

    /// <summary>
    /// Dynamic Properties Toolbar for the Studio Project Dashboard.
    /// </summary>
    public class StudioProjectDashboardDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Components exposes this list directly, so whatever holds the toolbar sees this exact
        /// list and its order.
        /// </summary>
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vm">Studio Project Dashboard ViewModel</param>
        public StudioProjectDashboardDynamicPropertiesToolbar(
            ProjectDashboardViewModel vm
        )
        {
            {
                // The field is always null when the constructor starts, so the ??= always assigns.
                _components ??= new ()
                {
                    new StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent(
                        subject: vm,
                        "TODO",
                        subjectBindingPath: CoreLoc.Translated.StrProject,
                        showProjectPropertiesCommandBindingPath: nameof(ProjectDashboardViewModel.ShowProjectPropertiesCommand),
                        shareLinkCommandBindingPath: nameof(ProjectDashboardViewModel.ShareLinkCommand)
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        subject: vm,
                        textBindingPath: nameof(ProjectDashboardViewModel.Name),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrProjectColon),
                        textLeftAligned: false
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        subject: vm.ProjectViewModel.Project,
                        textBindingPath: $"{nameof(StudioProjectViewModel.Project.Id)}.Value",
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrIDColon),
                        textLeftAligned: false
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        subject: vm.ProjectViewModel.Project.Info,
                        textBindingPath: nameof(StudioProjectViewModel.Project.Info.OwnerEmail),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrOwnerColon),
                        textLeftAligned: false
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        subject: vm.ProjectViewModel.Project.Info,
                        textBindingPath: nameof(StudioProjectViewModel.Project.Info.CreationDateLocalString),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrCreatedColon),
                        textLeftAligned: false
                    ),
                    new StudioProjectInviteDynamicPropertiesToolbarComponent(
                        vm,
                        inviteCommandBindingPath: nameof(ProjectDashboardViewModel.InviteCommand),
                        title: CoreLoc.Translated.StrInvite
                    ),
                    new StudioProjectActivityDynamicPropertiesToolbarComponent(
                        vm,
                        activitiesBindingPath: $"{nameof(ProjectDashboardViewModel.ProjectViewModel)}"
                                               + $".{nameof(StudioProjectViewModel.Activity)}"
                                               + $".{nameof(StudioProjectActivityViewModel.ActivityItems)}",
                        clearActivitiesCommandBindingPath: $"{nameof(ProjectDashboardViewModel.ProjectViewModel)}"
                                                           + $".{nameof(StudioProjectViewModel.Activity)}"
                                                           + $".{nameof(StudioProjectActivityViewModel.ClearActivitiesCommand)}"
                    )
                };
            }
        }

        /// <summary>
        /// Components to be displayed in the toolbar
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components => _components;

        /// <summary>
        /// Components to be displayed in the toolbar after the others and it can grow to fill space
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
