/*
 * Holds the fields of a request to set a session's end date: the caller's token, the session's
 * public ID and a nullable expiration value.
 */
using System.Data.Entity;
using Mirilix.Core.Utilities;
using SessionPermissionType = Mirilix.Core.Utilities.Collaboration.SessionPermissionType;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class SetSessionEndDateWebRequest
    {
        public string UserToken { get; set; }
        /// <summary>
        /// Nullable, so a request may leave the expiration unset.
        /// </summary>
        public long? ExpirationDate { get; set; }
        public string PublicSessionID { get; set; }
    }
}
