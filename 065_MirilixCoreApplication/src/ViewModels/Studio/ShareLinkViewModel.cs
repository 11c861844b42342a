namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the share-link dialog and its result dialog (IStudioDialogService), which shares a link to a project item.
    /// </summary>
    public class ShareLinkViewModel : AStudioBaseViewModel
    {
        public ShareLinkViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
