/*
 * Base for draw-element layout content that keeps the Draw it was built from in _drawFDE for
 * subclasses.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal abstract class DrawLayoutContent :
        FieldDrawLayoutContent,
        IXFADraw
    {
        protected readonly Draw _drawFDE;

        public DrawLayoutContent(Draw pDraw) : base(pDraw)
        {
            _drawFDE = pDraw;
        }
    }
}
