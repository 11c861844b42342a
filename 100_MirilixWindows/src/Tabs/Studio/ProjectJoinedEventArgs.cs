using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project is joined in the outlet.
	/// </summary>
	public class ProjectJoinedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectContext"></param>
		public ProjectJoinedEventArgs(IProjectContext pProjectContext)
		{
			// The context is shared, so later reads reflect the project's current state.
			_ProjectContext = pProjectContext;
		}
		#region Properties
		private readonly IProjectContext _ProjectContext;
		/// <summary>
		/// The project context. May be used to access project information.
		/// </summary>
		public IProjectContext ProjectContext
		{
			get { return _ProjectContext; }
		}
        #endregion
    }
}
