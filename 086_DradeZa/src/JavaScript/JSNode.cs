using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using Mirilix.Core;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.JavaScript;
using DradeZa.Util;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Each node gets its own script engine whose global object is tied to this node, so bare names
    /// in a node's script resolve against the node.
    /// </summary>
    public class JSNode
    {
        private const string ContextObjectName = "bdbc726a9fa94ecbb9ba2522bb500b7b";

        protected JS_XFA_Manager _JSManager;
        protected IJSXFANode _XFAObject;
        
        protected HashSet<string> m_oDefinedProps;

        [ScriptMember(ScriptAccess.None)] internal readonly ScriptObject Proxy;
        private readonly V8ScriptEngine _scriptEngine;
        private readonly ScriptObject _evaluate;
        /// <summary>
        /// Names being read or written on the engine's global right now; that access can come back
        /// into TryGet, TrySet or HasMember through the prototype proxy, and a listed name makes
        /// the nested call fail instead of recursing.
        /// </summary>
        private readonly List<string> _checking = new List<string>();

        public JSNode(JS_XFA_Manager pJSXFA, IJSXFANode pXFAObject)
        {
            _JSManager = pJSXFA;
            _XFAObject = pXFAObject;
            var engine = _JSManager.GetEngine();

            _scriptEngine = engine.CreateEngineForNode();

            // Add two objects that this node's proxy and global object
            // are registered to
            Proxy = engine.RegisterNode(this);
            engine.RegisterNode(this, _scriptEngine.Global);


            // We mimic inheritance from pDFNode's JavaScriptNode by changing the
            // prototype of our current object's prototype to DFNode's
            // Then we catch all calls on the engine's global 'this' object and
            // send them there.

            // This has to be done with scripting because we can't call instance
            // methods on our object's prototype. We also can't change our object's
            // prototype to our proxy

            var s = @"(function (context) { Object.defineProperty(globalThis, `"+
                    ContextObjectName + @"`, {
    value: context,
    enumerable: false,
    writable: false
}); })";

            // The context object must exist as a global before the proxy script below reads it by
            // name.
            var defineContext = _scriptEngine.Evaluate(s) as ScriptObject;
            defineContext.InvokeAsFunction(Proxy);

            // The global's prototype becomes a Proxy that asks the context object's TryGet and
            // TrySet first and falls back to the old prototype. The last expression is the
            // evaluator, which runs code inside a with block on the context object and returns a
            // thrown error as a value.
            var script = @"this.__proto__ = (function (target, t2)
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
})(this.__proto__, "+ ContextObjectName + @");

(function (expr, context) {
    try {
        return eval.call(context,`with(globalThis." + 
                            ContextObjectName 
                            + @") {${expr}}`);
    } catch(err) {
        return err;
    }
});";

            // The evaluator is the value of the script's final expression; Run calls it.
            _evaluate = _scriptEngine.Evaluate(script) as ScriptObject;
        }

        /// <summary>
        /// Always true for the bridge's own members and for null; always false for "str". Other
        /// names are checked in this order: node lookup, XFA property, form-model method, engine
        /// global.
        /// </summary>
        public bool HasMember(string name, bool ignoreCase)
        {
            // A JSNode should always return 'HasMember' - only 'null' for legacy compat logic
            if (name == nameof(HasMember) || name == "null" || name == null 
                    || name == "evaluate" || name == nameof(TryGet) ||
                    name == nameof(TrySet) || name == "hasOwnProperty")
                return true;

            if (name == "str")
                return false;

            // There are situations where execution tries to fetch a nonexistent member of
            // the DOM object. There are two problems with this:
            //  * If XFANode.JSLookup fails, that calls to ClearScript to try and find out
            // if the member exists, which generates a TheNodeProxy.HasMember that calls
            // _XFAObject.JSLookup again, about five levels deep (on Mac and Windows).
            //  * We can't return false, because a lot of code checks
            //      Obj.someProperty == undefined
            // And if Obj doesn't have someProperty, HasMember == false, and JSLookup returns
            // no error. That sets the field to false and then script goes into infinite loops
            // looking for actions
            //  * Runing kIf=0 as a workaround would fail silently even when the XFANode supports
            // such a member. Therfore, instead of an expensive lookup, return the evaluated
            // member directly.

            if (_checking.Contains(name))
                return false;
            
            //Profiling shows that properties like subform are accessed very often, which makes this a costly look up.
            var found = _XFAObject.JSLookup(name, _JSManager.CallingJSNode == this 
                                                      || _XFAObject.className == "script") != null;
            
            if (found)
                return found;
            
            if (_XFAObject.IsXFAProperty(name))
                return true;
            
            if (_XFAObject.GetMethods().Select(tuple => tuple.Item1).ToList().Contains(name))
                return true;
            
            // Reading the global can reach HasMember again through the proxy; while the name is
            // listed, that nested call returns false.
            _checking.Add(name);
            object result;
            try
            {
                result = _scriptEngine.Global.GetProperty(name);
            }
            finally
            {
                _checking.Remove(name);
            }

            // Undefined means the member is absent; any other value, including null, counts as
            // present.
            return !(result is Undefined);
        }

        /// <summary>
        /// Returns true once the value is stored, either as an XFA property or on the engine
        /// global. Returns false if the same name is already being stored or if anything throws.
        /// </summary>
        public bool TrySet(string expr, object value)
        {
            try
            {
                if (_checking.Contains(expr))
                    return false;
                
                jsXFAType dataType = jsXFAType.JSVoid;
                object cookedVal = "";
                bool bHandled = false;

                // Numbers are formatted with PDFUtil.NFI, and bools become "True" or "False". A
                // null value matches no case, so it skips the form model and goes straight to the
                // global.
                switch (value)
                {
                    case string s:
                        bHandled = true;
                        dataType = jsXFAType.JSString;
                        cookedVal = s;
                        break;
                    case int i:
                        bHandled = true;
                        dataType = jsXFAType.JSInteger;
                        cookedVal = i.ToString(PDFUtil.NFI);
                        break;
                    case bool b:
                        bHandled = true;
                        dataType = jsXFAType.JSBoolean;
                        cookedVal = b.ToString();
                        break;
                    case double d:
                        bHandled = true;
                        dataType = jsXFAType.JSFloat;
                        cookedVal = d.ToPreciseString(PDFUtil.NFI);
                        break;
                    case float f:
                        bHandled = true;
                        dataType = jsXFAType.JSFloat;
                        cookedVal = f.ToPreciseString(PDFUtil.NFI);
                        break;
                    case IJSXFANode node:
                        bHandled = true;
                        dataType = jsXFAType.JSObject;
                        // This is null for a node that has no JSNode yet, because GetJSNode never
                        // creates one.
                        cookedVal = _JSManager.GetJSNode(node);
                        break;
                    case var _:
                        if (value != null)
                        {
                            {
                                var otherValue = value;
                                bHandled = true;
                                dataType = jsXFAType.JSObject;
                                cookedVal = otherValue;
                            }
                        }

                        break;
                }

                if (bHandled)
                {
                    var newVal = new JSXFAVal(dataType, cookedVal);
                    // If the form model rejects the property, execution falls through and the
                    // value is stored on the global instead.
                    bHandled = _XFAObject.SetXFAProperty(expr, newVal);
                    if (bHandled)
                        return true;
                }

                // The assignment passes through the proxy's set trap and back into TrySet; the
                // listed name makes that call return false, so Reflect.set stores the value on the
                // global.
                _checking.Add(expr);
                try
                {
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
        /// This is the shape the proxy's get trap reads, through its success and result members.
        /// </summary>
        public struct TryGetResult
        {
            public static TryGetResult Failure => new TryGetResult {result = null, success = false};
            public bool success;
            public object result;

            public TryGetResult(object o)
            {
                success = true;
                result = o;
            }
        }

        /// <summary>
        /// Non-string keys, such as symbols, always fail, so the get trap falls back to
        /// Reflect.get.
        /// </summary>
        public TryGetResult TryGet(object expr)
        {
            if (expr is string s)
                return TryGet(s);
            
            return TryGetResult.Failure;
        }

        /// <summary>
        /// A callable returned for form-model methods; invoking it from script sends the arguments
        /// to HandleMethod.
        /// </summary>
        public class DelegateWrapper: DynamicHostObject
        {
            private readonly JSNode _node;
            private readonly string _methodName;

            public DelegateWrapper(JSNode jsNode, string name)
            {
                _node = jsNode;
                _methodName = name;
            }
            
            public override bool TryInvoke(System.Dynamic.InvokeBinder binder, object[] args, out object result)
            {
                result = _node.HandleMethod(_methodName, args);
                return true;
            }
        }
        
        /// <summary>
        /// Order: bridge members, then nodes found by JSLookup, XFA properties, form-model methods,
        /// and last the engine global.
        /// </summary>
        public TryGetResult TryGet(string expr)
        {
            // Force check it's not evaluated to undefined
            if (_checking.Contains(expr))
                return TryGetResult.Failure;

            // These are answered before any form lookup, so a form member with the same name
            // cannot hide them from the proxy script.
            if (expr == nameof(HasMember))
                return new TryGetResult(new Func<string, bool, bool>(HasMember));
            
            if (expr == nameof(TrySet))
                return new TryGetResult(new Func<string, object, bool>(TrySet));
            
            if (expr == nameof(TryGet))
                return new TryGetResult(new Func<string, TryGetResult>(TryGet));
            
            if (expr == "hasOwnProperty")
                return new TryGetResult(_scriptEngine.Evaluate("Object.hasOwnProperty"));

            // CallingJSNode peeks the calling stack, so this throws, and the script sees a
            // failure, when no script call is on the stack.
            var jsXfaNode = _XFAObject.JSLookup(expr, _JSManager.CallingJSNode == this || _XFAObject.className == "script");
            
            if (jsXfaNode != null)
            {
                // A node that is found but has no proxy fails here; it does not fall through to
                // the property lookup.
                var result = _JSManager.GetProxy(jsXfaNode, false, false);
                if (result != null)
                    return new TryGetResult(result);
                return TryGetResult.Failure;
            }

            if (_XFAObject.IsXFAProperty(expr))
            {
                var result = _XFAObject.GetXFAProperty(expr);
                if (result.JSRetType == jsXFAType.JSString)
                    //Fix the jitter bug found in the js expression to set "rotation", which does a value to string round on
                    //the rotation value, which was previously set in double
                    return new TryGetResult(result.JSValue?.ToPreciseString());
                return new TryGetResult(result.JSValue);
            }

            var methods = _XFAObject.GetMethods();
            if (methods.Select(tuple => tuple.Item1).ToList().Contains(expr))
            {
                var method = methods.FirstOrDefault(entry => entry.Item1 == expr);
                return new TryGetResult(new DelegateWrapper(this, method.Item1));
            }

            // XFA 3.3; 1.15.4.6 apparently says that there are no regular global functions in XFA JS.
            // But we've seen implemented templates in the wild using a global callBack, and
            // test cases from Adobe perform check for global helloWorld functions.

            _checking.Add(expr);
            // Needed because some scripts rely on global functions; the listed name stops the
            // proxy from calling back into TryGet.
            object result2;
            try
            {
                result2 = _scriptEngine.Global[expr];
            }
            finally
            {
                _checking.Remove(expr);
            }

            if (!(result2 is Undefined))
                return new TryGetResult(result2);

            return TryGetResult.Failure;
        }
        
        
        /// <summary>
        /// Hidden from script. Any exception, including a call with no arguments to resolveNode,
        /// comes back as false and not as a script error.
        /// </summary>
        [ScriptMember(ScriptAccess.None)]
        public object HandleMethod(string methodName, params object[] args)
        {
            try
            {
                var isException = false;
                if (methodName == "resolveNode" || methodName == "resolveNodes")
                {
                    if (args[0] is string s)
                    {
                        // Work around a common antipattern:
                        //   xfa.resolveNode("$.somenode")
                        //
                        if (s.Length > 2 && string.Compare("$.", s.Substring(0, 2)) == 0)
                        {
                            // For example, "$.a.b" becomes "a.b".
                            s = s.Substring(2);
                            // On the xfa root, the method runs on the node whose script is calling
                            // instead of on this node.
                            isException = _XFAObject.className.Equals("xfa", StringComparison.OrdinalIgnoreCase);
                        }
                        else if (s.Length > 5 && string.Compare("this.", s.Substring(0, 5)) == 0)
                        {
                            // For example, "this.a" becomes "a".
                            s = s.Substring(5);
                            isException = _XFAObject.className.Equals("xfa", StringComparison.OrdinalIgnoreCase);
                        }
                        args[0] = s;

                    }
                    else return null;
                }
                
                // Swap a callingJSNode proxy for the underlying TreeNode
                var newArgs = args.Select(arg =>
                {
                    // Proxies known to the context are swapped for their form node; any other
                    // script object is passed as it is.
                    if (!(arg is ScriptObject so))
                        return arg;
                    var node = _JSManager.GetNodeFromProxy(so)?._XFAObject;
                    return (object) node ?? so;
                }).ToList();

                var retval = new JSXFAVal();

                if (isException)
                {
                    retval = _JSManager.CallingXFANode.ExecMethod(methodName, newArgs);
                }
                else
                    retval = _XFAObject.ExecMethod(methodName, newArgs);

                switch (retval.JSRetType)
                {
                    case jsXFAType.JSString:
                        //Fix the jitter bug found in the js expression to set "rotation", which does a value to string round on
                        //the rotation value, which was previously set in double
                        return retval.JSValue.ToPreciseString();
                    // Node results go back to script as proxies, not as raw form nodes.
                    case jsXFAType.JSObject:
                        //Change TreeNode to JSNode
                        if (retval.JSValue is IJSXFANode jsXfaVal)
                            return _JSManager.GetProxy(jsXfaVal, false, false);
                        return retval.JSValue;
                    default:
                        return retval.JSValue;    
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Runs pScript through the evaluator built in the constructor; a thrown script error comes
        /// back as the return value.
        /// </summary>
        [ScriptMember(ScriptAccess.None)]
        public object Run(string pScript)
        {
            return _evaluate.InvokeAsFunction(pScript, Proxy);
        }
    }
}
