/*
 * Wraps a ps configuration element and exposes eight child settings as typed properties. The
 * static _childPropertyClassKeys table maps each child name to its class and reaches the base
 * class through ChildPropertyClassTypes; each getter fetches that name with GetNode and casts it.
 * FontInfo and Xdc are also registered under webClient, so a change to either class affects both
 * parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Ps : ConfigurationElement
	{
		/// <summary>
		/// This class represents the ps element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "ps"; } }

		/// <summary>
		/// Hands the inherited nodes collection to the base class as this element's list.
		/// </summary>
		protected override XFAList _xfaList { get { return nodes; } }

		public Ps(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public BatchOutput BatchOutput
        {
            // The cast passes a null from GetNode through unchanged and throws
            // InvalidCastException if the node is of a different class.
            get { return (BatchOutput) GetNode("batchOutput"); }
        }

        public Compress Compress
        {
            get { return (Compress) GetNode("compress"); }
        }

        public FontInfo FontInfo
        {
            get { return (FontInfo) GetNode("fontInfo"); }
        }

        public Jog Jog
        {
            get { return (Jog) GetNode("jog"); }
        }

        public MediumInfo MediumInfo
        {
            get { return (MediumInfo) GetNode("mediumInfo"); }
        }

        public OutputBin OutputBin
        {
            get { return (OutputBin) GetNode("outputBin"); }
        }

        public Staple Staple
        {
            get { return (Staple) GetNode("staple"); }
        }

        public Xdc Xdc
        {
            get { return (Xdc) GetNode("xdc"); }
        }

		/// <summary>
		/// Keys are case-sensitive and must equal both the element names and the strings used in
		/// the getters above.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "batchOutput", typeof(BatchOutput) },
			{ "compress", typeof(Compress) },
			{ "fontInfo", typeof(FontInfo) },
			{ "jog", typeof(Jog) },
			{ "mediumInfo", typeof(MediumInfo) },
			{ "outputBin", typeof(OutputBin) },
			{ "staple", typeof(Staple) },
			{ "xdc", typeof(Xdc) },
		};
	}
}
