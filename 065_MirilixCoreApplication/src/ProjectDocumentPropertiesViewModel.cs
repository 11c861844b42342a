/*
 * Builds the property rows for a studio project file or folder. The constructor reads the
 * properties args, stores the file info or the folder info depending on the kind of args, and
 * keeps the list of labels to show. GetProperty then turns each label into a display string from
 * whichever info was set. GetStatus turns a file's state into text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Mirilix.Core.Framework;
using Mirilix.Core.Localization;

using Mirilix.Core.Application.ViewModels.Studio;

using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Studio.Client.SDK.Projects;
using DradeZa.Util;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Our studio project document properties view model. Managed the view of a file's or folder's properties.
	/// </summary>
	public class ProjectDocumentPropertiesViewModel : AStudioBaseViewModel
	{
		/// <summary>
		/// the constructor.
		/// </summary>
		/// <param name="pViewModel">The Studio View Model for the system.</param>
		/// <param name="pArgs">The PropertiesArgs which contains the node and the list of strings (labels) that need to be defined.</param>
		public ProjectDocumentPropertiesViewModel(StudioViewModel pViewModel, PropertiesArgs pArgs) : base(pViewModel)
		{
			PropertiesArgs				= pArgs;
			FolderInfo					= null;
			FileInfo					= null;
			// Any args other than FolderPropertiesArgs are treated as file args, so the node must
			// then be a ProjectFileNode; otherwise the as cast yields null and the dereference
			// throws.
			if (pArgs is FolderPropertiesArgs)
				FolderInfo				= (PropertiesArgs.Node as ProjectFolderNode).ProjectFolder.Info;
			else
				FileInfo				= (PropertiesArgs.Node as ProjectFileNode).ProjectFile.Info;
			Labels						= PropertiesArgs.Labels;
		}
		public PropertiesArgs			PropertiesArgs						{ get; private set; }
		public StudioProjectFileInfo	FileInfo							{ get; private set; }
		public StudioProjectFolderInfo	FolderInfo							{ get; private set; }
		public List<string>				Labels								{ get; private set; }
		public string					GetProperty(string pLabel)
		{
			// The constructor sets only one of FileInfo and FolderInfo, so a null FileInfo means
			// this is a folder.
			if(FileInfo != null)
			{
				// Labels are matched by string equality against the translated strings, so Labels
				// must hold the same localized values.
				if(pLabel				== CoreLoc.Translated.StrName)
					return FileInfo.Name;
				else if(pLabel			== CoreLoc.Translated.StrProjectPath)
				{
					string projectPath	= FileInfo.Path;
					// The path's first character is dropped and the project id is put in front, so
					// project id "P1" and path "/Docs/a.pdf" give "P1Docs/a.pdf".
					return FileInfo.ParentFolderId.ProjectId + projectPath.Substring(1);
				}
				else if(pLabel			== CoreLoc.Translated.StrStatus)
					return GetStatus(FileInfo.Status);
				else if(pLabel			== CoreLoc.Translated.StrSessionName)
					return FileInfo.SessionName;
				else if(pLabel			== CoreLoc.Translated.StrSessionID)
					return FileInfo.SessionId.Value;
				else if(pLabel			== CoreLoc.Translated.StrSessionOwner)
					return FileInfo.SessionOwnerEmail;
				else if(pLabel			== CoreLoc.Translated.StrCreatedDate)
				{
					DateTime created	= FileInfo.Created;
					// The creation time is shown in local time and formatted with the UI culture.
					created				= created.ToLocalTime();
					return created.ToString(CultureInfo.CurrentUICulture);
				}
				else if(pLabel			== CoreLoc.Translated.StrFileSize)
					return FileInfo.Size > 0 ? PDFUtil.FormatSizeOfBytes(FileInfo.Size, false, false) : CoreLoc.Translated.StrZeroBytes;
			}
			else
			{
				if(pLabel				== CoreLoc.Translated.StrName)
					return FolderInfo.Name;
				else if(pLabel			== CoreLoc.Translated.StrProjectPath)
				{
					string projectPath	= FolderInfo.Path;
					return FolderInfo.ParentId.ProjectId + projectPath.Substring(1);
				}
				else if(pLabel			== CoreLoc.Translated.StrCreatedDate)
				{
					DateTime created	= FolderInfo.Created;
					created				= created.ToLocalTime();
					// This uses the current culture, not the UI culture as the file branch does.
					return created.ToString();
				}
			}
			// Any unmatched label gives an empty string, including file-only labels such as status
			// or size asked of a folder.
			return string.Empty;
		}
		/// <summary>
		/// Converts a ProjectFileState into a human readable form.
		/// </summary>
		/// <param name="pState">The ProjectFileState.</param>
		/// <returns>A human readable form.</returns>
		private string GetStatus(ProjectFileState pState)
		{
			// Only the LockedToSession state adds the session owner's email after a space.
			if(pState == ProjectFileState.CheckedOut)
				return CoreLoc.Translated.StrCheckedOut;
			else if(pState == ProjectFileState.Available)
				return CoreLoc.Translated.StrAvailable;
			else if(pState == ProjectFileState.LockedToSession)
				return CoreLoc.Translated.StrLockedBy + " " + FileInfo.SessionOwnerEmail;
			else if(pState == ProjectFileState.InSession)
				return CoreLoc.Translated.StrInSession;
			// Any other state shows as an empty status.
			return string.Empty;
		}
	}
}
