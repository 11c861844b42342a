/*
 * Adds font, caption, caption reserve in points, width and height growth flags and rotation on top
 * of the content and text members; IXFAField builds on it.
 */
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFAFieldDraw : IXFAContent, IXFAText
	{
		IFont Font { get; }
		ICaption Caption { get; }
		float CaptionReservePts { get; }
		bool IsWGrowable { get; }
		bool IsHGrowable { get; }
		int Rotation { get; }
	}
}
