/*
 * Describes one email: its template name, address, session and user IDs, status and priority
 * enums, raw Data and ErrorMessage bytes, and Created and LastUpdated times.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public partial class Email
    {
        public int EmailID { get; set; }
        public string EmailTemplateName { get; set; }
        public System.DateTime Created { get; set; }
        public EmailStatus Status { get; set; }
        public string EmailAddress { get; set; }
        public int SessionID { get; set; }
        public int UserID { get; set; }
        public byte[] Data { get; set; }
        public System.DateTime LastUpdated { get; set; }
        public EmailPriority Priority { get; set; }
        public byte[] ErrorMessage { get; set; }
    }
}
