/*
 * Extends the untyped message contract with a GetBody accessor returning the body as T.
 */
#region


#endregion

namespace Mirilix.Studio.Notifications
{
    public interface IMessage<T> : IMessage
    {
        T GetBody();
    }
}
