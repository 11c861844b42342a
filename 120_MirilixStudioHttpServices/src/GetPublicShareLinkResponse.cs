/*
 * Reply to the GetShareLinkPublic operation, whose method name orders its words differently from
 * this type's name.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetPublicShareLinkResponse : StudioHttpResponse
    {
        /// <summary>
        /// Holds a PublicShareLinkResponse rather than the ShareLinkResponse used by the other
        /// share-link replies; null until set.
        /// </summary>
        private PublicShareLinkResponse mLink;
        [DataMember]
        public PublicShareLinkResponse Link
        {
            get { return mLink; }
            set { mLink = value; }
        }
        public GetPublicShareLinkResponse() : base()
        {
        }
    }
}
