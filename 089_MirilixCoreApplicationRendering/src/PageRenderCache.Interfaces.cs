using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Core.Application.Rendering.RenderServices.Bitmap;

using PDFGraphicsFactory = DradeZa.Dependencies.PDFFactory;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    ///     Interface for classes that will cache Page render results.
    /// </summary>
    public interface IPageRenderCache
    {
        /// <summary>
        ///     Does the cache contain the response matching the request.
        /// </summary>
        bool ContainsResponse(RenderRequest renderRequest);

        /// <summary>
        ///     Retrieves the response that matches the request.
        /// </summary>
        /// <returns>null if no match found.</returns>
        RenderResponse GetReponse(RenderRequest renderRequest);

        /// <summary>
        ///     Inserts the response into the cache.
        /// </summary>
        void PutResponse(RenderResponse response);

        /// <summary>
        ///     Purges all cached responses associated with the specified pages.
        /// </summary>
        void PurgeResponses(List<Page> pages);
    }

    /// <summary>
    /// Has the same contract as IPageRenderCache, but keyed on RenderToBitmapRequest and
    /// RenderToBitmapResponse.
    /// </summary>
    public interface IPageRenderCache_RS
    {
        /// <summary>
        ///     Does the cache contain the response matching the request.
        /// </summary>
        bool ContainsResponse(RenderToBitmapRequest renderRequest);

        /// <summary>
        ///     Retrieves the response that matches the request.
        /// </summary>
        /// <returns>null if no match found.</returns>
        RenderToBitmapResponse GetReponse(RenderToBitmapRequest renderRequest);

        /// <summary>
        ///     Inserts the response into the cache.
        /// </summary>
        void PutResponse(RenderToBitmapResponse response);

        /// <summary>
        ///     Purges all cached responses associated with the specified pages.
        /// </summary>
        void PurgeResponses(List<Page> pages);
    }
}
