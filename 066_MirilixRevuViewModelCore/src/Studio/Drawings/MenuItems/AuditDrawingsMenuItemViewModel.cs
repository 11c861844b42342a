/*
 * Shows the number of drawings waiting for audit and opens the audit publish log in an external
 * browser. The count is read once in the constructor, then re-read after each filing cabinet
 * update. It drives the label, the visibility and whether the command can run. Changes to online
 * state and permissions also re-query the command on the main thread. This class subscribes to its
 * own events and does not use the drawing base class.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class AuditDrawingsMenuItemViewModel : AMenuItemViewModel
	{
		private readonly IProjectModulePermissionsProvider _permissionsProvider;

		/// <summary>
		/// Cached pending audit count. It is used by Text and OnCanExecute and is only written on
		/// the main thread after the constructor has run.
		/// </summary>
		private int _pendingAuditCount;

		public AuditDrawingsMenuItemViewModel(IStudioProjectViewModel pProject)
		{
			if(pProject == null)
			{
				throw new ArgumentNullException(nameof(pProject));
			}

			Project = pProject;
			_permissionsProvider = Project.Project.ProjectModulePermissionsProvider;

			AddProjectIsOnlineChangedHandler();
			AddPermissionsChangedHandler();

			// The count is seeded before subscribing to updates, so the label is valid from the
			// start.
			_pendingAuditCount = Project.Project.FilingCabinetProvider.GetPendingAuditCount();

			Project.Project.FilingCabinetProvider.UpdateCompleted += OnFilingCabinetUpdateCompleted;
		}

		public IStudioProjectViewModel Project { get; }

		public override string Text => $"{CoreLoc.Translated.StrFilesReadyForReview} ({_pendingAuditCount})";

		public override string Icon => null;

		public override string ToolTip => CoreLoc.Translated.StrReviewAndPublish;

		public override bool IsVisibleWhenDisabled => false;

		/// <summary>
		/// Visibility is tied to the command's availability, so the item disappears instead of
		/// greying out.
		/// </summary>
		public override bool IsVisible => OnCanExecute(null);

		protected override bool OnCanExecute(object obj)
		{
			// All three conditions must hold. For example, with permission and online but a count
			// of 0, the item is hidden. A null project counts as offline.
			return _permissionsProvider.DrawingPermissions.AuditDrawings && (Project.Project?.Online() ?? false) && _pendingAuditCount > 0;
		}

		protected override void OnExecute(object obj)
		{
			// Null-conditional access makes a missing connection or hostname provider give null.
			// That null, or an empty string, ends the command without doing anything.
			var portalUri = Project.Project.Connection?.HostnameProvider?.UwaService;
			if(string.IsNullOrEmpty(portalUri))
			{
				return;
			}

			Project.OpenWebPageInExternalBrowser(GetAuditFilesLink(portalUri));

			// Builds the link by appending the project's short GUID and the audit publish-log path
			// to the service base address.
			string GetAuditFilesLink(string baseUri)
			{
				return $"{baseUri}/projects/{Project.Project.Info.ShortGuid}/sheets/audit/publishlog";
			}
		}

		private void OnFilingCabinetUpdateCompleted(object sender, UpdateCompletedEventArgs args)
		{
			// The update event may arrive off the UI thread, so the re-read and the notifications
			// are posted to the main thread.
			MainThreadInvoker.BeginInvoke(UpdatePendingAuditCount);

			void UpdatePendingAuditCount()
			{
				var count = Project.Project.FilingCabinetProvider.GetPendingAuditCount();
				// Notifications are raised only when the count actually changed, which avoids
				// needless refreshes of the menu.
				if(count != _pendingAuditCount)
				{
					_pendingAuditCount = count;
					RaisePropertyChanged(nameof(Text));
					RaisePropertyChanged(nameof(IsVisible));
					Command.RaiseCanExecuteChanged();
				}
			}
		}

		protected void AddProjectIsOnlineChangedHandler()
		{
			Project.Project.OnlineChanged += OnProjectIsOnlineChanged;
		}

		protected void AddPermissionsChangedHandler()
		{
			Project.Project.ProjectModulePermissionsProvider.PermissionsChanged += OnPermissionsChanged;
		}

		protected virtual void OnProjectIsOnlineChanged(object sender, System.EventArgs e)
		{
			MainThreadInvoker.BeginInvoke(() => Command.RaiseCanExecuteChanged());
		}

		/// <summary>
		/// Permissions also decide visibility, so IsVisible is raised here as well as the command
		/// re-check.
		/// </summary>
		protected virtual void OnPermissionsChanged(object sender, System.EventArgs eventArgs)
		{
			MainThreadInvoker.BeginInvoke(() =>
			{
				RaisePropertyChanged(nameof(IsVisible));
				Command.RaiseCanExecuteChanged();
			});
		}
	}
}
