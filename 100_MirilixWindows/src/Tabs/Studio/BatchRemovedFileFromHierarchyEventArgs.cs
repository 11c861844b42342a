using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when project file has been removed.
	/// </summary>
	public class BatchRemovedFileFromHierarchyEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pParent"></param>
		/// <param name="pDeletedProjectFiles"></param>
		public BatchRemovedFileFromHierarchyEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFile> pDeletedProjectFiles)
		{
			// The sequence is kept by reference; a lazy source is re-evaluated each time a handler
			// enumerates it.
			_Parent = pParent;
			_DeletedProjectFiles = pDeletedProjectFiles;
		}
		#region Properties
		private readonly IStudioProjectFolder _Parent;
		/// <summary>
		/// The parent of the project file.
		/// </summary>
		public IStudioProjectFolder Parent
		{
			get { return _Parent; }
		}
		/// <summary>
		/// May describe files that no longer exist in the hierarchy, so handlers should not look
		/// them up afresh.
		/// </summary>
		private readonly IEnumerable<IStudioProjectFile> _DeletedProjectFiles;
		/// <summary>
		/// Project file that has been removed.
		/// </summary>
		public IEnumerable<IStudioProjectFile> DeletedProjectFiles
		{
			get { return _DeletedProjectFiles; }
		}
		#endregion
	}
}
