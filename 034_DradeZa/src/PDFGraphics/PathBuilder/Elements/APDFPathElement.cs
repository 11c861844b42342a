/*
 * Abstract base for one path operator, holding the numeric operator code that each subclass passes
 * in. Subclasses report their end point, flatten into line elements from a given start, transform
 * their own coordinates in place, and widen a caller's bounding box.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    internal abstract class APDFPathElement
    {
        private int m_iCmd;

        public abstract APDFPathElement Clone();

        public APDFPathElement(int pCmd)
        {
            this.m_iCmd = pCmd;
        }

        public abstract BBPointF LastPoint { get; }
        public abstract bool IsCurve { get; }

        public abstract List<APDFPathElement> Flatten(BBPointF pFirstPoint, CurveToleranceQuality pQuality);
        public abstract void Transform(BBMatrix pMatrix);

        public abstract ParseCommandItem CreateParseCommandItem();

        /// <summary>
        /// It only lowers the min refs and raises the max refs; the caller seeds them and carries
        /// them across elements.
        /// </summary>
        internal abstract void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY);

        internal abstract void FindBoundingHelper(BBMatrix pMatrix, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY);

        public int Cmd { get { return m_iCmd; } }
    }
}
