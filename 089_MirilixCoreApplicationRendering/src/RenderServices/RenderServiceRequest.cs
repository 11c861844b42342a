/*
 * Describes a render request for one page; its document is always read through that page.
 */
using System;
using Mirilix.Core.Application.Rendering;
using DradeZa;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class RenderServiceRequest : SingleRenderServiceRequest
    {
        public Action<bool> InProgressCallback;

        public RenderServiceRequest(Page page)
        {
            Page = page;
        }

        public Page Page { get; private set; }

        /// <summary>
        /// A null page fails only when this is read.
        /// </summary>
        public Document Document => Page.Document;
    }
}
