using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents events that occur when project files have been updated.
	/// </summary>
	public class BatchUpdatedProjectFileEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pParent"></param>
		/// <param name="pUpdatedProjectFiles"></param>
		public BatchUpdatedProjectFileEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFile> pUpdatedProjectFiles)
		{
			// The sequence is kept by reference; changes to the source after raising show through
			// to handlers.
			_Parent = pParent;
			_UpdatedProjectFiles = pUpdatedProjectFiles;
		}

		#region Properties
		private readonly IStudioProjectFolder _Parent;
		/// <summary>
		/// The update project parent.
		/// </summary>
		public IStudioProjectFolder Parent
		{
			get { return _Parent; }
		}
		/// <summary>
		/// All files in the batch share the single Parent above.
		/// </summary>
		private readonly IEnumerable<IStudioProjectFile> _UpdatedProjectFiles;
		/// <summary>
		/// The project files that have been updated.
		/// </summary>
		public IEnumerable<IStudioProjectFile> UpdatedProjectFiles
		{
			get { return _UpdatedProjectFiles; }
		}
		#endregion
	}
}
