/*
 * Keeps one JSNode per XFA node, so repeated lookups of the same node hand script the same proxy
 * object. GetNode and GetProxy build and cache a node on a miss, while GetJSNode only reads the
 * cache. JSNode reaches back here for proxies, the script engine and the calling node. The calling
 * node is the top of a stack that others push and pop.
 */
using System;
using System.Collections.Generic;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    public class JS_XFA_Manager
    {
        /// <summary>
        /// CallingXFANode and CallingJSNode read only the top entry, so whoever runs a script must
        /// push its node pair before the call and pop it after.
        /// </summary>
        public Stack<Tuple<IJSXFANode,JSNode>> JSCallingPtrStack = new Stack<Tuple<IJSXFANode,JSNode>>();

        private Dictionary<IJSXFANode, JSNode> _JSObjectPointers = new Dictionary<IJSXFANode, JSNode>();
        private readonly AJavaScriptContext _context;
        /// <summary>
        /// JSXFA initialzation
        /// </summary>
        public JS_XFA_Manager(AJavaScriptContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Gets the JS object.
        /// </summary>
        /// <param name="currentField">The current field.</param>
        /// <param name="isFirst">if set to <c>true</c> [is first].</param>
        /// <returns></returns>
        public JSNode GetNode(IJSXFANode currentField, bool isFirst,
            bool isGlobal) 
        {
            // Check to see if we already have a JSObject for this node.  If we do then just return it. 
            JSNode destJSObject;
            if (_JSObjectPointers.TryGetValue(currentField, out destJSObject) == true)
            {
                // A key mapped to null is dropped here, so the code below builds a fresh JSNode
                // and stores it under the same key.
                if (destJSObject == null)
                {
                    _JSObjectPointers.Remove(currentField);

                }
                else
                {
                    return destJSObject;
                }
            }            
            
            // Each new JSNode gets its own script engine from CreateEngineForNode, so the cache
            // above avoids building a second engine for a node.
            destJSObject = new JSNode(this, currentField);
            
            if (!_JSObjectPointers.ContainsKey(currentField))
                _JSObjectPointers.Add(currentField,destJSObject);
            
            return destJSObject;
        }
        
        public ScriptObject GetProxy(IJSXFANode currentField, bool isFirst,
            bool isGlobal)
        {
            return GetNode(currentField, isFirst, isGlobal).Proxy;
        }
        
        /// <summary>
        /// Stack.Peek throws InvalidOperationException when the stack is empty, so both properties
        /// need at least one pushed entry.
        /// </summary>
        public IJSXFANode CallingXFANode => JSCallingPtrStack.Peek().Item1;
        public JSNode CallingJSNode => JSCallingPtrStack.Peek().Item2;


        /// <summary>
        /// Unlike GetProxy, this never creates a node and returns null for a node not yet cached;
        /// JSNode.TrySet stores that result as an object value.
        /// </summary>
        public ScriptObject GetJSNode(IJSXFANode o)
        {
            if (_JSObjectPointers.TryGetValue(o, out var jsn))
            {
                return jsn.Proxy;
            }

            return null;
        }
        public JSNode GetNodeFromProxy(ScriptObject so)
        {
            return _context.GetNodeFromProxy(so);
        }

        public JavaScriptEngine GetEngine()
            => _context.GetEngine();
    }
}
