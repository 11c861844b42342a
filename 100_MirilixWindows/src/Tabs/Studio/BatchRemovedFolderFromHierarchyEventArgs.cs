using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when many project folders have been removed.
	/// </summary>
	public class BatchRemovedFolderFromHierarchyEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pParent"></param>
		/// <param name="pDeletedProjectFolders"></param>
		public BatchRemovedFolderFromHierarchyEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFolder> pDeletedProjectFolders)
		{
			// The folder sequence is kept by reference, not copied.
			_Parent = pParent;
			_DeletedProjectFolders = pDeletedProjectFolders;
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
		/// Enumerating a lazy source repeats its query, so take a list first if the set must stay
		/// fixed.
		/// </summary>
		private readonly IEnumerable<IStudioProjectFolder> _DeletedProjectFolders;
		/// <summary>
		/// The project folders that have been removed.
		/// </summary>
		public IEnumerable<IStudioProjectFolder> DeletedProjectFolders
		{
			get { return _DeletedProjectFolders; }
		}
		#endregion
	}
}
