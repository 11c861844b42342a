/*
 * Represents a "uri" configuration element whose stored content, as a string, is returned both by
 * ValidatedContent and by ToString.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("uri")]
    internal class Uri : ConfigurationElement
    {
        public Uri(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Uri()
            : this(null)
        {
        }

        public string ValidatedContent
        {
            get
            {
                return (string)this.content;
            }
        }

        /// <summary>
        /// Overriding ToString lets the element stand in where its string form is wanted, such as
        /// string formatting.
        /// </summary>
        public override string ToString()
        {
            return (string)this.content;
        }
    }
}
