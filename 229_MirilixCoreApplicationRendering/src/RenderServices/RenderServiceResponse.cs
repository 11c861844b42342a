using Mirilix.Core.Application.Rendering;
using DradeZa;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    /// <summary>
    /// The RenderService makes these response objects and stuffs them with information so that anything that requests a page render
    /// defined by a RenderServiceRequest gets its information after the request is processed - knowing that it was done on the queue async.
    /// </summary>
    public class RenderServiceResponse
    {
        public readonly SingleRenderServiceRequest Request;
        /// <summary>
        /// Set to Cancelled, Failed or Errors with zero timings when the request did not draw.
        /// </summary>
        public readonly DrawResult DrawResult;
        /// <summary>
        /// Both times are ms; load covers waiting for page and annotation draw info, draw covers
        /// only the page draw.
        /// </summary>
        public readonly long LoadWaitTime;
        public readonly long DrawWaitTime;
        /// <summary>
        /// True when the cached page content had not drawn before this request.
        /// </summary>
        public readonly bool IsFirstDraw;

        public RenderServiceResponse(SingleRenderServiceRequest pRequest,
            DrawResult pDrawResult,
            long pLoadWaitTime = 0,
            long pDrawWaitTime = 0,
            bool pIsFirstDraw = false)
        {
            this.Request = pRequest;
            this.DrawResult = pDrawResult;
            this.LoadWaitTime = pLoadWaitTime;
            this.DrawWaitTime = pDrawWaitTime;
            this.IsFirstDraw = pIsFirstDraw;
        }
    }
}
