using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.InAppUpdate
{
    public interface IUpdateClient : IDisposable
    {
        Task<UpdateResponse> PostRequest(UpdateRequest request, CancellationToken cancellationToken);
    }
}
