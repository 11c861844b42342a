/*
 * Holds one email template with its subject and content type, and lists the $name$ placeholders
 * they use. GetParameters scans the body and then the subject, keeping names in their order of
 * first appearance within each.
 */
using System;
using System.Collections.Generic;


using System.Text.RegularExpressions;

namespace Mirilix.Studio.Data
{
    public class EmailTemplateData
    {

        protected int emailTemplateID = -1;
        protected string name = string.Empty;
        protected string templateText = string.Empty;
        protected DateTime created = DateTime.UtcNow;
        protected string subject = string.Empty;
        /// <summary>
        /// EmailDispatcher sends 0 as plain text and any other value as HTML.
        /// </summary>
        protected int contentType = 0;

        public EmailTemplateData()
        {

        }


        public List<string> GetParameters()
        {
            // The subject names are appended without checking the body names, so a name used in
            // both appears twice.
            List<string> result = Extract(templateText);
            result.AddRange(Extract(subject));

            return result;
        }

        private List<string> Extract(string contentString)
        {
            List<string> result = new List<string>();

            // The lazy .*? pairs each $ with the next one, so "Hi $name$, $code$" yields name and
            // code. $$ yields an empty name, and a stray dollar sign in the text shifts every
            // later pairing.
            MatchCollection matches = Regex.Matches(contentString, @"\$(?<value>.*?)\$");
            foreach (Match match in matches)
            {
                string value = match.Groups["value"].Value;

                bool exists = false;
                foreach (string alreadyExists in result)
                {
                    if (alreadyExists == value)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    result.Add(value);
                }
            }

            return result;
        }


        public int EmailTemplateID
        {
            get { return emailTemplateID; }
            set { emailTemplateID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string TemplateText
        {
            get { return templateText; }
            set { templateText = value; }
        }

        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public int ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }
    }
}
