using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when files have been added to the project hierarchy in a local folder.
	/// </summary>
	public class BatchAddedFileToHierarchyEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pParent"></param>
		/// <param name="pAddedProjectFiles"></param>
		/// <param name="pShowByForce"></param>
		public BatchAddedFileToHierarchyEventArgs(IStudioProjectFolder pParent, IEnumerable<IStudioProjectFile> pAddedProjectFiles, bool pShowByForce)
		{
			// The file sequence is kept by reference, not copied.
			_Parent = pParent;
			_AddedProjectFiles = pAddedProjectFiles;
			_ShowByForce = pShowByForce;
		}

		#region Properties
		private readonly IStudioProjectFolder _Parent;

		/// <summary>
		/// The parent of the added project files.
		/// </summary>
		public IStudioProjectFolder Parent
		{
			get { return _Parent; }
		}

		/// <summary>
		/// A lazily built sequence is re-run on every enumeration, so handlers that walk it twice
		/// may see different files.
		/// </summary>
		private readonly IEnumerable<IStudioProjectFile> _AddedProjectFiles;

		/// <summary>
		/// The added project files.
		/// </summary>
		public IEnumerable<IStudioProjectFile> AddedProjectFiles
		{
			get { return _AddedProjectFiles; }
		}

		/// <summary>
		/// Applies to every file in the batch at once.
		/// </summary>
		private readonly bool _ShowByForce;

		/// <summary>
		/// Whether to force showing, even if there is filter active. This prevents a new file from being 'lost.'
		/// </summary>
		public bool ShowByForce
		{
			get { return _ShowByForce; }
		}
		#endregion
	}
}
