
/*
 * Contract for objects that accept an IAuthenticatedStudioConnection through UpdateConnection.
 */
namespace Mirilix.Studio.Client.SDK
{
    public interface IAuthenticatedStudioConnectionConsumer
    {
        void UpdateConnection(IAuthenticatedStudioConnection pConnection);
    }
}
