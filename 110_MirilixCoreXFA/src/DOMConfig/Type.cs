using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Type setting parsed into TypeContent; this class hides System.Type inside this namespace.
	/// </summary>
	internal class Type : DOMConfigContentEnum<TypeContent>
	{
		/// <summary>
		/// This class represents the type element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "type"; } }

		public Type(XElement pElem) : base(pElem) { }
	}
}
