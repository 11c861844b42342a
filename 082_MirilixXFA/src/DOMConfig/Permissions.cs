/*
 * Collects a permissions element's nine sub-elements, which cover accessible content, changes,
 * content copy, document assembly, form filling, annotation edits, plaintext metadata, printing
 * and high-quality printing. Seven of them, from accessibleContent through plaintextMetadata, are
 * classes that read their text as a BinaryValue enum. Each is kept in a private field tagged with
 * its XML name and returned by a getter of the same name, and nothing in this class assigns them.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <permissions>
    [DOMXFAName("permissions")]
    internal class Permissions : ConfigurationElement
    {
        /// <summary>
        /// Encryption holds this whole block in its permissions field.
        /// </summary>
        [XFAXMLElement("accessibleContent")] private AccessibleContent accessibleContent;

        [XFAXMLElement("change")] private Change change;

        [XFAXMLElement("contentCopy")] private ContentCopy contentCopy;

        [XFAXMLElement("documentAssembly")] private DocumentAssembly documentAssembly;

        [XFAXMLElement("formFieldFilling")] private FormFieldFilling formFieldFilling;

        [XFAXMLElement("modifyAnnots")] private ModifyAnnots modifyAnnots;

        [XFAXMLElement("plaintextMetadata")] private PlaintextMetadata plaintextMetadata;

        [XFAXMLElement("print")] private Print print;

        [XFAXMLElement("printHighQuality")] private PrintHighQuality printHighQuality;

        /// <summary>
        /// The parent is handed to the base class; the parameterless constructor passes null.
        /// </summary>
        public Permissions(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Permissions() : this(null)
        {
        }

        public AccessibleContent AccessibleContent
        {
            get => accessibleContent;
        }

        public Change Change
        {
            get => change;
        }

        public ContentCopy ContentCopy
        {
            get => contentCopy;
        }

        public DocumentAssembly DocumentAssembly
        {
            get => documentAssembly;
        }

        public FormFieldFilling FormFieldFilling
        {
            get => formFieldFilling;
        }

        public ModifyAnnots ModifyAnnots
        {
            get => modifyAnnots;
        }

        public PlaintextMetadata PlaintextMetadata
        {
            get => plaintextMetadata;
        }

        public Print Print
        {
            get => print;
        }

        public PrintHighQuality PrintHighQuality
        {
            get => printHighQuality;
        }
    }
}
