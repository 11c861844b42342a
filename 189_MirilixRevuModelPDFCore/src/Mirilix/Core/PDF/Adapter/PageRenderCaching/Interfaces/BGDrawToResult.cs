/*
 * Carries whether all page content was drawn, and a task for any background work, which is never
 * null.
 */
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Threading;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces
{
    public class BGDrawToResult
    {
        public bool AllPageContentDrawn { get; private set; }
        public Task BackgroundTask { get; private set; }

        public BGDrawToResult(bool allPageContentDrawn, Task backgroundTask = null)
        {
            AllPageContentDrawn = allPageContentDrawn;
            // A null task becomes an already-completed task, so callers can await it or chain onto
            // it without a null check.
            BackgroundTask = backgroundTask ?? TaskUtil.CompletedTask;
        }
    }
}
