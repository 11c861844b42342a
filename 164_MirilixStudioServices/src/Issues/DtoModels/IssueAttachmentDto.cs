/*
 * Describes a file attached to an issue: the project, issue and checkpoint it belongs to, its
 * name, extension and location, who created and changed it, and whether a thumbnail is ready and
 * where. Status and Category are bare integers, and dates are unparsed strings.
 */
namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class IssueAttachmentDto
    {
        public string ProjectId { get; set; }
        public string IssueId { get; set; }
        public int Status { get; set; }
        public string Checkpoint { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public int Category { get; set; }
        public string Location { get; set; }
        public string User { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string Created { get; set; }
        public string Modified { get; set; }
        public bool IsThumbnailReady { get; set; }
        public string ThumbnailURL { get; set; }
    }
}
