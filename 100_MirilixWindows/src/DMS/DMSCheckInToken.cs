using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DMS
{
    /// <summary>
    /// Token given by FA to DMS integrations representing user selections at check in.
    /// </summary>
    public class DMSCheckInToken
    {
        /// <summary>
        /// Gets the comment left at checkin by the user
        /// </summary>
        public string Comment { get; private set; }

        /// <summary>
        /// Gets the CheckinMode selected by the user
        /// </summary>
        public CheckInMode CheckInMode { get; private set; }

        /// <summary>
        /// DMSCheckInToken constructor
        /// </summary>
        /// <param name="pComment">The comment to set on checkin</param>
        /// <param name="pMode">The checkin mode to use</param>
        public DMSCheckInToken(string pComment, CheckInMode pMode)
        {
            // Stored as given with no null or empty check, so integrations must handle a missing
            // comment themselves.
            this.Comment = pComment;
            // Setters are private, so both values are fixed once built; the mode is not checked
            // against defined CheckInMode values.
            this.CheckInMode = pMode;
        }
    }
}
