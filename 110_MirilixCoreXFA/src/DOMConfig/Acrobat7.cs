// Written for 110 (session 6): this generation's config class of this name stands nowhere (082 holds an older one built by attributes);
// called by Config's dynamic-render test (Acrobat.Acrobat7.DynamicRender). Follows Common.cs.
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
