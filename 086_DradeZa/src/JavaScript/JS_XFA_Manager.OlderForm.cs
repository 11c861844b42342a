/*
 * Keeps one JSNode per XFA node in a dictionary so script sees the same proxy for the same node:
 * GetNode and GetProxy create nodes on demand, while GetJSNode only reads the cache. The top pair
 * of JSCallingPtrStack is the calling XFA node and its JSNode, which JSNode uses for lookups and
 * external method calls; Peek throws on an empty stack. Engine access and proxy-to-node mapping
 * are passed on to the context.
 */
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.JavaScript;
using Microsoft.ClearScript;
using System;
using System.Collections.Generic;

namespace DradeZa.JavaScript
{
	public class JS_XFA_Manager
	{
        #region Members
        private readonly AJavaScriptContext _context;
        #endregion


        public JS_XFA_Manager(AJavaScriptContext context)
        {
            _context = context;
        }



		public JSNode GetNode(IJSXFANode currentField, bool isFirst, bool isGlobal)
		{
			//Try to get existing node, or create and add it
			JSNode newNode;
			if (_JSObjectPointers.TryGetValue(currentField, out newNode))
			{
				// A cached null entry is dropped so a fresh node replaces it.
				if (newNode == null)
				{
                    _JSObjectPointers.Remove(currentField);
				}
				else
				{
					//Found node - return it!
					return newNode;
				}
			}
			//not already existing - create and add!
            newNode = new JSNode(this, currentField);
            // Dictionary.Add throws on a duplicate key; this check keeps any existing entry, and
            // the new node is returned either way.
            if (!_JSObjectPointers.ContainsKey(currentField))
			{
                _JSObjectPointers.Add(currentField, newNode);
			}


			return newNode;
		}

        public ScriptObject GetProxy(IJSXFANode currentField, bool isFirst, bool isGlobal)
		{
			var node = GetNode(currentField, isFirst, isGlobal);

			return node.Proxy;
		}

        #region Members
		public Stack<Tuple<IJSXFANode, JSNode>> JSCallingPtrStack = new Stack<Tuple<IJSXFANode, JSNode>>();
        
		public IJSXFANode CallingXFANode => JSCallingPtrStack.Peek().Item1;
		public JSNode CallingJSNode => JSCallingPtrStack.Peek().Item2;
		private Dictionary<IJSXFANode, JSNode> _JSObjectPointers = new Dictionary<IJSXFANode, JSNode>();
        #endregion



		public ScriptObject GetJSNode(IJSXFANode o)
		{
			_JSObjectPointers.TryGetValue(o, out var obj);
			return obj?.Proxy;

		}

		public JSNode GetNodeFromProxy(ScriptObject so)
		{
            return _context.GetNodeFromProxy(so);
		}

        public JavaScriptEngine GetEngine()
		{
			return _context.GetEngine();
		}
	}
}
