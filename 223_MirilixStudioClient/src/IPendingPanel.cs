/*
 * Contract for a panel that takes a PendingState through Update.
 */
namespace Mirilix.Studio.Client
{
    public interface IPendingPanel
    {
        void Update(PendingState ps);
    }
}
