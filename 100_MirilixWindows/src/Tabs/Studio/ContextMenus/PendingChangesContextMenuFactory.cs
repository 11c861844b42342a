/*
 * Builds the right-click menu for a set of pending changes. GetContextMenu picks a branch by how
 * many changes are selected, whether they are conflicts, and whether the client is in online or
 * offline mode. Each branch calls Add helpers that ask the policy whether an item applies and, if
 * it does, register the item on the builder with a click handler. The handlers turn the changes
 * into project files through GetProjectFilesFor only when clicked, and then pass those files to
 * the view. If the builder is assigned at all, it must be assigned before anything reads Builder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Views;
using JetBrains.Annotations;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
	using IProjectContext = Mirilix.Studio.Client.IProjectContext;
	using StudioPathString = Mirilix.Framework.DMS.StudioPathString;
	using IPendingChangesContextMenuPolicy = Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions.IPendingChangesContextMenuPolicy;
	public class PendingChangesContextMenuFactory : IContextMenuFactory
	{
		readonly IPendingChangesContextMenuPolicy _policy;
		readonly IProjectViewContext _view;
		readonly IProjectContext _projectContext;
		/// <summary>
		/// The selection is enumerated by Count, First and All, and again each time a handler runs,
		/// so a deferred query is re-evaluated on every pass.
		/// </summary>
		readonly IEnumerable<PendingChangeItem> _pendingChanges;
		/// <summary>
		/// The Builder getter creates this on first read unless a builder was assigned before that.
		/// </summary>
		IPendingChangesContextMenuBuilder _builder;


		public PendingChangesContextMenuFactory([NotNull] IPendingChangesContextMenuPolicy pPolicy, [NotNull] IProjectViewContext pView, [NotNull] IProjectContext pProjectContext, [NotNull] IEnumerable<PendingChangeItem> pPendingChanges)
		{
			_policy = pPolicy;
			_view = pView;
			_projectContext = pProjectContext;
			_pendingChanges = pPendingChanges;
		}

		public IPendingChangesContextMenuBuilder Builder
		{
			get { return _builder ?? (_builder = new PendingChangesContextMenuBuilder()); }
			// Assignment is allowed only once and only before the first read, because the getter
			// creates a default builder; a null value or a second assignment throws
			// InvalidOperationException.
			set 
			{
				if (value == null) 
					throw new InvalidOperationException();

				if (_builder != null) 
					throw new InvalidOperationException();

				_builder = value;
			}
		}

		#region IContextMenuFactory Members

		public ToolStripItem[] GetContextMenu()
		{
			// Zero changes add no items, so the builder's menu is returned as it stands. One
			// change gets a single-item menu, which can include Save As and Properties, and two or
			// more get a multi-item menu.
			var count = _pendingChanges.Count();

			if (count > 0)
			{
				if (count == 1) 
					AddMenuItemsForSingleSelection(_pendingChanges.First());
				else 
					AddMenuItemsForMultipleSelection();
			}

			// The cast requires the builder to implement IContextMenuFactory as well; a builder
			// that does not throws InvalidCastException here.
			return ((IContextMenuFactory)Builder).GetContextMenu();
		}

		void AddMenuItemsForSingleSelection(PendingChangeItem targetChange)
		{
			if (targetChange.State == PendingChangeState.Conflict)
			{
				// A conflict in a mode that is neither OnlineMode nor OfflineMode gets no items at
				// all.
				if (StudioManager.Client.Mode == StudioClientMode.OnlineMode)
					AddOnlineConflictMenuItemsForSingleSelection(targetChange);
				else if (StudioManager.Client.Mode == StudioClientMode.OfflineMode)
					AddOfflineConflictMenuItemsForSingleSelection(targetChange);
			}
			else AddNonConflictMenuItemsForSingleSelection(targetChange);
		}

		/// <summary>
		///		Single selection, project is offline, and there is a conflict.
		/// </summary>
		void AddOfflineConflictMenuItemsForSingleSelection(PendingChangeItem targetChange)
		{
            AddOpenItems(new List<PendingChangeItem> { targetChange });
            AddOpenProjectCopyItems(new List<PendingChangeItem> { targetChange });
            AddSaveAsItems(targetChange);
			// Offline, a conflicting change is offered discard and revert; the online variant
			// offers check-in and undo check-out instead.
			AddDiscardChangesItems(new List<PendingChangeItem> { targetChange });
			AddRevertChangesItems(new List<PendingChangeItem> { targetChange });
			// Separators are added without checking whether the policy let any item in before
			// them.
			Builder.AddSeparator();
			AddPropertiesItems(targetChange);
		}

		/// <summary>
		///		Single selection, project is online, and there is a conflict.
		/// </summary>
		void AddOnlineConflictMenuItemsForSingleSelection(PendingChangeItem targetChange)
		{
            AddOpenItems(new List<PendingChangeItem> { targetChange });
            AddOpenProjectCopyItems(new List<PendingChangeItem> { targetChange });
            AddSaveAsItems(targetChange);
			Builder.AddSeparator();
			AddCheckInItems(new List<PendingChangeItem> { targetChange });
			AddUndoCheckOutItems(new List<PendingChangeItem> { targetChange });
            Builder.AddSeparator();
			AddPropertiesItems(targetChange);
		}
		
		
		/// <summary>
		///		Single selection and there is not a conflict.
		/// </summary>
		void AddNonConflictMenuItemsForSingleSelection(PendingChangeItem targetChange)
		{
            AddOpenItems(new List<PendingChangeItem> { targetChange });
            AddOpenProjectCopyItems(new List<PendingChangeItem> { targetChange });
            AddSaveAsItems(targetChange);
            AddDiscardChangesItems(new List<PendingChangeItem> { targetChange });
			AddRevertChangesItems(new List<PendingChangeItem> { targetChange });
			Builder.AddSeparator();
			// Of the three single-selection menus, only the non-conflict one offers check-out.
			AddCheckOutItems(targetChange);
			Builder.AddSeparator();
			AddPropertiesItems(targetChange);
		}

		void AddMenuItemsForMultipleSelection()
		{
			// One non-conflict item among many sends the whole selection to the mixed menu. For
			// example, two conflicts plus one ordinary edit get check-out, discard and revert, and
			// no check-in.
			var allConflicts = _pendingChanges.All(i => i.State == PendingChangeState.Conflict);
            
			if (allConflicts)
			{
				// Unlike the single-selection path, any mode other than OnlineMode falls through
				// to the offline menu here.
				if (StudioManager.Client.Mode == StudioClientMode.OnlineMode)
					AddOnlineConflictMenuItemsForMultipleSelection(_pendingChanges);
				else AddOfflineConflictMenuItemsForMultipleSelection(_pendingChanges);
			}
			else AddMultipleMenuItemsForMultipleSelection(_pendingChanges);
		}

		/// <summary>
		///		Multiple file selection when all items are conflicts, and project is not online.
		/// </summary>
		void AddOfflineConflictMenuItemsForMultipleSelection(IEnumerable<PendingChangeItem> pendingChanges)
		{
            AddOpenItems(pendingChanges);
            AddOpenProjectCopyItems(pendingChanges);
			AddDiscardChangesItems(pendingChanges);
			AddRevertChangesItems(pendingChanges);
		}

		/// <summary>
		///		Multiple file selection when all items are conflicts, and project is online.
		/// </summary>
		void AddOnlineConflictMenuItemsForMultipleSelection(IEnumerable<PendingChangeItem> pendingChanges)
		{
            AddOpenItems(pendingChanges);
            AddOpenProjectCopyItems(pendingChanges);
			Builder.AddSeparator();
			AddCheckInItems(pendingChanges);
			AddUndoCheckOutItems(pendingChanges);
		}

		/// <summary>
		///		Multiple file selection and we are considering the case where not all items are conflicts. These
		///		cases will not currently differ in menu contents between states of connection to Studio.
		/// </summary>
		void AddMultipleMenuItemsForMultipleSelection(IEnumerable<PendingChangeItem> pendingChanges)
		{
            AddOpenItems(pendingChanges);
            AddOpenProjectCopyItems(pendingChanges);
			AddCheckOutItems(pendingChanges);
			AddDiscardChangesItems(pendingChanges);
			AddRevertChangesItems(pendingChanges);
		}

		#endregion

		#region Static Methods
		/// <summary>
		///		Gets a StudioProjectFile for a specific PendingChange.
		/// </summary>
		/// <param name="targetChange">The change to return a project file for.</param>
		/// <param name="pProjectContext">The ProjectContext to return the project file for.</param>
		public static IStudioProjectFile GetProjectFileFor(PendingChangeItem targetChange, IProjectContext pProjectContext)
		{
			// FirstOrDefault returns null when GetProjectFilesFor returns its empty list after a
			// failure, and that null is passed on to the caller.
			return GetProjectFilesFor(new List<PendingChangeItem> { targetChange }, pProjectContext).FirstOrDefault();
		}

		/// <summary>
		///		Gets StudioProjectFiles for a specific set of PendingChanges.
		/// </summary>
		/// <param name="targetChanges">The changes to return project files for.</param>
		/// <param name="pProjectContext">The ProjectContext to return the project file for.</param>
		public static IEnumerable<IStudioProjectFile> GetProjectFilesFor(IEnumerable<PendingChangeItem> targetChanges, IProjectContext pProjectContext)
		{
			try
			{
				// The finally block resets the cursor on every exit path, including the empty-list
				// return.
				Revu.Application.RevuControl.WaitCursor();

				var result = new List<IStudioProjectFile>();

				foreach (var change in targetChanges)
				{
					// The lookup order is the cached file, then a load by ID, then a copy built
					// from the change's own data if the load throws. A load that returns null
					// without throwing adds null to the result.
					var projectFile = pProjectContext.FindFileByID(change.ID);
				    if (projectFile == null)
				    {
				        try
				        {
				            projectFile = pProjectContext.LoadProjectFileByID(change.ID);
				        }
				        catch
				        {
				            // Create a file copy not in the cache
				            var path = StudioPathString.FromString(change.OriginalURI);
				            // The copy takes its ID, GUID, name and CRC from the change and its
				            // Path from the project-relative part of OriginalURI. Size and parent
				            // folder are set to zero, the session to null and the lock owner to an
				            // empty string.
				            projectFile = new StudioProjectFile(pProjectContext)
				            {
				                CRC = change.OriginalCRC,
				                Created = DateTime.UtcNow,
				                GUID = change.Guid,
				                ID = change.ID,
				                LockOwner = string.Empty,
				                Name = change.Name,
				                ParentFolderID = 0,
				                Session = null,
				                Size = 0,
				                State = ProjectFileState.Available,
				                StorageLocation = Mirilix.Studio.Client.SDK.Projects.StorageLocationType.Project,
				                Path = path.ProjectPartialPath,
				                VersionNumber = "1.0"
				            };
				        }
				    }

				    result.Add(projectFile);
				}

				return result;
			}
			catch 
			{
				// Any exception raised outside the inner catch, including one from FindFileByID or
				// from parsing OriginalURI inside that catch, discards the files already gathered
				// and yields an empty list.
				return new List<IStudioProjectFile>();
			}
			finally
			{
				Revu.Application.RevuControl.ResetCursorToDefault();
			}
		}
		#endregion

        #region Open Items

        private void AddOpenItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            // The policy is checked first. The label uses the first change's name even when
            // several are selected.
            if (!_policy.Open(allTargetChanges)) return;

			var openName = allTargetChanges.First().Name;
			// The handler captures the sequence and the project context, and resolves files only
			// when the item is clicked.
			Builder.Open(openName, (sender, e) => {
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.Open(files);
			});
		}

		private void AddOpenProjectCopyItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            if (!_policy.OpenProjectCopy(allTargetChanges)) return;

			var openName = allTargetChanges.First().Name;
			Builder.OpenProjectCopy(openName, (sender, e) =>
			{
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.OpenProjectCopy(files);
			});
		}

        #endregion

        #region Action Items

        private void AddCheckInItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            if (!_policy.CheckIn(allTargetChanges)) return;

			// Check-in has no label argument, unlike the open items, so it is not tied to any
			// change's name.
			Builder.CheckIn((sender, e) => {
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.CheckIn(files);
			});
		}

		private void AddUndoCheckOutItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            if (!_policy.UndoCheckOut(allTargetChanges)) return;

			Builder.UndoCheckout((sender, e) => {
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.UndoCheckOut(files);
			});
		}

		private void AddDiscardChangesItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            if (!_policy.DiscardChanges(allTargetChanges)) return;

			Builder.DiscardChanges((sender, e) => {
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.DiscardChanges(files);
			});
		}

		/// <summary>
		/// Save As and Properties take one change, so only the single-selection menus reach them.
		/// </summary>
		private void AddSaveAsItems(PendingChangeItem targetChange)
		{
            if (!_policy.SaveAs(targetChange)) return;

			Builder.SaveAs((sender, e) => {
				var file = GetProjectFileFor(targetChange, _projectContext);
				_view.SaveAs(file);
			});
		}

		private void AddPropertiesItems(PendingChangeItem targetChange)
		{
            if (!_policy.ShowProperties(targetChange)) return;

			Builder.ShowProperties((sender, e) => {
				var file = GetProjectFileFor(targetChange, _projectContext);
				_view.ShowProperties(file);
			});
		}

		private void AddCheckOutItems(PendingChangeItem targetChange)
		{
            // The policy always receives a list, which lets one policy method serve both
            // overloads. This overload hands the view a single file, while the other hands it a
            // collection.
            if (!_policy.CheckOut(new List<PendingChangeItem>{ targetChange })) return;

			Builder.CheckOut((sender, e) => {
				var file = GetProjectFileFor(targetChange, _projectContext);
				_view.CheckOut(file);
			});
		}

		private void AddCheckOutItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            if (!_policy.CheckOut(allTargetChanges)) return;

			Builder.CheckOut((sender, e) => {
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.CheckOut(files);
			});
		}

		private void AddRevertChangesItems(IEnumerable<PendingChangeItem> allTargetChanges)
		{
            // Revert is registered after discard in every menu that offers both, so the two keep
            // the same relative order.
            if (!_policy.RevertChanges(allTargetChanges)) return;

			Builder.RevertChanges((sender, e) =>
			{
				var files = GetProjectFilesFor(allTargetChanges, _projectContext);
				_view.RevertChanges(files);
			});
		}
        #endregion
    }
}
