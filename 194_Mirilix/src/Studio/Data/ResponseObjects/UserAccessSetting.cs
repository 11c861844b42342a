/*
 * Pairs a user's email with the RestrictedUserStatus that applies to them.
 */
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class UserAccessSetting
    {
        public string UserEmail { get; set; }
        public RestrictedUserStatus Status { get; set; }
    }
}
