/*
 * Holds the cached state of one connected user: identity, client details, positions, session links
 * and an optional subject user.
 */
using System;

namespace Mirilix.Studio.Data.CacheModel
{
    public class ServerUser
    {
        public int Token { get; set; }
        public int UserID { get; set; }
        public string Email { get; set; }
        public string EndPoint { get; set; }
        public string Language { get; set; }
        public string UserAgent { get; set; }
        public int DocumentID { get; set; }
        public string PagePosition { get; set; }
        public string ThreeDPosition { get; set; }
        public string CursorPosition { get; set; }
        public string Session_PublicID { get; set; }
        /// <summary>
        /// Nullable, so a user can have no subject.
        /// </summary>
        public Nullable<int> Subject_Token { get; set; }
        public bool Technician { get; set; }
        public string PendingSession_PublicID { get; set; }
        /// <summary>
        /// Null when no disconnect time has been recorded.
        /// </summary>
        public Nullable<System.DateTime> DisconnectedTime { get; set; }
    
        public virtual ServerSession Session { get; set; }
        /// <summary>
        /// Subject is itself a ServerUser, so users can point to one another.
        /// </summary>
        public virtual ServerUser Subject { get; set; }
    }
}
