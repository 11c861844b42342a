using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFAChoiceListField : IXFAField
	{
		/// <summary>
		/// FirstItemsList and SecondItemsList are two parallel item lists.
		/// </summary>
		IReadOnlyList<string> FirstItemsList { get; }
		IReadOnlyList<string> SecondItemsList { get; }
		bool CommitOnSelect { get; }
		Open Open { get; }
		bool AllowTextEntry { get; } //Specifies whether the list permits text entries other than the available choices.
		/// <summary>
		/// This property is set-only, so callers can hand in a collection but never read it back.
		/// </summary>
		IXFAItemCollection XFAItemCollection { set; }
	}
}
