/*
 * Wraps the XFA "config" element. Its acrobat, present and trace children are exposed as single
 * typed nodes, and its agent children as a list, through name-to-type tables that the base class
 * consults. It also derives whether the form renders dynamically from the nested acrobat7
 * dynamicRender setting.
 */
using Type = System.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    /// Wrapper node corresponding to the "config" root node.
    /// </summary>
    internal class Config : ConfigurationElement
    {
        /// <summary>
        /// Element names read back one node at a time through GetNode; agent sits in the separate
        /// table below and is read as a sequence.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
          new Dictionary<string, Type>() {
            { "acrobat", typeof(Acrobat) },
            { "present", typeof(Present) },
            { "trace", typeof(Trace) } };
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys =
          new Dictionary<string, Type>() {
            { "agent", typeof(Agent) } };

        public override string className
        {
            get { return "config"; }
        }

        protected override XFAList _xfaList
        {
            get
            { return nodes; }
        }

        public Config(XElement pElem) : base(pElem) { }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            { return _childPropertyClassKeys; }
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            { return _childrenClassKeys; }
        }

        public Acrobat Acrobat => (Acrobat)GetNode("acrobat");

        public Present Present => (Present)GetNode("present");

        public Trace Trace => (Trace)GetNode("trace");

        /// <summary>
        /// ToList returns a new list on each read, so later changes to the children do not show up
        /// in a list already handed out.
        /// </summary>
        public IEnumerable<Agent> Agents => GetNodes("agent").Cast<Agent>().ToList();

        public bool IsDynamicXFA
        {
            get
            {
                // Any missing link in the acrobat, acrobat7, dynamicRender chain gives false
                // instead of throwing, as does any content value other than required.
                if (Acrobat != null && Acrobat.Acrobat7 != null && Acrobat.Acrobat7.DynamicRender != null
                    && Acrobat.Acrobat7.DynamicRender.Content == DynamicRenderContent.required)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
