/*
 * Adaptively samples a two-parameter function over a rectangle of parameters into a closed border
 * loop plus a set of interior points. EvaluateToPoints seeds a 3x3 grid split into four quads,
 * then refines generation by generation. Each quad whose evaluated center strays from the mean of
 * its corners has its edge midpoints evaluated and is split into two or four children; accurate
 * quads stop. Every point goes through MakePoint, so neighbouring quads share one point per
 * parameter, and a midpoint is spliced into the loop when both ends of its edge are already on it.
 * Subclasses supply evaluation, averaging and the accuracy test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public abstract class AAdaptiveSurfaceEvaluator<INPUT, OUTPUT>
    {
        public class SurfacePoint
        {
            public INPUT ParameterValue;

            public OUTPUT OutValue;

            /// <summary>
            /// Set on an edge midpoint judged accurate; such a point can still be a corner of child
            /// quads but is left out of both result lists.
            /// </summary>
            public bool Ignore;

            public SurfacePoint(INPUT pParameterValue, OUTPUT pOutValue)
            {
                ParameterValue = pParameterValue;
                OutValue = pOutValue;
                Ignore = false;
            }

            public override string ToString()
            {
                return "Point [OV:" + OutValue.ToString() + ", p:" + ParameterValue.ToString() + "]" + (Ignore ? " Ignored" : "");
            }
        }

        /// <summary>
        /// Corners in parameter space; the constructor and every child quad use the order
        /// lower-left, lower-right, upper-right, upper-left.
        /// </summary>
        private class Quad
        {
            public SurfacePoint LL;
            public SurfacePoint LR;
            public SurfacePoint UL;
            public SurfacePoint UR;

            public Quad(SurfacePoint pLL, SurfacePoint pLR, SurfacePoint pUR, SurfacePoint pUL)
            {
                LL = pLL;
                LR = pLR;
                UR = pUR;
                UL = pUL;
            }
        }

        protected abstract OUTPUT EvaluateParameter(INPUT pParameter);

        protected abstract INPUT AverageParameters(INPUT pParameterA, INPUT pParameterB);

        protected abstract INPUT AverageParameters(INPUT pParameterA, INPUT pParameterB, INPUT pParameterC, INPUT pParameterD);

        protected abstract OUTPUT AverageValues(OUTPUT pValueA, OUTPUT pValueB);

        protected abstract OUTPUT AverageValues(OUTPUT pValueA, OUTPUT pValueB, OUTPUT pValueC, OUTPUT pValueD);

        /// <summary>
        /// Called with the evaluated value first and the interpolated guess second; true means the
        /// guess is not close enough.
        /// </summary>
        protected abstract bool PointIsInaccurate(OUTPUT pRealValue, OUTPUT pCurrentValue);

        private EqualityComparer<INPUT> m_oParameterComparer;

        /// <summary>
        /// Checked only before each generation starts, so the last generation can end with more
        /// quads than this; the default leaves the count effectively unbounded.
        /// </summary>
        private int m_iMaxQuadCount;

        public AAdaptiveSurfaceEvaluator(EqualityComparer<INPUT> pComparer, int pMaxQuadCount = int.MaxValue)
        {
            m_oParameterComparer = pComparer;
            m_iMaxQuadCount = pMaxQuadCount;
        }

        /// <summary>
        /// The corner order here is LL, LR, UL, UR, unlike Quad's LL, LR, UR, UL. Despite its name,
        /// oBorderPoints ends up holding every point created, border and interior alike.
        /// </summary>
        public void EvaluateToPoints(INPUT pLL, INPUT pLR, INPUT pUL, INPUT pUR,
            out List<SurfacePoint> pBorderPointsLoop, out List<SurfacePoint> pInteriorPoints)
        {
            // Indices 0 to 7 walk the boundary as LL, lower midpoint, LR, right midpoint, UR,
            // upper midpoint, UL, left midpoint, and index 8 is the center. With a plain mean and
            // corners (0,0),(1,0),(0,1),(1,1), this gives
            // (0,0),(0.5,0),(1,0),(1,0.5),(1,1),(0.5,1),(0,1),(0,0.5),(0.5,0.5).
            List<SurfacePoint> oBorderPoints = (new List<INPUT>(8) {
                                                                pLL, AverageParameters(pLL, pLR),
                                                                pLR, AverageParameters(pLR, pUR),
                                                                pUR, AverageParameters(pUL, pUR),
                                                                pUL, AverageParameters(pLL, pUL), 
                                                                AverageParameters(pLL, pLR, pUL, pUR)})
                .Select(p => new SurfacePoint(p, EvaluateParameter(p))).ToList();

            LinkedList<SurfacePoint> oBorderPointsLoop = new LinkedList<SurfacePoint>();

            // Maps each parameter on the border loop to its loop node, so midpoints can be spliced
            // in place; it also decides which points count as border in the final split. If the
            // comparer treats two of the first eight parameters as equal, for example two equal
            // corners, Add throws.
            Dictionary<INPUT, LinkedListNode<SurfacePoint>> oBorderInputs = new Dictionary<INPUT, LinkedListNode<SurfacePoint>>(m_oParameterComparer);

            // Stops at Count - 1 so the center at index 8 stays off the loop.
            for (int iter = 0; iter < oBorderPoints.Count - 1; iter++)
            {
                SurfacePoint oPoint = oBorderPoints[iter];

                oBorderPointsLoop.AddLast(oPoint);

                oBorderInputs.Add(oPoint.ParameterValue, oBorderPointsLoop.Last);
            }

            List<Quad> oAllQuadrilaterals = new List<Quad>();
            // The four seed quads all share the center b8 and cover the lower-left, lower-right,
            // upper-right and upper-left quarters in that order.
            oAllQuadrilaterals.Add(new Quad(oBorderPoints[0], oBorderPoints[1], oBorderPoints[8], oBorderPoints[7]));
            oAllQuadrilaterals.Add(new Quad(oBorderPoints[1], oBorderPoints[2], oBorderPoints[3], oBorderPoints[8]));
            oAllQuadrilaterals.Add(new Quad(oBorderPoints[8], oBorderPoints[3], oBorderPoints[4], oBorderPoints[5]));
            oAllQuadrilaterals.Add(new Quad(oBorderPoints[7], oBorderPoints[8], oBorderPoints[5], oBorderPoints[6]));

            // Holds every point by parameter; MakePoint uses it to hand neighbouring quads the
            // same object for a shared parameter.
            Dictionary<INPUT, SurfacePoint> oAllPoints = new Dictionary<INPUT, SurfacePoint>(m_oParameterComparer);

            oAllPoints.Add(oBorderPoints[0].ParameterValue, oBorderPoints[0]);
            oAllPoints.Add(oBorderPoints[1].ParameterValue, oBorderPoints[1]);
            oAllPoints.Add(oBorderPoints[2].ParameterValue, oBorderPoints[2]);
            oAllPoints.Add(oBorderPoints[3].ParameterValue, oBorderPoints[3]);
            oAllPoints.Add(oBorderPoints[4].ParameterValue, oBorderPoints[4]);
            oAllPoints.Add(oBorderPoints[5].ParameterValue, oBorderPoints[5]);
            oAllPoints.Add(oBorderPoints[6].ParameterValue, oBorderPoints[6]);
            oAllPoints.Add(oBorderPoints[7].ParameterValue, oBorderPoints[7]);
            oAllPoints.Add(oBorderPoints[8].ParameterValue, oBorderPoints[8]);

            List<Quad> oNewQuadrilaterals;
            // Each pass replaces the quad list with the children just produced. Accurate quads
            // yield none, so the loop ends once every remaining quad is accurate or the cap is
            // reached.
            for (; oAllQuadrilaterals.Count > 0 && oAllQuadrilaterals.Count < m_iMaxQuadCount; oAllQuadrilaterals = oNewQuadrilaterals)
            {
                oNewQuadrilaterals = new List<Quad>();
                
                foreach(Quad oQ in oAllQuadrilaterals)
                {
                    INPUT pLower = GetLowerMidpointParameter(oQ);
                    INPUT pLeft = GetLeftMidpointParameter(oQ);
                    INPUT pRight = GetRightMidpointParameter(oQ);
                    INPUT pUpper = GetUpperMidpointParameter(oQ);
                    INPUT pCenter = GetCenterParameter(oQ);

                    OUTPUT oCenter = EvaluateParameter(pCenter);

                    // Interpolated guess for the center: the mean of the four corner values,
                    // tested against the true center value.
                    OUTPUT oBaryValue = GetCenterValue(oQ);

                    if (PointIsInaccurate(oCenter, oBaryValue))
                    {
                        //Calculate evaluations
                        OUTPUT oLower = EvaluateParameter(pLower);
                        OUTPUT oLeft = EvaluateParameter(pLeft);
                        OUTPUT oRight = EvaluateParameter(pRight);
                        OUTPUT oUpper = EvaluateParameter(pUpper);

                        //Is lower midpoint inaccurate
                        int iInaccurate = 0;

                        // Bits 1, 2, 4 and 8 flag the lower, left, right and upper midpoint as
                        // inaccurate, and a clear bit later marks that point Ignore. For example,
                        // when only the left midpoint is off, iInaccurate is 2, so the lower,
                        // right and upper points are flagged Ignore.
                        if (PointIsInaccurate(oLower, GetLowerMidpointValue(oQ)))
                        {
                            iInaccurate |= 1;
                        }

                        if (PointIsInaccurate(oLeft, GetLeftMidpointValue(oQ)))
                        {
                            iInaccurate |= 2;
                        }

                        if (PointIsInaccurate(oRight, GetRightMidpointValue(oQ)))
                        {
                            iInaccurate |= 4;
                        }

                        if (PointIsInaccurate(oUpper, GetUpperMidpointValue(oQ)))
                        {
                            iInaccurate |= 8;
                        }

                        //Create points
                        SurfacePoint oLowerPoint = MakePoint(oLower, pLower, oBorderPoints, oAllPoints);

                        if ((iInaccurate & 1) == 0)
                        {
                            oLowerPoint.Ignore = true;
                        }

                        // The midpoint joins the loop only when both ends of its edge are already
                        // on it and it is not there yet. It is inserted before the end that comes
                        // later in loop order, here LR after LL; the same test repeats for each
                        // edge with its own pair of corners.
                        if (oBorderInputs.ContainsKey(oQ.LL.ParameterValue) 
                            && oBorderInputs.TryGetValue(oQ.LR.ParameterValue, out LinkedListNode<SurfacePoint> oLowerLoopNode)
                            && !oBorderInputs.ContainsKey(pLower))
                        {
                            oBorderInputs.Add(pLower, oBorderPointsLoop.AddBefore(oLowerLoopNode, oLowerPoint));
                        }

                        SurfacePoint oLeftPoint = MakePoint(oLeft, pLeft, oBorderPoints, oAllPoints);

                        if ((iInaccurate & 2) == 0)
                        {
                            oLeftPoint.Ignore = true;
                        }

                        if (oBorderInputs.ContainsKey(oQ.UL.ParameterValue)
                            && oBorderInputs.TryGetValue(oQ.LL.ParameterValue, out LinkedListNode<SurfacePoint> oLeftLoopNode)
                            && !oBorderInputs.ContainsKey(pLeft))
                        {
                            // On the left edge the loop order is UL then LL. When LL is the first
                            // node, AddBefore puts the point at the head, which, read as a cycle,
                            // sits between the last node and LL.
                            oBorderInputs.Add(pLeft, oBorderPointsLoop.AddBefore(oLeftLoopNode, oLeftPoint));
                        }

                        SurfacePoint oRightPoint = MakePoint(oRight, pRight, oBorderPoints, oAllPoints);

                        if ((iInaccurate & 4) == 0)
                        {
                            oRightPoint.Ignore = true;
                        }

                        if (oBorderInputs.ContainsKey(oQ.LR.ParameterValue)
                            && oBorderInputs.TryGetValue(oQ.UR.ParameterValue, out LinkedListNode<SurfacePoint> oRightLoopNode)
                            && !oBorderInputs.ContainsKey(pRight))
                        {
                            oBorderInputs.Add(pRight, oBorderPointsLoop.AddBefore(oRightLoopNode, oRightPoint));
                        }

                        SurfacePoint oUpperPoint = MakePoint(oUpper, pUpper, oBorderPoints, oAllPoints);

                        if ((iInaccurate & 8) == 0)
                        {
                            oUpperPoint.Ignore = true;
                        }

                        if (oBorderInputs.ContainsKey(oQ.UR.ParameterValue)
                            && oBorderInputs.TryGetValue(oQ.UL.ParameterValue, out LinkedListNode<SurfacePoint> oUpperLoopNode)
                            && !oBorderInputs.ContainsKey(pUpper))
                        {
                            oBorderInputs.Add(pUpper, oBorderPointsLoop.AddBefore(oUpperLoopNode, oUpperPoint));
                        }

                        // When the mean of the upper and lower midpoints predicts the center, the
                        // quad is cut along that line into left and right halves and the center is
                        // not kept as a point.
                        if (!PointIsInaccurate(oCenter, AverageValues(oUpper, oLower)))
                        {
                            oNewQuadrilaterals.Add(new Quad(oQ.LL, oLowerPoint, oUpperPoint, oQ.UL));
                            oNewQuadrilaterals.Add(new Quad(oLowerPoint, oQ.LR, oQ.UR, oUpperPoint));
                        }
                        else if (!PointIsInaccurate(oCenter, AverageValues(oLeft, oRight)))
                        {
                            // Otherwise, if the left-right line predicts the center, the quad is
                            // cut into upper and lower halves instead.
                            oNewQuadrilaterals.Add(new Quad(oLeftPoint, oRightPoint, oQ.UR, oQ.UL));
                            oNewQuadrilaterals.Add(new Quad(oQ.LL, oQ.LR, oRightPoint, oLeftPoint));
                        }
                        else
                        {
                            // Neither line predicts the center, so the center becomes a point and
                            // four quarter quads meet at it.
                            SurfacePoint oMidPoint = MakePoint(oCenter, pCenter, oBorderPoints, oAllPoints);

                            oNewQuadrilaterals.Add(new Quad(oQ.LL, oLowerPoint, oMidPoint, oLeftPoint));
                            oNewQuadrilaterals.Add(new Quad(oLowerPoint, oQ.LR, oRightPoint, oMidPoint));
                            oNewQuadrilaterals.Add(new Quad(oMidPoint, oRightPoint, oQ.UR, oUpperPoint));
                            oNewQuadrilaterals.Add(new Quad(oLeftPoint, oMidPoint, oUpperPoint, oQ.UL));
                        }
                    }
                    else
                    {
                        // Accurate center: no children are made, but each edge midpoint is still
                        // evaluated. An inaccurate one is kept as a point and may be spliced into
                        // the loop, though no later quad uses it as a corner.
                        OUTPUT oUpper = EvaluateParameter(pUpper);

                        if (PointIsInaccurate(oUpper, GetUpperMidpointValue(oQ)))
                        {
                            SurfacePoint oPoint = MakePoint(oUpper, pUpper, oBorderPoints, oAllPoints);

                            if (oBorderInputs.ContainsKey(oQ.UR.ParameterValue) 
                                && oBorderInputs.TryGetValue(oQ.UL.ParameterValue, out LinkedListNode<SurfacePoint> oLoopPoint)
                                && !oBorderInputs.ContainsKey(pUpper))
                            {
                                oBorderInputs.Add(pUpper, oBorderPointsLoop.AddBefore(oLoopPoint, oPoint));
                            }
                        }

                        OUTPUT oLeft = EvaluateParameter(pLeft);

                        if (PointIsInaccurate(oLeft, GetLeftMidpointValue(oQ)))
                        {
                            SurfacePoint oPoint = MakePoint(oLeft, pLeft, oBorderPoints, oAllPoints);

                            if (oBorderInputs.ContainsKey(oQ.UL.ParameterValue) 
                                && oBorderInputs.TryGetValue(oQ.LL.ParameterValue, out LinkedListNode<SurfacePoint> oLoopPoint)
                                && !oBorderInputs.ContainsKey(pLeft))
                            {
                                oBorderInputs.Add(pLeft, oBorderPointsLoop.AddBefore(oLoopPoint, oPoint));
                            }
                        }

                        OUTPUT oRight = EvaluateParameter(pRight);

                        if (PointIsInaccurate(oRight, GetRightMidpointValue(oQ)))
                        {
                            SurfacePoint oPoint = MakePoint(oRight, pRight, oBorderPoints, oAllPoints);

                            if (oBorderInputs.ContainsKey(oQ.LR.ParameterValue)
                                && oBorderInputs.TryGetValue(oQ.UR.ParameterValue, out LinkedListNode<SurfacePoint> oLoopPoint)
                                && !oBorderInputs.ContainsKey(pRight))
                            {
                                oBorderInputs.Add(pRight, oBorderPointsLoop.AddBefore(oLoopPoint, oPoint));
                            }
                        }

                        OUTPUT oLower = EvaluateParameter(pLower);

                        if (PointIsInaccurate(oLower, GetLowerMidpointValue(oQ)))
                        {
                            SurfacePoint oPoint = MakePoint(oLower, pLower, oBorderPoints, oAllPoints);

                            if (oBorderInputs.ContainsKey(oQ.LL.ParameterValue) 
                                && oBorderInputs.TryGetValue(oQ.LR.ParameterValue, out LinkedListNode<SurfacePoint> oLoopPoint)
                                && !oBorderInputs.ContainsKey(pLower))
                            {
                                oBorderInputs.Add(pLower, oBorderPointsLoop.AddBefore(oLoopPoint, oPoint));
                            }
                        }
                    }
                }
            }
            
            // Interior points are all created points that are neither flagged Ignore nor on the
            // border loop, which includes the seed center.
            pInteriorPoints = oBorderPoints
                .Where(p => !p.Ignore && !oBorderInputs.ContainsKey(p.ParameterValue))
                .ToList();

            // Keeps loop order and drops points flagged Ignore.
            pBorderPointsLoop = oBorderPointsLoop.Where(p => !p.Ignore).ToList();
        }

        /// <summary>
        /// For a parameter already seen, returns the existing point and discards pValue; otherwise
        /// records the new point in both the dictionary and the list.
        /// </summary>
        private static SurfacePoint MakePoint(OUTPUT pValue, INPUT pParam,
            List<SurfacePoint> pPointList, Dictionary<INPUT, SurfacePoint> pPointDictionary)
        {
            SurfacePoint oReturn;

            if(!pPointDictionary.TryGetValue(pParam,out oReturn))
            {
                oReturn = new SurfacePoint(pParam, pValue);

                pPointDictionary.Add(pParam, oReturn);
                pPointList.Add(oReturn);
            }
            
            return oReturn;
        }
        
        /// <summary>
        /// Runs the same refinement as EvaluateToPoints and reduces both results to output values
        /// in the same order.
        /// </summary>
        public void Evaluate(INPUT pLL, INPUT pLR, INPUT pUL, INPUT pUR,
            out List<OUTPUT> pBorderValuesLoop, out List<OUTPUT> pInteriorValues)
        {
            List<SurfacePoint> oBorderPoints, oInteriorPoints;

            EvaluateToPoints(pLL, pLR, pUL, pUR, out oBorderPoints, out oInteriorPoints);

            pBorderValuesLoop = oBorderPoints.Select(p => p.OutValue).ToList();
            pInteriorValues = oInteriorPoints.Select(p => p.OutValue).ToList();
        }

        private OUTPUT GetCenterValue(Quad pQuad)
        {
            return AverageValues(pQuad.LL.OutValue, pQuad.LR.OutValue, pQuad.UR.OutValue, pQuad.UL.OutValue);
        }

        private INPUT GetCenterParameter(Quad pQuad)
        {
            return AverageParameters(pQuad.LL.ParameterValue, pQuad.LR.ParameterValue, pQuad.UR.ParameterValue, pQuad.UL.ParameterValue);
        }

        private OUTPUT GetLowerMidpointValue(Quad pQuad)
        {
            return AverageValues(pQuad.LL.OutValue, pQuad.LR.OutValue);
        }

        private INPUT GetLowerMidpointParameter(Quad pQuad)
        {
            return AverageParameters(pQuad.LL.ParameterValue, pQuad.LR.ParameterValue);
        }

        private OUTPUT GetLeftMidpointValue(Quad pQuad)
        {
            return AverageValues(pQuad.LL.OutValue, pQuad.UL.OutValue);
        }

        private INPUT GetLeftMidpointParameter(Quad pQuad)
        {
            return AverageParameters(pQuad.LL.ParameterValue, pQuad.UL.ParameterValue);
        }

        /// <summary>
        /// A neighbour on the right computes this shared edge's midpoint with the left-midpoint
        /// helper as AverageParameters(LL, UL), which passes the same corners in swapped order.
        /// Both quads reach one point in MakePoint only if AverageParameters gives results the
        /// comparer treats as equal for swapped arguments.
        /// </summary>
        private INPUT GetRightMidpointParameter(Quad pQuad)
        {
            return AverageParameters(pQuad.UR.ParameterValue, pQuad.LR.ParameterValue);
        }

        private INPUT GetUpperMidpointParameter(Quad pQuad)
        {
            return AverageParameters(pQuad.UL.ParameterValue, pQuad.UR.ParameterValue);
        }

        private OUTPUT GetUpperMidpointValue(Quad pQuad)
        {
            return AverageValues(pQuad.UL.OutValue, pQuad.UR.OutValue);
        }

        private OUTPUT GetRightMidpointValue(Quad pQuad)
        {
            return AverageValues(pQuad.UR.OutValue, pQuad.LR.OutValue);
        }
    }
}
