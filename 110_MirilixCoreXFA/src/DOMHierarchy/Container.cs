/*
 * Abstract base for container nodes. It adds the script methods getDelta and getDeltas (both of
 * which return void) and keeps a count of validation messages shown. It also keeps a snapshot of
 * RawValue taken on request. Its validation routine reports success when neither the null test nor
 * the validate script returns Error. Subclasses supply RawValue and inherit the property and
 * method lists, extended with the base class's entries.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
	abstract internal class Container : XFANode
	{
		/// <summary>
		/// Each tuple pairs a script method name with its argument count: one argument for getDelta
		/// and none for getDeltas.
		/// </summary>
		static private List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
		{
			Tuple.Create<string, int>("getDelta", 1),
			Tuple.Create<string, int>("getDeltas", 0),
		};
		/// <summary>
		/// Empty, so GetProperties returns only the inherited names.
		/// </summary>
		static private List<string> _properties = new List<string>
		{
		};

		/// <summary>
		/// Only ever increased, by IncrementValidationMessageCount. No reset is shown here.
		/// </summary>
		private int validationMessageDisplayed = 0;
		public int ValidationMessageDisplayed {
			get { return validationMessageDisplayed;}
		}

		private string rawValueSnapshot = null;
		public string RawValueSnapshot
		{
			get { return rawValueSnapshot; }
		}
		/// <summary>
		/// Copies RawValue as it is at call time. RawValueSnapshot stays null until the first call.
		/// </summary>
		internal void TakeRawValueSnapshot()
		{
			rawValueSnapshot = RawValue;
		}

		public void IncrementValidationMessageCount()
		{
			validationMessageDisplayed++;
		}
		
		/// <summary>
		/// Defaults to an empty string. A subclass with a real value overrides this.
		/// </summary>
		public virtual string RawValue { get { return String.Empty;}}
		
		public Container() { }
		public Container(XElement pElem) : base(pElem) { }
		public Container(Container pContainer) : base(pContainer){ }
		
		#region Members
		/// <summary>
		/// Adds the base node's properties, like GetMethods, after this class's names.
		/// </summary>
		public override List<string> GetProperties()
		{
			var properties = new List<string>();
			properties.AddRange(_properties);
			properties.AddRange(base.GetProperties());
			return properties;
		}
		public override List<Tuple<string, int>> GetMethods()
		{
			var methods = new List<Tuple<string, int>>();
			methods.AddRange(_methods);
			methods.AddRange(base.GetMethods());
			return methods;
		}
		
		/// <summary>
		/// Any exception from a method, or from the base class, is logged and turned into a void
		/// result.
		/// </summary>
		public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
		{
			try
			{
				switch (pMethodName)
				{
					case "getDelta":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _getDelta(pArgs);
					case "getDeltas":
						LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
						return _getDeltas(pArgs);
					default:
						return base.ExecMethod(pMethodName, pArgs);
				}
			}
			catch (Exception err)
			{
				LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + err.Message);
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}
		#endregion

		#region ExecMethods
		JSXFAVal _getDelta(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}
		JSXFAVal _getDeltas(List<object> pArgs)
		{
			return new JSXFAVal(jsXFAType.JSVoid, null);
		}
		protected virtual JSXFAVal _execValidate(List<object> pArgs)
		{
			// && stops early: when NullTest returns Error, InvokeValidate is not called. Any
			// status other than Error from both checks counts as success.
			bool validationSucceeded = (NullTest() != ValidationStatus.Error) 
			                           && (InvokeValidate("", false) != ValidationStatus.Error);
			var returnValue = new JSXFAVal(jsXFAType.JSBoolean, validationSucceeded);
			return returnValue;
		}
		#endregion
	}
}
