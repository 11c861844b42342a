using Mirilix.Core.Utilities;

namespace Mirilix.Core.Utilities.Collaboration
{
	/// <summary>
	/// Project permission settings
	/// </summary>
	public enum PermissionSetting
	{
		/// <summary>
		/// Allowed if inherited from permission above.  If no permissions above, allowed if project owner, otherwise denied
		/// </summary>
		Default = -1,
		/// <summary>
		/// Deny the specified permission
		/// </summary>
		Deny,
		/// <summary>
		/// Allow the specified permission
		/// </summary>
		Allow
	}


	/// <summary>
	/// Project permission types
	/// </summary>
	public enum ProjectPermissionType
	{
		/// <summary>
		/// Add folders, documents, checklists
		/// </summary>
		AddItems,
		/// <summary>
		/// Delete folders, documents, checklists
		/// </summary>
		DeleteItems,
		/// <summary>
		/// Rename folders, documents, checklists
		/// </summary>
		RenameItems,
		/// <summary>
		/// Revise files
		/// </summary>
		ReviseFiles,
		/// <summary>
		/// Create/end sessions
		/// </summary>
		CreateSessions,
		/// <summary>
		/// Undo others checkouts
		/// </summary>
		UndoCheckouts,
		/// <summary>
		/// Invite new participants to project
		/// </summary>
		Invite,
		/// <summary>
		/// Manage project participants
		/// </summary>
		ManageParticipants,
		/// <summary>
		/// Manage project permissions
		/// </summary>
		ManagePermissions,
		/// <summary>
		/// Full control of the project
		/// </summary>
		FullControl,
		/// <summary>
		/// Save a local copy of the file
		/// </summary>
		SaveCopy,
		/// <summary>
		/// Share items
		/// </summary>
		ShareItems,
		/// <summary>
		/// Create content in the project
		/// </summary>
		CreateContent,
		/// <summary>
		/// Review the project's content
		/// </summary>
		Review,
		/// <summary>
		/// Not a permission: granted to no one
		/// </summary>
		Invalid,
	}


	/// <summary>
	/// Project folder permission levels
	/// </summary>
	public enum ProjectFolderPermissionLevel
	{
		/// <summary>
		/// The folder is not visible to this participant
		/// </summary>
		Hidden = 1,
		/// <summary>
		/// The folder is read-only to this participant. It does not prevent this participant from creating a session or save a copy.
		/// </summary>
		Read,
		/// <summary>
		/// This participant can add subfolders, add new documents, check out, revise, create sessions and save a copy of the participant's copy.
		/// </summary>
		ReadWrite,
		/// <summary>
		/// This participant can perform all actions above in addition to deleting and renaming subfolders and documents.
		/// </summary>
		ReadWriteDelete
	}


	/// <summary>
	/// Session permission types
	/// </summary>
	public enum SessionPermissionType
	{
		/// <summary>
		/// Save a copy
		/// </summary>
		SaveCopy,
		/// <summary>
		/// Print copies
		/// </summary>
		PrintCopy,
		/// <summary>
		/// Open a studio session and enter markup mode
		/// </summary>
		Markup,
		/// <summary>
		/// Add documents to a session
		/// </summary>
		AddDocuments,
		/// <summary>
		/// Manage session permissions
		/// </summary>
		ManagePermissions,
		/// <summary>
		/// Replace a documents paper space content with a different version
		/// </summary>
		ReplaceDocumentContent,
		/// <summary>
		/// Invite new participants to session
		/// </summary>
		Invite,
		/// <summary>
		/// Manage session participants
		/// </summary>
		ManageAttendees,
		/// <summary>
		/// Full control of the session
		/// </summary>
		FullControl,
		/// <summary>
		/// Show markup alerts even if the permission is set to only alert the owner
		/// </summary>
		MarkupAlert,
		Recover,
		Configure,
		EditCreatorSettings,
		Write
	}
}
