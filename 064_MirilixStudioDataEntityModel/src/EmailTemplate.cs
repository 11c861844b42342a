/*
 * Holds a named email template: subject, creation time, a numeric content type and the body as raw
 * bytes.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class EmailTemplate
    {
        public int EmailTemplateID{ get; set; }
        public System.DateTime Created{ get; set; }
        public string Name{ get; set; }
        public byte[] Text{ get; set; }
        public string Subject{ get; set; }
        public int ContentType{ get; set; }
    }
}
