/*
 * Two share-link request bodies: one names a project item to share, with an optional password and
 * expiry, and one names a shared item by ID and sets its Enabled and Hidden flags; every property
 * is a DataContract member in the empty XML namespace.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices {
  [DataContract(Namespace = "")]
  public class CreateShareLinkRequest {
    [DataMember]
    public string UserToken { get; set; }
    [DataMember]
    public string PublicProjectID { get; set; }
    [DataMember]
    public int ProjectItemID { get; set; }
    [DataMember]
    public bool PasswordProtected { get; set; }
    [DataMember]
    public string Password { get; set; }
    /// <summary>
    /// Nullable, so a request can leave the expiry unset and send null.
    /// </summary>
    [DataMember]
    public DateTime? Expires { get; set; }
    [DataMember]
    public bool Flatten { get; set; }
  }
  [DataContract(Namespace = "")]
  public class UpdateShareLinkRequest {
    [DataMember]
    public string UserToken { get; set; }
    [DataMember]
    public int SharedItemID { get; set; }
    [DataMember]
    public bool Enabled { get; set; }
    [DataMember]
    public bool Hidden { get; set; }
  }
}
