namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the settings dialog of a project or session (IStudioDialogService).
    /// </summary>
    public class SessionSettingsViewModel : AStudioBaseViewModel
    {
        private SessionSettingsFolderPermissionsViewModel _folderPermissionViewModel;

        public SessionSettingsViewModel(StudioViewModel pViewModel, IStudioItemModel pModel) : base(pViewModel)
        {
            Model = pModel;
            GeneralViewModel = new SessionSettingsGeneralViewModel(pViewModel, pModel);
        }

        /// <summary>
        /// The project or session whose settings the dialog shows.
        /// </summary>
        public IStudioItemModel Model { get; }

        public SessionSettingsGeneralViewModel GeneralViewModel { get; }

        /// <summary>
        /// The folder permissions of a project, read from the server when first asked for.
        /// </summary>
        public SessionSettingsFolderPermissionsViewModel FolderPermissionViewModel
        {
            get { return _folderPermissionViewModel ?? (_folderPermissionViewModel = new SessionSettingsFolderPermissionsViewModel(StudioViewModel, Model)); }
        }
    }
}
