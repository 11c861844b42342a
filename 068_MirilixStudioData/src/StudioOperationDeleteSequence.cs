namespace Mirilix.Studio.Data
{
    using System.Linq;
    using Mirilix.Core.Utilities.Collaboration;

    /// <summary>
    /// Studio API DeleteSequenceRequest class.
    /// </summary>
    public class DeleteSequenceRequest
    {
        public string UserToken { get; set; }
        public int SequenceID { get; set; }
    }

    /// <summary>
    /// Studio API operation StudioOperationDeleteSequence class.
    /// </summary>
    public class StudioOperationDeleteSequence : AStudioOperation<DeleteSequenceRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StudioOperationDeleteSequence"/> class.
        /// </summary>
        /// <param name="opParams">The parameters to the operation.</param>
        public StudioOperationDeleteSequence(StudioOperationParams<DeleteSequenceRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Execute the API request.
        /// </summary>
        /// <returns>The API response (to return to user).</returns>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.DoOperation();
            return null;
        }

        /// <summary>
        /// Perform the delete sequence operation.
        /// </summary>
        private void DoOperation()
        {
            // authenticate
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            // validate
            var sequence = this.DbContext.Sequences.FirstOrDefault(s => s.SequenceID == this.Request.SequenceID);
            if (sequence == null)
            {
                // A sequence with the given ID does not exist
                throw new StudioException(CErrorCodes.ERROR_C_NOSEQUENCE);
            }

            // Only the owner may delete a sequence; there is no permission-type check here as
            // there is for projects and sessions.
            if (sequence.UserID != user.UserID)
            {
                // Sequence does not belong to the given user.
                throw new StudioException(CErrorCodes.ERROR_C_SEQUENCE_NOUSEROWNERSHIP);
            }

            // Get Session ID from sequence ID
            var session = this.DbContext.Sessions.Where(s => s.SessionID == sequence.SessionID).FirstOrDefault();
            if (session == null)
            {
                // A session with the given ID does not exist
                throw new StudioException(CErrorCodes.ERROR_C_NOSESSION);
            }

            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Removed directly, without a transaction scope or log entry, unlike project and
            // session deletion.
            this.DbContext.Sequences.Remove(sequence);
            this.DbContext.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Accepts version 1 and version 2 clients, while project and item deletion accept only
            // version 2.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
