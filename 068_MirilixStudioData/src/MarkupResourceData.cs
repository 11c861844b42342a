/*
 * Records one resource attached to a markup, tied to its session, document, markup and user, with
 * a name, checksum, size and two timestamps. Fields are exposed through plain get/set properties.
 */
using System;




namespace Mirilix.Studio.Data
{
    public class MarkupResourceData
    {
        /// <summary>
        /// Every id starts at -1, so an object that is never filled carries -1 in each link.
        /// </summary>
        protected int markupResourceID = -1;
        protected int sessionID = -1;
        protected int documentID = -1;
        protected int markupID = -1;
        protected int userID = -1;
        protected string name = string.Empty;
        protected string crc = string.Empty;
        /// <summary>
        /// Only the ids use -1; size starts at 0, and name and CRC start empty.
        /// </summary>
        protected int size = 0;

        /// <summary>
        /// Both times are taken in UTC at construction and keep that value until a caller assigns
        /// them.
        /// </summary>
        protected DateTime created = DateTime.UtcNow;
        protected DateTime modified = DateTime.UtcNow;


        public MarkupResourceData()
        {

        }

        public int MarkupResourceID
        {
            get { return markupResourceID; }
            set { markupResourceID = value; }
        }

        public int SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }

        public int DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        public int MarkupID
        {
            get { return markupID; }
            set { markupID = value; }
        }

        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string CRC
        {
            get { return crc; }
            set { crc = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        public DateTime Modified
        {
            get { return modified; }
            set { modified = value; }
        }
    }
}
