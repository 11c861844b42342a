namespace Mirilix.Studio.Data.EntityModel
{
    /// <summary>
    /// Project-wide permission for a group; Allow distinguishes a grant from a denial of the same
    /// PermissionType.
    /// </summary>
    public class ProjectGroupPermission
    {
        public int ProjectID { get; set; }
        public int GroupID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }
        /// <summary>
        /// The permission template the row was copied from; null for a row set on the project itself.
        /// </summary>
        public int? TemplateID { get; set; }

        public virtual Group Group { get; set; }
        public virtual Project Project { get; set; }
    }
}
