/*
 * Empty reply for SetStatus; only the base reply's data members serialize.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class SetStatusResponse : StudioHttpResponse
    {
        public SetStatusResponse() : base()
        {
        }
    }
}
