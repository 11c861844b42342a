namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The view model of the attendee access dialog (IStudioDialogService), which lets the host grant or refuse attendees waiting to enter the session.
    /// </summary>
    public class AttendeeAccessViewModel : AStudioBaseViewModel
    {
        public AttendeeAccessViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
        }
    }
}
