/*
 * Implements ISuspendResumeRefresh by forwarding both calls directly to the matching Redline.Core
 * methods.
 */
using Mirilix.Core.Application;

namespace Mirilix.Windows
{
	public class SuspendResumeRefresh : ISuspendResumeRefresh
	{
		public void DoSuspendRefresh()
		{
			Redline.Core.DoSuspendRefresh();
		}

		public void DoResumeRefresh()
		{
			Redline.Core.DoResumeRefresh();
		}
	}
}
