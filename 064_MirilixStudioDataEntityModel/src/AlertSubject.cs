/*
 * Carries one subject of an Alert, pairing a text subject with an integer value plus document,
 * page and markup details and a notified flag.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class AlertSubject
    {
        public int AlertSubjectID { get; set; }
        public int AlertID { get; set; }
        public string Subject { get; set; }
        public int Value { get; set; }
        public string RenderPath { get; set; }
        /// <summary>
        /// Nullable, so an unrecorded count stays distinct from zero attempts.
        /// </summary>
        public Nullable<int> NotifyAttempts { get; set; }
        public bool Notified { get; set; }
        public string DocumentName { get; set; }
        public string MarkupComment { get; set; }
        public string MarkupStatus { get; set; }
        public string MarkupSpace { get; set; }
        public string MarkupLayer { get; set; }
        public string PageLabel { get; set; }
    
        public virtual Alert Alert { get; set; }
    }
}
