using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("oids")]
    internal class Oids : TemplateElement
    {
        /// <summary>
        /// The type is declared as an XML attribute.
        /// </summary>
        [XFAXMLProperty("type")]
        OptionlRequired type;

            
        /// <summary>
        /// Dom element collection.
        /// </summary>
        [XFAXMLChild("oid")]
        Children<Oid> oids = new Children<Oid>();

        /// <param name="parent"></param>
        public Oids(TemplateElement parent) : base(parent)
        {
        }

        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Oids() : this(null) { }

        public OptionlRequired Type
        {
            get { return type; }
        }
        /// <summary>
        /// Dom element collection.
        /// </summary>
        public Children<Oid> OidCol
        {
            // Never null. The collection is empty when no oid children are present.
            get
            {
                return oids;
            }
        }
    }

}
