using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Stapling setting read from the mode attribute.
	/// </summary>
	internal class Staple : ConfigurationElement
	{
		/// <summary>
		/// This class represents the staple element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "staple"; } }

        private StapleMode mode;

		/// <summary>
		/// A missing or unparsable mode attribute leaves mode at the enum default value, with no
		/// error.
		/// </summary>
		public Staple(XElement pElem) : base(pElem) {
            var a = default(XAttribute);
            if ((a = pElem.Attribute("mode")) != null) Enum.TryParse(a.Value, out mode);
            
        }

        public StapleMode Mode { get { return mode; } }
	}
}
