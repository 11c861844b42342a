/*
 * Declares stepping along a path: TryGetNext returns the points for a requested length with the
 * length actually covered.
 */
using System.Drawing;
using Mirilix.Properties;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line.Iterators
{
    internal abstract class ASegIterator
    {
        public abstract bool TryGetNext(float pLength, out PointF[] pPoints, out float pActualLength);
        public abstract float CurrentAngle { get; }
    }
}
