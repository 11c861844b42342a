/*
 * Adaptively samples a four-cornered parameter patch, returning an ordered loop of boundary points
 * and a set of interior points. Nine seed points, namely the corners, the edge midpoints and the
 * centre, form four quads. Each pass checks every quad's centre against the average of its corners
 * and splits a deviating quad into two or four for the next pass. Points are shared through a
 * comparer-keyed dictionary, so neighbouring quads reuse edge midpoints. A new point lying between
 * two adjacent boundary points is spliced into the boundary loop. Subclasses supply evaluation,
 * averaging and the accuracy test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.Meshing
{
    public abstract class AAdaptiveSurfaceEvaluator<INPUT, OUTPUT>
    {
        /// <summary>
        /// Decides when two parameters are the same point; both dictionaries use it, so a shared
        /// edge resolves to a single SurfacePoint.
        /// </summary>
        EqualityComparer<INPUT> m_oComparer;
        /// <summary>
        /// Refinement stops once a pass yields at least this many quads; the check runs only
        /// between passes, so with a cap of 100, a pass starting from 64 quads can still produce up
        /// to 256.
        /// </summary>
        int m_iMaxQuadCount;
        protected abstract OUTPUT EvaluateParameter(INPUT pParameter);
        protected abstract INPUT AverageParameters(INPUT pParameterA, INPUT pParameterB);
        protected abstract INPUT AverageParameters(INPUT pParameterA, INPUT pParameterB, INPUT pParameterC, INPUT pParameterD);
        protected abstract OUTPUT AverageValues(OUTPUT pValueA, OUTPUT pValueB);
        protected abstract OUTPUT AverageValues(OUTPUT pValueA, OUTPUT pValueB, OUTPUT pValueC, OUTPUT pValueD);
        /// <summary>
        /// Should return true when the evaluated value differs too much from the interpolated one;
        /// every split and boundary decision in EvaluateToPoints goes through it.
        /// </summary>
        protected abstract bool PointIsInaccurate(OUTPUT pRealValue, OUTPUT pCurrentValue);

        public AAdaptiveSurfaceEvaluator(EqualityComparer<INPUT> pComparer, int pMaxQuadCount = int.MaxValue)
        {
            m_oComparer = pComparer;
            m_iMaxQuadCount = pMaxQuadCount;
        }
        public void EvaluateToPoints(INPUT pLL, INPUT pLR, INPUT pUL, INPUT pUR, 
            out List<SurfacePoint> pBorderPointsLoop, out List<SurfacePoint> pInteriorPoints)
        {
            List<INPUT> oInputs = new List<INPUT>(8);

            // Seeds run anticlockwise from LL: LL, the LL–LR midpoint, LR, the LR–UR midpoint, UR,
            // the UL–UR midpoint, UL and the LL–UL midpoint, with the centre last at index 8.
            oInputs.Add(pLL);
            oInputs.Add(this.AverageParameters(pLL, pLR));
            oInputs.Add(pLR);
            oInputs.Add(this.AverageParameters(pLR, pUR));
            oInputs.Add(pUR);
            oInputs.Add(this.AverageParameters(pUL, pUR));
            oInputs.Add(pUL);
            oInputs.Add(this.AverageParameters(pLL, pUL));
            oInputs.Add(this.AverageParameters(pLL, pLR, pUL, pUR));

            // oBorderPoints ends up holding every point created, not only boundary ones, because
            // the four-argument ValuesForInput appends each new point to it; it is filtered into
            // the interior list at the end.
            List<SurfacePoint> oBorderPoints = oInputs.Select((x) => ValuesForInput(x)).ToList();

            LinkedList<SurfacePoint> oOrderedPoints = new LinkedList<SurfacePoint>();            
            Dictionary<INPUT, LinkedListNode<SurfacePoint>> dBorderInputs = new Dictionary<INPUT, LinkedListNode<SurfacePoint>>(m_oComparer);

            int i = 0;
            // Count is 9 here, so only indices 0 to 7 enter the loop and the centre stays off the
            // boundary; a repeated seed parameter, such as LL equal to LR, makes Add throw.
            for (i = 0; i < oBorderPoints.Count -1; i++)
            {
                var oPoint = oBorderPoints[i];
                oOrderedPoints.AddLast(oPoint);
                dBorderInputs.Add(oPoint.ParameterValue, oOrderedPoints.Last);
            }

            List<Quad> oQuads = new List<Quad>();
            // Quad takes corners in LL, LR, UR, UL order, so the first quad has LL=0, LR=1, UR=8
            // (the centre) and UL=7; the four quads together tile the patch around the centre.
            oQuads.Add(new Quad(oBorderPoints[0], oBorderPoints[1], oBorderPoints[8], oBorderPoints[7]));
            oQuads.Add(new Quad(oBorderPoints[1], oBorderPoints[2], oBorderPoints[3], oBorderPoints[8]));
            oQuads.Add(new Quad(oBorderPoints[8], oBorderPoints[3], oBorderPoints[4], oBorderPoints[5]));
            oQuads.Add(new Quad(oBorderPoints[7], oBorderPoints[8], oBorderPoints[5], oBorderPoints[6]));

            // Registers the seeds so later ValuesForInput calls reuse them instead of creating
            // copies; as in the loop above, a repeated parameter throws here.
            Dictionary<INPUT, SurfacePoint> dPointDictionary = new Dictionary<INPUT, SurfacePoint>(m_oComparer)
            {
                { oBorderPoints[0].ParameterValue, oBorderPoints[0] },
                { oBorderPoints[1].ParameterValue, oBorderPoints[1] },
                { oBorderPoints[2].ParameterValue, oBorderPoints[2] },
                { oBorderPoints[3].ParameterValue, oBorderPoints[3] },
                { oBorderPoints[4].ParameterValue, oBorderPoints[4] },
                { oBorderPoints[5].ParameterValue, oBorderPoints[5] },
                { oBorderPoints[6].ParameterValue, oBorderPoints[6] },
                { oBorderPoints[7].ParameterValue, oBorderPoints[7] },
                { oBorderPoints[8].ParameterValue, oBorderPoints[8] },
            };

            // Each pass replaces the quad list with the quads produced by splitting. Accurate
            // quads produce none, so the loop ends when every quad passes or the cap is reached.
            while (oQuads.Count > 0 && oQuads.Count < m_iMaxQuadCount) 
            {
                List<Quad> oNewQuads = new List<Quad>();
                foreach (Quad oQuad in oQuads)
                {
                    // oTopInput is the LL–LR midpoint, oLeftInput the LL–UL midpoint, oBottomInput
                    // the UR–LR midpoint, oRightInput the UL–UR midpoint and oMidInput the average
                    // of all four corners.
                    INPUT oTopInput = GetPointRightInput(oQuad),
                        oLeftInput = GetPointBottomInput(oQuad),
                        oBottomInput = GetPointLeftInput(oQuad),
                        oRightInput = GetPointTopInput(oQuad),
                        oMidInput = GetMiddleInput(oQuad);

                    // oMidPoint is the evaluated centre value; oMidActualPoint is the unweighted
                    // average of the four corner outputs.
                    OUTPUT oMidPoint = EvaluateParameter(oMidInput),
                        oMidActualPoint = GetPointForQuad(oQuad);
                    // Only a quad whose centre deviates from its corner average is split;
                    // otherwise it leaves refinement, but its edges are still checked in the else
                    // branch.
                    if (PointIsInaccurate(oMidPoint, oMidActualPoint))
                    {
                        OUTPUT oTopPoint = EvaluateParameter(oTopInput),
                            oLeftPoint = EvaluateParameter(oLeftInput),
                            oBottomPoint = EvaluateParameter(oBottomInput),
                            oRightPoint = EvaluateParameter(oRightInput);

                        // This bitmask marks edges whose midpoint deviates from the average of the
                        // edge's ends: 1 for LL–LR, 2 for LL–UL, 4 for UR–LR and 8 for UL–UR. If
                        // only the LL–LR edge curves, the mask is 1.
                        int iValidSplits = 0;
                        if (PointIsInaccurate(oTopPoint, GetPointRightSplit(oQuad)))
                        {
                            iValidSplits |= 1;
                        }
                        if (PointIsInaccurate(oLeftPoint, GetPointLowerSplit(oQuad)))
                        {
                            iValidSplits |= 2;
                        }
                        if (PointIsInaccurate(oBottomPoint, GetPointLeftSplit(oQuad)))
                        {
                            iValidSplits |= 4;
                        }
                        if (PointIsInaccurate(oRightPoint, GetPointUpperSplit(oQuad)))
                        {
                            iValidSplits |= 8;
                        }

                        // ValuesForInput returns the existing point when a neighbour already
                        // created this parameter, so Ignore is set on the shared instance and
                        // affects every quad and output list holding it; an ignored midpoint still
                        // serves as a quad corner.
                        SurfacePoint oTop = ValuesForInput(oTopInput, oTopPoint, oBorderPoints, dPointDictionary);
                        if ((iValidSplits & 1) == 0)
                        {
                            oTop.Ignore = true;
                        }
                        // oTop is spliced into the loop only when LL and LR are both boundary
                        // points and it is not there yet. The loop runs from LL to LR along this
                        // edge, so inserting before LR places it between them.
                        if (dBorderInputs.ContainsKey(oQuad.LL.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.LR.ParameterValue, out LinkedListNode<SurfacePoint> oRightNode) &&
                            !dBorderInputs.ContainsKey(oTopInput))
                        {
                            dBorderInputs.Add(oTopInput, oOrderedPoints.AddBefore(oRightNode, oTop));
                        }

                        SurfacePoint oLeft = ValuesForInput(oLeftInput, oLeftPoint, oBorderPoints, dPointDictionary);
                        if ((iValidSplits & 2) == 0)
                        {
                            oLeft.Ignore = true;
                        }
                        if (dBorderInputs.ContainsKey(oQuad.UL.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.LL.ParameterValue, out LinkedListNode<SurfacePoint> oBottomNode) &&
                            !dBorderInputs.ContainsKey(oLeftInput))
                        {
                            // The loop runs from UL to LL along this edge, so the point goes
                            // before LL. When LL is the head node, the new point becomes the head,
                            // which still lies between UL at the tail and LL when read as a loop.
                            dBorderInputs.Add(oLeftInput, oOrderedPoints.AddBefore(oBottomNode, oLeft));
                        }

                        SurfacePoint oBottom = ValuesForInput(oBottomInput, oBottomPoint, oBorderPoints, dPointDictionary);
                        if ((iValidSplits & 4) == 0)
                        {
                            oBottom.Ignore = true;
                        }
                        if (dBorderInputs.ContainsKey(oQuad.LR.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.UR.ParameterValue, out LinkedListNode<SurfacePoint> oTopNode) &&
                            !dBorderInputs.ContainsKey(oBottomInput))
                        {
                            // The loop runs from LR to UR along this edge, so the point goes
                            // before UR.
                            dBorderInputs.Add(oBottomInput, oOrderedPoints.AddBefore(oTopNode, oBottom));
                        }

                        SurfacePoint oRight = ValuesForInput(oRightInput, oRightPoint, oBorderPoints, dPointDictionary);
                        if ((iValidSplits & 8) == 0)
                        {
                            oRight.Ignore = true;
                        }
                        if (dBorderInputs.ContainsKey(oQuad.UR.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.UL.ParameterValue, out LinkedListNode<SurfacePoint> oLeftNode) &&
                            !dBorderInputs.ContainsKey(oRightInput))
                        {
                            // The loop runs from UR to UL along this edge, so the point goes
                            // before UL.
                            dBorderInputs.Add(oRightInput, oOrderedPoints.AddBefore(oLeftNode, oRight));
                        }

                        // If the centre matches the average of the LL–LR and UL–UR midpoints, one
                        // cut through those midpoints is enough, and the quad splits in two.
                        // Otherwise the perpendicular cut is tried, and only if both fail are four
                        // quads made around the centre.
                        if (!PointIsInaccurate(oMidPoint, AverageValues(oRightPoint, oTopPoint)))
                        {
                            // Corner order stays LL, LR, UR, UL: the left half keeps LL and UL,
                            // and the right half keeps LR and UR.
                            oNewQuads.Add(new Quad(oQuad.LL, oTop, oRight, oQuad.UL));
                            oNewQuads.Add(new Quad(oTop, oQuad.LR, oQuad.UR, oRight));
                        }
                        else if (!PointIsInaccurate(oMidPoint, AverageValues(oLeftPoint, oBottomPoint)))
                        {
                            // The upper half keeps UR and UL, and the lower half keeps LL and LR.
                            oNewQuads.Add(new Quad(oLeft, oBottom, oQuad.UR, oQuad.UL));
                            oNewQuads.Add(new Quad(oQuad.LL, oQuad.LR, oBottom, oLeft));
                        }
                        else
                        {
                            // The centre is stored as a point only in the four-way case; after a
                            // two-way split it is not part of the output.
                            SurfacePoint oMid = ValuesForInput(oMidInput, oMidPoint, oBorderPoints, dPointDictionary);
                            oNewQuads.Add(new Quad(oQuad.LL, oTop, oMid, oLeft));
                            oNewQuads.Add(new Quad(oTop, oQuad.LR, oBottom, oMid));
                            oNewQuads.Add(new Quad(oMid, oBottom, oQuad.UR, oRight));
                            oNewQuads.Add(new Quad(oLeft, oMid, oRight, oQuad.UL));
                        }
                    }
                    else
                    {
                        // An accurate quad still has its edge midpoints tested, in the order
                        // UL–UR, LL–UL, UR–LR, LL–LR. A deviating midpoint becomes a point,
                        // joining the loop if it is on the boundary, without splitting this quad.
                        // A neighbour that later creates the same parameter gets this point from
                        // the dictionary.
                        OUTPUT oMidPoint2 = EvaluateParameter(oRightInput);
                        if (PointIsInaccurate(oMidPoint2, GetPointUpperSplit(oQuad)))
                        {
                            SurfacePoint oTocRight = ValuesForInput(oRightInput, oMidPoint2, oBorderPoints, dPointDictionary);
                            if (dBorderInputs.ContainsKey(oQuad.UR.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.UL.ParameterValue, out LinkedListNode<SurfacePoint> oLeftNode) &&
                            !dBorderInputs.ContainsKey(oRightInput))
                            {
                                dBorderInputs.Add(oRightInput, oOrderedPoints.AddBefore(oLeftNode, oTocRight));
                            }
                        }

                        OUTPUT oMidPoint3 = EvaluateParameter(oLeftInput);
                        if (PointIsInaccurate(oMidPoint3, GetPointLowerSplit(oQuad)))
                        {
                            SurfacePoint oTocLeft = ValuesForInput(oLeftInput, oMidPoint3, oBorderPoints, dPointDictionary);
                            if (dBorderInputs.ContainsKey(oQuad.UL.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.LL.ParameterValue, out LinkedListNode<SurfacePoint> oBottomNode) &&
                            !dBorderInputs.ContainsKey(oLeftInput))
                            {
                                dBorderInputs.Add(oLeftInput, oOrderedPoints.AddBefore(oBottomNode, oTocLeft));
                            }
                        }

                        OUTPUT oMidPoint4 = EvaluateParameter(oBottomInput);
                        if (PointIsInaccurate(oMidPoint4, GetPointLeftSplit(oQuad)))
                        {
                            SurfacePoint oTocBottom = ValuesForInput(oBottomInput, oMidPoint4, oBorderPoints, dPointDictionary);
                            if (dBorderInputs.ContainsKey(oQuad.LR.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.UR.ParameterValue, out LinkedListNode<SurfacePoint> oTopNode) &&
                            !dBorderInputs.ContainsKey(oBottomInput))
                            {
                                dBorderInputs.Add(oBottomInput, oOrderedPoints.AddBefore(oTopNode, oTocBottom));
                            }
                        }

                        OUTPUT oMidPoint5 = EvaluateParameter(oTopInput);
                        if (PointIsInaccurate(oMidPoint5, GetPointRightSplit(oQuad)))
                        {
                            SurfacePoint oTocTop = ValuesForInput(oTopInput, oMidPoint5, oBorderPoints, dPointDictionary);
                            if (dBorderInputs.ContainsKey(oQuad.LL.ParameterValue) &&
                            dBorderInputs.TryGetValue(oQuad.LR.ParameterValue, out LinkedListNode<SurfacePoint> oRightNode) &&
                            !dBorderInputs.ContainsKey(oTopInput))
                            {
                                dBorderInputs.Add(oTopInput, oOrderedPoints.AddBefore(oRightNode, oTocTop));
                            }
                        }
                    }
                }
                // Accurate quads are not carried over, so each pass revisits only quads produced
                // by the last split.
                oQuads = oNewQuads;
            }

            // Interior points are all created points that are neither ignored nor on the boundary
            // loop; the centre seed lands here unless flagged.
            pInteriorPoints = oBorderPoints.Where((p) => !p.Ignore && !dBorderInputs.ContainsKey(p.ParameterValue)).ToList();
            LinkedList<SurfacePoint> oAllBorderPoints = oOrderedPoints;
            // The loop starts at LL and runs through LR, UR and UL, with inserted points in edge
            // order; ignored midpoints are dropped.
            pBorderPointsLoop = oAllBorderPoints.Where((p) => !p.Ignore).ToList();
        }

        /// <summary>
        /// Runs EvaluateToPoints and keeps only the output values, in the same order.
        /// </summary>
        public void Evaluate(INPUT pLL, INPUT pLR, INPUT pUL, INPUT pUR, out List<OUTPUT> pBorderValuesLoop, out List<OUTPUT> pInteriorValues) 
        {
            List<SurfacePoint> oBorderPoints, oInteriorPoints;
            EvaluateToPoints(pLL, pLR, pUL, pUR, out oBorderPoints, out oInteriorPoints);
            pBorderValuesLoop = oBorderPoints.Select((p) => p.OutValue).ToList();
            pInteriorValues = oInteriorPoints.Select((p) => p.OutValue).ToList();
        }


        /// <summary>
        /// Returns the point already stored for this parameter, or creates one, registers it and
        /// appends it to the all-points list; pOut is unused when the point already exists.
        /// </summary>
        private SurfacePoint ValuesForInput(INPUT pInput, OUTPUT pOut, List<SurfacePoint> pBorderPoints, 
            Dictionary<INPUT, SurfacePoint> pPointDictionary)
        {
            SurfacePoint oOut;
            if (!pPointDictionary.TryGetValue(pInput, out oOut))
            {
                oOut = new SurfacePoint(pInput, pOut);
                pPointDictionary.Add(pInput, oOut);
                pBorderPoints.Add(oOut);
            }
            return oOut;
        }

        /// <summary>
        /// This corner average is the prediction that the real centre value is tested against.
        /// </summary>
        private OUTPUT GetPointForQuad(Quad pSource)
        {
            return AverageValues(pSource.LL.OutValue, pSource.LR.OutValue, pSource.UR.OutValue, pSource.UL.OutValue);
        }

        private INPUT GetMiddleInput(Quad pSource)
        {
            return AverageParameters(pSource.LL.ParameterValue, pSource.LR.ParameterValue, pSource.UR.ParameterValue, pSource.UL.ParameterValue);
        }

        /// <summary>
        /// Each Split helper averages the outputs at an edge's ends and pairs with the Input helper
        /// for that edge: RightSplit with RightInput (LL–LR), LowerSplit with BottomInput (LL–UL),
        /// LeftSplit with LeftInput (UR–LR) and UpperSplit with TopInput (UL–UR).
        /// </summary>
        private OUTPUT GetPointRightSplit(Quad pSource)
        {
            return AverageValues(pSource.LL.OutValue, pSource.LR.OutValue);
        }

        private INPUT GetPointRightInput(Quad pSource)
        {
            return AverageParameters(pSource.LL.ParameterValue, pSource.LR.ParameterValue);
        }

        private OUTPUT GetPointLowerSplit(Quad pSource)
        {
            return AverageValues(pSource.LL.OutValue, pSource.UL.OutValue);
        }

        private INPUT GetPointBottomInput(Quad pSource)
        {
            return AverageParameters(pSource.LL.ParameterValue, pSource.UL.ParameterValue);
        }

        private INPUT GetPointLeftInput(Quad pSource)
        {
            return AverageParameters(pSource.UR.ParameterValue, pSource.LR.ParameterValue);
        }

        private INPUT GetPointTopInput(Quad pSource)
        {
            return AverageParameters(pSource.UL.ParameterValue, pSource.UR.ParameterValue);
        }

        private OUTPUT GetPointUpperSplit(Quad pSource)
        {
            return AverageValues(pSource.UL.OutValue, pSource.UR.OutValue);
        }

        private OUTPUT GetPointLeftSplit(Quad pSource)
        {
            return AverageValues(pSource.UR.OutValue, pSource.LR.OutValue);
        }

        /// <summary>
        /// Evaluates without caching; it is used only for the nine seeds, which are added to the
        /// dictionary separately afterwards.
        /// </summary>
        private SurfacePoint ValuesForInput(INPUT pInput)
        {
            return new SurfacePoint(pInput, EvaluateParameter(pInput));
        }


        /// <summary>
        /// Ignore marks an edge midpoint that was created but judged unneeded; it is excluded from
        /// both output lists.
        /// </summary>
        public class SurfacePoint
        {
            public INPUT ParameterValue;
            public OUTPUT OutValue;
            public bool Ignore;

            public SurfacePoint(INPUT pParameterValue, OUTPUT pOutValue)
            {
                ParameterValue = pParameterValue;
                OutValue = pOutValue;
                Ignore = false;
            }

            public override string ToString()
            {
                return "Point [OV:" + OutValue.ToString() + ", p:" + ParameterValue.ToString() + "]" + 
                    (Ignore ? " Ignored" : "");
            }
        }

        /// <summary>
        /// The constructor takes corners anticlockwise as LL, LR, UR, UL, and every Quad built
        /// above follows that order.
        /// </summary>
        class Quad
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
    }
}
