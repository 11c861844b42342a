/*
 * Declares an asynchronous publish of a typed message body and a synchronous retrieval of one
 * message.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Notifications
{
    public interface IMessageQueueClient
    {
        Task Publish<T>(T messageBody);
        IMessage Get();
    }
}
