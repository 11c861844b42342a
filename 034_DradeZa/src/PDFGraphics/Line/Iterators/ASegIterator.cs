/*
 * Abstract stepper that hands out successive pieces of a path segment by requested length.
 */
using Mirilix.Core.Graphics;
using System;

namespace DradeZa.PDFGraphics.Line.Iterators
{
    internal abstract class ASegIterator
    {
        /// <summary>
        /// Callers compare pActualLength with pLength to detect a piece shorter than requested.
        /// </summary>
        public abstract Boolean TryGetNext(float pLength, out BBPointF[] pPoints, out float pActualLength);

        public abstract float CurrentAngle { get; }
    }
}
