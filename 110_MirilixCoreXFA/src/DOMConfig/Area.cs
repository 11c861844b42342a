using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element to handle access for the debugger element.
    /// </summary>
    class Area : ConfigurationElement
    {
        public override string className
        {
            get { return "area"; }
        }

        /// <summary>
        /// Stays zero when the level attribute is missing or cannot be parsed.
        /// </summary>
        private int level;
        public int Level
        {
            get { return level; }
        }

        public Area(XElement pElem)
            : base(pElem)
        {
            XAttribute att = null;
            if ((att = pElem.Attribute("level")) != null)
            {
                // A failed parse leaves level at zero rather than throwing, so a malformed value
                // reads the same as an absent one.
                int.TryParse(att.Value, out level);
            }
        }
    }
}
