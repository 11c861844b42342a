/*
 * Shifts points by an offset supplied through the OnOffsetRequest callback, and leaves them
 * unchanged when no callback is set or it returns an empty point. The offset is requested once per
 * call, so it may differ between calls.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace DradeZa.Annotations
{
    public class Cloud9Translator
    {
        public System.Func<BBPointF> OnOffsetRequest;

        private BBPointF OffsetRequest()
        {
            if (OnOffsetRequest == null)
            {
                return BBPointF.Empty;
            }

            return OnOffsetRequest();
        }

        /// <summary>
        /// Denormalizes a points array by the normalized offset
        /// </summary>
        internal void Denormalize(BBPointF[] pPoints, float pSign = 1.0f)
        {
            BBPointF normalizedOffset = OffsetRequest();
            // With pSign -1 the offset is subtracted, undoing an earlier shift.
            if (!normalizedOffset.IsEmpty)
            {
                for (int i = 0; i < pPoints.Length; i++)
                {
                    pPoints[i] = new BBPointF(pPoints[i].X + (pSign * normalizedOffset.X), pPoints[i].Y + (pSign * normalizedOffset.Y));
                }
            }
        }

        /// <summary>
        /// Denormalizes a point list by the normalized offset
        /// </summary>
        internal void DenormalizeItems(List<PolyPointItem> pFoldedItems)
        {
            BBPointF normalizedOffset = OffsetRequest();
            if (!normalizedOffset.IsEmpty)
            {
                // Points are copied into an array so Denormalize can shift them, then each item is
                // replaced by a new PolyPointItem built from the shifted point alone.
                BBPointF[] points = new BBPointF[pFoldedItems.Count];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i].X = pFoldedItems[i].Point.X;
                    points[i].Y = pFoldedItems[i].Point.Y;
                }
                Denormalize(points, 1.0f);
                for (int i = 0; i < points.Length; i++)
                {
                    pFoldedItems[i] = new PolyPointItem(points[i]);
                }
            }
        }
    }
}
