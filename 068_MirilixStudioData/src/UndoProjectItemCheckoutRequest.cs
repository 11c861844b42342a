/*
 * Carries the user token, public project ID and item ID for undoing a checkout.
 */
namespace Mirilix.Studio.Data
{
    public class UndoProjectItemCheckoutRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
    }
}
