/*
 * Declares a session's permission state: host flags, integer permission values and a privileges
 * DTO. Permissions go in as a map from OrganizationUnit to object and can be read back in the same
 * shape. SessionUpdated has one overload that takes event args and another that takes a permission
 * integer.
 */
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Views
{
  public interface IStudioSessionPermissions
  {
    bool                           Host      {get;}
    bool                           HostOrFullControl {get;}
    int                            Permissions {get;}
    int                            PermissionsHostCheck {get;}
    SessionPrivilegesDTO           Privileges  {get;}

    void UpdatePermissions(IDictionary<OrganizationUnit, object> pPermissions);
    void RefreshSessionPrivileges();
    IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers();
    IEnumerable<OrganizationUnit> GetSessionOrganization();
    IDictionary<OrganizationUnit, object> GetSessionPermissions();
    void SessionUpdated(SessionUpdatedEventArgs pArgs);
    void SessionUpdated(int Permission);
  }
}
