/*
 * Carries a single integer status for this job update.
 */
namespace Mirilix.Studio.API.Model
{
    public class UpdateQdioJobDto
    {
        public int Status { get; set; }
    }
}
