/*
 * Represents the close-figure operator, which carries no coordinates, so it emits only its code
 * and leaves transforms and bounds untouched.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    /// <summary>
    /// Close figure (of this setment) operator.
    /// </summary>
    internal class CloseFigureElement : APDFPathElement
    {
        public CloseFigureElement()
            : base(104) //h
        {
        }

        public override APDFPathElement Clone()
        {
            return new CloseFigureElement();
        }

        public override bool IsCurve { get { return false; } }

        /// <summary>
        /// It has no end point of its own, so callers get BBPointF.Empty here rather than the
        /// figure's start.
        /// </summary>
        public override BBPointF LastPoint { get { return BBPointF.Empty; } }

        public override List<APDFPathElement> Flatten(BBPointF pFirstPoint, CurveToleranceQuality pQuality)
        {
            // Returns this same instance, not a copy, so the close survives flattening while
            // curves turn into lines.
            return new List<APDFPathElement>(1) { this };
        }

        public override void Transform(BBMatrix pMatrix)
        {

        }

        public override ParseCommandItem CreateParseCommandItem()
        {
            // No operands are added, only the code.
            return new ParseCommandItem(Cmd);
        }

        /// <summary>
        /// Adds nothing to the box; the figure's points are covered by the elements that drew them.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {

        }

        internal override void FindBoundingHelper(BBMatrix pMatrix, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {

        }

        public override string ToString()
        {
            return "h";
        }
    }
}
