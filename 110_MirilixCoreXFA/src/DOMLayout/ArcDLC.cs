/*
 * Exposes an arc draw element to layout through IXFAArc, reading every property from the Arc held
 * as the draw value's content each time it is asked for. The arc never grows in height or width.
 */
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using System.Collections.Generic;
using Presence = Mirilix.Core.XFA.DOMHierarchy.Presence;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class ArcDLC : DrawLayoutContent,
        IXFAArc
    {
        protected readonly Arc _arcFDE;

        public ArcDLC(Draw pDraw) : base(pDraw)
        {
            // An arc keeps its declared size, so both growth flags are cleared before layout reads
            // them.
            _isHGrowable = false;
            _isWGrowable = false;
            // The as cast leaves _arcFDE null when the value's content is not an Arc.
            _arcFDE = pDraw.Value.OneOfChild as Arc;
        }

        #region IXFAArc interface

        public override FieldType FieldType
        {
            get { return FieldType.Arc; }
        }

        public bool IsCircular
        {
            get { return _arcFDE.circular == BinaryValue._1; }
        }

        public Hand Hand
        {
            get { return _arcFDE.hand; }
        }

        public float StartAngle
        {
            get { return (float) _arcFDE.startAngle; }
        }

        public float SweepAngle
        {
            get { return (float) _arcFDE.sweepAngle; }
        }

        public IEdge Edge
        {
            get { return _arcFDE.Edge; }
        }

        public IReadOnlyList<int> Fill
        {
            get
            {
                var fill = _arcFDE.Fill;
                // Null stands for "no colour given", covering both a missing fill and a fill
                // without a colour.
                if (fill != null && fill.Color != null)
                    return fill.Color.Value;
                return null;
            }
        }

        public Presence FillPresence
        {
            get
            {
                var fill = _arcFDE.Fill;
                // With no fill element the fill counts as visible.
                if (fill != null)
                    return fill.presence;
                return Presence.visible;
            }
        }

        #endregion
    }
}
