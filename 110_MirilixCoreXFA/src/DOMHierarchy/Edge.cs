// Called by Border / Arc / Line / Rectangle (their edge child), the border colour and thickness scripting of
// Field / SubForm / ExclusionGroup, and the layout through IEdge. Cs); the attributes are those of the XFA
// spec's edge element (cap, presence, stroke, thickness).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Edge : XFANode, Interfaces.IEdge
    {
        public override string className
        {
            get { return "edge"; }
        }

        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            { "color", typeof(Color) },
            { "extras", typeof(Extras) }
        };

        public Cap cap;
        public Presence presence;
        public Stroke stroke;
        public Measurement thickness = new Measurement("0.5pt");

        public Edge() : base() { }

        public Edge(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Edge(Edge pEdge) : base(pEdge)
        {
            this.cap = pEdge.cap;
            this.presence = pEdge.presence;
            this.stroke = pEdge.stroke;
            this.thickness = pEdge.thickness;
        }

        public override XFANode Clone()
        {
            return new Edge(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            var attr = pElem.Attribute("cap");
            if (attr != null) Enum.TryParse<Cap>(attr.Value, out this.cap);

            attr = pElem.Attribute("presence");
            if (attr != null) Enum.TryParse<Presence>(attr.Value, out this.presence);

            attr = pElem.Attribute("stroke");
            if (attr != null) Enum.TryParse<Stroke>(attr.Value, out this.stroke);

            attr = pElem.Attribute("thickness");
            if (attr != null) this.thickness = new Measurement(attr.Value);
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Color Color
        {
            get { return (Color)this.GetNode("color"); }
        }

        public Extras Extras
        {
            get { return (Extras)this.GetNode("extras"); }
        }

        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("edge");
            if (this.TemplateRef == null || this.cap != (this.TemplateRef as Edge).cap) elem.Add(new XAttribute("cap", cap.GetStringValue()));
            if (this.TemplateRef == null || this.presence != (this.TemplateRef as Edge).presence) elem.Add(new XAttribute("presence", presence.GetStringValue()));
            if (this.TemplateRef == null || this.stroke != (this.TemplateRef as Edge).stroke) elem.Add(new XAttribute("stroke", stroke.GetStringValue()));
            if ((this.TemplateRef == null && this.thickness.ToString() != "0.5pt")
                || this.TemplateRef != null && this.thickness != (this.TemplateRef as Edge).thickness)
                elem.Add(new XAttribute("thickness", this.thickness.ToString()));
            return SerializeRecur(elem);
        }

        /// <summary>
        /// As Corner: an edge always ends up with a colour child, black when unset.
        /// </summary>
        public override void ValidateDOM()
        {
            if (this.Color == null)
            {
                this.nodes.append(new Color());
            }
            if (this.Color.value == null)
            {
                this.Color.value = "0,0,0";
            }
            foreach (XFANode node in this.XFANodes) node.ValidateDOM();
        }

        // IEdge
        Cap Interfaces.IEdge.Cap { get { return cap; } }

        IReadOnlyList<int> Interfaces.IEdge.Color { get { return Color != null ? Color.Value : null; } }

        Presence Interfaces.IEdge.Presence { get { return presence; } }

        Stroke Interfaces.IEdge.Stroke { get { return stroke; } }

        float Interfaces.IEdge.ThicknessPts { get { return thickness.ValueInPoints; } }
    }
}
