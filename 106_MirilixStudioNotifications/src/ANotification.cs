/*
 * Abstract base with an overridable processing hook that does nothing by default.
 */
namespace Mirilix.Studio.Notifications
{
    public abstract class ANotification
    {
        public virtual void ProcessNotification()
        {
        }
    }
}
