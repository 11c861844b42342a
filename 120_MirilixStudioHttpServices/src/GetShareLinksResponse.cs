/*
 * Reply to GetShareLinks that carries a list of ShareLinkResponse items in Links.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetShareLinksResponse : StudioHttpResponse
    {
        /// <summary>
        /// The constructor does not create it, so it stays null, not empty, unless the service
        /// assigns a list.
        /// </summary>
        private List<ShareLinkResponse> mLinks;
        [DataMember]
        public List<ShareLinkResponse> Links
        {
            get { return mLinks; }
            set { mLinks = value; }
        }
        public GetShareLinksResponse() : base()
        {
        }
    }
}
