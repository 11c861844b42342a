/*
 * Declares four parameterless markup reordering commands and a handler for
 * MarkupOrderUpdatedEventArgs events.
 */
namespace Mirilix.Studio.Client
{
    public interface IStudioSessionMarkupOrderManager
    {
        void BringToFront();
        void BringForward();
        void SendToBack();
        void SendBackward();
        void StudioClient_MarkupOrderUpdatedEvent(object sender, MarkupOrderUpdatedEventArgs e);
    }
}
