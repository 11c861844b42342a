/*
 * Reads three attributes of a versionControl element into enum fields once, in the constructor,
 * and exposes them read-only.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class VersionControl : ConfigurationElement
    {
		/// <summary>
		/// This class represents the versionControl element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "versionControl"; } }

        /// <summary>
        /// These fields hold their enum's zero value until the constructor parses an attribute into
        /// them.
        /// </summary>
        private VersionControlOutputBelow outputBelow;
        private VersionControlSourceAbove sourceAbove;
        private VersionControlSourceBelow sourceBelow;
        public VersionControlOutputBelow OutputBelow { get { return outputBelow; } }
        public VersionControlSourceAbove SourceAbove { get { return sourceAbove; } }
        public VersionControlSourceBelow SourceBelow { get { return sourceBelow; } }

		public VersionControl(XElement pElem) : base(pElem) {
            var a = default(XAttribute);
            // The bool result of TryParse is ignored, and on failure the field gets the enum's
            // default, so a missing attribute and one that does not parse give the same value.
            if ((a = pElem.Attribute("outputBelow")) != null) Enum.TryParse(a.Value, out outputBelow);
            if ((a = pElem.Attribute("sourceAbove")) != null) Enum.TryParse(a.Value, out sourceAbove);
            if ((a = pElem.Attribute("sourceBelow")) != null) Enum.TryParse(a.Value, out sourceBelow);

        }
	}
}
