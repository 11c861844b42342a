/*
 * Pairs a project with a user by ID and by reference.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectMember
    {
        /// <summary>
        /// Sets Forgotten to false, which is already the bool default, so a new membership starts
        /// as not forgotten.
        /// </summary>
        public ProjectMember()
        {
            this.Forgotten = false;
        }
    
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public bool Forgotten { get; set; }
    
        public virtual Project Project { get; set; }
        public virtual User User { get; set; }
    }
}
