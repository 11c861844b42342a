/*
 * Pairs check-in with a comment and checkout, each with its own call that moves the active
 * document to the matching checked-in or checked-out state.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IUpdateServerCopyAgentService
    {
        void CheckinWithComment(string comment);
        void UpdateActiveDocumentToCheckedInState();

        void Checkout();
        void UpdateActiveDocumentToCheckedOutState();
    }
}
