namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The general part of the settings dialog of a project or session: which one the settings are of.
    /// </summary>
    public class SessionSettingsGeneralViewModel : AStudioBaseViewModel
    {
        public SessionSettingsGeneralViewModel(StudioViewModel pViewModel, IStudioItemModel pModel) : base(pViewModel)
        {
            SessionID = pModel.ID;
        }

        /// <summary>
        /// The ID of the project or session; a project's is the key of StudioViewModel.ActiveProjects.
        /// </summary>
        public string SessionID { get; }
    }
}
