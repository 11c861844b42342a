namespace NavisworksExportBIM.Project
{
    /// <summary>
    /// Integer codes for database access modes. They are static readonly, not const, so they cannot
    /// be switch case labels.
    /// </summary>
    public class DbAccessMode
    {
        public DbAccessMode() { }

        /// <summary>Value that specifies the access mode "Write".</summary>
        public static readonly int WRITE = 0;
        /// <summary>Value that specifies the access mode "Overwrite".</summary>
        public static readonly int OVERWRITE = 1;

        /// <summary>Value that specifies the access mode "Delete".</summary>
        public static readonly int DELETE = 2;
    }
}
