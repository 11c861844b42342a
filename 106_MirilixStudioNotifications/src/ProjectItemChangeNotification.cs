/*
 * Describes a change to a project item revision, with flags for comparing, uploading and posting
 * back; its log text shows only ProjectItemId.
 */
namespace Mirilix.Studio.Notifications
{
    public class ProjectItemChangeNotification : AQNotification
    {
        
        public string DocumentName { get; set; }
        public int ProjectItemId { get; set; }
        public int ProjectId { get; set; }
        public int RevisionNumber { get; set; }
        public string ProjectPublicId { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? HasIpadUsers { get; set; }

        public bool CompareToPrevious { get; set; }
        public bool Upload { get; set; }
        public bool PostBackToStudio { get; set; }

        public override string LogIdentifier
        {
            // For ProjectItemId 42 this yields "Project Id: 42".
            get { return "Project Id: " + ProjectItemId; }
        }
    }
}
