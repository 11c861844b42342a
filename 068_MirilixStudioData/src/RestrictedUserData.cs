/*
 * Holds an email address tied to a session's public id, with a message, a RestrictedUserStatus, a
 * numeric id and a creation time. Each property reads or writes its m_-prefixed field with no
 * checks.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using System.Web;

namespace Mirilix.Studio.Data
{
    public class RestrictedUserData
    {
        #region Properties

        /// <summary>
        /// No initializer, so the status holds the enum's zero value until set.
        /// </summary>
        protected RestrictedUserStatus m_Status;
        protected string m_sPublicSessionID      = String.Empty;
        protected string m_sEmail       = String.Empty;
        protected string m_sMessage       = string.Empty;
        /// <summary>
        /// ID starts at -1, and Created starts at the UTC time of construction.
        /// </summary>
        protected int m_iID             = -1;
        protected DateTime m_dtCreated  = DateTime.UtcNow;

        #endregion Properties

        #region Public Functions

        #region Constructor

        //Construtor
        //
        public RestrictedUserData()
        {

        }//Contructor

        #endregion Constructor

        /// <summary>
        /// Keyed by the public session string, not by the integer session id the other data classes
        /// use.
        /// </summary>
        public string PublicSessionID
        {
            get { return m_sPublicSessionID; }
            set { m_sPublicSessionID = value; }
        }//public string PublicSessionID

        public string Email
        {
            get { return m_sEmail; }
            set { m_sEmail = value; }
        }//public string Email

        public string Message
        {
            get { return m_sMessage; }
            set { m_sMessage = value; }
        }//public string Message

        public RestrictedUserStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }//public RestrictedUserStatus Status

        public int ID
        {
            get { return (m_iID); }
            set { m_iID = value; }
        }//public int ID

        public DateTime Created
        {
            get { return (m_dtCreated); }
            set { m_dtCreated = value; }
        }//public DateTime Created

        #endregion Public Functions
    }//public class RestrictedUserData
}
