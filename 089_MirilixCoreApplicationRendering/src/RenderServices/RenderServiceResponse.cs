/*
 * Bundles one render request with its draw result, two wait-time counts and a first-draw flag into
 * an object whose fields are fixed once constructed.
 */
using Mirilix.Core.Application.Rendering;
using DradeZa;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class RenderServiceResponse
    {
        public readonly SingleRenderServiceRequest Request;
        public readonly DrawResult DrawResult;
        public readonly long LoadWaitTime;
        public readonly long DrawWaitTime;
        public readonly bool IsFirstDraw;

        /// <summary>
        /// The wait times default to zero and the flag to false, so callers may omit them.
        /// </summary>
        public RenderServiceResponse(SingleRenderServiceRequest pRequest, DrawResult pDrawResult,
                            long pLoadWaitTime = 0, long pDrawWaitTime = 0, bool pIsFirstDraw = false)
        {
            Request = pRequest;
            DrawResult = pDrawResult;
            LoadWaitTime = pLoadWaitTime;
            DrawWaitTime = pDrawWaitTime;
            IsFirstDraw = pIsFirstDraw;
        }
    }
}
