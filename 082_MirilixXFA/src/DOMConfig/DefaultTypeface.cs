/*
 * Represents a defaultTypeface element: its text is returned as is through Content, and its
 * writingScript attribute through WritingScript.
 */
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <defaultTypeface>
    internal class DefaultTypeface : ConfigurationElement
    {
        [XFAXMLProperty("writingScript")] private DefaultTypefaceWritingScript writingScript;

        public DefaultTypeface(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public DefaultTypeface() : this(null)
        {
        }

        public DefaultTypefaceWritingScript WritingScript
        {
            get => writingScript;
        }

        /// <summary>
        /// Declared with new, so this getter is chosen only when the caller's reference is typed as
        /// DefaultTypeface.
        /// </summary>
        public new string Content
        {
            get => content;
        }
    }
}
