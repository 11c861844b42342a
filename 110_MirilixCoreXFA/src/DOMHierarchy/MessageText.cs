/*
 * Declares a node type whose only member is a parameterless constructor, with no element name,
 * attributes, children or script properties of its own, so all its behaviour comes from XFANode.
 */
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
{
	internal class MessageText : XFANode
	{
		#region Constants & Delegates
		#endregion

		#region Variables - Public / Static
		#endregion

		#region Variables - Private/Protected
		#endregion

		#region Enums
		#endregion

		#region Properties
		#endregion

		#region Constructors & Destructors
		public MessageText()
			:	base()
		{	}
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
		#endregion

		#region Methods.Impl.Overrides
		#endregion
	}
}
