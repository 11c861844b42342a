using Mirilix.Core.Application.Rendering;
using DradeZa;
using System;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    /// <summary>
    /// Used to request the rendering of a page with or without annotations on it.
    /// </summary>
    public class RenderServiceRequest : SingleRenderServiceRequest
    {
        /// <summary>
        /// This is invoked when the render service has determined the page has transparency /is transparent.
        /// This is invoked on the render service Queue thread where we create and render the request.
        /// A bool is given as a param to tell the called if the page had transparency and the transparency was removed before painting the page.
        /// </summary>
        public Action<bool> InProgressCallback;
        /// <summary>
        /// Page is set only here and must not be null, since Document dereferences it.
        /// </summary>
        public RenderServiceRequest(Page page)
        {
            this.Page = page;
        }

        public Page Page { get; private set; }

        /// <summary>
        /// This is a convenience field to get the document that the page belongs to.
        /// </summary>
        public Document Document => this.Page.Document;
    }
}
