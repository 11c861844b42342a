using System;
using System.Xml.Linq;
namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies URL from which locale and local schema may be loaded.<br/>
	/// </summary>
	internal class LocaleSet : ConfigurationElement
	{
		public override string className => "localeSet";

		public LocaleSet(XElement pElem) : base(pElem) { }

		/// <summary>
		///  Gets the URL from which locale and local schema may be loaded.
		/// </summary>
		public System.Uri Content
		{
			get
			{
				// Null, empty or whitespace content yields null.
				if (string.IsNullOrWhiteSpace(_content))
				{
					return null;
				}
				else
				{
					// Relative text, such as a bare folder name, yields a relative Uri;
					// malformed text yields null.
					return System.Uri.TryCreate(_content, System.UriKind.RelativeOrAbsolute, out System.Uri uri) ? uri : null;
				}
			}
		}
	}
}
