using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Trace logging settings, made of repeatable area children.
	/// </summary>
	internal class Trace : ConfigurationElement
	{
        /// <summary>
        /// This class represents the trace element in the dom config
        /// verified by
        ///		Does not belong to any spec
        /// </summary>
        public override string className { get { return "trace"; } }

		protected override XFAList _xfaList { get { return nodes; } }

		public Trace(XElement pElem) : base(pElem) { }

		/// <summary>
		/// Only repeated children are declared here, so every area is returned as a list.
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes
		{
			get { return _childrenClassKeys; }
		}

		/// <summary>
		/// Builds a new list on each read; empty when no area elements exist.
		/// </summary>
		public IReadOnlyList<Area> Areas
		{
			get { return GetNodes("area").Cast<Area>().ToList(); }
		}

		private static readonly IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>
		{
			{ "area", typeof(Area) },
		};
	}
}
