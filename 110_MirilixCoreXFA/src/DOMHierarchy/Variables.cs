/*
 * Models the variables container, whose children are scripts, a manifest and named value nodes
 * such as text, integer or boolean. It defines no single-occurrence property children.
 * IsTransparent returns true for every instance. A value node whose parent's className is
 * "variables" reports itself as a variable through IsVariable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;


namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Variables : Container
    {
        /// <summary>
        /// Empty, so all the content of variables goes through ChildrenClassTypes instead.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
        };

        /// <summary>
        /// Element names accepted as repeatable children, each mapped to the node type built for
        /// it, and returned through ChildrenClassTypes.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            { "boolean",    typeof(XFABoolean)},
            { "date",       typeof (XFADate)    },
            { "dateTime",   typeof (XFADateTime)},
            { "decimal",    typeof (XFADecimal) },
            { "exData",     typeof (ExData)     },
            { "float",      typeof (XFAFloat)   },
            { "image",      typeof (XFAImage)   },
            { "integer",    typeof (Integer)    },
            { "manifest",   typeof (Manifest)   },
            { "script",     typeof (Script)     },
            { "text",       typeof (Text)       },
            { "time",       typeof (XFATime)    }
        };

        public override string className
        {
            get { return "variables"; }
        }

        public Variables()
        {
        }

        public Variables(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Variables(Variables pVariables) : base(pVariables)
        {
        }

        public override XFANode Clone()
        {
            return new Variables(this);
        }

        /// <summary>
        /// Reads no attributes; the XElement constructor still calls it after the base constructor.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
        }

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        public override bool IsTransparent
        {
            get { return true; }
        }
    }
}
