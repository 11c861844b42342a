/*
 * Represents an XFA "solid" element as a node that stores no attributes of its own. Parsing,
 * cloning and serialization rely on the XFANode base. The only child it declares is "extras",
 * which is read back by name through GetNode.
 */
using Type = System.Type;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*  Solid
     *  <!--See also occur (6.73), caption (6.74), font (10.31), extras
     *  (10.18), margin (10.27), para (10.29)-->
        <!--CONI General-->
        <xs:attribute name="extras" type="extrasType"/>
    */
    class Solid : XFANode 
    {
        public override string className { get { return "solid"; ; } }

        // NORMAL
        public Solid() : base()
        { 
        }

        // PARSE
        public Solid(XElement pElem) : base(pElem)
        {
            // The override below reads nothing, so this call adds no state beyond what the base
            // constructor sets up.
            ApplyXAttributes(pElem);
        }

        // CLONE
        public Solid(Solid pTemplate) : base(pTemplate)
        {
        }
        public override XFANode Clone()
        {
            return new Solid(this);
        }

        // APPLY XATTRIBUTES
        public override void ApplyXAttributes(XElement pElem)
        {
           
        }

        // CHILD HANDLING

        static IReadOnlyDictionary<string,Type> _childPropertyClassKeys =
            new Dictionary<string,Type>() 
            { 
                { "extras", typeof(Extras) }
            };
        
        /// <summary>
        /// Returns the shared static map, so every Solid reports the same single child key.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
             get { return _childPropertyClassKeys; }
        }

        // EXTRAS
        public Extras Extras
        {
            // Null when no "extras" child exists or the node under that name is not an Extras.
            get { return GetNode("extras") as Extras; }
        }
    }
}
