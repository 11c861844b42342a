/*
 * Empty reply for DismissAlert; it serializes only what StudioHttpResponse declares.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DismissAlertResponse : StudioHttpResponse
    {
        public DismissAlertResponse() : base()
        {
        }
    }
}
