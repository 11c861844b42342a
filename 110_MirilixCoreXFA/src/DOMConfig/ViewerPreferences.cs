/*
 * Wraps a viewerPreferences configuration element and exposes nine child settings as typed
 * properties. Each name appears in _childPropertyClassKeys, which the base class reads through
 * ChildPropertyClassTypes, and in a getter that fetches it with GetNode and casts it to the class
 * the table gives. The names are matched exactly as written, so mixed forms such as ADBE_JSConsole
 * and addViewerPreferences must keep their exact spelling and case in both places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class ViewerPreferences : ConfigurationElement
	{
		/// <summary>
		/// This class represents the viewerPreferences element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "viewerPreferences"; } }

		/// <summary>
		/// Hands the inherited nodes collection to the base class as this element's list.
		/// </summary>
		protected override XFAList _xfaList { get { return nodes; } }

		public ViewerPreferences(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public ADBE_JSConsole ADBE_JSConsole
        {
            // The cast passes a null from GetNode through and throws InvalidCastException if the
            // node is of another class.
            get { return (ADBE_JSConsole) GetNode("ADBE_JSConsole"); }
        }

        public ADBE_JSDebugger ADBE_JSDebugger
        {
            get { return (ADBE_JSDebugger) GetNode("ADBE_JSDebugger"); }
        }

        public addViewerPreferences AddViewerPreferences
        {
            // The property is named AddViewerPreferences, but the class it casts to is
            // addViewerPreferences, lowercase, as declared.
            get { return (addViewerPreferences) GetNode("addViewerPreferences"); }
        }

        public DuplexOption DuplexOption
        {
            get { return (DuplexOption) GetNode("duplexOption"); }
        }

        public Enforce Enforce
        {
            get { return (Enforce) GetNode("enforce"); }
        }

        public NumberOfCopies NumberOfCopies
        {
            get { return (NumberOfCopies) GetNode("numberOfCopies"); }
        }

        public PageRange PageRange
        {
            get { return (PageRange) GetNode("pageRange"); }
        }

        public PickTrayByPDFSize PickTrayByPDFSize
        {
            get { return (PickTrayByPDFSize) GetNode("pickTrayByPDFSize"); }
        }

        public PrintScaling PrintScaling
        {
            get { return (PrintScaling) GetNode("printScaling"); }
        }

		/// <summary>
		/// System.Type is spelled out because the DOMConfig namespace defines a Type class of its
		/// own; keys are compared case-sensitively.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "ADBE_JSConsole", typeof(ADBE_JSConsole) },
			{ "ADBE_JSDebugger", typeof(ADBE_JSDebugger) },
			{ "addViewerPreferences", typeof(addViewerPreferences) },
			{ "duplexOption", typeof(DuplexOption) },
			{ "enforce", typeof(Enforce) },
			{ "numberOfCopies", typeof(NumberOfCopies) },
			{ "pageRange", typeof(PageRange) },
			{ "pickTrayByPDFSize", typeof(PickTrayByPDFSize) },
			{ "printScaling", typeof(PrintScaling) },
		};
	}
}
