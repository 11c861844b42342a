namespace Mirilix.XFA.DOMConfig
{
    // Content of type CDATA
    internal class DOMConfigContentText : ConfigurationElement
    {
        // Public constructor
        public DOMConfigContentText(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor for when the parent is not known. Needed for factory instantiation.
        public DOMConfigContentText() : this(null)
        {
        }

        // Accessor for element's content
        public virtual string Content
        {
            // This returns the raw inherited text unchanged, with no trimming or parsing, so it
            // may be null or empty.
            get => content;
        }
    }
}
