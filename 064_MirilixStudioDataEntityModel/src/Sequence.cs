/*
 * Stores a byte array named Xml for a user, document and session ID, with creation and last-update
 * times, and no navigation links.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class Sequence
    {
        public int SequenceID { get; set; }
        public int UserID { get; set; }
        public int DocumentID { get; set; }
        public int SessionID { get; set; }
        public byte[] Xml { get; set; }
        public System.DateTime Created { get; set; }
        public System.DateTime LastUpdated { get; set; }
    }
}
