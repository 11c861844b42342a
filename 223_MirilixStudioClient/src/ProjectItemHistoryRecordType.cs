using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// These are the record kinds in a project item's history. Pending is numbered separately from
    /// the action values 0 to 4.
    /// </summary>
    public enum ProjectItemHistoryRecordType
    {
        /// <summary>
        /// Unknown type of action
        /// </summary>
        [LocalizableDescription("Unknown")]
        Unknown = -1,
        /// <summary>
        /// File has been added to the project
        /// </summary>
        [LocalizableDescription("Added")]
        Added = 0,
        /// <summary>
        /// File has been checked in
        /// </summary>
        [LocalizableDescription("CheckedIn")]
        CheckedIn = 1,
        /// <summary>
        /// File has been copied to a new location
        /// </summary>
        [LocalizableDescription("Copy")]
        Copy = 2,
        /// <summary>
        /// File has been moved inside of the project
        /// </summary>
        [LocalizableDescription("Move")]
        Move = 3,
        /// <summary>
        /// File has been edited directly, without a check-out
        /// </summary>
        [LocalizableDescription("DirectEdit")]
        DirectEdit = 4,
        /// <summary>
        /// Server side record is pending, operation has not occurred yet.  This is triggered by a Begin* server call being 
        /// made but the confirmation call not yet being made.
        /// </summary>
        [LocalizableDescription("Pending")]
        Pending = 100
    }
}
