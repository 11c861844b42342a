namespace Mirilix.Studio.Data.EntityModel
{
    /// <summary>
    /// Stores an allow or deny flag per project, user and permission type.
    /// </summary>
    public class ProjectUserPermission
    {
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }
        /// <summary>
        /// The permission template the row was copied from; null for a row set on the project itself.
        /// </summary>
        public int? TemplateID { get; set; }

        public virtual Project Project { get; set; }
        public virtual User User { get; set; }
    }
}
