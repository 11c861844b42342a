using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Base class for elements whose text is a single enum value; the struct constraint allows
    /// value-type enums only.
    /// </summary>
    class DOMConfigContentEnum<TContentEnum> : ConfigurationElement
        where TContentEnum : struct
    {
        public DOMConfigContentEnum(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Parses the value of this element's content to a specific enumeraiton.
        /// </summary>      
        public TContentEnum Content
        {
            // How empty or unknown text is handled depends on EnumHelpers.GetEnumValue.
            get {return   Mirilix.Core.XFA.Common.EnumHelpers.GetEnumValue<TContentEnum>(_content); }
        }
    }
}
