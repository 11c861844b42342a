// Called by Config.Acrobat, Config's dynamic-render test and Form's validation messaging. Its children are those of the
// XFA config schema (as 082's Acrobat lists them).
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    class Acrobat : ConfigurationElement
    {
        public override string className
        {
            get { return "acrobat"; }
        }

        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"acrobat7", typeof(Acrobat7)},
            {"autoSave", typeof(AutoSave)},
            {"common", typeof(Common)},
            {"validate", typeof(Validate)},
            {"validateApprovalSignatures", typeof(ValidateApprovalSignatures)}
        };

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>
        {
            {"submitUrl", typeof(SubmitUrl)},
        };

        public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        public Acrobat(XElement pElem)
            : base(pElem)
        {
        }

        public Acrobat7 Acrobat7
        {
            get { return (Acrobat7)GetNode("acrobat7"); }
        }

        public Common Common
        {
            get { return (Common)GetNode("common"); }
        }
    }
}
