/*
 * Declares a disposable operation that executes to a StudioResponse, carrying request metadata and
 * an error hook.
 */
using System;

namespace Mirilix.Studio.Data
{
    public interface IStudioOperation : IDisposable
    {
        object RequestForSerialization { get; }
        IStudioOperationMetadata Metadata { get; }
        StudioResponse Execute();
        void OnError();
    }
}
