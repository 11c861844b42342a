using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project is left.
	/// </summary>
	public class ProjectLeftEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectContext"></param>
		public ProjectLeftEventArgs(IProjectContext pProjectContext)
		{
			// Handlers receive the context of the project that was left and should not start new
			// work on it.
			_ProjectContext = pProjectContext;
		}
		#region Properties
		private readonly IProjectContext _ProjectContext;
		/// <summary>
		/// The project the user has left.
		/// </summary>
		public IProjectContext ProjectContext
		{
			get { return _ProjectContext; }
		}

        #endregion
    }
}
