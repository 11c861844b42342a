/*
 * Holds one glyph's outline points for hinting. Each point has an original coordinate per axis, an
 * optional replacement in a per-axis dictionary, and a flag byte whose bits 64 and 128 mark its X
 * or Y coordinate as touched. Get*Coord returns the replacement when one exists and the original
 * otherwise, Set* and Touch* write replacements and raise the touched bit, and UnTouch* lowers
 * that bit again. InteroplateX/Y moves the untouched points of each contour according to the
 * touched points around them, and BurnNew copies every replacement back over the originals.
 */
using System.Collections.Generic;

namespace Mirilix.Fonts.TrueType.Table.Instructions
{
    internal class GlyfData
    {
        //********************
        private const byte X_POSITION_NEW = 64;
        private const byte Y_POSITION_NEW = 128;

        //********************
        private List<int> m_aXCoordsOriginal;
        private List<int> m_aYCoordsOriginal;

        //********************
        private Dictionary<int, int> m_aXCoordsAlt;
        private Dictionary<int, int> m_aYCoordsAlt;

        //********************
        private List<byte> m_aFlags;

        //********************
        private int m_iNumContours;
        /// <summary>
        /// Index of the last point of each contour, in ascending order; contour n runs from the
        /// previous end point plus one up to this value.
        /// </summary>
        private List<ushort> m_aEndPoints;

        //****************************************
        public GlyfData
            (
            List<int> pXCoords, List<int> pYCoords, List<byte> pFlags,
            int pNumContours, List<ushort> pEndPoints
            )
        {
            m_aXCoordsOriginal = pXCoords;
            m_aYCoordsOriginal = pYCoords;

            m_aXCoordsAlt = new Dictionary<int, int>();
            m_aYCoordsAlt = new Dictionary<int, int>();

            // The caller's flag list is stored as the same list object, so touched bits are set
            // directly in that list.
            m_aFlags = pFlags;

            m_iNumContours = pNumContours;
            m_aEndPoints = pEndPoints;
        }

        //****************************************
        public GlyfData(int pNumPoints)
        {
            // Builds a blank glyph of pNumPoints points, all at 0 with clear flags; m_iNumContours
            // stays 0 and there are no end points, so InteroplateX/Y loops over no contours on
            // such an instance.
            m_aXCoordsOriginal = new List<int>(pNumPoints);
            m_aYCoordsOriginal = new List<int>(pNumPoints);

            m_aXCoordsAlt = new Dictionary<int, int>();
            m_aYCoordsAlt = new Dictionary<int, int>();

            m_aFlags = new List<byte>(pNumPoints);

            m_aEndPoints = new List<ushort>();

            for (int i = 0; i < pNumPoints; ++i)
            {
                m_aXCoordsOriginal.Add(0);
                m_aYCoordsOriginal.Add(0);

                m_aFlags.Add(0);
            }
        }

        //****************************************
        public int GetXCoord(int pIndex)
        {
            return GetCoord(m_aXCoordsOriginal, m_aXCoordsAlt, pIndex);
        }

        //**********
        public int GetOriginalXCoord(int pIndex)
        {
            return m_aXCoordsOriginal[pIndex];
        }

        //**********
        /// <summary>
        /// Whereas TouchXCoord just sets the NEW flag when the point doesn't
        /// have one yet, this points flag is set every time this method is called.
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pCoord"></param>
        public void SetXCoord(int pIndex, int pCoord)
        {
            SetCoord(m_aXCoordsAlt, pIndex, pCoord, X_POSITION_NEW);
        }

        //**********
        public int GetYCoord(int pIndex)
        {
            return GetCoord(m_aYCoordsOriginal, m_aYCoordsAlt, pIndex);
        }

        //**********
        public int GetOriginalYCoord(int pIndex)
        {
            return m_aYCoordsOriginal[pIndex];
        }

        //**********
        /// <summary>
        /// Whereas TouchYCoord just sets the NEW flag when the point doesn't
        /// have one yet, this points flag is set every time this method is called.
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pCoord"></param>
        public void SetYCoord(int pIndex, int pCoord)
        {
            SetCoord(m_aYCoordsAlt, pIndex, pCoord, Y_POSITION_NEW);
        }

        //****************************************
        public void BurnNew()
        {
            foreach (int iPoint in m_aXCoordsAlt.Keys)
            {
                // Replacements become the new originals; the dictionaries and touched bits are
                // left in place, so reads return the same values afterwards and interpolation
                // still treats these points as touched.
                m_aXCoordsOriginal[iPoint] = m_aXCoordsAlt[iPoint];
            }

            foreach (int iPoint in m_aYCoordsAlt.Keys)
            {
                m_aYCoordsOriginal[iPoint] = m_aYCoordsAlt[iPoint];
            }
        }

        //****************************************
        /// <summary>
        /// Marks the point as having been modified in an Instruction, and sets the new coords for the point to its
        /// original coordinates.
        /// </summary>
        /// <param name="pIndex"></param>
        public void TouchXCoord(int pIndex)
        {
            // Only an untouched point gets its original copied in as its replacement; an already
            // touched point keeps whatever replacement it has.
            if (!UtilityChecksCoordOnlyParam(m_aXCoordsAlt, pIndex, X_POSITION_NEW))
            {
                SetCoord(m_aXCoordsAlt, pIndex, m_aXCoordsOriginal[pIndex], X_POSITION_NEW);
            }
        }

        //**********
        public void TouchYCoord(int pIndex)
        {
            if (!UtilityChecksCoordOnlyParam(m_aYCoordsAlt, pIndex, Y_POSITION_NEW))
            {
                SetCoord(m_aYCoordsAlt, pIndex, m_aYCoordsOriginal[pIndex], Y_POSITION_NEW);
            }
        }

        //**********
        private void SetCoord
            (
            Dictionary<int, int> paCoordsAlt,
            int pIndex,
            int pCoord,
            byte pFlagMask
            )
        {
            paCoordsAlt[pIndex] = pCoord;
            // The compound assignment reads the byte from the list, ORs in the mask and writes it
            // back; setting a bit that is already set changes nothing.
            m_aFlags[pIndex] |= pFlagMask;
        }

        //**********
        private bool UtilityChecksCoordOnlyParam
            (
            Dictionary<int, int> paCoordsAlt,
            int pIndex,
            byte pFlagMask
            )
        {
            // A point counts as touched only when it has a replacement and the axis bit is set;
            // the bit alone is not enough, which matters when the incoming flags already carry bit
            // 64 or 128.
            return (paCoordsAlt.ContainsKey(pIndex) && ((m_aFlags[pIndex] & pFlagMask) == pFlagMask));
        }

        //**********
        public void UnTouchXCoord(int pIndex)
        {
            if (UtilityChecksCoordOnlyParam(m_aXCoordsAlt, pIndex, X_POSITION_NEW))
            {
                // XOR clears the bit here because the check above proved it set; the replacement
                // entry stays, so GetXCoord still returns the moved value, but the point no longer
                // anchors interpolation.
                m_aFlags[pIndex] ^= X_POSITION_NEW;
            }
        }

        //**********
        public void UnTouchYCoord(int pIndex)
        {
            if (UtilityChecksCoordOnlyParam(m_aYCoordsAlt, pIndex, Y_POSITION_NEW))
            {
                m_aFlags[pIndex] ^= Y_POSITION_NEW;
            }
        }

        //**********
        private int GetCoord(List<int> paCoordsOriginal, Dictionary<int, int> paCoordsAlt, int pIndex)
        {
            int iCoord;

            if (paCoordsAlt.TryGetValue(pIndex, out iCoord))
            {
                return iCoord;
            }
            else
            {
                return paCoordsOriginal[pIndex];
            }
        }

        //**********
        public void InteroplateX()
        {
            Interoplate(m_aXCoordsOriginal, m_aXCoordsAlt, X_POSITION_NEW);
        }

        //**********
        public void InteroplateY()
        {
            Interoplate(m_aYCoordsOriginal, m_aYCoordsAlt, Y_POSITION_NEW);
        }

        //**********
        private void Interoplate
            (
            List<int> paCoordsOriginal, Dictionary<int, int> paCoordsAlt,
            byte pTouchFlag
            )
        {
            // One point cursor shared by all contours: each contour starts at the point after the
            // previous contour's end.
            int iPoint1 = 0;

            for (int iContour = 0; iContour < m_iNumContours; ++iContour)
            {
                int iStartContour = iPoint1;
                int iEndContour = m_aEndPoints[iContour];

                //**********
                while (iPoint1 <= iEndContour && !UtilityChecksCoordOnlyParam(paCoordsAlt, iPoint1, pTouchFlag))
                {
                    ++iPoint1;
                }

                //**********
                if (iPoint1 > iEndContour)
                {
                    continue;
                }

                //**********
                int iFirstTouched = iPoint1;
                int iPoint2 = iPoint1;
                ++iPoint1;

                for (; iPoint1 <= iEndContour; ++iPoint1)
                {
                    if (UtilityChecksCoordOnlyParam(paCoordsAlt, iPoint1, pTouchFlag))
                    {
                        // A gap only needs filling when at least one point lies between two
                        // consecutive touched points.
                        if ((iPoint1 - 1) > iPoint2)
                        {
                            InteroplateRange
                                (paCoordsOriginal, paCoordsAlt,
                                iPoint2 + 1, iPoint1 - 1,
                                iPoint2, iPoint1);
                        }

                        iPoint2 = iPoint1;
                    }
                }

                // The contour has a single touched point, so every other point in it is shifted by
                // that point's movement.
                if (iPoint2 == iFirstTouched)
                {
                    InteroplateAll
                        (paCoordsOriginal, paCoordsAlt,
                        iStartContour, iEndContour,
                        iPoint2);
                }
                else
                {
                    // The contour is closed, so the points after the last touched one and the
                    // points before the first touched one form one wrap-around gap, filled in two
                    // pieces with the last and first touched points as anchors; for a contour 0..5
                    // touched at 2 and 4, point 5 and then points 0 and 1 are filled between
                    // anchors 4 and 2.
                    if (iPoint2 < iEndContour)
                    {
                        InteroplateRange
                            (paCoordsOriginal, paCoordsAlt,
                            iPoint2 + 1, iEndContour,
                            iPoint2, iFirstTouched);
                    }

                    if (iFirstTouched > iStartContour)
                    {
                        InteroplateRange
                            (paCoordsOriginal, paCoordsAlt,
                            iStartContour, iFirstTouched - 1,
                            iPoint2, iFirstTouched);
                    }
                }
            }
        }

        //**********
        /// <summary>
        ///             pPointOne
        ///                 |
        ///                 V
        /// contour: .......X---.?........X----.?---.?---X................
        ///                         ^              ^
        ///                         |              pPointTwo
        ///                         pCur
        /// </summary>
        private void InteroplateRange
            (
            List<int> pCoordsOriginal, Dictionary<int, int> pCoordsAlt,
            int pCur, int pLast, int pPointOne, int pPointTwo
            )
        {
            // Both anchors are touched, so both have replacements. Points whose original lies
            // outside the anchors' original span move like the nearer anchor, and points inside
            // are placed linearly between the anchors' new positions. Example: front 100→120, back
            // 300→340; a point at 50 becomes 70, one at 350 becomes 390, and one at 200 becomes
            // 120 + Div(Mul(100, 220), 200) = 120 + Div(343, 200) = 229.
            int iFrontCoord = pCoordsOriginal[pPointOne];
            int iFrontAltCoord = pCoordsAlt[pPointOne];

            int iBackCoord = pCoordsOriginal[pPointTwo];
            int iBackAltCoord = pCoordsAlt[pPointTwo];

            int iFrontDelta = iFrontAltCoord - iFrontCoord;
            int iBackDelta = iBackAltCoord - iBackCoord;

            // Results go into the replacement dictionary without setting the touched bit, so
            // interpolated points do not act as anchors in a later pass.
            for (int i = pCur; i <= pLast; ++i)
            {
                int iOriginal = pCoordsOriginal[i];

                if (iFrontCoord == iBackCoord)
                {
                    // The anchors share one original coordinate, so there is no ratio to use; the
                    // point moves by the average of the two shifts, for example shifts of 20 and
                    // 40 give Mul(60, 32) = 30.
                    pCoordsAlt[i] = iOriginal + FixedPoint.MulF26Dot6(iFrontDelta + iBackDelta, FixedPoint.FloatToF26Dot6(0.5f));
                    continue;
                }

                // The comparisons are mirrored so the lower and the higher anchor are handled the
                // same way, whichever of them comes first along the contour.
                if (iFrontCoord < iBackCoord)
                {
                    if (iOriginal <= iFrontCoord)
                    {
                        pCoordsAlt[i] = iOriginal + iFrontDelta;
                        continue;
                    }

                    if (iOriginal >= iBackCoord)
                    {
                        pCoordsAlt[i] = iOriginal + iBackDelta;
                        continue;
                    }
                }
                else
                {
                    if (iOriginal <= iBackCoord)
                    {
                        pCoordsAlt[i] = iOriginal + iBackDelta;
                        continue;
                    }

                    if (iOriginal >= iFrontCoord)
                    {
                        pCoordsAlt[i] = iOriginal + iFrontDelta;
                        continue;
                    }
                }

                // Mul followed by Div roughly cancels the two 6-bit shifts, leaving frontNew +
                // (original - frontOriginal) * (backNew - frontNew) / (backOriginal -
                // frontOriginal); the intermediate right shift drops low bits, which is why the
                // example above gives 229 rather than 230.
                pCoordsAlt[i] = iFrontAltCoord + FixedPoint.DivF26Dot6(FixedPoint.MulF26Dot6((iOriginal - iFrontCoord), (iBackAltCoord - iFrontAltCoord)), (iBackCoord - iFrontCoord));
            }
        }

        //**********
        /// <summary>
        /// Shifts all points (!= pRef) by the change in the values of pRef.
        /// </summary>
        private void InteroplateAll
            (
            List<int> pCoordsOriginal, Dictionary<int, int> pCoordsAlt,
            int pStart, int pEnd, int pRef
            )
        {
            // Example: the reference moved from 100 to 112, so the delta is 12 and a point at 40
            // gets a replacement of 52, while the reference keeps its own value.
            int iRefOriginalCoord = pCoordsOriginal[pRef];
            int iRefAltCoord = pCoordsAlt[pRef];

            int iDelta = iRefAltCoord - iRefOriginalCoord;

            for (int i = pStart; i <= pEnd; ++i)
            {
                if (i != pRef)
                {
                    int iCurOriginalCoord = pCoordsOriginal[i];

                    int iCurAltCoord = iCurOriginalCoord + iDelta;
                    pCoordsAlt[i] = iCurAltCoord;
                }
            }
        }
    }
}
