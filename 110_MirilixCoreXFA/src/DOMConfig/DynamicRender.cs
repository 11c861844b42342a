using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that tells the interactive viewer whether to undergo dynamic rendering for the specified version of Acrobat. 
    /// </summary>
    class DynamicRender : ConfigurationElement
    {
        public override string className
        {
            get { return "dynamicRender"; }
        }

        public DynamicRender(XElement pElem)
            : base(pElem)
        {
        }

      
        /// <summary>
        /// Gets the contents of this element parsed to an enumeration.
        /// </summary>
        public DynamicRenderContent Content
        {
            get
            {
                // Empty or unrecognised content yields unknown rather than throwing.
                DynamicRenderContent val = DynamicRenderContent.unknown;
                // TryParse is case-sensitive and also accepts numeric strings.
                if (Enum.TryParse(_content, out val))
                {
                    return val;
                }
                return DynamicRenderContent.unknown;
            }
        }
    }
}
