/*
 * Wraps a batchOutput configuration element and exposes its format attribute as a
 * BatchOutputFormat value, parsed once in the constructor.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that handles batch mode output.
    /// </summary>
    class BatchOutput : ConfigurationElement
    {
        public override string className
        {
            get { return "batchOutput"; }
        }

        private BatchOutputFormat format;
        public BatchOutputFormat Format
        {
            get { return format; }
        }

        public BatchOutput(XElement pElem)
            : base(pElem)
        {
            XAttribute att = null;
            if ((att = pElem.Attribute("format")) != null)
            {
                // A missing or unparsable attribute leaves format at the enum's default zero
                // value; TryParse also accepts numeric text.
                Enum.TryParse(att.Value, out format);
            }
        }
    }
}
