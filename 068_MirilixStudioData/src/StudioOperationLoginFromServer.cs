/*
 * Defines the request and response shapes for logging in from a server with an email, a password
 * and a public session id. Both are plain property holders with no logic.
 */
#region Using Directives

using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;

#endregion

namespace Mirilix.Studio.Data
{
    public class LoginFromServerRequest
    {
        #region Properties

        public string UserEmail { get; set; }
        public string Password { get; set; }
        public string PublicSessionID { get; set; }

        #endregion Properties      

    }

    public class LoginFromServerResponse
    {
        #region Properties

        public int UserID { get; set; }
        public string DefaultName { get; set; }
        /// <summary>
        /// Typed as int here, whereas CreateAccountRequest carries ShowEmail as a bool.
        /// </summary>
        public int ShowEmail { get; set; }
        public string Language { get; set; }
        public bool IsAttendee { get; set; }

        #endregion Properties      

    }
}
