using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Signature manifest naming the referenced nodes. The ref collection always exists, even when
    /// it is empty.
    /// </summary>
    [DOMXFAName("manifest")]
    internal class Manifest : TemplateElement
    {
        /// <summary>
        /// Dom element.
        /// </summary>
        [XFAXMLProperty("action")]
        Action action;

        /// <summary>
        /// Dom element.
        /// </summary>
        [XFAXMLProperty("extras")]
        Extras extras;

        /// <summary>
        /// Dom element.
        /// </summary>
        [XFAXMLChild("ref")]
        Children<Ref> refs = new Children<Ref>();
        /// <param name="parent"></param>
        public Manifest(TemplateElement parent) : base(parent)
        {
        }

        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Manifest() : this(null) { }

        /// <summary>
        /// Dom element. 
        /// </summary>
        public Action Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Dom element. 
        /// </summary>
        public Extras Extras
        {
            get
            {
                return extras;
            }
        }
        /// <summary>
        /// Dom element. 
        /// </summary>
        public Children<Ref
            > Refs
        {
            // Never null. The collection is empty when the manifest lists no ref children.
            get
            {
                return refs;
            }
          }
    }
}
