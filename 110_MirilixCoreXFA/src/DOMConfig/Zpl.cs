/*
 * A configuration element with class name "zpl" that declares four child properties: batchOutput,
 * flipLabel, fontInfo and xdc. Each is exposed as a typed property built on GetNode.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    internal class Zpl : ConfigurationElement
    {
        public override string className => "zpl";

        /// <summary>
        /// This map is static and shared by all instances. Each key here is the name its property
        /// passes to GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys =
           new Dictionary<string, System.Type>()
       {
            {"batchOutput", typeof(BatchOutput)},
            {"flipLabel", typeof(FlipLabel)},
            {"fontInfo", typeof(FontInfo)},
            {"xdc", typeof(Xdc)}
       };

        public Zpl(XElement pElem) : base(pElem) { }

        protected override DOMRoots.XFAList _xfaList => nodes;

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;

        /// <summary>
        /// Each getter looks the child up on every call and uses an as-cast. It returns null when
        /// GetNode yields null or a node of another type, rather than throwing.
        /// </summary>
        public BatchOutput BatchOutput
        {
            get { return GetNode("batchOutput") as BatchOutput; }
        }
        public FlipLabel FlipLabel
        {
            get { return GetNode("flipLabel") as FlipLabel; }
        }
        public FontInfo FontInfo
        {
            get { return GetNode("fontInfo") as FontInfo; }
        }
        public Xdc Xdc
        {
            get { return GetNode("xdc") as Xdc; }
        }
    }
}
