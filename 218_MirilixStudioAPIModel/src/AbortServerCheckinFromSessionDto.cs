/*
 * Holds one integer, CheckinUserID, as the whole payload of this request type.
 */
namespace Mirilix.Studio.API.Model
{
    public class AbortServerCheckinFromSessionDto
    {
        public int CheckinUserID { get; set; }
    }
}
