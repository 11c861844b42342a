// Called by Data.AdjustData and XFAForm (xfa.config.present.common.data.adjustData).
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class AdjustData : ConfigurationElement
    {
        public override string className { get { return "adjustData"; } }

        public AdjustData(XElement pElem) : base(pElem) { }

        public bool Content
        {
            get
            {
                if (_content == "0")
                    return false;
                if (_content == "1")
                    return true;
                throw new System.FormatException();
            }
        }
    }
}
