using System;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for the UploadSequence method.
    /// </summary>
    public class UploadSequenceRequest
    {
        #region "Fields"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        private string m_userToken;

        /// <summary>
        /// Public part of the session ID.
        /// </summary>
        private string m_publicSessionID;

        /// <summary>
        /// Document ID.
        /// </summary>
        private int m_documentID;

        /// <summary>
        /// Sequence XML.
        /// </summary>
        private string m_xml;

        /// <summary>
        /// The ID of the sequence to overwrite.
        /// </summary>
        private int m_sequenceID;

        #endregion // Fields
        #region "Public Methods"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        public string UserToken
        {
            get { return this.m_userToken; }
            set { this.m_userToken = value; }
        }

        /// <summary>
        /// Public part of the session ID.
        /// </summary>
        public string PublicSessionID
        {
            get { return this.m_publicSessionID; }
            set { this.m_publicSessionID = value; }
        }

        /// <summary>
        /// Document ID.
        /// </summary>
        public int DocumentID
        {
            get { return this.m_documentID; }
            set { this.m_documentID = value; }
        }

        /// <summary>
        /// Sequence XML.
        /// </summary>
        public string Xml
        {
            get { return this.m_xml; }
            set { this.m_xml = value; }
        }

        /// <summary>
        /// The ID of the sequence to override.
        /// </summary>
        public int SequenceID
        {
            get { return this.m_sequenceID; }
            set { this.m_sequenceID = value; }
        }

        #endregion // Public Methods
    }

    /// <summary>
    /// A Studio Operation to upload a sequence to the database.
    /// </summary>
    public class StudioOperationUploadSequence : AStudioOperation<UploadSequenceRequest>
    {
        #region "Constructor"

        /// <summary>
        /// Create a UploadSequence.
        /// </summary>
        /// <param name="opParams">The data accessor class.</param>
        public StudioOperationUploadSequence(StudioOperationParams<UploadSequenceRequest> opParams)
            : base(opParams)
        {
        }

        #endregion // Constructor
        #region "Public Methods"

        /// <summary>
        /// Execute the operation.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<int>(this.ExecuteInternal());
        }

        #endregion // Public Methods

        #region "Private Methods"

        /// <summary>
        /// Execute the operation.
        /// </summary>
        /// <returns>The ID of the newly created sequence.</returns>
        private int ExecuteInternal()
        {
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            var document = StudioUtilities.GetSessionDocument(this.DbContext, this.Request.DocumentID);
            var session = document.Session;

            // Ensure that the user has valid permissions
            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            Sequence sequence = null;

            // A SequenceID of -1 asks for a new sequence; any other value is treated as an
            // overwrite target.
            if (this.Request.SequenceID == -1)
            {
                // Create the sequence if it's new
                sequence = new Sequence
                {
                    UserID = user.UserID,
                    SessionID = session.SessionID,
                    DocumentID = this.Request.DocumentID,
                    Created = DateTime.UtcNow,
                    LastUpdated = DateTime.UtcNow,
                    Xml = StudioUtilities.String2ByteArray(this.Request.Xml)
                };
                this.DbContext.Sequences.Add(sequence);
            }
            else
            {
                // Otherwise we are overwriting an existing sequence
                int sequenceID = this.Request.SequenceID;
                // Request values are copied into locals so the query compares against plain values
                // rather than the request object.
                int documentID = this.Request.DocumentID;
                int sessionID = session.SessionID;
                // The sequence must match the ID, the document and the document's session. A
                // sequence from another document or session is rejected the same way as an unknown
                // ID.
                sequence = this.DbContext.Sequences.Where(s => s.SequenceID == sequenceID
                    && s.DocumentID == documentID
                    && s.SessionID == sessionID).FirstOrDefault();
                // A missing or mismatched sequence reports access denied rather than not found.
                if (sequence == null)
                    throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                // Only the XML and LastUpdated change on overwrite; the creator, the session and
                // Created keep their first values.
                sequence.Xml = StudioUtilities.String2ByteArray(this.Request.Xml);
                sequence.LastUpdated = DateTime.UtcNow;
            }

            // One SaveChanges covers both the insert and the update path.
            this.DbContext.SaveChanges();

            // For a new sequence, the ID is filled in by SaveChanges.
            return sequence.SequenceID;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            //For now, both version 1 and version 2 compatible
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }

        #endregion // Private Methods
    }
}
