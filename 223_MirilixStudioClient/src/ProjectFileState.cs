using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The state of a file in a project hierarchy
    /// </summary>
    public enum ProjectFileState
    {
        /// <summary>
        /// State is not known - maybe recently discovered file etc.
        /// </summary>
        [LocalizableDescription("Available")]
        Available,

        /// <summary>
        /// Checked out by another user 
        /// </summary>
        [LocalizableDescription("CheckedOut")]
        CheckedOut,

        /// <summary>
        /// Checked out by the local user
        /// </summary>
        [LocalizableDescription("CheckedOutByMe")]
        CheckedOutByMe,

        /// <summary>
        /// Has been uplined to a session
        /// </summary>
        [LocalizableDescription("InSession")]
        InSession,

        Current,

        Unavailable,

        /// <summary>
        /// Checked out on this machine only
        /// </summary>
        [LocalizableDescription("LocalCheckout")]
        LocalCheckout
    }
}
