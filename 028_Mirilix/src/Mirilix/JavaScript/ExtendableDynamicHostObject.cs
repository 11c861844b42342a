using Microsoft.ClearScript;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace Mirilix.JavaScript
{
	/// <summary>
	/// This class represents an object that can be extended with additional attributes and methods for use within the Mirilix V8 JavaScript engine.
	/// </summary>
	[NoDefaultScriptAccess]
	public class ExtendableDynamicHostObject : DynamicHostObject
	{
		/// <summary>
		/// These methods are required to extend dictionaries without overriding ctor for every subtype:
		/// </summary>
		/// <param name="name"></param>
		/// <param name="getValue"></param>
		/// <param name="setValue"></param>
		public void AddExtensionProperty(string name, Func<object> getValue, Action<object> setValue)
		{
			// Add throws if the name is already used by another extension property.
			_properties.Add(name, new ExtensionProperty() { Get = getValue, Set = setValue });
		}

		/// <summary>
		/// Adds a method that scripts can call on this object.
		/// </summary>
		/// <param name="name">The name of the method.</param>
		/// <param name="f">The delegate to call.</param>
		/// <param name="argNames">The parameters of the method, in order.</param> 
		/// <param name="requiredCount">Number of required arguments not given default values.</param>
		public void AddExtensionMethod(string name, Delegate f, ParameterInfo[] argNames, int requiredCount)
		{
			// Add throws if the name is already used by another extension method.
			_methods.Add(name, new DelegateWrapper(f, argNames, requiredCount));
		}

		/// <summary>
		/// Wraps a C# delegate in another object so that Mirilix can run functors with default arguments like
		///		(isOwnProperty=false) in JS.
		/// </summary>
		public class DelegateWrapper : DynamicHostObject
		{
			private Delegate _delegate;
			private int _paramCount;
			private ParameterInfo[] _args;
			/// <summary>
			/// Constructor for the wrapper.
			/// </summary>
			/// <param name="d">Delegate to wrap to a script object.</param>
			/// <param name="args">The names, in order, of the default arguments for d as ParameterInfo[].</param>
			/// <param name="paramCount">Number of required arguments not given default values.</param>
			public DelegateWrapper(Delegate d, ParameterInfo[] args, int paramCount)
			{
				_delegate = d;
				_args = args;
				_paramCount = paramCount;
			}

			/// <summary>
			/// Try to invoke the underlying delegate using the given args.
			/// </summary>
			/// <param name="binder">Binder specific to the action needed.</param>
			/// <param name="args">Array of arguments that were passed from JavaScript for callback use.</param>
			/// <param name="result">The result of calling the callback.</param>
			/// <returns></returns>
			public override bool TryInvoke(InvokeBinder binder, object[] args, out object result)
			{
				// A single script object argument is treated as named arguments, for example f({a:
				// 1}). Its properties are read in declared parameter order.
				if (args.Length == 1)
				{
					var arg = args.Single();
					if (arg is ScriptObject paramsObj)
					{
						// validate/fetch the requested arguments
						var useArgs = _args.Select(parameter => paramsObj.GetProperty(parameter.Name))
							.TakeWhile(a => !(a is Undefined)) // stop at first undefined item
							.ToArray(); // get used argments as an array
						// Throws only when some named arguments are present but fewer than the
						// required count. If none are present, the object falls through to the
						// positional path below.
						if (0 < useArgs.Count() && useArgs.Count() < _paramCount)
							throw new JSError(JSErrorEnum.MissingArgError);
						// Every named argument must already be an instance of its declared
						// parameter type. No conversion is attempted.
						if (useArgs.Zip(_args.Take(useArgs.Length), (item, paramInfo) => !paramInfo.ParameterType.IsInstanceOfType(item))
							.Any(a => a))
							throw new JSError(JSErrorEnum.TypeError);
						// fill in trailing arguments with 'missing':
						if (useArgs.Count() >= _paramCount)
						{
							// Example: 3 declared parameters and 1 argument supplied gives 1
							// argument plus 2 Type.Missing values.
							useArgs = useArgs.Concat(Enumerable.Range(1, _args.Length - useArgs.Length).Select(_ => Type.Missing)).ToArray();
							// dispatch:
							result = _delegate.Method.Invoke(_delegate.Target, useArgs);
							return true;
						}
					}
				}
				// Positional calls must supply between the required count and the total parameter
				// count. Any remaining parameters are filled with Type.Missing.
				if (args.Length < _paramCount)
					throw new JSError(JSErrorEnum.MissingArgError);
				if (args.Length > _args.Length)
					throw new JSError(JSErrorEnum.NumberOfArgsError);
				if (args.Length < _args.Length)
				{
					// fill in trailing arguments with 'missing':
					args = args.Concat(Enumerable.Range(1, _args.Length - args.Length).Select(_ => Type.Missing)).ToArray();
				}
				result = _delegate.Method.Invoke(_delegate.Target, args);
				return true;
			}
		}

		/// <summary>
		/// These members store extension attributes and methods:
		/// </summary>
		protected readonly Dictionary<string, ExtensionProperty> _properties = new Dictionary<string, ExtensionProperty>();
		/// <summary>
		/// Additional methods to extend this object.
		/// </summary>
		protected readonly Dictionary<string, DelegateWrapper> _methods = new Dictionary<string, DelegateWrapper>();

		/// <summary>
		/// Value to store any values that are set within the Mirilix V8 engine;
		/// </summary>
		private readonly Dictionary<string, object> _scriptSetObjects = new Dictionary<string, object>();

		/// <summary>
		/// Accessible extension object properties.
		/// </summary>
		protected struct ExtensionProperty
		{
			/// <summary>
			/// Delegate to use to get any value.
			/// </summary>
			public Func<object> Get;
			/// <summary>
			/// Delegate to set a value.
			/// </summary>
			public Action<object> Set;
		}

		/// <inheritdoc />
		public override IEnumerable<string> GetDynamicMemberNames()
		{
			return _properties.Keys.Concat(_scriptSetObjects.Keys).Concat(_methods.Keys);
		}

		/// <inheritdoc />
		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			// Extension properties take priority. Setting one with no setter is silently ignored
			// but still reported as handled.
			if (_properties.TryGetValue(binder.Name, out var property))
			{
				property.Set?.Invoke(value);
				return true;
			}
			// Any other name is stored as a script value, so setting a member never fails.
			_scriptSetObjects[binder.Name] = value;
			return true;
		}

		/// <inheritdoc />
		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			// The lookup order is extension properties, then values set by script, then extension
			// methods, then the base class.
			if (_properties.TryGetValue(binder.Name, out var property))
			{
				result = property.Get?.Invoke();
				return true;
			}
			if (_scriptSetObjects.TryGetValue(binder.Name, out result))
			{
				return true;
			}
			if (_methods.TryGetValue(binder.Name, out var val))
			{
				result = val;
				return true;
			}
		return base.TryGetMember(binder, out result);
		}

		/// <inheritdoc />
		public override bool TryDeleteMember(DeleteMemberBinder binder)
		{
			// Extension properties cannot be deleted. Only values set by script can be removed
			// here.
			if (_properties.ContainsKey(binder.Name))
			{
				return false;
			}
			else if (_scriptSetObjects.Remove(binder.Name))
			{
				return true;
			}
			return base.TryDeleteMember(binder);
		}
	}
}
