/*
 * A markup resource's content by ID, with its Blob held as a string, not bytes.
 */
namespace Mirilix.Studio.API.Model
{ 
    public class SessionMarkupResourceContentsDto
    {
        public int MarkupResourceID { get; set; }
        public string Blob { get; set; }
    }
}
