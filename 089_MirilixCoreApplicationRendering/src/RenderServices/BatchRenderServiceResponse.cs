/*
 * Pairs a batch request with the responses produced for it, both stored as passed and fixed after
 * construction.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class BatchRenderServiceResponse
    {
        public readonly BatchRenderServiceRequest Request;
        public readonly IEnumerable<RenderServiceResponse> Responses;
        public BatchRenderServiceResponse(BatchRenderServiceRequest originalRequest, IEnumerable<RenderServiceResponse> responses)
        {
            this.Request = originalRequest;
            this.Responses = responses;
        }
    }
}
