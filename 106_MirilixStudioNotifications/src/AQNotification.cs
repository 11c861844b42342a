/*
 * Abstract base that makes every subclass supply a read-only log identifier string.
 */
namespace Mirilix.Studio.Notifications
{
    public abstract class AQNotification
    {
        public abstract string LogIdentifier { get; }
    }
}
