/*
 * Represents a batchOutput element that carries a single format attribute, exposed read-only as
 * BatchOutputFormat.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <batchOutput>
    internal class BatchOutput : ConfigurationElement
    {
        /// <summary>
        /// Tagged with the attribute name format; nothing in this class assigns it, so the getter
        /// returns the field's default until it is set.
        /// </summary>
        [XFAXMLProperty("format")] private BatchOutputFormat batchOutputformat;

        public BatchOutput(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public BatchOutput() : this(null)
        {
        }

        public BatchOutputFormat BatchOutputFormat
        {
            get => batchOutputformat;
        }
    }
}
