using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    /// <summary>
    /// Carries the copy target folder and the new file name. The async callback and state are
    /// kept locally and are not serialized as data members.
    /// </summary>
    [DataContract(Namespace = "")]
    public class BeginCopyProjectFileRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ProjectItemID;
        [DataMember] public int DestinationFolderID;
        [DataMember] public string NewFileName;
        public AsyncCallback asyncCallback;
        public object asyncState;
    }
}
