using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> <para>
    /// Performs encryption or decryption of a specified target (normally it is the data section of the PDF package that holds this XFA).
    /// </para>
    /// <para>
    ///    Element: encryptData
    /// </para> </summary>
    [DOMXFAName("encryptData")]
    class EncryptData : TemplateElement
    {
        /// <summary>
        /// Enumerated value that specifies whether to decrypt or encrypt the specified target. Possible values are:
        /// <para>encrypt: This is the default value and this performs encryption of the target.</para>
        /// <para>decrypt: This performs decryption of the target.</para>
        /// </summary>
        [XFAXMLProperty("operation")]
        private Operation operation;

        /// <summary>
        /// String identifying the target to be manipulated. The processing application must be able to parse and evaluate simple SOM expressions.
        /// </summary>
        [XFAXMLProperty("target")]
        private CData target;

        /// <summary> <para>
        /// Element that specifies the filter to be used. If the filter used for encryption is to be modified, then when this element has a child element named
        /// </para><para>
        /// subordinate it must exist in the "filters"element as well with a ref property that matches that of the subordinate element.
        /// </para><para>
        /// If they do not match, then the current encryption state should be terminated (i.e. revert back to the «normal» state at the time of the last exception that was encountered).
        /// </para><para>
        /// A LockDict error status should be returned to the application along with an error that has the value "NoPermission".
        /// </para>
        /// </summary>
        [XFAXMLElement("filter")]
        private Filter filter;

        /// <summary>
        /// Element that specifies whether to optimize the encryption. If present then a manifest element must have the name property value of "_" in the "manifests" element.
        /// <para> if they do not match, then the current encryption state should terminated (i.e. revert back to the «normal» state at the time of the last exception that was encountered).</para>
        /// <para> A LockDict-false error should be returned with an error that has the value of MissingValue.</para>
        /// </summary>
        [XFAXMLElement("manifest")]
        private Manifest manifest;

        /// <summary>
        /// Operation, target, filter and manifest all stay null until they are mapped from XML.
        /// </summary>
        public EncryptData(TemplateElement parent) : base(parent) { }
        public EncryptData() : this(null) { }

        /// <summary>
        /// Null when the attribute is absent, even though encrypt is documented as the default.
        /// </summary>
        public Operation Operation { get { return operation; } }
        /// <summary>
        /// Holds the target as raw text; it is not evaluated here.
        /// </summary>
        public CData Target { get { return target; } }
        /// <summary>
        /// Element that specifies the filter to be used. If the filter used for encryption is to be modified, then when this element has a child element named
        /// <para>subordinate it must exist in the "filters"element as well with a ref property that matches that of the subordinate element.</para>
        /// <para>if they do not match, then the current encryption state should be terminated (i.e. revert back to the «normal» state at the time of the last exception that was encountered). </para>
        /// <para>A LockDict error status should be returned to the application along with an error that has the value "NoPermission".</para>
        /// </summary>
        public Filter Filter { get { return filter; } }
        /// <summary>
        /// Element that specifies whether to optimize the encryption. If present then a manifest element must have the name property value of "_" in the "manifests" element.
        /// <para> if they do not match, then the current encryption state should terminated (i.e. revert back to the «normal» state at the time of the last exception that was encountered).</para>
        /// <para> A LockDict-false error should be returned with an error that has the value of MissingValue.</para>
        /// </summary>
        public Manifest Manifest { get { return manifest; } }
    }
}
