/*
 * Pairs an author's name identifier with an email; CommentDto refers to it.
 */
namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class AuthorDto
    {
        public string NameIdentifier { get; set; }
        public string Email { get; set; }
    }
}
