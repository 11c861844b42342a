using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Gets the element that provides access to settings that are truly device-dependent.
    /// </summary>
    class Driver : ConfigurationElement
    {
        public override string className
        {
            get { return "driver"; }
        }

        /// <summary>
        /// Each key must match the string passed to GetNode in the accessors below.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"fontInfo", typeof(FontInfo)},
            {"xdc", typeof(Xdc)}          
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

        public Driver(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the element that provides a means for the consuming application to locate font metric information for the host-resident fonts.
        /// </summary>
        public FontInfo FontInfo
        {
            get { return (FontInfo)GetNode("fontInfo"); }
        }

        /// <summary>
        /// Gets the element that defines standard settings utilized with the standard XML Driver for Controls (XDC), which is the default XDC for PDFs.
        /// </summary>
        public Xdc Xdc
        {
            get { return (Xdc)GetNode("xdc"); }
        }
    }
}
