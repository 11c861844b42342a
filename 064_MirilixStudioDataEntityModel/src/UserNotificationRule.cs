/*
 * Holds one notification rule for a user. UserID and the User reference are separate properties,
 * and nothing here keeps them in step.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class UserNotificationRule
    {

        public UserNotificationRule()
        {
        }
    
        public int RuleID { get; set; }
        public int UserID { get; set; }
        public string NotificatorType { get; set; }
        public string Notification { get; set; }
    
        public virtual User User { get; set; }
    }
}
