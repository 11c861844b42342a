using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;

namespace Mirilix.JavaScript
{
	/// <summary>
	/// This class represents a JavaScript engine in the context of Mirilix JavaScript extensions.
	/// </summary>
	public class JavaScriptEngine
	{
		internal V8Runtime _runtime;
		internal V8ScriptEngine _engine;

		private readonly ScriptObject _buildProxyFunction;
		private readonly ScriptObject _buildNodeProxyFunction;
		private readonly ScriptObject _buildDocInfoProxyFunction;
		private readonly ScriptObject _buildGlobalProxyFunction;
		private bool _disposed;
		private ScriptObject _isArrayFunc;

		/// <summary>
		///  Creates a new instance of the mirilix custom V8 scripting engine.
		/// </summary>
		public JavaScriptEngine()
		{
			_runtime = new V8Runtime();
			_engine = _runtime.CreateScriptEngine(V8ScriptEngineFlags.EnableDateTimeConversion);

			// Compiles the call-site recording proxy factory. The callsites helper swaps
			// Error.prepareStackTrace for one call so that new Error().stack becomes an array of
			// the calling functions, and slice(1) drops callsites itself. Lookups check values set
			// by script first, then the extender's own members, then the target. Every function
			// result is wrapped once per property name, function and receiver, and the wrapper is
			// cached in functorMap, so repeated reads return the same function. Each call stores
			// the call stack on engine.StackTrace before running and rethrows host errors through
			// UnwrapException.
			// Writes to names the target and extender do not own go to extraData and are only seen
			// through this proxy.
			_buildProxyFunction = _engine.Evaluate(@"
function callsites() {
	const _prepareStackTrace = Error.prepareStackTrace;
	Error.prepareStackTrace = (_, stack) => stack.map(function(callsite) { return callsite.getFunction(); });
	const stack = new Error().stack.slice(1);
	Error.prepareStackTrace = _prepareStackTrace;
	return stack;
}
(function(target, engine, extender) {
const functorMap = new Map();
const extraData = new Map();
const storeCallsites = {
  get(target, prop, receiver) 
    {
        try 
        {
            if (extraData.has(prop))
            {
                return extraData.get(prop);
            }

            if (extender !== undefined && extender.hasOwnProperty(prop)) 
            {
                var result = extender[prop];
            }
            else
            {
                var result = Reflect.get(...arguments);
            }

            if (typeof result === 'function')
            {
                var cached = functorMap.get(prop);
                if (cached === undefined || cached._target !== result || cached._receiver !== receiver)
                {
                    functorMap.set(prop,function(...args)
                    {
                        engine.StackTrace = callsites();    
                        try {
                            var returnVal = Reflect.apply(result, receiver, [...args]);
                        } catch (ex) {
                            throw engine.UnwrapException(ex);
                        }
                        return returnVal;
                    });
                    cached = functorMap.get(prop);
                    cached._target = result;
                    cached._receiver = receiver;
                }
                return cached;
            }
            else
            {
                return result;
            }
        }
        catch (e) {
            console.println(e);
            throw e;
        }
    },
  set(target, prop, value)
    {
        if (target.hasOwnProperty(prop))
        {
            return Reflect.set(...arguments);
        }
        else if (extender !== undefined && extender.hasOwnProperty(prop))
        {
            return extender[prop] = value;
        }
        extraData.set(prop, value);
    },
  ownKeys(target) 
    {
        var keys = Reflect.ownKeys(target).concat(Array.from(extraData.keys()));
        if (extender !== undefined)
        {
            keys = keys.concat(Reflect.ownKeys(extender));
        }
        return keys;
    },
  getOwnPropertyDescriptor(target, prop) 
    {
        if (extraData.has(prop)) {
            return { configurable: true, enumerable: true, value: extraData.get(prop) };
        }
        if (extender !== undefined && extender.hasOwnProperty(prop))
        {
            return Object.getOwnPropertyDescriptor(extender, prop);
        }
        return Reflect.getOwnPropertyDescriptor(...arguments);
    },
};
    return new Proxy(target, storeCallsites);
})") as ScriptObject;

			// Node proxy factory. Reads and writes go to the node's TryGet and TrySet first and
			// fall back to the plain target when those report no match. The has trap always
			// reports hasOwnProperty, TryGet and TrySet as present, so 'in' checks from script
			// succeed for them.
			_buildNodeProxyFunction = _engine.Evaluate(@"
(function(target) {
const handlers = {
  get(target2, prop, receiver) 
    {
	    let tryGetResult = target.TryGet(prop);
        if (tryGetResult.success)
            return tryGetResult.result;
        return Reflect.get(...arguments);
    },
  set(target2, prop, value)
    {
	  if (!target.TrySet(prop,value))
        return Reflect.set(...arguments);
      return true;
    },
   has(target2)
    {
        if (arguments[1] == 'hasOwnProperty' || arguments[1] == 'TryGet' || arguments[1] == 'TrySet')
            return true;
        if (target.HasMember(arguments[1], false))
            return true;
        return Reflect.has(...arguments);
    }
};
    return new Proxy(target, handlers);
})") as ScriptObject;

			// Document info proxy factory. Every read, write and key listing is passed to the host
			// object's file property methods, so names that are not file properties never fall
			// back to the target.
			_buildDocInfoProxyFunction = _engine.Evaluate(
				@"
(function(target) {
    return new Proxy(target, 
{
    get(target2, prop, receiver)
    {
	    return target.GetFileProperty(prop);
    },
    set(target2, prop, value)
    {
        target.SetFileProperty(prop,value);
        return value;
    },
    ownKeys(target2)
    {
        return target.GetKeys();
    },
    getOwnPropertyDescriptor(target, key) 
    {
        return { enumerable: true, configurable: true, value: target.GetFileProperty(key) };
    }
});
})") as ScriptObject;

			// Global proxy factory. Every name except setPersistent is passed to the host object's
			// Get, Set, Delete and GetAll. setPersistent is read from the target itself so scripts
			// can still call it.
			_buildGlobalProxyFunction = _engine.Evaluate(@"
(function(target) {
    return new Proxy(target, 
{
    get(target2, prop, receiver)
    {
        if (prop == 'setPersistent')
            return Reflect.get(...arguments);
	    return target.Get(prop);
    },
    set(target2, prop, value)
    {
        target.Set(prop,value);
        return value;
    },
    deleteProperty(target2, prop)
    {
        target.Delete(prop);
    },
    ownKeys(target2)
    {
        return target.GetAll();
    },
    getOwnPropertyDescriptor(target, key) 
    {
        return { enumerable: true, configurable: true, value: target.Get(key) };
    }
});
})") as ScriptObject;
		}

		/// <summary>
		/// Registers a new object with the engine.
		/// </summary>
		/// <param name="name">Name of the new object.</param>
		/// <param name="obj">The object to registers.</param>
		public void RegisterObject(string name, object obj)
		{
			// Installed before each registration so Object, DynamicObject and DynamicHostObject
			// members, and Exception.TargetSite, stay hidden from scripts.
			HostSettings.CustomAttributeLoader = new ObjectMethodHider();

			// An extendable object receives the extender registered for its exact runtime type
			// before it is exposed. Base types are not searched.
			if (obj is ExtendableDynamicHostObject extendable)
			{
				if (_extenders.TryGetValue(obj.GetType(), out var val))
				{
					val.Extend(extendable);
				}
			}

			// Script objects already live in the engine and are assigned directly. AddHostObject
			// is only for .NET objects.
			if (obj is ScriptObject scriptObj)
			{
				_engine.Script[name] = obj;
			}
			else
			{
				_engine.AddHostObject(name, obj);
			}
		}

		/// <summary>
		/// Deletes a registered object from the engine.
		/// </summary>
		/// <param name="name">Name of the object to delete.</param>
		public void DeleteObject(string name)
		{
			// The name is spliced into script text, so it must be a valid identifier or property
			// reference.
			_engine.Execute("delete " + name);
		}

		/// <summary>
		/// Unwraps the exception passed in and returns a ScriptObject of that exception.
		/// </summary>
		/// <param name="obj">Exception or ScriptObject containing an exception.</param>
		/// <returns></returns>
		public static object UnwrapExceptionStatic(object obj)
		{
			// Only script objects that carry a hostException are rewritten. Anything else is
			// returned unchanged.
			if (obj is ScriptObject so)
			{
				if (!so.PropertyNames.Contains(@"hostException"))
					return so;
				var hostException = so[@"hostException"];
				// some exceptions are recursive aggregates with just one that is relevant,
				// the limit is here just to for safety of the loop
				int breakAfterRecurseCount = 10;
				// Reflection invocations nest the real error inside TargetInvocationExceptions.
				// Unwrapping stops after 10 levels, or when the inner exception is none of the
				// handled types.
				while (hostException is TargetInvocationException targetInvocationExceptionRecurse &&
				       breakAfterRecurseCount-- > 0)
				{
					switch (targetInvocationExceptionRecurse.InnerException)
					{
						case ScriptEngineException scriptEngineException:
							return scriptEngineException.ScriptExceptionAsObject;
						case TargetInvocationException targetInvocationExceptionRecurseLoop:
							hostException = targetInvocationExceptionRecurseLoop;
							break;
						case JSError jsError:
							return CreateScriptError(so.Engine, jsError.GetErrorName(), jsError.GetMessage());
					}
				}

				// A binder failure, for example a method called with the wrong arguments, is shown
				// to scripts as a number-of-arguments error.
				if (hostException is Microsoft.CSharp.RuntimeBinder.RuntimeBinderException runtime)
				{
					return CreateScriptError(so.Engine, JSError.GetErrorName(JSErrorEnum.NumberOfArgsError), runtime.Message);
				}

				return so;
			}
			return obj;
		}

		/// <summary>
		/// Creates a script error of the given type, passing the message as a value rather than as script text.
		/// </summary>
		/// <param name="engine">Engine to create the error in.</param>
		/// <param name="errorName">Name of the error constructor.</param>
		/// <param name="message">Message of the error.</param>
		/// <returns>The created error object.</returns>
		private static object CreateScriptError(ScriptEngine engine, string errorName, string message)
		{
			// Name and message are passed as arguments so quotes in them cannot break the script. A
			// name that is a script error constructor (RangeError, TypeError...) builds that error;
			// any other category is an Error whose name is the category, as the older engine raised it.
			var constructor = engine.Evaluate("(function(name, message) { var c = globalThis[name]; if (typeof c === 'function' && (c === Error || c.prototype instanceof Error)) return new c(message); var e = new Error(message); e.name = name; return e; })") as ScriptObject;
			return constructor?.InvokeAsFunction(errorName, message);
		}

		/// <summary>
		/// Unwraps the exception passed in and returns a ScriptObject of that exception.
		/// </summary>
		/// <param name="obj">Exception or ScriptObject containing an exception.</param>
		/// <returns></returns>
		public object UnwrapException(object obj)
		{
			return JavaScriptEngine.UnwrapExceptionStatic(obj);
		}

		/// <summary>
		/// Extends an object using the engine's registered extenders.
		/// </summary>
		/// <param name="obj">Object to extend.</param>
		/// <returns>Extension proxy as ScriptObject.</returns>
		public object Extend(object obj)
		{
			// The lookup uses the exact runtime type of the object. Returns null when no extender
			// is registered for that type.
			if (_extenders.TryGetValue(obj.GetType(), out var extender))
			{
				return extender.Extend(obj);
			}
			return null;
		}

		/// <summary>
		/// Builds a proxy to an object based on the engine's proxy function that logs the last JS callstack to the object's StackTrace property.
		/// </summary>
		/// <param name="obj">Object to build a proxy for.</param>
		/// <param name="extension">Extension object to build a proxy for.</param>
		/// <returns>Built object proxy as ScriptObject.</returns>
		public ScriptObject BuildCallsiteLoggingProxy(object obj, object extension = null)
		{
			var proxy = extension != null
				? _buildProxyFunction.InvokeAsFunction(obj, this, extension) as ScriptObject
				: _buildProxyFunction.InvokeAsFunction(obj, this) as ScriptObject;
			// The proxy's V8 identity hash maps back to the wrapped object through
			// GetProxiedObject. Add throws if the same hash is registered twice.
			var hash = ReadIdentityHash(proxy);
			_proxyHashToObj.Add(hash, obj);
			return proxy;
		}

		/// <summary>
		/// Runs a script.
		/// </summary>
		/// <param name="pScript">String containing a script to run.</param>
		/// <returns>Result of calling Evaluate().</returns>
		public object Run(string pScript)
		{
			return _engine.Evaluate(pScript);
		}

		/// <summary>
		/// List of V8ScriptItems from calling a method on an item.
		/// </summary>
		public IList<object> StackTrace { get; set; }

		/// <summary>
		/// Registers a type extension with the engine for types derived from the registered ones.
		/// </summary>
		/// <param name="type">Base type and extender to use for it.</param>
		public void RegisterTypeExtension(KeyValuePair<Type, IJSExtender> type)
		{
			// Add throws if an extender is already registered for the type.
			_extenders.Add(type.Key, type.Value);
		}

		/// <summary>
		/// Registers a Mirilix PDF doc with the JavaScript engine.
		/// </summary>
		/// <param name="jsDoc">.NET object of the PDF doc.</param>
		/// <param name="jsDocExtender">.NET object of the PDF doc extension's.</param>
		/// <param name="docProxy">Proxy to use as the doc.</param>
		/// <returns>Returns list of ScriptObjects for methods that were overriden.
		/// Those methods need to be kept alive for the GC manually.
		/// </returns> 
		public IEnumerable<ScriptObject> RegisterDocument(object jsDoc, object jsDocExtender, ScriptObject docProxy)
		{
			// Evaluates to the script global object, which receives the accessor properties
			// defined below.
			var thisTargetScript = @"(this)";
			var thisTarget = _engine.Evaluate(thisTargetScript);

			var result = new List<ScriptObject>();
			var types = new[] { jsDoc, jsDocExtender };
			foreach (var type in types)
			{
				if (type != null)
				{
					PropertyInfo[] properties = type.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
					foreach (var property in properties)
					{
						var att = property.GetCustomAttributes().OfType<ScriptMemberAttribute>().FirstOrDefault();
						// Members with no ScriptMember attribute count as visible. Only an
						// explicit ScriptAccess.None skips a member.
						if (att == null || att.Access != ScriptAccess.None)
						{

							// Each public property becomes a non-configurable global accessor that
							// forwards to the document proxy. It cannot be redefined later in the
							// same engine. Braces are doubled for string.Format.
							var script = @"(function(target, thisTarget) {{
    Object.defineProperty(thisTarget, '{0}',{{ 
        enumerable: true,configurable: false, get: function() {{ return target.{0}; }}, set: function(val) {{ target.{0} = val;}} 
    }});
    }})";
							var func = (ScriptObject)_engine.Evaluate(string.Format(script, property.Name));
							func.InvokeAsFunction(docProxy, thisTarget);
						}
					}

					MethodInfo[] methods = type.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
					foreach (var method in methods)
					{
						var att = method.GetCustomAttributes().OfType<ScriptMemberAttribute>().FirstOrDefault();
						if (att == null || att.Access != ScriptAccess.None)
						{
							// Methods are read through the proxy so globals get its call-site
							// recording wrappers. Names with no script value come back as
							// Undefined and are assigned but not returned.
							var prop = docProxy[method.Name];
							_engine.Global[method.Name] = prop;
							if (!(prop is Undefined))
								result.Add(prop as ScriptObject); // needs to be kept alive
						}
					}
				}

			}
			return result;
		}


		/// <summary>
		/// Gets if the engine has been disposed.
		/// </summary>
		public bool Disposed => _disposed;

		/// <summary>
		/// Disposes the engine.
		/// </summary>
		public void Dispose()
		{
			// The script engine is disposed first, then the runtime it was created on.
			_disposed = true;
			_engine.Dispose();
			_runtime.Dispose();
		}

		private readonly Dictionary<Type, IJSExtender> _extenders = new Dictionary<Type, IJSExtender>(); // keep this alive for the lifetime of the engine

		/// <summary>
		/// Builds a JSObject that is compatible with the engine.
		/// </summary>
		/// <returns></returns>
		public JSObject CreateNativeObject()
		{
			return new JSObject(this);
		}

		/// <summary>
		/// Builds a JSArray that is compatible with the engine.
		/// </summary>
		/// <returns></returns>
		public JSArray CreateNativeArray()
		{
			return new JSArray(this);
		}
		
		/// <summary>
		/// Class designed to assist in hiding Object's and DynamicObject's default implementations from the JS engine.
		/// </summary>
		private class ObjectMethodHider : CustomAttributeLoader
		{
			public override T[] LoadCustomAttributes<T>(ICustomAttributeProvider resource, bool inherit)
			{
				if (resource is MemberInfo memberInfo)
				{
					if (memberInfo.DeclaringType?.Name == "Object"
					    || memberInfo.DeclaringType?.Name == "DynamicHostObject"
					    || memberInfo.DeclaringType?.Name == "DynamicObject")
					{
						return (object)new ScriptMemberAttribute[]
							{ new ScriptMemberAttribute(ScriptAccess.None) } as T[];
					}
					else if (memberInfo.DeclaringType?.Name == "Exception" && memberInfo.Name == "TargetSite")
					{
						return (object)new ScriptMemberAttribute[]
							{ new ScriptMemberAttribute(ScriptAccess.None) } as T[];
					}
				}

				return base.LoadCustomAttributes<T>(resource, inherit);
			}
		}

		/// <summary>
		/// Represents an object created within the engine.
		/// </summary>
		public class JSObject
		{
			private readonly ScriptObject _scriptObject;
			/// <summary>
			/// ScriptObject representation of the object.
			/// </summary>
			public ScriptObject ScriptObject => _scriptObject;

			/// <summary>
			/// Constructor for the JSObject.
			/// </summary>
			/// <param name="engine"></param>
			public JSObject(JavaScriptEngine engine)
			{
				// Creates the script value from the object literal ({}).
				_scriptObject = engine._engine.Evaluate("({})") as ScriptObject;
			}

			/// <summary>
			/// Sets the value of a given property for the object.
			/// </summary>
			/// <param name="key">Name of the property to set.</param>
			/// <param name="value">Value to set the property to.</param>
			public void SetProperty(string key, object value)
			{
				_scriptObject[key] = value;
			}
		}

		/// <summary>
		/// Represents an array created within the engine.
		/// </summary>
		public class JSArray
		{
			private readonly ScriptObject _scriptObject;
			/// <summary>
			/// ScriptObject representation of the array.
			/// </summary>
			public ScriptObject ScriptObject => _scriptObject;

			/// <summary>
			/// Constructor for the building a proper JSArray. Has the engine built the array.
			/// </summary>
			/// <param name="engine">Engine to build the array.</param>
			public JSArray(JavaScriptEngine engine)
			{
				_scriptObject = engine._engine.Evaluate("([])") as ScriptObject;
			}

			/// <summary>
			/// Builds an array to be used in a script out of an existing object.
			/// </summary>
			/// <param name="existing"></param>
			public JSArray(ScriptObject existing)
			{
				_scriptObject = existing;
			}

			/// <summary>
			/// Pushes a value on to the end of the array.
			/// </summary>
			/// <param name="obj">Item to push on to the array.</param>
			public void Push(object obj)
			{
				_scriptObject.InvokeMethod("push", obj);
			}

			/// <summary>
			/// Length of the array.
			/// </summary>
			public int Length => (int)_scriptObject["length"];

			/// <summary>
			/// Index accessor for values on the array.
			/// </summary>
			/// <param name="key">Index of the value to retrieve.</param>
			public object this[int key]
			{
				get { return _scriptObject[key]; }
			}
		}

		/// <summary>
		/// Makes a new number compatible with the engine.
		/// </summary>
		/// <param name="val">Integer value to use for the number.</param>
		/// <returns>Object representing the number.</returns>
		public object CreateNumber(int val)
		{
			// Passing the value through Evaluate returns the engine's own representation of the
			// number.
			return _engine.Evaluate($"({val})");
		}

		/// <summary>
		/// Returns a Date object based on the engine.
		/// </summary>
		/// <param name="secondsSinceEpoch">Seconds from the Epoch to use for the date.</param>
		/// <returns>Script object representing the date.</returns>
		public object BuildDate(long secondsSinceEpoch)
		{
			// The value is handed to the Date constructor without conversion. JavaScript's Date
			// treats a single number as milliseconds since the epoch, not seconds.
			return _engine.Evaluate($"(new Date({secondsSinceEpoch}))");
		}


		/// <summary>
		/// Returns the identity hash from the field of a script object that can be used to look up the hashed object with Engine.GetProxiedObject.
		/// </summary>
		/// <param name="item">Script item to get the hash from.</param>
		/// <returns>Identity hash of the script item.</returns> 
		public int ReadIdentityHash(ScriptObject item)
		{
			// Reads ClearScript internals by reflection: the private target field of V8ScriptItem,
			// then IdentityHash on IV8Object. Both lookups are cached after the first use.
			var target = TargetFieldInfo.GetValue(item);
			return (int)IdentityHashInfo.GetValue(target);
		}


		/// <summary>
		/// Retrieves an object that has been processed by the engine from its hash.
		/// </summary>
		/// <param name="hash">Hash of the object to retrieve.</param>
		/// <returns></returns>
		public object GetProxiedObject(int hash)
		{
			return _proxyHashToObj.TryGetValue(hash, out var val) ? val : null;
		}

		private readonly Dictionary<int, object> _proxyHashToObj = new Dictionary<int, object>();
		private FieldInfo _targetField;
		/// <summary>
		/// Reflexively gets target field info from V8 dll.
		/// </summary>
		private FieldInfo TargetFieldInfo
		{
			get
			{
				if (_targetField != null)
					return _targetField;
				var types = Assembly.GetAssembly(typeof(V8ScriptEngine)).GetTypes();
				var type = types.First(t => t.Name == "V8ScriptItem");
				return _targetField = type.GetField("target", BindingFlags.Instance | BindingFlags.NonPublic);
			}
		}

		private PropertyInfo _identityHash;

		/// <summary>
		/// Reflexively gets identity hash info from V8 dll.
		/// </summary>
		private PropertyInfo IdentityHashInfo
		{
			get
			{
				if (_identityHash != null)
					return _identityHash;
				var types = Assembly.GetAssembly(typeof(V8ScriptEngine)).GetTypes();
				var type = types.First(t => t.Name == "IV8Object");
				return _identityHash = type.GetProperty("IdentityHash", BindingFlags.Instance | BindingFlags.Public);
			}
		}

		/// <summary>
		/// Returns true if the script object given is a JS array.
		/// </summary>
		/// <param name="so">Script object to check.</param>
		/// <returns>True if the given script object is a JS array.</returns>
		public bool IsArray(ScriptObject so)
		{
			_isArrayFunc = _isArrayFunc ??
			               _engine.Evaluate(@"(function(o) { return Array.isArray(o); })") as ScriptObject;
			// A non-boolean result counts as false.
			return (_isArrayFunc.InvokeAsFunction(so) as bool?) ?? false;
		}

		/// <summary>
		/// Registers a subobject for a proxy to use in the extended list. Used for items to be passed into the engine directly that are not proxied.
		/// </summary>
		/// <param name="proxy">Proxy item to use when registering. Hash is read from this.</param>
		/// <param name="obj">Item to register as the subobject.</param> 
		public void RegisterSubobj(ScriptObject proxy, object obj)
		{
			var hash = ReadIdentityHash(proxy);
			// Unlike the Add calls, the indexer overwrites any object already stored under this
			// hash.
			this._proxyHashToObj[hash] = obj;
		}

		/// <summary>
		/// Creates a JS V8 engine for intellisense use. Shares the console object of this engine.
		/// </summary>
		/// <returns>A JS Engine for use with intellisense.</returns>
		public V8ScriptEngine CreateEngineForNode()
		{
			// Created on the same runtime as the main engine, so objects can be shared between the
			// two engines.
			var engine = _runtime.CreateScriptEngine(V8ScriptEngineFlags.EnableDateTimeConversion);
			engine.Global[@"console"] = _engine.Global[@"console"];
			return engine;
		}

		/// <summary>
		/// Creates and registers a node for intellisense to the engine.
		/// </summary>
		/// <param name="jsNode">Node to build proxy for and register to the engine.</param>
		/// <returns>Registered proxy to the node passed in.</returns>
		public ScriptObject RegisterNode(object jsNode)
		{
			var proxy = _buildNodeProxyFunction.InvokeAsFunction(jsNode) as ScriptObject;
			var hash = ReadIdentityHash(proxy);
			_proxyHashToObj.Add(hash, jsNode);
			return proxy;
		}

		/// <summary>
		/// Registers a proxied node to the engine.
		/// </summary>
		/// <param name="jsNode">Node to use as the subject of the proxy.</param>
		/// <param name="toHash">Proxy given to the engine representing the node.</param>
		public void RegisterNode(object jsNode, ScriptObject toHash)
		{
			var hash = ReadIdentityHash(toHash);
			_proxyHashToObj.Add(hash, jsNode);
		}

		/// <summary>
		/// Builds an empty string proxy to the Docinfo object.
		/// </summary>
		/// <param name="docInfo">Object to be proxied via the V8 engine.</param>
		/// <returns>Docinfo file proxy for use in custom Mirilix JavaScript extensions.</returns>
		public ScriptObject BuildDocInfoEmptyStringProxy(object docInfo)
		{
			var proxy = _buildDocInfoProxyFunction.InvokeAsFunction(docInfo) as ScriptObject;
			return proxy;
		}

		/// <summary>
		/// Builds a global object proxy to the Mirilix Global object.
		/// </summary>
		/// <param name="global">Global object to proxy for custom JavaScript extensions within the Mirilix product.</param>
		/// <returns>Global object proxy for use in custom Mirilix JavaScript extensions.</returns>
		public ScriptObject BuildGlobalProxy(object global)
		{
			var proxy = _buildGlobalProxyFunction.InvokeAsFunction(global) as ScriptObject;
			return proxy;
		}
	}
}
