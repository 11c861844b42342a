namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the settings dialog of a project or session (IStudioDialogService).
    /// </summary>
    public class SessionSettingsViewModel : AStudioBaseViewModel
    {
        public SessionSettingsViewModel(StudioViewModel pViewModel, IStudioItemModel pModel) : base(pViewModel)
        {
            Model = pModel;
        }

        /// <summary>
        /// The project or session whose settings the dialog shows.
        /// </summary>
        public IStudioItemModel Model { get; }
    }
}
