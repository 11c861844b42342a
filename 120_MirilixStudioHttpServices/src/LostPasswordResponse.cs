/*
 * Empty reply for LostPassword; it serializes only the base reply's data members.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class LostPasswordResponse : StudioHttpResponse
    {
        public LostPasswordResponse() : base()
        {
        }
    }
}
