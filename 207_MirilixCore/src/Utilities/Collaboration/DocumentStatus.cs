using Mirilix.Core.Utilities;

namespace Mirilix.Core.Utilities.Collaboration
{
	/// <summary>
	/// DataStore document statuses
	/// </summary>
	public enum DocumentStatus
	{
		/// <summary>
		/// The document is active
		/// </summary>
		Active,
		/// <summary>
		/// The document has been deleted
		/// </summary>
		Deleted = 4,
		/// <summary>
		/// The document is in the process of being created
		/// </summary>
		Creating = 5,
		/// <summary>
		/// The document has been removed
		/// </summary>
		Purged = 6,
		/// <summary>
		/// The document could not be processed after upload
		/// </summary>
		Failed = 7,
		/// <summary>
		/// The document's check out to a session has completed
		/// </summary>
		Complete = 8
	}

}
