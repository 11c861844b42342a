/*
 * Models an oid element as a text node with no attributes of its own, so ApplyXAttributes does
 * nothing and the base handles content and copying. Its only behaviour beyond the base is that it
 * counts as transparent whenever it has no name.
 */
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
{
	internal class Oid : XFATextNode
	{
		#region Constants & Delegates
		#endregion

		#region Variables - Public / Static
		public const string CONST_Oid   = "oid";
		#endregion
		#region Variables - Private/Protected
		#endregion

		#region Enums
		#endregion

		#region Properties
		public override string className { get { return CONST_Oid; } }
		#endregion

		#region Constructors & Destructors
		public Oid()
			: base()
		{ }

		public Oid(XElement pElem)
			: base(pElem)
		{
			this.ApplyXAttributes(pElem);
		}

		public Oid(Oid pTemplate)
			: base(pTemplate)
		{ }

		public override XFANode Clone()
		{
			return new Oid(this);
		}
		#endregion

		#region Methods.Static
		#endregion

		#region Methods.ForEach
		#endregion

		#region Methods.Recur
		#endregion

		#region Methods.Recur.Overrides
		#endregion

		#region Methods.Impl
		public override void	ApplyXAttributes(XElement pElem)
		{
		}

		#endregion

		#region Methods.Impl.Overrides
		/// <summary>
		/// True when _name is null or empty; a named node is not transparent.
		/// </summary>
		public override bool IsTransparent
		{
			get { return string.IsNullOrEmpty(this._name); }
		}
		#endregion
	}
}
