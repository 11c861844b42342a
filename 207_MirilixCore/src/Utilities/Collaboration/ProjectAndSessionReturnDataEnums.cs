namespace Mirilix.Core.Utilities.Collaboration
{
	/// <summary>
	/// DataStore project and session status
	/// </summary>
	public enum ProjectStatus
	{
		/// <summary>
		/// The project is active
		/// </summary>
		Active,
		/// <summary>
		/// The project has been deleted
		/// </summary>
		Deleted = 4,
		/// <summary>
		/// The project is closed
		/// </summary>
		Closed,
		/// <summary>
		/// The project is being created
		/// </summary>
		Pending
	}


	/// <summary>
	/// DataStore project item status
	/// </summary>
	public enum ProjectItemStatus
	{
		/// <summary>
		/// The project item is active
		/// </summary>
		Active,
		/// <summary>
		/// The project item is in the process of being created
		/// </summary>
		Creating = 5
	}


	/// <summary>
	/// DataStore project or session item statuses, only used internally
	/// </summary>
	public enum ProjectItemDeletedStatus
	{
		/// <summary>
		/// The project item has been deleted
		/// </summary>
		Deleted = 4,
		/// <summary>
		/// The project item is a descendant that has been deleted
		/// </summary>
		DeletedDescendant = 6
	}


	/// <summary>
	/// The project item operation type
	/// </summary>
	public enum ProjectItemOperationType
	{
		/// <summary>
		/// Add operation
		/// </summary>
		Add = 0,
		/// <summary>
		/// Check in operation
		/// </summary>
		CheckIn = 1,
		/// <summary>
		/// Copy operation
		/// </summary>
		Copy = 2,
		/// <summary>
		/// Move operation
		/// </summary>
		Move = 3,
		/// <summary>
		/// Delete operation
		/// </summary>
		Delete = 4
	}
}
