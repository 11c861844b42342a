/*
 * Adapts a rectangle draw element for layout at a fixed size, exposing edges, handedness and fill
 * from the Rectangle value child.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;
    using Mirilix.Core.XFA.Interfaces;
    using System.Collections.Generic;

    internal class RectangleDLC : DrawLayoutContent, Interfaces.IXFARectangle
    {
        protected readonly Rectangle _rectangleFDE;

        public RectangleDLC(Draw pDraw) : base(pDraw)
        {
            _isHGrowable = false;
            _isWGrowable = false;
            _rectangleFDE = pDraw.Value.OneOfChild as Rectangle;
        }

        public override FieldType FieldType => FieldType.Rectangle;

        public IReadOnlyList<IEdge> Edges => _rectangleFDE.Edges;

        public Hand Hand => _rectangleFDE.hand;

        /// <summary>
        /// Returns the fill colour's value list, or null when the rectangle has no fill or the fill
        /// has no colour.
        /// </summary>
        public IReadOnlyList<int> Fill
        {
            get
            {
                if (_rectangleFDE.Fill != null
                 && _rectangleFDE.Fill.Color != null)
                    return _rectangleFDE.Fill.Color.Value;

                return null;
            }
        }

        /// <summary>
        /// A missing fill element counts as visible.
        /// </summary>
        public Presence FillPresence => _rectangleFDE.Fill == null ? Presence.visible : _rectangleFDE.Fill.presence;
    }
}
