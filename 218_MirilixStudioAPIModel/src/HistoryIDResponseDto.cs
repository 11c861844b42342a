/*
 * Response holding one integer project item history ID.
 */
namespace Mirilix.Studio.API.Model
{
    public class HistoryIDResponseDto
    {
        public int ProjectItemHistoryID { get; set; }
    }
}
