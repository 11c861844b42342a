/*
 * Wraps a silentPrint configuration element with two children, addSilentPrint and printerName.
 * Both names are listed in _childPropertyClassKeys for the base class through
 * ChildPropertyClassTypes. Each getter fetches its name with GetNode and casts it, so the string
 * in the getter and its key must stay the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class SilentPrint : ConfigurationElement
	{
		/// <summary>
		/// This class represents the SilentPrint element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "silentPrint"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		public SilentPrint(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public AddSilentPrint AddSilentPrint
        {
            // The cast passes a null from GetNode through and throws InvalidCastException if the
            // node is of another class.
            get { return (AddSilentPrint) GetNode("addSilentPrint"); }
        }

        public PrinterName PrinterName
        {
            get { return (PrinterName) GetNode("printerName"); }
        }

		/// <summary>
		/// System.Type is written in full because this namespace declares a class named Type.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "addSilentPrint", typeof(AddSilentPrint) },
			{ "printerName", typeof(PrinterName) },
		};
	}
}
