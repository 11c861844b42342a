/*
 * Represents a format node that holds only its optional extras and picture children and reads no
 * attributes of its own. The static map tells the base node to build those child elements as
 * Extras and Picture. The two properties fetch them and yield null when a child is absent.
 */
using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Format : Mirilix.Core.XFA.DOMRoots.XFANode
    {
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>() {
            { "extras", typeof(Extras) },
            { "picture", typeof(Picture) },
        };
        public override string className { get { return "format"; } }

        public Format() {}
        public Format(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copying is left to the base constructor, since the class adds no fields.
        /// </summary>
        public Format(Format pTemplate) : base(pTemplate) {}
        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new Format(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {

        }
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }
        public Extras Extras { get { return GetNode("extras") as Extras; } }
        public Mirilix.Core.XFA.DOMHierarchy.Picture Picture { get { return GetNode("picture") as Mirilix.Core.XFA.DOMHierarchy.Picture; } }
    }
}
