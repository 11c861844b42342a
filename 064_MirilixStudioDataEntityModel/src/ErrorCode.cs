/*
 * Maps a numeric error Code to a Message in one Language.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ErrorCode
    {
        public int ID{ get; set; }
        public int Code{ get; set; }
        public string Message{ get; set; }
        public string Language{ get; set; }
    }
}
