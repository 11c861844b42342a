/*
 * Keeps one JS wrapper per XFA node for a single context. GetNode creates wrappers on demand and
 * caches their pointers, and drops cached entries whose wrapper is no longer alive. GetJSNode does
 * the reverse lookup from pointer to node. JSCallingPtrStack records which node is running script;
 * CallingXFANode and CallingJSNode peek it, so it must not be empty when they are read.
 */
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.JavaScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.JavaScript
{

	public class JS_XFA_Manager
	{
		private IntPtr _JSContextPtr = IntPtr.Zero; //JS context!

		public Stack<Tuple<IJSXFANode, IntPtr>> JSCallingPtrStack = new Stack<Tuple<IJSXFANode, IntPtr>>();
		// We have to manage the JS object lifetime, so we manage all of that here.
		private Dictionary<IJSXFANode, IntPtr> _JSObjectPointers = new Dictionary<IJSXFANode, IntPtr>();

		public JS_XFA_Manager(IntPtr pContext)
		{
			_JSContextPtr = pContext;
		}

		public Dictionary<IJSXFANode, IntPtr> JSObjectPointers
		{
			get
			{
				return _JSObjectPointers;
			}
		}

		//This method will give user JS access to a node in the document.
		public IntPtr GetNode(IJSXFANode currentField, bool isFirst, bool isGlobal)
		{
			// JS not available, return.
			if (_JSContextPtr == IntPtr.Zero)
			{
				// With no context, zero is returned and no wrapper is made.
				return _JSContextPtr;
			}

			IntPtr jsObject = IntPtr.Zero;
			JSNode jsObj = null;
			if (_JSObjectPointers.ContainsKey(currentField))
			{
				jsObject = _JSObjectPointers[currentField];

				jsObj = JSNode.RetrieveJSNode(jsObject);
				if (jsObj == null)
				{
					// The pointer is stale, so the entry is removed and a new wrapper is built
					// below.
					_JSObjectPointers.Remove(currentField);
				}
			}

			if (jsObj == null)
			{
				jsObj = new JSNode(_JSContextPtr, this, currentField);

				if (isGlobal)
				{
					IntPtr globalOfJSObject = JavaScriptEngine.JS_GetGlobalForScopeChain(_JSContextPtr);
					jsObject = jsObj.JSDefineObject(_JSContextPtr, globalOfJSObject, IntPtr.Zero, true);
				}
				else
				{
					jsObject = jsObj.JSDefineObject(_JSContextPtr, IntPtr.Zero, IntPtr.Zero, false);
				}
				// Stops a duplicate Add, which would throw, if the key is already present.
				if (!_JSObjectPointers.ContainsKey(currentField))
				{
					_JSObjectPointers.Add(currentField, jsObject);
				}
			}

			return jsObject;
		}

		public IJSXFANode CallingXFANode
		{
			get
			{
				return JSCallingPtrStack.Peek().Item1;
			}
		}

		public JSNode CallingJSNode
		{
			get
			{
				return JSNode.RetrieveJSNode(JSCallingPtrStack.Peek().Item2);
			}
		}

		public IJSXFANode GetJSNode(IntPtr pObjPtr)
		{
			// A linear scan over all entries that returns the last match, or a null node when no
			// entry holds this pointer.
			return _JSObjectPointers.LastOrDefault(x => x.Value == pObjPtr).Key;
		}


	}

}
