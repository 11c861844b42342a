/*
 * Holds the record of one uploaded document as a plain mutable bag of values: ids tying it to a
 * session, its name, origin and storage location, a size and checksum string, and two timestamps.
 * Each property reads and writes its protected field directly, with no checks.
 */
using System;




namespace Mirilix.Studio.Data
{
    public class DocumentData
    {
        /// <summary>
        /// No initializer is set, so both ids start at zero rather than the -1 used by EmailData
        /// and MarkupResourceData.
        /// </summary>
        protected int documentID;
        protected int sessionID;

        protected string name = string.Empty;
        protected string source = string.Empty;
        protected string location = string.Empty;

        protected int size = 0;
        protected string crc = string.Empty;


        /// <summary>
        /// Both timestamps stay at DateTime.MinValue until set, because the constructor assigns
        /// nothing.
        /// </summary>
        protected DateTime created;
        protected DateTime uploaded;

        public DocumentData()
        {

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

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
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


        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        public DateTime Uploaded
        {
            get { return uploaded; }
            set { uploaded = value; }
        }

    }
}
