/*
 * Builds the toolbar for a studio project dashboard view model: an info flyout, four labeled text
 * rows for project name, ID, owner and creation date, an invite component and an activity list.
 * The list is created in the constructor and returned by Components. Some rows bind to the
 * dashboard view model itself. Others bind to objects read from it once, during construction:
 * vm.ProjectViewModel.Project and its Info. That chain must therefore be non-null when the toolbar
 * is created.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;

    using Components;

    using global::Mirilix.Core.Localization;

    using Studio;
    using Studio.Interfaces;

    /// <summary>
    /// Dynamic Properties Toolbar for the Studio Project Dashboard.
    /// </summary>
    public class StudioProjectDashboardDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Holds the components in display order; Components returns this list directly.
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
                // A readonly field is null when the constructor body starts, so the ??= always
                // creates the list here. nameof(IStudioProjectViewModel.Project.Id) yields only
                // the last name, "Id", so the ID row binds "Id.Value" on the project. The owner
                // and created rows bind OwnerEmail and CreationDateLocalString on Info. The
                // activity component stays bound to vm, reaching its items through
                // "ProjectViewModel.Activity.ActivityItems" and its clear command through
                // "ProjectViewModel.Activity.ClearActivitiesCommand". Reading
                // vm.ProjectViewModel.Project.Info here throws if any link in that chain is null.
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
                        sourceObject: vm,
                        bindingPath: nameof(ProjectDashboardViewModel.Name),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrProjectColon)
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        sourceObject: vm.ProjectViewModel.Project,
                        bindingPath: $"{nameof(IStudioProjectViewModel.Project.Id)}.Value",
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrIDColon)
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        sourceObject: vm.ProjectViewModel.Project.Info,
                        bindingPath: nameof(IStudioProjectViewModel.Project.Info.OwnerEmail),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrOwnerColon)
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        sourceObject: vm.ProjectViewModel.Project.Info,
                        bindingPath: nameof(IStudioProjectViewModel.Project.Info.CreationDateLocalString),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrCreatedColon)
                    ),
                    new StudioProjectInviteDynamicPropertiesToolbarComponent(
                        vm,
                        inviteCommandBindingPath: nameof(ProjectDashboardViewModel.InviteCommand),
                        title: CoreLoc.Translated.StrInvite
                    ),
                    new StudioProjectActivityDynamicPropertiesToolbarComponent(
                        vm,
                        activitiesBindingPath: $"{nameof(ProjectDashboardViewModel.ProjectViewModel)}"
                                               + $".{nameof(IStudioProjectViewModel.Activity)}"
                                               + $".{nameof(IProjectActivityViewModel.ActivityItems)}",
                        clearActivitiesCommandBindingPath: $"{nameof(ProjectDashboardViewModel.ProjectViewModel)}"
                                                           + $".{nameof(IStudioProjectViewModel.Activity)}"
                                                           + $".{nameof(IProjectActivityViewModel.ClearActivitiesCommand)}"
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
