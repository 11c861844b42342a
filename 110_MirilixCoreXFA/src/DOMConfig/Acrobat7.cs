// Called by Config's dynamic-render test (Acrobat.Acrobat7.DynamicRender).
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class Acrobat7 : ConfigurationElement
    {
        public override string className
        {
            get { return "acrobat7"; }
        }

        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"dynamicRender", typeof(DynamicRender)}
        };

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Acrobat7(XElement pElem)
            : base(pElem)
        {
        }

        public DynamicRender DynamicRender
        {
            get { return (DynamicRender)GetNode("dynamicRender"); }
        }
    }
}
