namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects
{
    /// <summary>
    /// Plain bool flags, so unlike SessionPermissionsDTO there is no Default state; each privilege
    /// is either granted or not.
    /// </summary>
    public class SessionPrivilegesDTO
    {
        /// <summary>
        /// Gets and sets whether save as a copy is permitted.
        /// </summary>
        public bool SaveAs { get; set; }

        /// <summary>
        /// Gets and sets whether receiving markup changes are permitted.
        /// </summary>
        public bool Markup { get; set; }

        /// <summary>
        /// Gets and sets whether receiving markup change notifications is permitted.
        /// </summary>
        public bool MarkupAlert { get; set; }

        /// <summary>
        /// Gets and sets whether printing of session files is permitted.
        /// </summary>
        public bool Print { get; set; }

        /// <summary>
        /// Gets and sets whether document(s) can be added to the session.
        /// </summary>
        public bool AddDocuments { get; set; }

        /// <summary>
        /// Gets and sets whether full control is permitted.
        /// </summary>
        public bool FullControl { get; set; }
    }
}
