/*
 * Represents an openAction element that holds one destination sub-element, read through
 * Destination.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <openAction>
    [DOMXFAName("openAction")]
    internal class OpenAction : ConfigurationElement
    {
        /// <summary>
        /// Destination reads its text as a DestinationValue enum through its base class; this field
        /// stays at its default until it is set from outside.
        /// </summary>
        [XFAXMLElement("destination")] private Destination destination;

        public OpenAction(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public OpenAction() : this(null)
        {
        }

        public Destination Destination
        {
            get => destination;
        }
    }
}
