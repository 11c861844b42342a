using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Enumerated value that specifies whether or not a filter is required. Possible values are:
    /// <para>token: one or more of the subjectDN elements specify a Distinguished Name (DN) which represents the subject of a certificate (s). This Subject DN is used to filter the certificates in the store.</para>
    /// <para>required: same as token.</para>
    /// </summary>
    class SubjectDNs : TemplateElement
    {
        /// <summary>
        /// Enumerated value that specifies whether or not a filter is required. Possible values are:
        /// <para>token: one or more of the subjectDN elements specify a Distinguished Name (DN) which represents the subject of a certificate (s). This Subject DN is used to filter the certificates in the store.</para>
        /// <para>required: same as token.</para>
        /// </summary>
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        /// <summary>
        /// Subject distinguished names used to filter the certificates. Zero or more instances of this
        /// element may be specified within subjectDNs element.
        /// </summary>
        [XFAXMLChild("subjectDN")]
        private Children<SubjectDN> subjectDNs = new Children<SubjectDN>();

        /// <summary>
        /// Has no parent constructor, so it is always created without a parent.
        /// </summary>
        public SubjectDNs() : base(null) { }

        public OptionlRequired Type { get { return type; } }
        /// <summary>
        /// Never null; it is empty when the element has no subjectDN children.
        /// </summary>
        public Children<SubjectDN> SubjectDNCol { get { return subjectDNs; } }
    }
}
