namespace Mirilix.Utilities.Collaboration
{
	/// <summary>
	/// Values skip 1 to 3, so code that stores or sends these as numbers must keep each assigned
	/// value unchanged.
	/// </summary>
	public enum DocumentStatus
	{
		/// <summary>
		/// Represents a Project Item (file or session) that is usable.
		/// </summary>
		Active = 0,
		/// <summary>
		/// Represents a Project Item (File or session) that has been deleted.  The item cannot be accessed.
		/// </summary>
		Deleted = 4,
		/// <summary>
		/// Represents a Project Item (file or session) that is current being uploaded.
		/// </summary>
		Creating = 5,
		/// <summary>
		/// Represents an Item that has been purged from project history.
		/// </summary>
		Purged = 6
	}

	public enum HistoryChatType
	{
		Chat = 0,
		Markup = 1,
		Document = 2,
		Attendee = 3
	}

	public interface ICommand
	{
		void SetParam(string key, string value);
		string GetParam(string key);
	}
	/// <summary>
	/// The kind of failure a reply's error code gives when the connection itself failed; the values are
	/// the transport codes of CErrorCodes (0 there is success).
	/// </summary>
	public enum ErrorTypeEnum
	{
		/// <summary>
		/// No reply came over the socket connection in time.
		/// </summary>
		TCP = Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_SEND_AND_WAIT_TIMEOUT
	}

	/// <summary>
	/// Permission setting used for setting specific user until a project.
	/// </summary>
	public enum PermissionSetting
	{
		/// <summary>
		/// Use inherited permission setting
		/// </summary>
		Default = -1,

		/// <summary>
		/// Permission is denied
		/// </summary>
		Deny = 0,

		/// <summary>
		/// Permission is allowed
		/// </summary>
		Allow = 1
	}
	public enum ProjectItemOperationType
	{
		/// <summary>
		/// Represents an Add operation on a Collbaboration Item.
		/// </summary>
		Add = 0,
		/// <summary>
		/// Represents a Check-In operation on a Collbaboration Item.
		/// </summary>
		CheckIn = 1,
		/// <summary>
		/// Represents a Copy operation on a Collbaboration Item.
		/// </summary>
		Copy = 2,
		/// <summary>
		/// Represents a Move operation on a Collbaboration Item.
		/// </summary>
		Move = 3
	}

	/// <summary>
	/// Shares values 0, 4 and 5 with DocumentStatus but has no Purged member, so casting a Purged
	/// value of 6 here gives an undefined member.
	/// </summary>
	public enum ProjectItemStatus
	{
		/// <summary>
		/// Represents a Project Item (file or session) that is usable.
		/// </summary>
		Active = 0,
		/// <summary>
		/// Represents a Project Item (File or session) that has been deleted.  The item cannot be accessed.
		/// </summary>
		Deleted = 4,
		/// <summary>
		/// Represents a Project Item (file or session) that is current being uploaded.
		/// </summary>
		Creating = 5
	}
	/// <summary>
	/// Permission settings available at the project level
	/// </summary>
	public enum ProjectPermissionType
	{
		AddItems = 0,
		DeleteItems = 1,
		RenameItems = 2,
		ReviseFiles = 3,
		CreateSessions = 4,
		UndoCheckouts = 5,
		Invite = 6,
		ManageParticipants = 7,
		ManagePermissions = 8,
		FullControl = 9,
		SaveCopy = 10,
		/// <summary>
		/// The project is a central one (the permission a new project is given when it is created).
		/// </summary>
		Central = 11
	}

	/// <summary>
	/// Unknown is 999 so it can never be mistaken for a real status if more are added after Deny.
	/// </summary>
	public enum RestrictedUserStatus
	{
		/// <summary>
		/// Represents a Restricted User that has a registered request to access a
		/// Collbaboration Session but has not yet acknowledged by an Administrator.
		/// </summary>
		Pending = 0,
		/// <summary>
		/// Represents a Restricted User that has been granted access to a Collbaboration Session.
		/// </summary>
		Allow = 1,
		/// <summary>
		/// Represents a Restricted User that is denied access to a Collbaboration Session.
		/// </summary>
		Deny = 2,
		/// <summary>
		/// An unknown restricted user status used to detect implementation errors.
		/// </summary>
		Unknown = 999
	}

	/// <summary>
	/// Permission settings available at the session level.
	/// </summary>
	public enum SessionPermissionType
	{
		SaveCopy = 0,
		PrintCopy = 1,
		Markup = 2,
		AddDocuments = 3,
		ManagePermissions = 4,
		ReplaceDocumentContent = 5,
		Invite = 6,
		ManageAttendees = 7,
		FullControl = 8,
		MarkupAlert = 9,
		/// <summary>
		/// The role of attendees who design and distribute the session's documents (administration).
		/// </summary>
		DesignAndDistributionAdministration = 10,
		/// <summary>
		/// The role of attendees who contribute to and review the session's documents.
		/// </summary>
		ContributeAndReview = 11,
		/// <summary>
		/// The role of attendees who view the session's documents and comment on them.
		/// </summary>
		ViewAndComment = 12,
		/// <summary>
		/// Attendees without a Studio account.
		/// </summary>
		NonStudioUser = 13
	}

	/// <summary>
	/// Numbering starts at 1, so a zero value matches no member.
	/// </summary>
	public enum StudioServerVersions
	{
		/// <summary>
		/// Indicates version 1.0 of the studio server.
		/// </summary>
		Version1_0 = 1,

		/// <summary>
		/// Indicates version 2.0 of the studio server.
		/// </summary>
		Version2_0 = 2,

		/// <summary>
		/// Indicates the 2015 studio server, with 3D markup views.
		/// </summary>
		BBStudio2015 = 3,

		/// <summary>
		/// Indicates the studio server whose session documents show no 3D markup views.
		/// </summary>
		STUDIO_SERVER_BFD_VERSION = 4,

		/// <summary>
		/// Indicates the studio server whose session documents show 3D markup views.
		/// </summary>
		STUDIO_SERVER_3D_MARKUP_VERSION = 5
	}

	/// <summary>
	/// Setting which determines which users can join a session until project.
	/// </summary>
	public enum UserAccessControlMode
	{
		/// <summary>
		/// Sessions can be joined without restriction.
		/// </summary>
		OpenAccess,

		/// <summary>
		/// The administrator has to approve users before they can participate in this session.
		/// </summary>
		ClosedAccess
	}
}
