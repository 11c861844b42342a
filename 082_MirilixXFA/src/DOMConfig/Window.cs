/*
 * Declares a "window" configuration element with no members of its own beyond the two
 * constructors.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("window")]
    internal class Window : ConfigurationElement
    {
        public Window(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Window()
            : this(null)
        {
        }
    }
}
