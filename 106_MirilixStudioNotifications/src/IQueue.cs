/*
 * Declares a disposable string queue exposing its length, enqueue and dequeue.
 */
using System;

namespace Mirilix.Studio.Notifications
{
    public interface IQueue : IDisposable
    {
        int Length { get; }
        void Enqueue(string input);
        string Dequeue();
    }
}
