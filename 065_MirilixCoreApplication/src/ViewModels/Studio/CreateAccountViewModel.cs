namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the create-account dialog (IStudioDialogService), which creates an account on the active server.
    /// </summary>
    public class CreateAccountViewModel : AStudioBaseViewModel
    {
        public CreateAccountViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
