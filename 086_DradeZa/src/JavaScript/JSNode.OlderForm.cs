/*
 * Wraps one XFA node for JavaScript. Each JSNode gets its own V8 engine, and that engine's global
 * prototype is replaced by a JS Proxy that sends property reads, writes and key checks back to
 * TryGet, TrySet and hasOwnProperty on this node. Reads try child nodes, then XFA properties, then
 * XFA methods, then the engine global; writes try the XFA property before the global. The
 * _checking list marks names being accessed on the global so the re-entrant trap call fails fast
 * to Reflect. Method calls reach HandleMethod through DelegateWrapper, and Run evaluates script
 * with the node as scope.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using DradeZa.Util;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace DradeZa.JavaScript
{
    public class JSNode
    {
        
		#region Members 

		protected JS_XFA_Manager _JSManager;

		protected IJSXFANode _XFAObject;

		protected HashSet<String> m_oDefinedProps = null;

		/// <summary>
		/// Per-node engine from CreateEngineForNode; its Global is where reads and writes end up
		/// when no XFA child, property or method matches.
		/// </summary>
		private readonly V8ScriptEngine _scriptEngine;

		/// <summary>
		/// Function yielded by the constructor's second script; Run calls it with a script text and
		/// Proxy.
		/// </summary>
		private readonly ScriptObject _evaluate;
		
		/// <summary>
		/// Hidden from script by ScriptAccess.None; set once from RegisterNode, it is the value
		/// stored in the hidden global property and the context passed to _evaluate.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		internal readonly ScriptObject Proxy;

		#endregion
		
		#region Constructor
	
        public JSNode(JS_XFA_Manager pJSXFA, IJSXFANode pXFAObject)
        {
             _JSManager = pJSXFA;
			 _XFAObject = pXFAObject;
            var engine = _JSManager.GetEngine();
             _scriptEngine = engine.CreateEngineForNode();
			 // RegisterNode is called twice: the first call yields Proxy, the second is given this
			 // node engine's Global.
			 Proxy = engine.RegisterNode(this);
			 engine.RegisterNode(this, _scriptEngine.Global);

            ( _scriptEngine.Evaluate(@"(function (context) { Object.defineProperty(globalThis, `bdbc726a9fa94ecbb9ba2522bb500b7b`, {
    value: context,
    enumerable: false,
    writable: false
}); })") as ScriptObject)!.InvokeAsFunction(Proxy);

                    // The call above stored Proxy in a non-writable, non-enumerable global
                    // property. This script wraps the global prototype in a JS Proxy whose get,
                    // set, has, ownKeys and getOwnPropertyDescriptor traps ask the node first
                    // (TryGet success, TrySet true, hasOwnProperty) and otherwise use Reflect. It
                    // then yields a function that evaluates an expression inside with over the
                    // node proxy and returns any thrown error as its result instead of rethrowing.
                    _evaluate = _scriptEngine.Evaluate(@"this.__proto__ = (function (target, t2)
{
  return new Proxy(target, { 
  get: function(target2, prop, receiver)
    {
	    let tryGetResult = t2.TryGet(prop);
        if (tryGetResult.success)
            return tryGetResult.result;
        return Reflect.get(...arguments);
    },
  set: function(target2, prop, value) 
    {
        if (!t2.TrySet(prop,value))
            return Reflect.set(...arguments);
        return true;
    },
  has: function(target2, prop) 
    {
	    if (t2.hasOwnProperty(prop))
	    	return true;
	    return Reflect.has(...arguments);
    },
  ownKeys: function(target2) 
    {
	 return Object.getOwnPropertyNames(t2).concat(Object.getOwnPropertyNames(target));
    },
  getOwnPropertyDescriptor(target2, prop) 
    {
	 if (t2.hasOwnProperty(prop))
		return Object.getOwnPropertyDescriptor(t2, prop);
     return Object.getOwnPropertyDescriptor(...arguments);
    }
	});
})(this.__proto__, bdbc726a9fa94ecbb9ba2522bb500b7b);

(function (expr, context) {
    try {
        return eval.call(context,`with(globalThis.bdbc726a9fa94ecbb9ba2522bb500b7b) {${expr}}`);
    } catch(err) {
        return err;
    }
});") as ScriptObject;
		}

		#endregion
		
		#region Operations
		
        /// <summary>
        /// Tells ClearScript whether the node exposes name, in the same order TryGet uses; a name
        /// found only on the engine global counts when reading it gives anything but Undefined.
        /// </summary>
        public bool HasMember(string name, bool ignoreCase)
        {
            //Fix for "reserved words for JavaScript"
            //ClearScript treats these words in a special way and does not ask for the member if property check is made.
            //Alert 5 E2:
            //By defining getter(-s) on "JSNode.prototype" JavaScript objects (Form Fields & Docs by default)
            //will have that corresponding getter, no matter what (yeah, even if there is a property with that name in the PDF).
            //Add words to this switch that cause getting and calling property names onto these Hidden & Broken objects.
            switch(name)
            {
                // Host members the JS traps call must always be reported present; a null name is
                // also answered true.
                case "HasMember":
                case "null":
                case null:
                case "evaluate":
                case "TryGet":
                case "TrySet":
                case "hasOwnProperty":
                    return true;
                // str is always reported absent.
                case "str":
                    return false;
            }

            // A name already in _checking is being read or written on the global right now, so a
            // nested check for it answers false.
            if (_checking.Contains(name))
                return false;

            // The second argument is true when this node is on top of the calling stack or is a
            // script node; CallingJSNode peeks JSCallingPtrStack, so that stack must not be empty
            // here.
            if (_XFAObject.JSLookup(name, _JSManager.CallingJSNode == this|| _XFAObject.className == "script") != null)
                return true;
            
            if (_XFAObject.IsXFAProperty(name))
                return true;

            if (_XFAObject.GetMethods().Select(tuple => tuple.Item1).ToList().Contains(name))
                return true;
	        // The name must be removed again after the read, also when the read throws.
	        _checking.Add(name);

            object val;
            try
            {
                // This read can fall through the global prototype Proxy into TryGet, which finds
                // name in _checking and fails, so Reflect.get answers instead of looping.
                val = _scriptEngine.Global[name];
            }
            finally
            {
	            _checking.Remove(name);
            }
			return !(val is Undefined);
        }

		/// <summary>
		/// Called from the set trap, where false makes the trap fall back to Reflect.set. The value
		/// becomes a typed JSXFAVal offered to SetXFAProperty; if that refuses, or the value is
		/// null, it is written to the engine global. Any exception gives false.
		/// </summary>
		public bool TrySet(string expr, object value)
        {
            try
            {

	            // A nested call for a name already being written on the global returns false, so
	            // the trap uses Reflect.set.
	            if (_checking.Contains(expr))
		            return false;
                jsXFAType retType = 0;
                object tmpRes = "";
                bool retValid = false;
                switch (value)
                {
                    case string str:
                        retValid = true;
                        retType = jsXFAType.T_String;
                        tmpRes = str;
                        break;
                    // Numbers are formatted with PDFUtil.NFI, so int 3 becomes T_Integer "3".
                    case int v:
                        retValid = true;
                        retType = jsXFAType.T_Integer;
                        tmpRes = v.ToString(PDFUtil.NFI);
                        break;
                    // bool.ToString gives "True" or "False".
                    case bool b:
                        retValid = true;
                        retType = jsXFAType.T_Boolean;
                        tmpRes = b.ToString();
                        break;
                    case double d:
                        retValid = true;
                        retType = jsXFAType.T_Number;
                        tmpRes = d.ToString(PDFUtil.NFI);
                        break;
                    case float f:
                        retValid = true;
                        retType = jsXFAType.T_Number;
                        tmpRes = f.ToString(PDFUtil.NFI);
                        break;
                    // A host XFA node is passed as the proxy of its cached JSNode; GetJSNode does
                    // not create one, so the value is null when none exists yet.
                    case IJSXFANode node:
                        retValid = true;
                        retType = jsXFAType.T_Object;
                        tmpRes = _JSManager.GetJSNode(node);
                        break;
                    // null leaves retValid false, so SetXFAProperty is skipped and null goes only
                    // to the global.
                    case null:
                        break;
                    default:
                        retValid = true;
                        retType = jsXFAType.T_Object;
                        tmpRes = value;
                        break;
                }

                if (retValid)
                {
                JSXFAVal setXFAVal = new JSXFAVal( retType, tmpRes);
                    retValid = _XFAObject.SetXFAProperty(expr, setXFAVal);
                    if (retValid)
                        return true;
                }
	            _checking.Add(expr);
	            try
	            {
	                // When expr is not an own property of the global, this assignment reaches the
	                // prototype Proxy's set trap and so TrySet again; the _checking entry makes
	                // that nested call return false, and Reflect.set stores the value.
	                _scriptEngine.Global[expr] = value;
	            }
	            finally
	            {
	                _checking.Remove(expr);
	            }
	            return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Shape the get trap reads: success chooses between result and Reflect.get; the
        /// constructor sets success true even for a null result.
        /// </summary>
        public struct TryGetResult
        {
            public bool success;
            public object result;
            public TryGetResult(object o)
            {
                success = true;
                result = o;
            }

            public static TryGetResult Failure => new TryGetResult() {result = null, success = false};
        }

        /// <summary>
        /// Keys from the get trap can be Symbols or other non-strings; only strings are looked up,
        /// and anything else fails so Reflect.get handles it.
        /// </summary>
        public TryGetResult TryGet(object expr)
        {
            switch (expr)
            {
                case string str:
                    return TryGet(str);
                default:
                    return TryGetResult.Failure;
            }
        }

        /// <summary>
        /// Names currently being read or written on the engine global by HasMember, TryGet or
        /// TrySet; finally blocks remove each entry even when the access throws.
        /// </summary>
        private readonly List<string> _checking = new List<string>();
        /// <summary>
        /// Resolves a name in order: host methods the traps need, a child node as its proxy, an XFA
        /// property, an XFA method as a callable DelegateWrapper, then the engine global.
        /// </summary>
        public TryGetResult TryGet(string expr)
        {
	        
	        if (_checking.Contains(expr))
		        return TryGetResult.Failure;
	        
			if (expr == "HasMember")
                return new TryGetResult(new Func<string, bool, bool>(HasMember));

            if (expr == "TrySet")
                return new TryGetResult(new Func<string, object, bool>(TrySet));

            if (expr == "TryGet")
                return new TryGetResult(new Func<string, TryGetResult>(TryGet));

            // Returns Object.hasOwnProperty from this engine; the has and getOwnPropertyDescriptor
            // traps call it on the node proxy.
            if(expr == "hasOwnProperty")
                return new TryGetResult(_scriptEngine.Evaluate("Object.hasOwnProperty"));

			var xnode = _XFAObject.JSLookup(expr, _JSManager.CallingJSNode == this || _XFAObject.className == "script");

			if (xnode != null)
            {
                // GetProxy creates and caches a node for xnode if needed; a null proxy ends in
                // Failure without trying properties or methods.
                var spo = _JSManager.GetProxy(xnode, false, false);

                if (spo != null)
                    return new TryGetResult(spo);
            }
			else if(_XFAObject.IsXFAProperty(expr))
            {
                var val = _XFAObject.GetXFAProperty(expr);
                // String-typed values are returned as strings, with a null value staying null.
                if (val.JSRetType == jsXFAType.T_String)
                    return new TryGetResult(val.JSValue?.ToString());
                else
                    return new TryGetResult(val.JSValue);
            }
            else
            {
                var __methodDescriptors = _XFAObject.GetMethods();
                if (__methodDescriptors.Select(tuple => tuple.Item1).ToList().Contains(expr))
                {
                    var md = __methodDescriptors.FirstOrDefault(a => a.Item1 == expr);
					// The wrapper defers the actual call to HandleMethod with this method name.
					return new TryGetResult(new DelegateWrapper(this, md.Item1));
                }
	            _checking.Add(expr);
	            object outObjE;
	            try
	            {
	                outObjE = _scriptEngine.Global[expr];
	            }
	            finally
	            {
	                _checking.Remove(expr);
	            }
				// Undefined means the global lacks the name, so the lookup fails.
				if (!(outObjE is Undefined))
		           return new TryGetResult(outObjE);
			}

			return TryGetResult.Failure;
		}
				
		/// <summary>
		/// Runs an XFA method with script arguments and converts the result for script; any
		/// exception, including a missing first argument for resolveNode, returns false.
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public object HandleMethod(string methodName, params object[] args)
		{
			try
			{
				bool isExternal = false;

				// The path must be a string or null is returned. A leading "$." or "this." is
				// stripped, so "$.form1.sub" becomes "form1.sub"; a bare "$." stays because the
				// length must exceed the prefix. On the xfa node, stripping routes the call to the
				// calling node.
				if (methodName == "resolveNode" || methodName == "resolveNodes") {
					if (args[0] is string) {
						string path = (string)args[0];
						if (path.Length > 2 && string.Compare("$.", path.Substring(0, 2)) == 0) {
							path = path.Substring(2);
							isExternal = _XFAObject.className.Equals("xfa", StringComparison.OrdinalIgnoreCase);
                        }
						else if (path.Length > 5 && string.Compare("this.", path.Substring(0, 5)) == 0) {
							path = path.Substring(5);
                            isExternal = _XFAObject.className.Equals("xfa", StringComparison.OrdinalIgnoreCase);
                        }
                        args[0] = path;
                    }
					else {
						return null;
					}
				}

                // Script objects that map back to a JSNode are replaced by its XFA object; other
                // script objects and host values pass unchanged.
                List<object> objs = args.Select(arg =>
                {
                    if (!(arg is ScriptObject))
                    {
                        return arg;
                    }
                    return (object)_JSManager.GetNodeFromProxy((ScriptObject)arg)?._XFAObject ?? (ScriptObject)arg;
                }).ToList();
                JSXFAVal retVal = new JSXFAVal();

                if (isExternal)
                {
                    // CallingXFANode is the XFA node on top of JSCallingPtrStack.
                    retVal = _JSManager.CallingXFANode.ExecMethod(methodName, objs);
                }
                else
                {

                    retVal = _XFAObject.ExecMethod(methodName, objs);
                }

                // T_Object results that are XFA nodes are returned as their proxies so script can
                // keep using them as nodes.
                switch (retVal.JSRetType)
                {
                    case jsXFAType.T_String:
                        // A null JSValue is returned as null.
                        return retVal.JSValue?.ToString();
                    case jsXFAType.T_Object:
                        if (retVal.JSValue is IJSXFANode node)
                            return _JSManager.GetProxy(node, false, false);
                        return retVal.JSValue;
                    default:
                        return retVal.JSValue;
                }
                                
			}
			catch (Exception)
			{
                return false;
			}
								
		}
		
		/// <summary>
		/// This method executes a script that is not part of the object model (such as "ExecMethod")
		/// This is required when naming a field that is already a method name (such as "set", which
		/// then clears out the PDField.set method, making it unusable from run(), but required inside
		/// of the script)
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public object Run(string pScript)
		{
			// The expression runs inside with over the node proxy, so bare names resolve through
			// TryGet; a thrown error comes back as the return value.
			return _evaluate.InvokeAsFunction(pScript,Proxy);

		}
		
		#endregion

        /// <summary>
        /// Host object that script calls like a function, bound to one node and one method name.
        /// </summary>
        public class DelegateWrapper : DynamicHostObject
        {
            private readonly JSNode _node;
            private readonly string _methodName;
            public DelegateWrapper(JSNode jsNode, string name)
            {
                _node = jsNode;
                _methodName = name;
            }
		    
            /// <summary>
            /// Always reports the call handled, so the false from HandleMethod's catch reaches
            /// script as an ordinary return value.
            /// </summary>
            public override bool TryInvoke(InvokeBinder binder, object[] args, out object result)
            {
				result = _node.HandleMethod(_methodName, args);
                return true;
            }
        }
        }
	}
