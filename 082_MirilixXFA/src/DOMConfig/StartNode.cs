/*
 * Declares a "startNode" configuration element with no members of its own beyond the two
 * constructors.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("startNode")]
    internal class StartNode : ConfigurationElement
    {
        public StartNode(ConfigurationElement parent)
            : base(parent)
        {
        }

        public StartNode()
            : this(null)
        {
        }
    }
}
