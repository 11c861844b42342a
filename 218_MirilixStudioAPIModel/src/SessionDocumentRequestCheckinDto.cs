/*
 * Comment and major flag, held as public fields rather than properties.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionDocumentRequestCheckinDto
    {
        public string Comment;
        public bool IsMajor;
    }
}
