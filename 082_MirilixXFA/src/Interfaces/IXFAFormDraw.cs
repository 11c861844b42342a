/*
 * Read-only contract for a draw element: a fixed-content container that also exposes font, assist,
 * margin, paragraph, rotation, traversal and relevance settings.
 */
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.Interfaces
{
    public interface IXFAFormDraw : IFixedContentContainer, IContainer
    {
        IFont Font { get; }
        IAssist Assist { get; }
        IDesc Desc { get; }
        IExtras Extras { get; }
        IKeep Keep { get; }
        IMargin Margin { get; }
        IPara Para { get; }
        string Relevant { get; }
        Angle Rotate { get; }
        ITraversal Traversal { get; }
    }
}
