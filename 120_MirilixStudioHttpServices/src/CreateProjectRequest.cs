/*
 * Data contract carrying a user token, project name, access control mode and version as plain
 * ints, and a notifications flag.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CreateProjectRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string ProjectName;
        [DataMember] public int AccessControlMode;
        [DataMember] public bool Notifications;
        [DataMember] public int Version;
    }
}
