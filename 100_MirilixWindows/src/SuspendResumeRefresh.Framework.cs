/*
 * Forwards suspend and resume refresh requests from ISuspendResumeRefresh to the matching static
 * calls on Redline.Core.
 */
using Mirilix.Core.Application;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    public class SuspendResumeRefresh : ISuspendResumeRefresh
    {
        /// <inheritdoc />
        public void DoSuspendRefresh() => Redline.Core.DoSuspendRefresh();

        /// <inheritdoc />
        public void DoResumeRefresh() => Redline.Core.DoResumeRefresh();
    }
}
