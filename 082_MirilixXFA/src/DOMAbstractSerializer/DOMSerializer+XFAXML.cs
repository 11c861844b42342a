/*
 * Marks DOM classes as serializable to form XML or data XML, and sends every serialization request
 * to a DOMXDocumentSerializer. Each marker attribute has a static check that looks at the runtime
 * type of an instance. DOMSerializer is a static front that makes a new serializer on each call,
 * so no state is kept from one call to the next.
 */
using System;
using System.Xml.Serialization;

using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using System.Reflection;
using System.Diagnostics.Contracts;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;

namespace Mirilix.XFA.DOMAbstractSerializer
{
	[AttributeUsage (AttributeTargets.Class)]
	internal class XFAXMLFormSerializableAttribute : Attribute
	{
		/// <summary>
		/// Returns false for null. Otherwise returns true when the instance's type carries this
		/// marker, or when a base type does, because inherited attributes are included in the
		/// search.
		/// </summary>
		public static bool IsFormSerializable (object instance)
		{
			if (instance == null) { return false; }
			var attributes = instance.GetType ().GetCustomAttributes (true);
			foreach (var attrib in attributes) {
				if (attrib is XFAXMLFormSerializableAttribute) {
					return true;
				}
			}
			return false;
		}
	}

	[AttributeUsage (AttributeTargets.Class)]
	internal class XFAXMLDataSerializableAttribute : Attribute
	{
		/// <summary>
		/// Same test as the form check, but for the data marker. The two markers are independent,
		/// so a class can carry either one, both or neither.
		/// </summary>
		public static bool IsDataSerializable (object instance)
		{
			if (instance == null) { return false; }
			var attributes = instance.GetType ().GetCustomAttributes (true);
			foreach (var attrib in attributes) {
				if (attrib is XFAXMLDataSerializableAttribute) {
					return true;
				}
			}
			return false;
		}
	}

	internal abstract class DOMAbstractSerializer
	{
		public abstract void XMLSerializer (FormDOM formDOM, out string serializedFromDOM, out string serializedDataDOM);
		public abstract string SerializeDataDOM (DataGroup dataDOM);
		public abstract string SerializeFormDOM (FormDOMElement formDOMElement);
	}

	internal class DOMSerializer
	{
		/// <summary>
		/// Hands the whole form DOM to the concrete serializer, which sets both out strings: one
		/// for the form and one for the data.
		/// </summary>
		public static void XMLSerializer (FormDOM formDOM, out string serializedFormDOM, out string serializedDataDOM)
		{
			DOMAbstractSerializer Serializer = new DOMXDocumentSerializer.DOMXDocumentSerializer ();
			Serializer.XMLSerializer (formDOM, out serializedFormDOM, out serializedDataDOM);
		}

		public static string SerializeDataDOM (DataGroup dataDOM)
		{
			DOMAbstractSerializer Serializer = new DOMXDocumentSerializer.DOMXDocumentSerializer ();
			return Serializer.SerializeDataDOM (dataDOM);
		}

		public static string SerializeFormDOM (FormDOMElement formDOMElement)
		{
			DOMAbstractSerializer Serializer = new DOMXDocumentSerializer.DOMXDocumentSerializer ();
			return Serializer.SerializeFormDOM (formDOMElement);
		}
	}
}
