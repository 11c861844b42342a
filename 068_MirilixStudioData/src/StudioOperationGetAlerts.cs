/*
 * Declares the serializable shapes of an alert and the operation that returns a user's alerts.
 * AlertResponse carries its subjects as a list typed by the base AAlertValue, and each entry is a
 * SessionAlertValue or a MarkupAlertValue. Execute rejects incompatible clients and wraps the list
 * from DoExecute in a BasicStudioResponse.
 */
using System.Data.Entity;
using System.Runtime.Serialization;
using Mirilix.Core.Utilities.Collaboration;
using System.Collections.Generic;
using System;
using Mirilix.Studio.Data.EntityModel;


namespace Mirilix.Studio.Data
{
    /// <summary>
    /// DataContractSerializer needs these KnownType entries to write or read derived instances
    /// through a member typed as AAlertValue, such as AlertResponse.Subjects. Without them, a
    /// SessionAlertValue or MarkupAlertValue in that list would fail to serialize.
    /// </summary>
    [DataContract] [KnownType(typeof(SessionAlertValue))] [KnownType(typeof(MarkupAlertValue))]
    public class AAlertValue
    {
        [DataMember] public string Subject { get; set; }
    }

    [DataContract]
    public class SessionAlertValue : AAlertValue
    {
        [DataMember] public int DocumentID { get; set; }
        /// <summary>
        /// Nullable, so a session alert can point to a document without naming a page.
        /// </summary>
        [DataMember] public int? PageNumber { get; set; }
    }

    [DataContract]
    public class MarkupAlertValue : SessionAlertValue
    {
        [DataMember] public int MarkupID { get; set; }
        [DataMember] public string MarkupSubject { get; set; }
        [DataMember] public string MarkupType { get; set; }
    }

    [DataContract]
    public class AlertResponse
    {
        [DataMember] public int AlertID { get; set; }
        [DataMember] public int SenderID { get; set; }

        [DataMember] public string SenderName { get; set; }
        [DataMember] public string SenderEmail { get; set; }

        /// <summary>
        /// Entries may be any of the known derived types. The runtime type of each entry decides
        /// which members appear in the serialized output.
        /// </summary>
        [DataMember] public List<AAlertValue> Subjects { get; set; }
        [DataMember] public bool Dismissed { get; set; }
        [DataMember] public bool Read { get; set; }
        [DataMember] public DateTime Created { get; set; }

        [DataMember] public string DisplayValue { get; set; }
        [DataMember] public string PagePosition { get; set; }

        [DataMember] public string SessionPublicID { get; set; }
    }

    public class GetAlertsRequest
    {
        public string UserToken { get; set; }
    }

    public partial class StudioOperationGetAlerts : AStudioOperation<GetAlertsRequest>
    {
        public StudioOperationGetAlerts(StudioOperationParams<GetAlertsRequest> opParams)
            : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            return new BasicStudioResponse<List<AlertResponse>>(DoExecute());
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Both version 1 and version 2 clients pass this check.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
