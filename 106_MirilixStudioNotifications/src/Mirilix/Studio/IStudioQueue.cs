/*
 * Declares a disposable queue transport that is initialized from a connection string and a
 * cancellation token, declares named queues, sends byte buffers to a queue, optionally with a
 * correlation id, and registers a receive callback per queue.
 */
using System;
using System.Threading;

namespace Mirilix.Studio
{
    public interface IStudioQueue : IDisposable
    {
        bool Initialize(string pConnectionString, CancellationToken pToken);
        void DeclareQueue(string queueName);
        void Send(string pQueue, string pCorrelationId, byte[] pBuffer, int pBytes);
        void Send(string pQueue, byte[] pBuffer, int pBytes);
        void BeginReceive(string pQueue, Action<string, byte[]> pOnReceive);
    }
}
