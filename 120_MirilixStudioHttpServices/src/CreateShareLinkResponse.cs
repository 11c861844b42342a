/*
 * Reply to CreateShareLink, carrying one ShareLinkResponse in Link beside the base reply fields.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CreateShareLinkResponse : StudioHttpResponse
    {
        /// <summary>
        /// Null until assigned; serialized under the property name Link.
        /// </summary>
        private ShareLinkResponse mLink;
        [DataMember]
        public ShareLinkResponse Link
        {
            get { return mLink; }
            set { mLink = value; }
        }
        public CreateShareLinkResponse() : base()
        {
        }
    }
}
