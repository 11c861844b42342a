/*
 * The server's reply to a resource upload: the new resource's ID.
 */
namespace Mirilix.Studio.API.Model
{ 
    public class SessionMarkupResourceCreateResponseDto
    {
        public int MarkupResourceID { get; set; }
    }
}
