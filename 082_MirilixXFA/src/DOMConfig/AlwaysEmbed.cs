namespace Mirilix.XFA.DOMConfig
{
    // Declares <alwaysEmbed>
    internal class AlwaysEmbed : ConfigurationElement
    {
        // Constructor
        public AlwaysEmbed(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public AlwaysEmbed() : this(null)
        {
        }

        /// <summary>
        /// This returns the raw font name, which may be null when the element has no text.
        /// </summary>
        public new string Content
        {
            // Each 'content' is the name of a font to embed
            get => content;
        }
    }
}
