using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> 
    /// <para>Performs encryption of a specified target (normally it is the data section of the PDF package that holds this XFA; represented as this.datasets).</para><para>
    /// Element: encrypt</para> 
    /// </summary>
    [DOMXFAName("encrypt")]
    class Encrypt : TemplateElement
    {
        /// <summary>
        /// Element which specifies the user's signing certificate.
        /// <para>The value of the contentType and type properties should match those of their co-element in the 
        /// "certificates"element. If they do not match, then a LockDict-false status should be returned to the
        /// application along with an error that has the value MissingValue</para>
        /// </summary>
        [XFAXMLElement("certificate")]
        private Certificate certificate;

        /// <summary>
        /// The certificate element stays null when it is absent.
        /// </summary>
        public Encrypt(TemplateElement parent) : base(parent) { }
        public Encrypt() : this(null) { }

        public Certificate Certificate { get { return certificate; } }
    }
}
