/*
 * Describes one comment on an issue: its text, its author, who created and modified it, with
 * timestamps held as unparsed strings, plus a deleted flag and the issue it belongs to.
 */
namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class CommentDto
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Created { get; set; }
        public string CreatedBy { get; set; }
        public string Modified { get; set; }
        public string ModifiedBy { get; set; }
        public string User { get; set; }
        public AuthorDto Author { get; set; }
        public bool Deleted { get; set; }
        public IssueDto Issue { get; set; }
    }
}
