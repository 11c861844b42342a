using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies a namespace for which markup is ignored in data.<br/>
	/// </summary>
	internal class ExcludeNS : ConfigurationElement
	{
		/// <summary>
		/// The content is a namespace URI whose markup in the data is ignored.
		/// </summary>
		public override string className => "excludeNS";

		public ExcludeNS(XElement pElem) : base(pElem) { }

		/// <summary>
		///  Gets the URI of the namespace ignored in the data model.<br/>
		///  The URI of the namespace, or null if the content is empty.<br/>
		/// </summary>
		public System.Uri Content
		{
			get
			{
				// Null, empty or whitespace content yields null rather than an exception.
				if (string.IsNullOrWhiteSpace(_content))
				{
					return null;
				}
				else
				{
					// The System.Uri constructor throws UriFormatException on relative or
					// malformed text. Each read builds a new instance.
					return new System.Uri(_content);
				}
			}
		}
	}
}
