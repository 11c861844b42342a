/*
 * Plain data shapes that SendWithAttachments deserializes from JSON: an HTML body plus files
 * embedded by Content-ID.
 */
using System.Collections.Generic;

namespace Mirilix.Utilities.Collaboration
{
    public class EmailBodyWithAttachments
    {
        public string Body;
        public List<EmailAttachment> Attachments; 
    }

    public class EmailAttachment
    {
        public string AttachmentFilepath;
        public string AttachmentID;
    }
}
