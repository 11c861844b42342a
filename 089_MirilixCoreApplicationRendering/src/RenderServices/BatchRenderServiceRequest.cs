/*
 * Groups several render requests under one request type and ties each of them to this batch's
 * cancellation token and blocker.
 */
using Mirilix.Core.Application.Rendering;
using System.Collections.Generic;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class BatchRenderServiceRequest : BaseRenderRequest
    {
        public readonly IEnumerable<RenderServiceRequest> RenderRequests;

        public BatchRenderServiceRequest(IEnumerable<RenderServiceRequest> requests, RenderRequestType requestType)
        {
            this.RenderRequests = requests;
            this.RequestType = requestType;
            // The sequence is enumerated once here and stored as given; each request merges this
            // batch's token and takes its Blocker.
            foreach (var request in requests)
            {
                request.MergeCancellationToken(this.CancellationToken);
                request.Blocker = this.Blocker;
            }
        }
    }
}
