/*
 * Data contract wrapping a single IAsyncResult member named asyncResult.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class EndCopyProjectFileRequest
    {
        [DataMember] public IAsyncResult asyncResult;
    }
}
