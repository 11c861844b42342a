/*
 * Event payload carrying the IProjectContext of the active project being unloaded, declared in the
 * Mirilix.Studio.Client namespace.
 */
using System;

namespace Mirilix.Studio.Client
{
	public class UnloadingActiveProjectEventArgs : EventArgs
	{
		private readonly IProjectContext mProjectContext;

		public UnloadingActiveProjectEventArgs(IProjectContext pProjectContext)
		{
			mProjectContext = pProjectContext;
		}

		public IProjectContext ProjectContext
		{
			get { return mProjectContext; }
		}
	}
}
