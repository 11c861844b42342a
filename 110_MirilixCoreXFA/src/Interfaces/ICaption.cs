/*
 * Caption settings: font, paragraph, four margins, placement, presence and default text as flat or
 * raw rich text.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.Interfaces
{
	public interface ICaption
	{
		IFont Font { get; }
		IPara Para { get;}
		float MarginTop { get; }
		float MarginBottom { get; }
		float MarginRight { get; }
		float MarginLeft { get; }
		Placement Placement { get; }
		Presence Presence { get; }
		string DefaultValueFlatText { get; }
        string DefaultValueRawRichText { get; }
        bool IsRichText { get; }
	}
}
