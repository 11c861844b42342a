using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
#pragma warning disable 657, 1574
	/// <summary>
	/// LayoutEngine
	/// 
	/// CLayoutPagination is abstract base class of CLayoutPageSet and CLayoutPageArea. Containing base
	/// management of the children and handling GoTo commands in layout engine language. This GoTo methods
	/// are responsible to create form element of PageArea, ContentArea and instantiate optional subForm structure
	///
	/// </summary>
	internal abstract class LayoutPagination : LayoutElement
	{
		internal LayoutPagination(XFANode fde)
			: base(fde)
		{

		}

		internal abstract bool GoToSpecifiedArea(XFANode fde, bool pStartNew);

		public override Measurement AbsoluteX => 0;

		public override Measurement AbsoluteY => 0;

		public override Measurement AbsoluteW
		{
			get { return null; }
			set { }
		}

		public override Measurement AbsoluteH
		{
			get { return null; }
			set { }
		}
	}
}
