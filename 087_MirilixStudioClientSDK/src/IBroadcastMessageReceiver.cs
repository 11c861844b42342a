/*
 * Callback contract for receiving broadcast messages as plain strings.
 */
namespace Mirilix.Studio.Client.SDK
{
    public interface IBroadcastMessageReceiver
    {
        void ReceivedBroadcastMessage(string message);
    }
}
