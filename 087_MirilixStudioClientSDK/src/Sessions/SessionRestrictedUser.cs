/*
 * Holds one restricted attendee's details, with equality decided by Email alone, so two values
 * that differ in name or status still compare equal.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    public struct SessionRestrictedUser
    {
        public String Email { get; set; }
        public string Name { get; set; }
        public SessionRestrictedStatus RestrictedStatus { get; set; }
        public String StatusMessage { get; set; }
        public JoinState JoinState { get; set; }

        public bool TransferredMarkups { get; set; }

        public int? MarkupAssigneeId { get; set; }

        public override bool Equals(object obj)
        {
            // Boxed values of any other type, and null, are never equal.
            if (!(obj is SessionRestrictedUser))
            {
                return false;
            }

                return ((SessionRestrictedUser) obj).Email.Equals(Email);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
