/*
 * Three asynchronous command handlers for a studio project: creating a session from selected
 * project files, opening the session settings dialog, and opening a chosen file revision. Session
 * creation prompts for a name, sets up the session, checks each file out into it, refreshes each
 * affected folder once and records the session in the project's session list, with analytics
 * finalized on every exit path. The settings handler refreshes statistics and permissions before
 * showing the dialog. Revision opening swaps in a project-copy file object, reuses or downloads
 * the revision file by CRC, opens it, and then puts back a working copy if one was there before.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model.Projects;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Newtonsoft.Json;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
	// This ViewModel represents an access point with which to control ProjectViews
	// from within the core application
	public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
	{
		/// <summary>
		/// The parameter may be a list of checkout args or a single arg; anything else returns at
		/// once, and the finally block still finalizes analytics.
		/// </summary>
		private async Task CreateSessionFromProjectFilesCommandExecute(object pObject)
		{
			var analytics = new AnalyticsEventAccumulator(AnalyticsCategory.Session, "create_new");
			try
			{
				analytics.Add("create_from", "project_session_new", false);

				var fileArgs = pObject as List<CheckoutProjectFileToSessionArgs>;
				if (fileArgs == null)
				{
					var singleArg = pObject as CheckoutProjectFileToSessionArgs;
					if (singleArg == null)
					{
						return;
					}
					fileArgs = new List<CheckoutProjectFileToSessionArgs>();
					fileArgs.Add(singleArg);
				}

				string name = null;
				bool invalidName = true;
				// If the dialog leaves the name null, the user is taken to have cancelled. A
				// rejected name is reset to null so that a cancelled re-prompt is not mistaken for
				// the rejected value.
				while (invalidName)
				{
					DialogService.PresentInputDialog(CoreLoc.Translated.StrSessionName, n => name = n, CoreLoc.Translated.StrName, string.Empty, DialogInputValidation.SessionName);
					if (name == null)
					{
						return;
					}
					invalidName = !StudioSessionInfo.validSessionName(name);
					if (invalidName)
					{
						await DialogService.PresentMessage(CoreLoc.Translated.StrInvalidServerName, DialogMessageEnum.Warn);
						name = null;
					}
				}

				// The timer starts after the name is entered, so the time spent in the dialog is
				// not included in the duration.
				analytics.TimerStart("process_duration_ms");
				await UpdateProjectSessionsInfo();

				StudioSession session = await SetupSessionForProject(name, Project, analytics);
				// A null session ends the command before any file is checked out.
				if (session == null)
				{
					return;
				}

				// The set makes each parent folder refresh once. For example, three files in one
				// folder give one refresh instead of three.
				var foldersToRefresh = new HashSet<IProjectFolderNode>();
				foreach (var fileArg in fileArgs)
				{
					await fileArg.FileNode.ProjectFile.CheckoutToSession(session);
					var parentFolder = fileArg.FileNode.Parent as IProjectFolderNode;
					if (parentFolder != null)
					{
						foldersToRefresh.Add(parentFolder);
					}
				}

				foreach (var folder in foldersToRefresh)
				{
					// Folder contents are fetched before the node contents are updated.
					await folder.ProjectFolder.GetContents(false);
					await folder.UpdateContents(false, false);
				}

				// The session list entry is built from the name and the values of the created
				// session.
				Project.Info.Sessions.Add(new ProjectSessionsResponseDto
				{
					Name = name,
					Created = session.Info.Created,
					LastConnected = session.Info.LastConnected,
					PublicID = session.Info.Id.Value
				});
				session.Refresh();

				analytics.Add("status", "success", false);
				analytics.Add("name_length", name?.Length.ToString(), false);
				analytics.Add("docs_count", fileArgs.Count.ToString(), false);
			}
			catch (StudioException ex)
			{
				// Studio errors are shown to the user, while other exceptions are only logged.
				analytics.AddOrAppend("exception", ex.GetType().Name);
				await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
			}
			catch (Exception ex)
			{
				analytics.AddOrAppend("exception", ex.GetType().Name);
				Project?.Logger?.ErrorException("Exception checking out studio project file to session.", ex);
			}
			finally
			{
				analytics.Finalize(Project?.Logger?.Analytics);
			}
		}

		private async Task SessionSettingsCommandExecute()
		{
			try
			{
				// IsBusy stays true for the whole call and is cleared in finally, including on the
				// early return when statistics are null.
				IsBusy = true;
				StatisticsDto statistics = await Project.GetProjectStatistics();
				if (statistics == null)
				{
					return;
				}
				await Project.GetUpdatedProjectPermissions();
				// The dialog appears only if the project is still online after the permission
				// refresh.
				if (Project.Online())
				{
					StudioViewModel.Descriptor.DialogService.PresentSessionSettingsDialog(new SessionSettingsViewModel(StudioViewModel, new ProjectModel(Project, statistics)));
				}
			}
			catch (Exception ex)
			{
				if (ex is PermissionDeniedException)
				{
					await StudioViewModel.Descriptor.DialogService.PresentMessage(CoreLoc.Translated.StrPermissionDenied, DialogMessageEnum.Err);
				}
				else if (ex is VerifiedEmailRequiredException)
				{
					await StudioViewModel.Descriptor.DialogService.PresentMessage(CoreLoc.Translated.StrPleaseVerifyYourEmailBeforeAddingPeople, DialogMessageEnum.Err);
				}
				else if (ex is NullReferenceException && Project == null)
				{
					StudioViewModel?.StudioLogger?.ErrorException("Project property was null, likely due to a disconnection.", ex);
				}
				else
				{
					StudioViewModel?.StudioLogger?.ErrorException("Studio Error", ex);
				}
			}
			finally
			{
				IsBusy = false;
			}
		}

		private async Task OpenFileRevision(IProjectFileNode pProjectNode, int pRevisionId, StudioCRC pRevisionCRC, int pDisplayNumber, bool pIsNewestServerVersion, bool pRestoringVersion)
		{
			// A null node or a negative revision id does nothing.
			if (pProjectNode == null || pRevisionId < 0)
			{
				return;
			}

			// Whether the node held a working copy is recorded so it can be put back at the end.
			bool wasWorkingCopy = pProjectNode.ProjectFile is StudioProjectFileWorkingCopy;
			if (!(pProjectNode.ProjectFile is StudioProjectFile))
			{
				pProjectNode.ProjectFile = _project.ProjectItemFactory.GetProjectCopy(_project, _project.Connection, pProjectNode.ProjectFile.Info);
			}

			// The newest server version goes through the normal open commands, choosing the copy
			// path when the file is checked out by the current user.
			if (pIsNewestServerVersion)
			{
				if (pProjectNode.IsCheckedOutByMe)
				{
					await OpenProjectCopyCommandExecute(pProjectNode);
				}
				else
				{
					await OpenProjectFileCommandExecute(pProjectNode);
				}
				return;
			}

			await pProjectNode.ProjectFile.GetProjectCopyPath();
			string filePath = await pProjectNode.ProjectFile.GetWorkingCopyPath();

			// An empty indicator means the path keeps its plain name and no revision node is
			// created.
			string versionIndicator = ResolveVersionIndicatorText(pDisplayNumber, pIsNewestServerVersion);
			bool hasVersionIndicator = versionIndicator != string.Empty;
			filePath = ResolveFileNameWithVersionIndicator(filePath, versionIndicator);

			// When restoring, either the descriptor hook runs or any open document at this path is
			// closed without saving. The file is then deleted so that it is downloaded again.
			if (pRestoringVersion)
			{
				if (StudioViewModel.Descriptor.DoBeforeRestoringVersion != null)
				{
					StudioViewModel.Descriptor.DoBeforeRestoringVersion(pProjectNode);
				}
				else if (Documents[filePath] != null)
				{
					Documents.Close(filePath, false);
				}
				FileDelete(filePath);
			}

			// An existing file is reused only if its CRC matches the revision; any failure while
			// computing the CRC forces a download.
			bool needsDownload = true;
			if (File.Exists(filePath))
			{
				try
				{
					StudioCRC localCrc = await new CrcCalculator().Calculate(filePath);
					needsDownload = !pRevisionCRC.Equals(localCrc);
				}
				catch
				{
					needsDownload = true;
				}
			}

			if (needsDownload)
			{
				var downloadArgs = new DownloadFileVersionArgs(pRevisionId, pRevisionCRC, filePath);
				bool downloaded = await DownloadAndShowProgress(pProjectNode, downloadArgs);
				// A zero-length file whose expected CRC is non-zero counts as a failed download,
				// so it is deleted and nothing is opened.
				if (File.Exists(filePath) && new FileInfo(filePath).Length == 0L && pRevisionCRC.AsInt != 0)
				{
					pProjectNode.ProjectFile.Project?.Logger.Error("Unexpected empty file after download");
					downloaded = false;
					FileDelete(filePath);
				}
				if (!downloaded)
				{
					return;
				}
			}

			ProjectFileRevisionNode revisionNode = null;
			if (hasVersionIndicator)
			{
				revisionNode = new ProjectFileRevisionNode(pProjectNode.Parent, pProjectNode.ProjectFile, pProjectNode.ViewModel, filePath, pDisplayNumber);
			}

			// A revision node, when one was created, is opened in place of the original node.
			await OpenOrUpdateDocument(revisionNode ?? pProjectNode, filePath, hasVersionIndicator, pDisplayNumber, null, null, false, false);

			if (wasWorkingCopy)
			{
				// The working-copy file object is put back after the revision has been opened.
				pProjectNode.ProjectFile = _project.ProjectItemFactory.GetWorkingCopy(_project, _project.Connection, pProjectNode.ProjectFile.Info);
			}
		}
	}
}
