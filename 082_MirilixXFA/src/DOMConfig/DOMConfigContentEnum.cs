/*
 * Reads the element's text as one enum value through EnumHelpers.GetEnumValue; PickTrayByPDFSize
 * applies this to BinaryValue content.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    internal class DOMConfigContentEnum<TContentEnum> : ConfigurationElement where TContentEnum : struct
    {
        public DOMConfigContentEnum(ConfigurationElement parent) : base(parent) { }
        public DOMConfigContentEnum() : this(null) { }

        public TContentEnum Content
        {
            get
            {
                return EnumHelpers.GetEnumValue<TContentEnum>((string)content);
            }
        }
    }

    internal class PickTrayByPDFSize : DOMConfigContentEnum<BinaryValue>
    {
    }
}
