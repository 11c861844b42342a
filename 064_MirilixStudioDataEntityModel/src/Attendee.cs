/*
 * Records one User's participation in one Session, with a name, status, last connection time and
 * forgotten flag, and collects that attendee's status updates and session permissions.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class Attendee
    {
        public Attendee()
        {
            this.StatusUpdates = new HashSet<AttendeeStatusUpdate>();
            this.UserSessionPermissions = new HashSet<UserSessionPermission>();
        }
    
        public int AttendeeID { get; set; }
        public int UserID { get; set; }
        public int SessionID { get; set; }
        public string Name { get; set; }
        public AttendeeStatus Status { get; set; }
        public System.DateTime LastConnected { get; set; }
        public string StatusMessage { get; set; }
        public bool Forgotten { get; set; }
    
        public virtual Session Session { get; set; }
        public virtual User User { get; set; }
        public virtual ICollection<AttendeeStatusUpdate> StatusUpdates { get; set; }
        public virtual ICollection<UserSessionPermission> UserSessionPermissions { get; set; }
    }
}
