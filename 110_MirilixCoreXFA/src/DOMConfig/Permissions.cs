/*
 * Wraps a permissions configuration element and exposes its nine known child elements as typed
 * properties. The static table _childPropertyClassKeys maps each child element name to the class
 * that stands for it, and the base class reads that table through ChildPropertyClassTypes. Each
 * getter asks GetNode for one of those names and casts the result to the class the table gives for
 * it. A getter's string and its table key must stay identical, or the node the getter asks for no
 * longer matches the class it casts to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Permissions : ConfigurationElement
	{
		/// <summary>
		/// This class represents the permissions element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "permissions"; } }

		/// <summary>
		/// Hands the inherited nodes collection to the base class as this element's list.
		/// </summary>
		protected override XFAList _xfaList { get { return nodes; } }
		
		public Permissions(XElement pElem) : base(pElem) { }

		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

        public AccessibleContent AccessibleContent
        {
            // The explicit cast passes a null from GetNode through as null, but throws
            // InvalidCastException if the node found under this name is of another class.
            get { return (AccessibleContent) GetNode("accessibleContent"); }
        }

        public Change Change
        {
            get { return (Change)GetNode("change"); }
        }

        public ContentCopy ContentCopy
        {
            get { return (ContentCopy)GetNode("contentCopy"); }
        }

        public DocumentAssembly DocumentAssembly
        {
            get { return (DocumentAssembly)GetNode("documentAssembly"); }
        }

        public FormFieldFilling FormFieldFilling
        {
            get { return (FormFieldFilling)GetNode("formFieldFilling"); }
        }

        public ModifyAnnots ModifyAnnots
        {
            get { return (ModifyAnnots)GetNode("modifyAnnots"); }
        }

        public PlaintextMetadata PlaintextMetadata
        {
            get { return (PlaintextMetadata)GetNode("plaintextMetadata"); }
        }

        public Print Print
        {
            get { return (Print)GetNode("print"); }
        }

        public PrintHighQuality PrintHighQuality
        {
            get { return (PrintHighQuality)GetNode("printHighQuality"); }
        }


		/// <summary>
		/// Written as System.Type because this namespace declares its own class named Type, which
		/// would otherwise win the name lookup. Keys are compared with the default case-sensitive
		/// string comparer, so "Print" would not match "print".
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "accessibleContent", typeof(AccessibleContent) },
			{ "change", typeof(Change) },
			{ "contentCopy", typeof(ContentCopy) },
			{ "documentAssembly", typeof(DocumentAssembly) },
			{ "formFieldFilling", typeof(FormFieldFilling) },
			{ "modifyAnnots", typeof(ModifyAnnots) },
			{ "plaintextMetadata", typeof(PlaintextMetadata) },
			{ "print", typeof(Print) },
			{ "printHighQuality", typeof(PrintHighQuality) },
        };
	}
}
