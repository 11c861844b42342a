/*
 * Wraps one free-text comment string as a standalone request body.
 */
namespace Mirilix.Studio.API.Model
{
    public class CommentDto
    {
        public string Comment { get; set; }
    }
}
