/*
 * Declares a manager for session markup alerts. It registers a ToolStripItem, fetches alerts as
 * AlertResponse lists, and dismisses, activates or marks them read or unread by integer ID. It
 * also records which groups and attendees were alerted, and the attendee record can be cleared.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  using OrganizationUnit = Mirilix.Studio.Client.OrganizationUnit;
  public interface ISessionMarkupAlertManager
  {
    void Register(ToolStripItem pItem);
    List<AlertResponse> GetAlerts();
    void DismissAlert(int alertID);
    void MarkAlertRead(int[] pAlertIDs);
    void MarkAlertUnread(int[] pAlertIDs);
    bool ActivateAlert(int alertID);

    void Activate(IEnumerable<AlertResponse> responses);

    List<OrganizationUnit> AlertedGroups { get; }
    List<ISessionAttendee> AlertedAttendees { get; }
    void RecordAlertedGroup(OrganizationUnit pGroup);
    void RecordAlertedAttendee(ISessionAttendee pAttendee);
    void ClearAlertedAttendees();
  }
}
