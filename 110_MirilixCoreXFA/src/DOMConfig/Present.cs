/*
 * Wraps a present configuration element, whose children come in two kinds. Fourteen settings that
 * are read as one node each are listed in _childPropertyClassKeys, exposed through
 * ChildPropertyClassTypes and fetched with GetNode. Eight repeatable children such as pdf or
 * driver are listed in _childrenClassKeys, exposed through ChildrenClassTypes and fetched as lists
 * with GetNodes. A new name must go into the matching table and use the same string in its getter,
 * or the lookup and the cast no longer line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Present : ConfigurationElement
    {
		/// <summary>
		/// This class represents the present element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "present"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		public Present(XElement pElem) : base(pElem) { }

		/// <summary>
		/// Table for the children fetched one at a time with GetNode.
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

		/// <summary>
		/// Table for the repeatable children fetched as lists with GetNodes; a name belongs in only
		/// one of the two tables.
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes
		{
			get { return _childrenClassKeys; }
		}

        public BehaviorOverride BehaviorOverride
        {
            // The cast passes a null from GetNode through as null and throws InvalidCastException
            // if the node is of another class.
            get { return (BehaviorOverride) GetNode("behaviorOverride"); }
        }

        public Cache Cache
        {
            get { return (Cache)GetNode("cache"); }
        }

        public Common Common
        {
            get { return (Common)GetNode("common"); }
        }

        public Copies Copies
        {
            get { return (Copies)GetNode("copies"); }
        }

        public Destination Destination
        {
            get { return (Destination)GetNode("destination"); }
        }

        public IncrementalMerge IncrementalMerge
        {
            get { return (IncrementalMerge)GetNode("incrementalMerge"); }
        }

        public Layout Layout
        {
            get { return (Layout)GetNode("layout"); }
        }

        public Output Output
        {
            get { return (Output)GetNode("output"); }
        }

        public Overprint Overprint
        {
            get { return (Overprint)GetNode("overprint"); }
        }

        public Pagination Pagination
        {
            get { return (Pagination)GetNode("pagination"); }
        }

        public PaginationOverride PaginationOverride
        {
            get { return (PaginationOverride)GetNode("paginationOverride"); }
        }

        public Script Script
        {
            get { return (Script)GetNode("script"); }
        }

        public Validate Validate
        {
            get { return (Validate)GetNode("validate"); }
        }

        public Xdp Xdp
        {
            get { return (Xdp)GetNode("xdp"); }
        }

        public IReadOnlyList<Driver> Drivers
        {
            // Builds a new list on every access, so callers get a snapshot; Cast throws
            // InvalidCastException while ToList enumerates if any node returned for "driver" is
            // not a Driver.
            get { return GetNodes("driver").Cast<Driver>().ToList(); }
        }

        public IReadOnlyList<LabelPrinter> LabelPrinters
        {
            get { return GetNodes("labelPrinter").Cast<LabelPrinter>().ToList(); }
        }

        public IReadOnlyList<Pcl> Pcls
        {
            get { return GetNodes("pcl").Cast<Pcl>().ToList(); }
        }

        public IReadOnlyList<Pdf> Pdfs
        {
            get { return GetNodes("pdf").Cast<Pdf>().ToList(); }
        }

        public IReadOnlyList<Ps> Pss
        {
            get { return GetNodes("ps").Cast<Ps>().ToList(); }
        }

        public IReadOnlyList<SubmitUrl> SubmitUrls
        {
            get { return GetNodes("submitUrl").Cast<SubmitUrl>().ToList(); }
        }

        public IReadOnlyList<WebClient> WebClients
        {
            get { return GetNodes("webClient").Cast<WebClient>().ToList(); }
        }

        public IReadOnlyList<Zpl> Zpls
        {
            get { return GetNodes("zpl").Cast<Zpl>().ToList(); }
        }

        /// <summary>
        /// Names must match the element names exactly, since the default string comparer is
        /// case-sensitive; System.Type is spelled out because this namespace has its own Type
        /// class.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
		{
			{ "behaviorOverride", typeof(BehaviorOverride) },
			{ "cache", typeof(Cache) },
			{ "common", typeof(Common) },
			{ "copies", typeof(Copies) },
			{ "destination", typeof(Destination) },
			{ "incrementalMerge", typeof(IncrementalMerge) },
			{ "layout", typeof(Layout) },
			{ "output", typeof(Output) },
			{ "overprint", typeof(Overprint) },
			{ "pagination", typeof(Pagination) },
			{ "paginationOverride", typeof(PaginationOverride) },
			{ "script", typeof(Script) },
			{ "validate", typeof(Validate) },
			{ "xdp", typeof(Xdp) },
		};

		/// <summary>
		/// Every name here has a list getter above that casts with the class given in this table.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>
		{
			{ "driver", typeof(Driver) },
			{ "labelPrinter", typeof(LabelPrinter) },
			{ "pcl", typeof(Pcl) },
			{ "pdf", typeof(Pdf) },
			{ "ps", typeof(Ps) },
			{ "submitUrl", typeof(SubmitUrl) },
			{ "webClient", typeof(WebClient) },
			{ "zpl", typeof(Zpl) },
		};
	}
}
