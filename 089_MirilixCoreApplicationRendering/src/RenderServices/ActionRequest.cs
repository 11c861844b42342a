/*
 * Wraps a delegate as a render request, with the request type defaulting to Markups unless the
 * caller passes another.
 */
using Mirilix.Core.Application.Rendering;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class ActionRequest : BaseRenderRequest
    {
        public System.Action Action { get; }
        public ActionRequest(System.Action action, RenderRequestType requestType = RenderRequestType.Markups)
        {
            this.Action = action;
            this.RequestType = requestType;
        }
    }
}
