using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Dom element for  <see cref="DOMXFAName"/>
    /// </summary>
    [DOMXFAName("mdp")]
    internal class Mdp : TemplateElement
    {
        /// <summary>
        /// Permissions granted after signing. The default value is 2.
        /// </summary>
        [XFAXMLProperty("permissions")]
        MdpPermissions permissions = MdpPermissions.Two;

        /// <summary>
        /// Signature type attribute. It has no initializer, unlike permissions.
        /// </summary>
        [XFAXMLProperty("signatureType")]
        SignatureType signatureType;

        /// <param name="parent"></param>
        public Mdp(TemplateElement parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Mdp() : this(null) { }


        /// <summary>
        /// Permissions granted after signing. The default value is 2.
        /// </summary>
        public MdpPermissions Permissions
        {
            // Returns MdpPermissions.Two unless the XML sets permissions.
            get
            {
                return permissions;
            }
        }


        /// <summary>
        /// Value indicating the type of electronic signature to be used for the signedByCreator.
        /// </summary>
        public SignatureType SignatureType
        {
            get
            {
                return signatureType;
            }
        }
    }

}
