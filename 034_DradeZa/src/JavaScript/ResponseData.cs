/*
 * Holds settable values for a response prompt: title, question, default answer, password flag and
 * label.
 */
using System;

namespace DradeZa.JavaScript
{
    public class ResponseData
    {
        public String Title { get; set; }
        public String Question { get; set; }
        public String Default { get; set; }
        public Boolean Password { get; set; }
        public String Label { get; set; }
    }
}
