using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that sets the type of saving to automatically performed in the context of an interactive viewer.
    /// </summary>
    class AutoSave : ConfigurationElement
    {
        /// <summary>
        /// Must match the XML element name "autoSave" exactly.
        /// </summary>
        public override string className
        {
            get { return "autoSave"; }
        }

        public AutoSave(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Parses the content of this element into an enumeration.
        /// </summary>
        public AutoSaveContent TypedContent
        {
            get
            {
                // Empty or unrecognised content yields unknown instead of throwing.
                AutoSaveContent val = AutoSaveContent.unknown;
                // TryParse is case-sensitive and also accepts numeric text, so a number that is
                // not a defined member still parses.
                if (Enum.TryParse(_content, out val))
                {
                    return val;
                }
                return AutoSaveContent.unknown;
            }
        }


    }
}
