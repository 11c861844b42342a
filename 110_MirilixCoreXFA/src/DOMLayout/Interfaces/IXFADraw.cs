namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	/// <summary>
	/// Laid-out draw object (static content: text, line, rectangle, arc, image). It adds nothing to
	/// IXFAFieldDraw; it marks the content as a draw rather than a field.
	/// </summary>
	public interface IXFADraw : IXFAFieldDraw
	{
	}
}
