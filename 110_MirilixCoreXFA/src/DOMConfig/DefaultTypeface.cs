using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that indicates the typeface to be used if one is not specified or available when for a text element.
    /// </summary>
    class DefaultTypeface : ConfigurationElement
    {
        public override string className
        {
            get { return "defaultTypeface"; }
        }

        /// <summary>
        /// Holds the enum's default value when the writingScript attribute is missing or
        /// unparseable.
        /// </summary>
        private DefaultTypefaceWritingScript writingScript;
        /// <summary>
        /// Gets the enumeration value that represents what writing script this element applies to.
        /// </summary>
        public DefaultTypefaceWritingScript WritingScript
        {
            get { return writingScript; }
        }

        public DefaultTypeface(XElement pElem)
            : base(pElem)
        {
            XAttribute att = null;
            if ((att = pElem.Attribute("writingScript")) != null)
            {
                // An asterisk is not a valid enum identifier, so it is mapped to Star explicitly
                // before trying the general parse.
                if (att.Value == "*")
                {
                    writingScript = DefaultTypefaceWritingScript.Star;
                }
                else
                {
                    // The parse is case-sensitive, and a failure resets writingScript to the
                    // default value.
                    Enum.TryParse<DefaultTypefaceWritingScript> (att.Value, out writingScript);
                }
            }
        }


        /// <summary>
        /// Gets the font family name of the default typeface.
        /// </summary>
        public string Content
        {
            get { return _content; }
        }
    }
}
