/*
 * Describes one markup placed on a document page: its page, document, session and owning user, a
 * type string, status, timestamps, size and checksum, a resource count, a sort key and popup text.
 * All properties are plain accessors over protected fields, with no validation.
 */
using System;




namespace Mirilix.Studio.Data
{
    public class MarkupData
    {
        /// <summary>
        /// The ids, page and ownership fields start at zero, unlike MarkupResourceData, whose ids
        /// start at -1.
        /// </summary>
        protected int markupID;
        protected int pageNumber;
        protected int documentID;
        protected int sessionID;
        protected int userID;
        protected string type = string.Empty;
        protected int status;
        /// <summary>
        /// Both timestamps stay at DateTime.MinValue until set.
        /// </summary>
        protected DateTime created;
        protected DateTime modified;
        protected int size = 0;
        protected string crc = string.Empty;
        /// <summary>
        /// ResourceCount starts at -1 while Size starts at 0, so a new object reports -1 resources
        /// until one is assigned.
        /// </summary>
        protected int resourceCount = -1;
        /// <summary>
        /// Defaults to 1.0. As a double, it can hold values between whole numbers.
        /// </summary>
        protected double sortKey = 1.0;

        /// <summary>
        /// Popup alone defaults to null rather than an empty string.
        /// </summary>
        protected string popup;

        public MarkupData()
        {

        }

        public int MarkupID
        {
            get { return markupID; }
            set { markupID = value; }
        }

        public int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; }
        }

        public int DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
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

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public int Status
        {
            get { return status; }
            set { status = value; }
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

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public string CRC
        {
            get { return crc; }
            set { crc = value; }
        }

        public int ResourceCount
        {
            get { return resourceCount; }
            set { resourceCount = value; }
        }

        public double SortKey
        {
            get { return sortKey; }
            set { sortKey = value; }
        }

        public string Popup
        {
            get { return popup; }
            set { popup = value; }
        }
    }
}
