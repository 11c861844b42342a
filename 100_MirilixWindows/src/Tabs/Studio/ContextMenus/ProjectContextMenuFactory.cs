/*
 * Builds the project-level context menu with sessions, check-out review and refresh items. Each
 * item is added only if the policy approves it for the folder with ID 0, and its handler forwards
 * the click to the project view. A separator always sits between the first two items and refresh.
 */
using System;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Views;
using JetBrains.Annotations;
namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
	using IProjectContext = Mirilix.Studio.Client.IProjectContext;
	using IProjectItemContextMenuPolicy = Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions.IProjectItemContextMenuPolicy;
	public class ProjectContextMenuFactory : IContextMenuFactory
	{
		readonly IProjectContext _projectContext;
		readonly IProjectItemContextMenuPolicy _policy;
		readonly IProjectViewContext _projectView;
		IProjectItemContextMenuBuilder _builder;

		public ProjectContextMenuFactory([NotNull] IProjectItemContextMenuPolicy pPolicy, [NotNull] IProjectViewContext pProjectView, [NotNull] IProjectContext pProjectContext)
		{
			_policy = pPolicy;
			_projectView = pProjectView;
			_projectContext = pProjectContext;
		}

		public IProjectItemContextMenuBuilder Builder
		{
			get { return _builder ?? (_builder = new ProjectItemContextMenuBuilder()); }
			// As in the pending-changes factory, the builder may be assigned only once, must be
			// non-null, and must be assigned before the getter has created the default one.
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
			AddSessionsItems();
			AddCheckOutReviewItems();

			// This separator is added even when neither item above passed the policy.
			Builder.AddSeparator();

			AddRefreshItems();

			return Builder.GetContextMenu();
		}
		#endregion

		#region Menu Items
		private void AddSessionsItems()
		{
			if (_policy.ShowSessions(_projectContext.FindFolderByID(0)))
				Builder.ShowSessions(sessionsClicked);
		}

		private void AddCheckOutReviewItems()
		{
			if (_policy.ShowCheckOutReview(_projectContext.FindFolderByID(0)))
				Builder.ShowCheckOutReview(checkOutReviewClicked);
		}

		private void AddRefreshItems()
		{
			if (_policy.Refresh(_projectContext.FindFolderByID(0)))
				Builder.Refresh(refreshClicked);
		}
		#endregion

		#region Events
		private void sessionsClicked(object sender, EventArgs e)
		{
			_projectView.ShowSessions();
		}

		private void checkOutReviewClicked(object sender, EventArgs e)
		{
			// The folder is looked up again at click time rather than reusing the one that was
			// checked by the policy.
			_projectView.ShowCheckOutReview(_projectContext.FindFolderByID(0));
		}

		private void refreshClicked(object sender, EventArgs e)
		{
			_projectView.Refresh();
		}
		#endregion
	}
}
