/*
 * Adapts a line draw element for layout at a fixed size, exposing slope, handedness and edge from
 * the Line value child.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;
    using Mirilix.Core.XFA.Interfaces;

    internal class LineDLC : DrawLayoutContent, Interfaces.IXFALine
    {
        protected readonly Line _lineFDE;

        public LineDLC(Draw pDraw) : base(pDraw)
        {
            _isHGrowable = false;
            _isWGrowable = false;
            _lineFDE = pDraw.Value.OneOfChild as Line;
        }

        public override FieldType FieldType => FieldType.Line;

        public Slope LineSlope => _lineFDE.slope;

        public Hand Hand => _lineFDE.hand;

        public IEdge Edge => _lineFDE.Edge;
    }
}
