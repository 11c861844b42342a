namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the session document properties dialog (IStudioDialogService), which shows a session document's properties.
    /// </summary>
    public class SessionDocumentPropertiesViewModel : AStudioBaseViewModel
    {
        public SessionDocumentPropertiesViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
