/*
 * Internal binding contract for a form node: its data element, match rule, ref, SOM address,
 * parent and children, flags, own value and bind name; DataElement is the only settable member.
 */
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.Interfaces
{
	interface IBindable
	{
		XFAData DataElement{ get; set; }
		BindMatch Match { get; }
		string Ref{ get; }
		SOMExpression SOMExpression{ get; }
		IBindable BindableParent{ get; }
		IReadOnlyList<IBindable> BindableChildren{ get; }
		bool IsPageContent{ get; }
		bool IsDataValue{ get; }
		string DOMValue{ get; }
		bool IsDOMValueRT{ get; }
		string BindName { get; }
	}
}
