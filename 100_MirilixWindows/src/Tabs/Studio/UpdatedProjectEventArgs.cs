using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project has been updated.
	/// </summary>
	public class UpdatedProjectEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProject"></param>
		public UpdatedProjectEventArgs(IStudioProject pProject)
		{
			// The project reference is kept as passed, with no null check.
			_Project = pProject;
		}

		#region Properties
		private readonly IStudioProject _Project;

		/// <summary>
		/// The project that has been updated.
		/// </summary>
		public IStudioProject Project
		{
			get { return _Project; }
		}
		#endregion
	}
}
