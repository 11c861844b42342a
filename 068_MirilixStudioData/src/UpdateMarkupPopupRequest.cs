/*
 * Holds a user token, a markup ID and popup text for a markup update.
 */
namespace Mirilix.Studio.Data
{
    public class UpdateMarkupPopupRequest
    {
        public string UserToken { get; set; }
        public int MarkupID { get; set; }
        public string MarkupPopup { get; set; }
    }
}
