/*
 * Posts event text asynchronously and is disposable once the caller is finished with it.
 */
using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Analytics.Splunk
{
    public interface ISplunkClient : IDisposable
    {
        Task PostEvents(string text);
    }
}
