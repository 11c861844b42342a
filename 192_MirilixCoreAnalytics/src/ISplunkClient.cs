/*
 * Disposable client that posts a block of event text asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Analytics
{
    public interface ISplunkClient : IDisposable
    {
        Task PostEvents(string text);
    }
}
