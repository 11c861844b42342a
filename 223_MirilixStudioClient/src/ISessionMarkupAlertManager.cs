using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    public interface ISessionMarkupAlertManager
    {
        List<OrganizationUnit> AlertedGroups { get; }
        List<IStudioSessionAttendee> AlertedAttendees { get; }

        void RecordAlertedGroup(OrganizationUnit pGroup);
        void RecordAlertedAttendee(IStudioSessionAttendee pAttendee);
        void ClearAlertedAttendees();
        void Register(object pItem);
        /// <summary>
        /// Fetches the alerts from the server.
        /// </summary>
        List<StudioServiceReference.AlertResponse> GetAlerts();
        void DismissAlert(int alertID);
        void MarkAlertRead(int[] pAlertIDs);
        void MarkAlertUnread(int[] pAlertIDs);

        /// <summary>
        /// Activates the given alert
        /// </summary>
        /// <param name="alertID"></param>
        /// <returns>True if the alert was activated. False if the alert is unactivatable due to no session exisiting</returns>
        bool ActivateAlert(int alertID);
        /// <summary>
        /// Activates a batch of alert responses in one call.
        /// </summary>
        void Activate(IEnumerable<StudioServiceReference.AlertResponse> responses);
    }
}
