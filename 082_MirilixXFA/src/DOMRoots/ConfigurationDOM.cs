/*
 * Root of the configuration DOM. It keeps the agent elements in a list and single acrobat, present
 * and trace elements, each mapped by XML name, and it answers whether rendering must be dynamic.
 * InitializeSOMsAndIndex walks the agents and indexes each agent's subtree under the configuration
 * root name, which is also the root SOM address.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Utils;
using Mirilix.XFA.Structures;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
namespace Mirilix.XFA.DOMRoots
{
    /// <summary>
    /// This class provides the application Configuration XFA DOM details
    /// </summary>
    class ConfigurationDOM : DOM
    {
        /// <summary>
        /// Starts as an empty collection, so Agents and the indexing loop both work when there are
        /// no agent elements. The Agents property hands out this same list typed as IEnumerable.
        /// </summary>
        [XFAXMLChild("agent")]
        private Children<Mirilix.XFA.DOMConfig.Agent> agents = new Children<Mirilix.XFA.DOMConfig.Agent>();
        [XFAXMLElement("acrobat")]
        private Mirilix.XFA.DOMConfig.Acrobat acrobat;
        [XFAXMLElement("present")]
        private Mirilix.XFA.DOMConfig.Present present;
        [XFAXMLElement("trace")]
        private Mirilix.XFA.DOMConfig.Trace trace;
        
        /// <summary>
        /// Return the agents collection Object
        /// </summary>
        public IEnumerable<Mirilix.XFA.DOMConfig.Agent> Agents
        {
            get
            {
                return agents; 
            }
        }
        /// <summary>
        /// Return the acrobat object
        /// </summary>
        public Mirilix.XFA.DOMConfig.Acrobat Acrobat 
        {
            get
            {
                return acrobat;
            }
        }
        /// <summary>
        /// Return the present object
        /// </summary>
        public Mirilix.XFA.DOMConfig.Present Present
        {
            get
            {
                return present; 
            }
        }
        /// <summary>
        /// Return the trace object
        /// </summary>
        public Mirilix.XFA.DOMConfig.Trace Trace
        {
            get
            {
                return trace; 
            }
        }

        /// <summary>
        /// Check whether the XFA format is dynamicXFA or not
        /// </summary>
        public bool IsDynamicXFA
        {
            get
            {
                // Each link in the chain acrobat, Acrobat7, DynamicRender is null-checked, so a
                // configuration missing any of them answers false instead of throwing. Only
                // DynamicRender content equal to required gives true; every other
                // DynamicRenderContent value gives false.
                if (this.acrobat != null &&
                    this.acrobat.Acrobat7 != null && 
                    this.acrobat.Acrobat7.DynamicRender != null && 
                    this.acrobat.Acrobat7.DynamicRender.Content == Mirilix.XFA.DOMConfig.DynamicRenderContent.required)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Config DOM is not supported SOM
        /// </summary>
        /// <param name="somExpression"></param>
        /// <returns></returns>
        public override IEnumerable<DOMElement> this[SOMExpression somExpression]
        {
            get { throw new NotImplementedException(); }
        }

        protected override DOMElement RootDOMElement
        {
            get { throw new NotImplementedException(); }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.ConfigurationRootNodeName; }
        }

        internal override void InitializeSOMsAndIndex()
        {
            // Every agent is indexed from the same configuration root name. With no agents nothing
            // is indexed, and the acrobat, present and trace elements are not walked here.
            foreach (var agent in this.Agents)
            {
                CreateSOMAndIndexFromRoot(SOMExpression.ConfigurationRootNodeName, agent);
            }
        }
    }
}
