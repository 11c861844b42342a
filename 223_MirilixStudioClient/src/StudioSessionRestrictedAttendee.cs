/*
 * Organization unit with an extra read-write Access value of type RestrictedStatusEnum.
 */
using Mirilix.Studio.API.Client;

namespace Mirilix.Studio.Client
{
   public class StudioSessionRestrictedAttendee : OrganizationUnit
   {
      public RestrictedStatusEnum Access
      {
         get;
         set;
      }
   }
}
