using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the action performed at document open.<br/>
	///  Children: destination<br/>
	/// </summary>
	internal class OpenAction : ConfigurationElement
	{
		/// <summary>
		/// The only child is one destination, fetched through GetNode.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "destination", typeof(Destination) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: destination</para>
		/// </summary>
		public override string className => "openAction";

		/// <summary>
		/// <para></para>
		/// <para>Children: destination</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: destination</para>
		/// </summary>
		public OpenAction(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the destination config element.<br/>
		/// </summary>
		public Destination Destination => (Destination)GetNode("destination");
	}
}
