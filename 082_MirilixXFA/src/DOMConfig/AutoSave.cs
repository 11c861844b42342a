/*
 * Reads an autoSave element's text as an AutoSaveContent value, and falls back to unknown when the
 * text names no member.
 */
namespace Mirilix.XFA.DOMConfig
{
    // Declares <autoSave>
    internal class AutoSave : ConfigurationElement
    {
        // Constructor
        public AutoSave(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public AutoSave() : this(null)
        {
        }

        public AutoSaveContent TypedContent
        {
            get
            {
                AutoSaveContent value = AutoSaveContent.unknown;
                // This Enum.TryParse overload is case-sensitive, so null, empty or misspelled text
                // fails and unknown is returned.
                if (System.Enum.TryParse<AutoSaveContent>(content, out value))
                {
                    return value;
                }
                return AutoSaveContent.unknown;
            }
        }
    }
}
