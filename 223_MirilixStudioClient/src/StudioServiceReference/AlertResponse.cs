namespace Mirilix.Studio.Client.StudioServiceReference {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// An alert as the data service's GetAlerts sends it: the server's AlertResponse contract (Mirilix.Studio.Data), with the
    /// subjects it names (a session, a document page or a markup).
    /// </summary>
    [DataContract(Name = "AlertResponse", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    public class AlertResponse {
        [DataMember] public int AlertID { get; set; }
        [DataMember] public int SenderID { get; set; }
        [DataMember] public string SenderName { get; set; }
        [DataMember] public string SenderEmail { get; set; }
        [DataMember] public List<AAlertValue> Subjects { get; set; }
        [DataMember] public bool Dismissed { get; set; }
        [DataMember] public bool Read { get; set; }
        [DataMember] public DateTime Created { get; set; }
        [DataMember] public string DisplayValue { get; set; }
        [DataMember] public string PagePosition { get; set; }
        [DataMember] public string SessionPublicID { get; set; }
    }
    
    [DataContract(Name = "AAlertValue", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    [KnownType(typeof(SessionAlertValue))]
    [KnownType(typeof(MarkupAlertValue))]
    public class AAlertValue {
        [DataMember] public string Subject { get; set; }
    }
    
    [DataContract(Name = "SessionAlertValue", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    public class SessionAlertValue : AAlertValue {
        [DataMember] public int DocumentID { get; set; }
        [DataMember] public int? PageNumber { get; set; }
    }
    
    [DataContract(Name = "MarkupAlertValue", Namespace = "http://schemas.datacontract.org/2004/07/Mirilix.Studio.Data")]
    public class MarkupAlertValue : SessionAlertValue {
        [DataMember] public int MarkupID { get; set; }
        [DataMember] public string MarkupSubject { get; set; }
        [DataMember] public string MarkupType { get; set; }
    }
}
