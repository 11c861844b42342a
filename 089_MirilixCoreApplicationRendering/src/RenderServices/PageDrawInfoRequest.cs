/*
 * Holds a page, a graphics factory and a PageDrawInfo for a single render request, all as public
 * settable fields.
 */
using Mirilix.Core.Application.Rendering;
using DradeZa;
using DradeZa.Dependencies;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class PageDrawInfoRequest : SingleRenderServiceRequest
    {
        public Page Page;
        
        public IPDFGraphicsFactory PDFGraphicsFactory;

        public PageDrawInfo PageDrawInfo;
    }
}
