/*
 * Holds one job: a task type and subtype, the item it acts on, an integer status and an optional
 * user.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class QdioJob
    {
        public int JobID { get; set; }
        public string TaskType { get; set; }
        public string TaskSubType { get; set; }
        public int ItemID { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Nullable, so a job need not belong to any user.
        /// </summary>
        public int? UserID { get; set; }

        public virtual User User { get; set; }
    }
}
