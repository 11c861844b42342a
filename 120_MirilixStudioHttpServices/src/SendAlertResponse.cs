using System.Runtime.Serialization;
using System.Collections.Generic;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices {
  /// <summary> Response object for sendAlert </summary>
  [DataContract( Namespace = "" )]
  public class SendAlertResponse : StudioHttpResponse { }

  /// <summary> Response object for getAlerts </summary>
  [DataContract( Namespace = "" )]
  public class GetAlertsResponse : StudioHttpResponse { 
    /// <summary> Alerts returned from server </summary>
    [DataMember]
    public List<AlertResponse> Alerts;
  }
}
