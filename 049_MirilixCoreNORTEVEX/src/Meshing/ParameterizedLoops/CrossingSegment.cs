/*
 * Builds the two-vertex segment that bridges a loop edge across a seam of a periodic UV domain,
 * either the U seam or the V seam. The untyped constructor picks the seam from how far apart the
 * two endpoints' U values are. InitUCrossing or InitVCrossing then shifts the end point by one
 * period and finds where the edge meets the shifted seam line. It adds two new vertices to the
 * loop set: one on the seam at the start's side and a copy on the opposite seam. Both helpers make
 * sure the loop set's lower limit is finalized before reading it.
 */
using System;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class CrossingSegment : ALoopSegment
    {
        #region Enums 
        public enum CrossingType { U_Crossing, V_Crossing, Neither };
        #endregion

        #region Accessors
        public CrossingType Type { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// With CrossingType.Neither neither helper runs, so the segment is left with no vertices.
        /// </summary>
        public CrossingSegment(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop, CrossingType pType) 
            : base(pLoop)
        {
            this.Type = pType;
            if (pType == CrossingType.U_Crossing)
            {
                this.InitUCrossing(pIndex, pPreviousIndex, pLoop);
                return;
            }

            if (pType == CrossingType.V_Crossing)
            {
                this.InitVCrossing(pIndex, pPreviousIndex, pLoop);
                return;
            }
        }

        /// <summary>
        /// A jump in U larger than half the U period is treated as wrapping around: with LengthU 1,
        /// start U 0.95 and end U 0.05 differ by 0.9 &gt; 0.5, giving a U crossing; any smaller U
        /// jump is classed as a V crossing without testing V.
        /// </summary>
        public CrossingSegment(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop) : base(pLoop)
        {
            int pStartIndex = pPreviousIndex;
            int pEndIndex = pIndex;
            ParameterizedLoopSet loopSet = pLoop.LoopSet;

            BBVector2 startUV = loopSet.Points[pStartIndex].UV;
            BBVector2 endUV = loopSet.Points[pEndIndex].UV;

            // winding crossing
            if ((Math.Abs(startUV.X - endUV.X)) > loopSet.Mesher.LengthU / 2)
            {
                //winding around scenario
                this.Type = CrossingType.U_Crossing;
                this.InitUCrossing(pIndex, pPreviousIndex, pLoop);
                return;
            }
            else {
                this.Type = CrossingType.V_Crossing;
                this.InitVCrossing(pIndex, pPreviousIndex, pLoop);
                return;
            }
        }
        #endregion

        #region Construction helpers
        private void InitUCrossing(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
        {
            int pStartIndex = pPreviousIndex;
            int pEndIndex = pIndex;
            ParameterizedLoopSet loopSet = pLoop.LoopSet;

            BBVector2 startUV = loopSet.Points[pStartIndex].UV;
            BBVector2 endUV = loopSet.Points[pEndIndex].UV;
            // LowerLimitU is read below, so it must be finalized first; the call is skipped once
            // LimitUFinalized reports true.
            if (!loopSet.LimitUFinalized)
            {
                loopSet.FinalizeLimitU();
            }
            BBVector2 crossPoint;
            double remappedStartTValue;

            double remappedLimit;
            double originLimit;
            // Moves the end point by one period next to the start and picks the seam it crosses.
            // With LowerLimitU 0 and LengthU 1, end U 0.05 is in the lower half, so it becomes
            // 1.05, the crossing is sought at U 1 and the copy goes to U 0. An end in the upper
            // half is moved down instead and crosses at the lower limit.
            if (endUV.X < loopSet.LowerLimitU + loopSet.Mesher.LengthU / 2)
            {
                endUV.X += loopSet.Mesher.LengthU;
                remappedLimit = loopSet.LowerLimitU + loopSet.Mesher.LengthU;
                originLimit = loopSet.LowerLimitU;
            }
            else {
                endUV.X -= loopSet.Mesher.LengthU;
                remappedLimit = loopSet.LowerLimitU;
                originLimit = loopSet.LowerLimitU + loopSet.Mesher.LengthU;
            }
            bool intersects = BBVector2.LinesCross(startUV, endUV, new BBVector2(remappedLimit, -10), new BBVector2(remappedLimit, 10), out crossPoint);//intersection is at remap limit U pLowerLimit, and any useful V value
            // A U span within the DC tolerance means the edge runs along the seam line, so the
            // start point is used (t = 0) instead of dividing by a near-zero span.
            if (loopSet.DC.Equals(endUV.X - startUV.X, 0))
            {
                //we can't use the value calculated from the equation 
                //because we are comparing floating points, and the result of endUV.X - startUV.X is not guaranteed to be 0
                crossPoint.Y = startUV.Y;
                remappedStartTValue = 0;
            }
            else if (!intersects)
            {
                //the segment does not cross the limit line, so use the nearer end point
                double d1 = Math.Abs(startUV.X - remappedLimit);//distance from start to crossing
                double d2 = Math.Abs(endUV.X - remappedLimit);//distance from end to crossing
                if (d1 < d2)
                {
                    crossPoint.Y = startUV.Y;
                    remappedStartTValue = 0;
                }
                else {
                    crossPoint.Y = endUV.Y;
                    remappedStartTValue = 1;
                }
            }
            else {
                // Fraction along the shifted edge where it meets the seam: start 0.95, shifted end
                // 1.05 and seam 1 give t = (1 - 0.95) / 0.1 = 0.5.
                remappedStartTValue = (crossPoint.X - startUV.X) / (endUV.X - startUV.X);
            }

            PositionNormalUV convertedVertex = new PositionNormalUV(loopSet.Mesher.MeshInfo);
            convertedVertex.UV = new BBVector2(remappedLimit, crossPoint.Y);
            // Position is interpolated linearly in 3D between the two original, unshifted points
            // with t, so it lies on the straight chord between them.
            convertedVertex.Position = loopSet.Points[pStartIndex].Position + remappedStartTValue * (loopSet.Points[pEndIndex].Position - loopSet.Points[pStartIndex].Position);
            convertedVertex.Normal = loopSet.Mesher.GetNormal(convertedVertex.Position);

            // The first index added is the vertex on the start side's seam; the copy made from it
            // next carries the opposite seam's U, so the loop can continue from the end side.
            this.m_oList.AddLast(loopSet.AddVertex(convertedVertex));

            convertedVertex = new PositionNormalUV(convertedVertex);
            convertedVertex.UV.X = originLimit;

            this.m_oList.AddLast(loopSet.AddVertex(convertedVertex));
        }

        /// <summary>
        /// Mirrors InitUCrossing with U and V swapped. The end's V is shifted by LengthV and the
        /// edge is cut against a horizontal line at the shifted V limit. The crossing's U comes
        /// from the intersection, the start or the nearer end.
        /// </summary>
        private void InitVCrossing(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
        {
            int pStartIndex = pPreviousIndex;
            int pEndIndex = pIndex;
            ParameterizedLoopSet loopSet = pLoop.LoopSet;

            BBVector2 startUV = loopSet.Points[pStartIndex].UV;
            BBVector2 endUV = loopSet.Points[pEndIndex].UV;
            BBVector2 crossPoint = default(BBVector2);
            if (!loopSet.LimitVFinalized)
            {
                loopSet.FinalizeLimitV();
            }
            double remappedStartTValue;

            double remappedLimit;
            double originLimit;
            if (endUV.Y < loopSet.LowerLimitV + loopSet.Mesher.LengthV / 2)
            {
                endUV.Y += loopSet.Mesher.LengthV;
                remappedLimit = loopSet.LowerLimitV + loopSet.Mesher.LengthV;
                originLimit = loopSet.LowerLimitV;
            }
            else {
                endUV.Y -= loopSet.Mesher.LengthV;
                remappedLimit = loopSet.LowerLimitV;
                originLimit = loopSet.LowerLimitV + loopSet.Mesher.LengthV;
            }

            bool intersects = BBVector2.LinesCross(startUV, endUV, new BBVector2(-10, remappedLimit), new BBVector2(10, remappedLimit), out crossPoint);//intersection is at remap limit pLowerLimit, and any useful U value
            if (loopSet.DC.Equals(endUV.Y - startUV.Y, 0))
            {
                //we can't use the value calculated from the equation 
                //because we are comparing floating points, and the result of endUV.Y - startUV.Y is not guaranteed to be 0
                crossPoint.X = startUV.X;
                remappedStartTValue = 0;
            }
            else if (!intersects)
            {
                //the segment does not cross the limit line, so use the nearer end point
                double d1 = Math.Abs(startUV.Y - remappedLimit);//distance from start to crossing
                double d2 = Math.Abs(endUV.Y - remappedLimit);//distance from end to crossing
                if (d1 < d2)
                {
                    crossPoint.X = startUV.X;
                    remappedStartTValue = 0;
                }
                else {
                    crossPoint.X = endUV.X;
                    remappedStartTValue = 1;
                }
            }
            else {
                remappedStartTValue = (crossPoint.Y - startUV.Y) / (endUV.Y - startUV.Y);
            }

            PositionNormalUV convertedVertex = new PositionNormalUV(loopSet.Mesher.MeshInfo);
            convertedVertex.UV = new BBVector2(crossPoint.X, remappedLimit);
            convertedVertex.Position = loopSet.Points[pStartIndex].Position + remappedStartTValue * (loopSet.Points[pEndIndex].Position - loopSet.Points[pStartIndex].Position);
            // Unlike the U case, the normal here is requested from the mesher with the UV
            // coordinate rather than the 3D position.
            convertedVertex.Normal = loopSet.Mesher.GetNormal(convertedVertex.UV);

            this.m_oList.AddLast(loopSet.AddVertex(convertedVertex));
            convertedVertex = new PositionNormalUV(convertedVertex);
            convertedVertex.UV.Y = originLimit;
            this.m_oList.AddLast(loopSet.AddVertex(convertedVertex));
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            // Needs at least one index in the list, which a Neither crossing does not have.
            return "CrossingSegment[ " + this.m_oList.Count + "]<" + this.m_oList.First.Value + "-" + this.m_oList.Last.Value + ">";
        }
        #endregion
    }
}
