using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that contains settings for the compression of PDF content.
    /// </summary>
    class Compression : ConfigurationElement
    {
        public override string className
        {
            get { return "compression"; }
        }

        /// <summary>
        /// Each key must match both the XML element name and the string passed to GetNode in the
        /// accessors below.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"compressLogicalStructure", typeof(CompressLogicalStructure)},
            {"compressObjectStream", typeof(CompressObjectStream)},
            {"level", typeof(Level)},
            {"type", typeof(Type)}
        };
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        protected override DOMRoots.XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public Compression(XElement pElem)
            : base(pElem)
        {
        }
       
        /// <summary>
        /// Gets the element that indicates whether logical structures should be compressed when saving as PDF.
        /// </summary>
        public CompressLogicalStructure CompressLogicalStructure
        {
            get { return (CompressLogicalStructure)GetNode("compressLogicalStructure"); }
        }

        /// <summary>
        /// Gets the element that indicates whether form data and logical structures are to be compressed into object streams.
        /// </summary>
        public CompressObjectStream CompressObjectStream
        {
            get { return (CompressObjectStream)GetNode("compressObjectStream"); }
        }

        /// <summary>
        /// Gets the element that indicates when a low, medium, or high level of compression to apply to document contents.
        /// </summary>
        public Level Level
        {
            get { return (Level)GetNode("level"); }
        }

        /// <summary>
        /// Gets the element that indicates when to perform flate compression.
        /// </summary>
        public Type Type
        {
            get { return (Type)GetNode("type"); }
        }
    }
}
