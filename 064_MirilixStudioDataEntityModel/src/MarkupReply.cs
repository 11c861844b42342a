/*
 * Attaches reply status text and an IsReply flag to one markup, keyed by its ID.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class MarkupReply
    {
        public int ReplyMarkupID{ get; set; }
        public string Status{ get; set; }
        public bool IsReply{ get; set; }
        public virtual Markup ReplyMarkup{ get; set; }
    }
}
