/*
 * Builds a single request to load one page with a given graphics factory; the constructor fixes
 * its type to BackgroundPageLoad, and both inputs are read-only outside the class.
 */
using Mirilix.Core.Application.Rendering;
using DradeZa;
using DradeZa.Dependencies;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class PageLoadRequest : SingleRenderServiceRequest
    {
        public Page Page { get; private set; }
        public IPDFGraphicsFactory PDFGraphicsFactory { get; private set; }

        public PageLoadRequest(Page page, IPDFGraphicsFactory factory)
        {
            this.Page = page;
            this.PDFGraphicsFactory = factory;

            this.RequestType = RenderRequestType.BackgroundPageLoad;
        }
    }
}
