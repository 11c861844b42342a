/*
 * Models a message from one User to another, with read and dismissed flags, a creation time, an
 * optional Session link and a set of AlertSubject entries.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public class Alert
    {
        public Alert()
        {
            // Starting with an empty set lets callers add subjects to a new alert without a null
            // check.
            this.AlertSubjects = new HashSet<AlertSubject>();
        }
    
        public int AlertID { get; set; }
        public int SenderID { get; set; }
        public int RecipientID { get; set; }
        public bool Dismissed { get; set; }
        public System.DateTime Created { get; set; }
        public string DisplayValue { get; set; }
        public string PagePosition { get; set; }
        public bool Read { get; set; }
        public Nullable<int> SessionID { get; set; }
    
        public virtual User Recipient { get; set; }
        public virtual User Sender { get; set; }
        public virtual ICollection<AlertSubject> AlertSubjects { get; set; }
        public virtual Session Session { get; set; }
    }
}
