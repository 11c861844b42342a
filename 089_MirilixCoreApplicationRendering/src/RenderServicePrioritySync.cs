/*
 * Lets long-running render work call YieldToHigherPriorityTasks at checkpoints; while the shared
 * blocker reports blocked, the supplied queue action runs inline before control returns.
 */
namespace Mirilix.Core.Application.Rendering
{
	using System;
	using Mirilix.Core.PDF;

	public class RenderServicePrioritySync : IRenderServicePrioritySync, Mirilix.Core.PDF.IRenderServicePrioritySync
	{
		private readonly IBlocker _blocker;
		private readonly Action _processQueueAction;

		public RenderServicePrioritySync(IBlocker blocker, Action action)
		{
			_blocker = blocker;
			_processQueueAction = action;
		}

		public void YieldToHigherPriorityTasks()
		{
			if (_blocker.IsBlocked)
			{
				_processQueueAction();
			}
		}
	}
}
