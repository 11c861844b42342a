/*
 * Status and mode enums for projects, items, documents and restricted users. Active is 0 and
 * Deleted is 4 wherever they appear, and Creating is 5. The value 6 is DeletedDescendant in one
 * enum but Purged in DocumentStatus.
 */
namespace Mirilix.Studio.Client.SDK.Data
{
	public enum ProjectItemStatus
	{
		Active = 0,
		Creating = 5
	}

	public enum ProjectItemDeletedStatus
	{
		Deleted = 4,
		DeletedDescendant = 6,
	}

	public enum ProjectStatus
	{
		Active = 0,
		Deleted = 4
	}

	public enum DocumentStatus
	{
		Active = 0,
		Deleted = 4,
		Creating = 5,
		Purged = 6
	}

	public enum UserAccessControlMode
	{
		OpenAccess,
		ClosedAccess
	}

	public enum RestrictedUserStatus
	{
		Pending = 0,
		Allow = 1,
		Deny = 2,
		Unknown = 999,
	}

	public enum ProjectItemOperationType
	{
		Add = 0,
		CheckIn = 1,
		Copy = 2,
		Move = 3
	}

	public enum MarkupNotifyTypeEnum
	{
		Add = 0,
		Update = 1,
		Delete = 2,
		ParentUpdate = 3,
	}
}
