/*
 * Describes a session: its name, public ID, owner email, creation and last-connected times, and an
 * integer status.
 */
using System;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class Session
    {
        public string Name { get; set; }
        public string PublicID { get; set; }
        public string OwnerEmail { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastConnected { get; set; }
        public int Status { get; set; }
    }
}
