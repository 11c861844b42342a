/*
 * Carries one queued email between storage and the sender: the recipient, the template that
 * renders it, its session and user, a status and priority, timestamps, and the key/value data
 * substituted into the template. Properties pass straight through to protected fields.
 */
using System;
using System.Collections.Generic;






namespace Mirilix.Studio.Data
{
    public class EmailData
    {
        /// <summary>
        /// The ids and status start at -1 and priority at 1 until the loader or a caller sets them.
        /// </summary>
        protected int emailID = -1;
        protected string emailTemplateName = string.Empty;
        protected string emailAddress = string.Empty;

        protected int sessionID = -1;
        protected int userID = -1;

        protected int status = -1;
        protected int priority = 1;
        /// <summary>
        /// Both timestamps are taken in UTC when the object is constructed, not when it is saved.
        /// </summary>
        protected DateTime created = DateTime.UtcNow;
        protected DateTime lastUpdated = DateTime.UtcNow;


        /// <summary>
        /// Left null by the constructor. EmailDispatcher's parameter replacement calls ContainsKey
        /// on Data whenever the template has parameters, so Data must be assigned before sending.
        /// </summary>
        protected Dictionary<string, string> data;

        public EmailData()
        {

        }




        public int EmailID
        {
            get { return emailID; }
            set { emailID = value; }
        }


        public string EmailTemplateName
        {
            get { return emailTemplateName; }
            set { emailTemplateName = value; }
        }

        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }


        public int SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }

        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }


        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        public DateTime LastUpdated
        {
            get { return lastUpdated; }
            set { lastUpdated = value; }
        }

        public Dictionary<string, string> Data
        {
            get { return data; }
            set { data = value; }
        }

    }
}
