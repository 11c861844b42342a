/*
 * Answers a bool for each project tree command, given its targets. Change commands such as check
 * in, check out, revert and undo checkout take sequences of files, and Copy, Cut and Delete take
 * sequences of any project items. Folder commands such as NewFolder, Refresh and UploadFiles take
 * one folder, and single-file commands such as EditOffline, ReplaceFile and ShowHistory take one
 * file. Rename and ShowProperties accept one item of either kind.
 */
using Mirilix.Windows.Tabs.Studio.Views;
using System.Collections.Generic;
using IProjectItem = Mirilix.Studio.Client.IStudioProjectItem;
using IProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
using IProjectFolder = Mirilix.Studio.Client.IStudioProjectFolder;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IProjectItemContextMenuPolicy
	{
		#region File Commands

		bool AddToExistingSession(IEnumerable<IProjectFile> targets);

		bool AddToNewSession(IEnumerable<IProjectFile> targets);

		bool CheckIn(IEnumerable<IProjectFile> targets);

		bool CheckOut(IEnumerable<IProjectFile> targets);

		bool Copy(IEnumerable<IProjectItem> targets);

		bool Cut(IEnumerable<IProjectItem> targets);

		bool Delete(IEnumerable<IProjectItem> targets);

		bool DiscardChanges(IEnumerable<IProjectFile> targets);

		/// <summary>
		/// DownloadCopy is overloaded for a single folder or a single file.
		/// </summary>
		bool DownloadCopy(IProjectFolder target);

		bool DownloadCopy(IProjectFile target);

		bool EditOffline(IProjectFile target);

		bool JoinSession(IProjectFile target);

		bool NewFolder(IProjectFolder target);

		bool Open(IEnumerable<IProjectFile> targets);

		bool OpenProjectCopy(IEnumerable<IProjectFile> targets);

		/// <summary>
		/// Paste alone also receives the project view context along with the target folder.
		/// </summary>
		bool Paste(IProjectViewContext view, IProjectFolder target);

		bool Refresh(IProjectFolder target);

		bool Rename(IProjectItem target);

		bool ReplaceFile(IProjectFile target);

		bool RevertChanges(IEnumerable<IProjectFile> targets);

		bool RevokeCheckOut(IProjectFile target);

		bool ShowCheckOutReview(IProjectFolder target);

		bool ShowHistory(IProjectFile target);

		bool ShowProperties(IProjectItem target);

		bool ShowSessions(IProjectFolder target);

		bool ShareLink(IProjectFile target);

		bool UndoCheckOut(IEnumerable<IProjectFile> targets);

		bool UpdateServerCopy(IEnumerable<IProjectFile> targets);

		bool UploadFiles(IProjectFolder target);

		bool UploadFolder(IProjectFolder target);

		#endregion
	}
}
