/*
 * Request to add an XML sequence to one document in a session.
 */
namespace Mirilix.Studio.API.Model
{
    public class SequenceCreateDto
    {
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public string Xml { get; set; }
    }
}
