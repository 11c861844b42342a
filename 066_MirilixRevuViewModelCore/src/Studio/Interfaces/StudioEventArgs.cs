/*
 * Defines the event-argument classes for studio items, activities, projects and project nodes.
 * Each class stores its constructor arguments in properties. All of these properties are get-only
 * except those of RetryUploadFilesArgs, which are settable. RetryUploadFilesArgs and
 * SetSyncIncludeArgs do not derive from EventArgs.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
	using EventArgs = System.EventArgs;
	#region StudioItem Events

	/// <summary>
	/// Carries the item an event concerns; StudioItemViewModel's default open action passes the
	/// item itself.
	/// </summary>
	public class StudioItemEventArgs : EventArgs
	{
		#region Constructors

		public StudioItemEventArgs(IStudioItemViewModel pSource)
		{
			Source = pSource;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properties


		public IStudioItemViewModel Source { get; }

		#endregion //Public Properties

		#endregion //Properties
	}

	/// <summary>
	/// Adds the affected child to the base's Source and is the argument type of the ChildAdded and
	/// ChildRemoved events.
	/// </summary>
	public class StudioItemChildEventArgs : StudioItemEventArgs
	{
		#region Constructors

		public StudioItemChildEventArgs(IStudioItemViewModel pSource, IStudioItemViewModel pChild)
			:base(pSource)
		{
			Child = pChild;
		}

		#endregion //Constructors

		#region Properties

		#region PublicProperties

		public IStudioItemViewModel Child { get; }

		#endregion //PublicProperties

		#endregion //Properties
	}

	#endregion //StudioItem Events

	#region Activity Events

	public class ActivityEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Stores the action string as given, without checking for null or empty.
		/// </summary>
		public ActivityEventArgs(string action)
		{
			Action = action;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properties

		public string Action { get; }

		#endregion //Public Properties

		#endregion //Properties
	}

	#endregion //Activity Events

	#region Project Events

	public class ProjectTabsOpenedEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Pairs a project id with a tab count; neither value is checked.
		/// </summary>
		public ProjectTabsOpenedEventArgs(string pProjectId, int pTabsCount)
		{
			ProjectId = pProjectId;
			TabsCount = pTabsCount;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properites

		public string ProjectId { get; }

		public int TabsCount { get; }

		#endregion //Public Properites

		#endregion //Properties
	}

	#endregion //Project Events

	#region ProjectItem Events

	/// <summary>
	/// Wraps a single folder node, stored without a null check.
	/// </summary>
	public class FolderNodeEventArgs : EventArgs
	{
		#region Constructors

		public FolderNodeEventArgs(IProjectFolderNode pNode)
		{
			Node = pNode;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properties

		public IProjectFolderNode Node { get; }

		#endregion //Public Properties

		#endregion //Properties
	}

	public class FileNodeEventArgs : EventArgs
	{
		#region Constructors

		public FileNodeEventArgs(IProjectFileNode pNode)
		{
			Node = pNode;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properties

		public IProjectFileNode Node { get; }

		#endregion //Public Properties

		#endregion //Properties
	}

	public class UploadNodeEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for failed uploads
		/// </summary>
		/// <param name="upload">Node of the failed upload</param>
		public UploadNodeEventArgs(IProjectUploadNode upload)
		{
			Node = upload;
        }

        /// <summary>
		/// The node which is associated with the failed upload
		/// </summary>
		public IProjectUploadNode Node { get; }

	}

	/// <summary>
	/// Groups upload nodes with their parent folder. The list reference is stored as passed, so
	/// later changes to the caller's list are visible through Uploads.
	/// </summary>
	public class RetryUploadFilesArgs
	{
		public RetryUploadFilesArgs(IProjectFolderNode parent, List<IProjectUploadNode> uploads)
		{
			Parent = parent;
			Uploads = uploads;
		}

		public List<IProjectUploadNode> Uploads { get; set; }

		public IProjectFolderNode Parent { get; set; }

	}

	public class SelectProjectFileNodesEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Bundles a dialog result with the chosen folder and file nodes. The sequence is stored as
		/// passed and not enumerated here; only code that reads FileNodes enumerates it.
		/// </summary>
		public SelectProjectFileNodesEventArgs(BBDialogResult pResult, IProjectFolderNode pSelectedFolder, IEnumerable<IProjectFileNode> pFileNodes)
		{
			Result = pResult;
			FileNodes = pFileNodes;
			SelectedFolder = pSelectedFolder;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properties

		public BBDialogResult Result { get; }

		public IEnumerable<IProjectFileNode> FileNodes { get; }

		public IProjectFolderNode SelectedFolder { get; }

		#endregion //Public Properties

		#endregion //Properties
	}

	public class SetSyncIncludeArgs
	{
		#region Constructors

		/// <summary>
		/// Pairs a project item node with a flag saying whether it should be included in sync.
		/// </summary>
		public SetSyncIncludeArgs(IProjectItemNode pItem, bool pIncludeInSync)
		{
			ItemNode = pItem;
			IncludeInSync = pIncludeInSync;
		}

		#endregion //Constructors

		#region Properties

		#region Public Properties

		public IProjectItemNode ItemNode { get; }

		public bool IncludeInSync { get; }

		#endregion //Public Properties

		#endregion //Properties
	}

	#endregion //ProjectItem Events
}
