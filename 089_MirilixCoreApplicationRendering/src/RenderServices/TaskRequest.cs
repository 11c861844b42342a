/*
 * Read-only pairing of a render task with the request it serves, both set once at construction.
 */
using System.Threading.Tasks;
using Mirilix.Core.Application.Rendering;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    internal struct TaskRequest
    {
        public readonly Task RenderTask;
        public readonly BaseRenderRequest Request;

        public TaskRequest(Task task, BaseRenderRequest req)
        {
            RenderTask = task;
            Request = req;
        }
    }
}
