using System;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// Two new points on opposite sides of a periodic seam, where the loop jumps from one end of
    /// the parameter range to the other.
    /// </summary>
    public class CrossingSegment : ALoopSegment
    {
        public enum CrossingType
        {
            U_Crossing,
            V_Crossing,
            Neither
        }

        // A crossing can either be in the U or V direction.
        private CrossingType m_eType;

        public CrossingType Type
        {
            get { return m_eType; }
            private set { m_eType = value; }
        }

        /// <summary>
        /// With Neither, no handler runs and the list stays empty, so First and Last are null and
        /// ToString would throw.
        /// </summary>
        public CrossingSegment(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop, CrossingType pType)
            : base(pLoop)
        {
            // We might already know the type, so just pass it in this time.
            this.Type = pType;

            if (pType == CrossingType.U_Crossing)
            {
                this.HandleUCrossings(pIndex, pPreviousIndex, pLoop);
                return;
            }

            if (pType == CrossingType.V_Crossing)
            {
                this.HandleVCrossings(pIndex, pPreviousIndex, pLoop);
                return;
            }
        }

        public CrossingSegment(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
            : base(pLoop)
        {
            int nPreviousIndex = pPreviousIndex;
            int nCurrentIndex = pIndex;
            var ps = pLoop.LoopSet;
            BBVector2 pvPrevious = ps.Points[nPreviousIndex].UV;
            BBVector2 pvCurrent = ps.Points[nCurrentIndex].UV;

            // A jump of more than half the U period counts as wrapping across the U seam; anything
            // else is treated as a V crossing, even a small step.
            if (System.Math.Abs(pvPrevious.X - pvCurrent.X) > ps.Mesher.LengthU / 2.0)
            {
                this.Type = CrossingType.U_Crossing;
                this.HandleUCrossings(pIndex, pPreviousIndex, pLoop);
            }
            else
            {
                this.Type = CrossingType.V_Crossing;
                this.HandleVCrossings(pIndex, pPreviousIndex, pLoop);
            }
        }

        /// <summary>
        /// Sets the list to be two points which are on the same line,
        /// pointing towards the other limit.
        /// </summary>
        private void HandleUCrossings(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
        {
            int nPreviousIndex = pPreviousIndex;
            int nCurrentIndex = pIndex;
            var ps = pLoop.LoopSet;
            BBVector2 pvPrevious = ps.Points[nPreviousIndex].UV;
            BBVector2 pvCurrent = ps.Points[nCurrentIndex].UV;

            // Get the intersecting point.
            BBVector2 intPoint;

            double fT, dFixedU, dVaryingU;
            bool bLinesCross;

            // The lower limits must be fixed before use, since both new UVs are derived from them.
            if (!ps.LimitUFinalized)
            {
                ps.FinalizeLimitU();
            }

            // Shifts the current point by one period so both points lie on one side: with lower
            // limit 0, period 1, previous 0.9 and current 0.1, current becomes 1.1 and the seam is
            // tested at 1.0.
            if (pvCurrent.X < ps.LowerLimitU + ps.Mesher.LengthU / 2.0)
            {
                pvCurrent.X += ps.Mesher.LengthU;
                dFixedU = ps.LowerLimitU + ps.Mesher.LengthU;
                dVaryingU = ps.LowerLimitU;
            }
            else
            {
                pvCurrent.X -= ps.Mesher.LengthU;
                dFixedU = ps.LowerLimitU;
                dVaryingU = ps.LowerLimitU + ps.Mesher.LengthU;
            }

            // The seam is tested as a vertical segment only from V = -10 to 10.
            bLinesCross = BBVector2.LinesCross(pvPrevious, pvCurrent, new BBVector2(dFixedU, -10), new BBVector2(dFixedU, 10), out intPoint);

            // Sometimes the two crossings are expected to be on the same horizontal-ish line, that is unfortunate.
            // Simply use point as is, and linearly interpolate the Position of the point.
            if (ps.DC.Equals(pvCurrent.X - pvPrevious.X, 0.0))
            {
                intPoint.Y = pvPrevious.Y;
                fT = 0;
            }
            // Alternative, the lines did not cross; use the closer point.
            else if (!bLinesCross)
            {
                var first = Math.Abs(pvPrevious.X - dFixedU);
                var second = Math.Abs(pvCurrent.X - dFixedU);

                if (first < second)
                {
                    intPoint.Y = pvPrevious.Y;
                    fT = 0.0;
                }
                else
                {
                    intPoint.Y = pvCurrent.Y;
                    fT = 1.0;
                }
            }
            else
            {
                // Fraction of the way along the shifted segment, used to interpolate the 3D
                // position; for X 0.9 to 1.1 across seam 1.0, fT is 0.5.
                fT = (intPoint.X - pvPrevious.X) / (pvCurrent.X - pvPrevious.X);
            }

            var split1 = new PositionNormalUV(ps.Mesher.MeshInfo);
            split1.UV = new BBVector2(dFixedU, intPoint.Y);
            split1.Position = ps.Points[nPreviousIndex].Position +
                fT * (ps.Points[nCurrentIndex].Position - ps.Points[nPreviousIndex].Position);
            split1.Normal = ps.Mesher.GetNormal(split1.Position);
            // The point on the fixed side comes first, then its copy on the other side, so the
            // list always holds exactly two indices.
            this.m_oList.AddLast(ps.AddVertex(split1));

            // Same 3D point and normal, only U moved to the opposite limit, so both sides of the
            // seam share one surface location.
            var split2 = new PositionNormalUV(split1);
            split2.UV.X = dVaryingU;
            this.m_oList.AddLast(ps.AddVertex(split2));
        }

        /// <summary>
        /// Sets the list to be two points which are on the same line,
        /// pointing towards the other limit.
        /// </summary>
        private void HandleVCrossings(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
        {

            int nPreviousIndex = pPreviousIndex;
            int nCurrentIndex = pIndex;

            var ps = pLoop.LoopSet;

            BBVector2 pvPrevious = ps.Points[nPreviousIndex].UV;
            BBVector2 pvCurrent = ps.Points[nCurrentIndex].UV;

            // Get the intersecting point.
            BBVector2 intPoint = new BBVector2();

            double fT, dFixedV, dVaryingV;
            bool bLinesCross;

            if (!ps.LimitVFinalized)
            {
                ps.FinalizeLimitV();
            }

            // The same period shift as the U case, applied to V.
            if (pvCurrent.Y < ps.LowerLimitV + ps.Mesher.LengthV / 2.0)
            {
                pvCurrent.Y += ps.Mesher.LengthV;
                dFixedV = ps.LowerLimitV + ps.Mesher.LengthV;
                dVaryingV = ps.LowerLimitV;
            }
            else
            {
                pvCurrent.Y -= ps.Mesher.LengthV;
                dFixedV = ps.LowerLimitV;
                dVaryingV = ps.LowerLimitV + ps.Mesher.LengthV;
            }

            bLinesCross = BBVector2.LinesCross(pvPrevious, pvCurrent, new BBVector2(-10, dFixedV), new BBVector2(10, dFixedV), out intPoint);

            // Sometimes the two crossings are expected to be on the same horizontal-ish line, that is unfortunate.
            // Simply use point as is, and linearly interpolate the Position of the point.
            if (ps.DC.Equals(pvCurrent.Y - pvPrevious.Y, 0.0))
            {
                intPoint.X = pvPrevious.X;
                fT = 0;
            }
            // Alternative, the lines did not cross; use the closer point.
            else if (!bLinesCross)
            {
                var first = Math.Abs(pvPrevious.Y - dFixedV);
                var second = Math.Abs(pvCurrent.Y - dFixedV);

                if (first < second)
                {
                    intPoint.X = pvPrevious.X;
                    fT = 0.0;
                }
                else
                {
                    intPoint.X = pvCurrent.X;
                    fT = 1.0;
                }
            }
            else
            {
                fT = (intPoint.Y - pvPrevious.Y) / (pvCurrent.Y - pvPrevious.Y);
            }

            var split1 = new PositionNormalUV(ps.Mesher.MeshInfo);
            split1.UV = new BBVector2(intPoint.X, dFixedV);
            split1.Position = ps.Points[nPreviousIndex].Position +
                fT * (ps.Points[nCurrentIndex].Position - ps.Points[nPreviousIndex].Position);
            // The U case computes the normal from the 3D position, this one from the UV.
            split1.Normal = ps.Mesher.GetNormal(split1.UV);
            this.m_oList.AddLast(ps.AddVertex(split1));

            var split2 = new PositionNormalUV(split1);
            split2.UV.Y = dVaryingV;
            this.m_oList.AddLast(ps.AddVertex(split2));
        }

        public override string ToString()
        {
            return "CrossingSegment[ " + m_oList.Count + "]<" +
                m_oList.First.Value + "-" + m_oList.Last.Value + ">"; ;
        }
    }
}
