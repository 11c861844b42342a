/*
 * Declares an asynchronous publish operation for a notification of any type.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Notifications
{
    public interface INotificationPublisher
    {
        Task Publish<T>(T notification);
    }

}
