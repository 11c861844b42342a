using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFACheckBoxField : IXFAField
	{
		/// <summary>
		/// CheckSize is a float size; MarkType and Shape pick the glyph and outline.
		/// </summary>
		float CheckSize { get; }
		Mark MarkType { get; }
		Shape Shape { get; }
		/// <summary>
		/// When AllowNeutral is false, ItemValNeutral is not used.
		/// </summary>
		bool AllowNeutral { get; }
		string ItemValOn { get; } //The value that is used on export or import when the check item is on.
		string ItemValOff { get; } //The value that is used on export or import when the check item is off.
		string ItemValNeutral { get; } //The value that is used on export or import when on and off are insufficient to express the button’s state.
	
	}
}
