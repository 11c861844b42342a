/*
 * Pairs the checking-in user's ID with a document ID for this request.
 */
namespace Mirilix.Studio.API.Model
{
    public class BeginServerCheckinFromSessionDto
    {
        public int CheckinUserID { get; set; }
        public int DocumentID { get; set; }
    }
}
