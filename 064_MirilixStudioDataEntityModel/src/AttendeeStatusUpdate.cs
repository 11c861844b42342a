/*
 * Logs one timestamped status message for an Attendee; each update has its own ID alongside the
 * attendee's.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class AttendeeStatusUpdate
    {
        public int AttendeeID { get; set; }
        public string StatusMessage { get; set; }
        public System.DateTime Timestamp { get; set; }
        public int AttendeeStatusUpdateID { get; set; }
    
        public virtual Attendee Attendee { get; set; }
    }
}
