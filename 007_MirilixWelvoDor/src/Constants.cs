namespace Mirilix.Core
{
    /// <summary>
    /// Ids of the host's task dialogs that the add-in answers itself.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The task dialog shown about linked models while a view is exported.
        /// </summary>
        public const string REVITLNK_MSG = "";
    }
}
