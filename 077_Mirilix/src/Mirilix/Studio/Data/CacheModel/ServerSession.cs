/*
 * Entity for one cached server session, holding its identifiers, permissions and host, plus the
 * users attached to it.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data.CacheModel
{
    public class ServerSession
    {
        public ServerSession()
        {
            // A new session starts with an empty, non-null Users collection that ignores a
            // repeated reference to the same user.
            this.Users = new HashSet<ServerUser>();
        }
    
        public string PublicID { get; set; }
        public int SessionID { get; set; }
        public string SessionName { get; set; }
        public int Permissions { get; set; }
        public int HostID { get; set; }
    
        public virtual ICollection<ServerUser> Users { get; set; }
    }
}
