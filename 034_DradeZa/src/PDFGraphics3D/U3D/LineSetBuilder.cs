using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.U3D
{
    /// <summary>
    /// Builds line sets
    /// </summary>
    class LineSetBuilder
    {
        /// <summary>
        /// The current line set
        /// </summary>
        U3DBlockLineSet m_oLineSet;

        /// <summary>
        /// The builder
        /// </summary>
        U3DBuilder m_oBuilder;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pBuilder"></param>
        /// <param name="u3DBlockLineSet"></param>
        public LineSetBuilder(U3DBuilder pBuilder, U3DBlockLineSet u3DBlockLineSet)
        {
            m_oBuilder = pBuilder;
            m_oLineSet = u3DBlockLineSet;
        }

        /// <summary>
        /// Build the line set part
        /// </summary>
        /// <param name="pRenderer"></param>
        /// <param name="pAnnotation3D"></param>
        /// <param name="pVisibility"></param>
        /// <param name="pShaderList"></param>
        /// <returns></returns>
        internal APart3D BuildPart(A3DRenderer pRenderer, Annotation3D pAnnotation3D, ModelVisible pVisibility, List<Shader3D> pShaderList)
        {
            //First see if we already have this part
            Part3DLines oPart;
            // A cached part is cloned only while it still has renderers. One with none is rebuilt
            // from the line set instead.
            if (m_oBuilder.LineSetDictionary.TryGetValue(m_oLineSet, out oPart))
            {
                if (!oPart.Renderers.Any())
                {
                    //something's wrong, we must have a new renderer. Reset to null so we can set up a new Part3DLines
                    oPart = null;
                }
                if (oPart != null)
                {
                    //Do quicker clone
                    return oPart.Clone(pRenderer, pVisibility);
                }
            }

            int nLineInfoCount = m_oLineSet.LineInfo.Count();
            // Only lines covered by both the declared count and the LineInfo entries are built. A
            // declared count of 5 with 3 entries gives 3 lines and 6 vertices.
            long nLineCount = Math.Min((long)m_oLineSet.LineSetDescription.LineCount, (long)nLineInfoCount);
            if (nLineCount < 0)
            {
                nLineCount = 0;
            }
            int nPositionCount = m_oLineSet.Positions != null ? m_oLineSet.Positions.Count() : 0;
            int nDiffuseColorCount = m_oLineSet.DiffuseColors != null ? m_oLineSet.DiffuseColors.Count() : 0;
            // Each line takes two vertices. Slots for skipped lines stay at their default value at
            // the end of the array.
            PositionColored[] arrVertices = new PositionColored[nLineCount * 2];
            // nColor carries over between vertices and lines. A vertex without a valid diffuse
            // colour takes the last colour set, starting from the first shader's colour, or black
            // when there are no shaders.
            int nColor = Mirilix.Core.Graphics.BBColor.Black.ToArgb();
            if (pShaderList != null && pShaderList.Count > 0)
            {
                nColor = pShaderList[0].GetColor(1.0f).ToArgb();
            }
            int nVertex = 0;
            foreach (var oLine in m_oLineSet.LineInfo)
            {
                if (oLine == null)
                {
                    continue;
                }
                // Stops once the array has no room for another full pair, so a line is never half
                // written.
                if (nVertex + 1 >= arrVertices.Length)
                {
                    break;
                }
                // Lines whose position indices fall outside Positions are dropped whole. The
                // indices are widened to long before the range check.
                if (!IsInRange((long)oLine.FirstPositionIndex, nPositionCount) || !IsInRange((long)oLine.SecondPositionIndex, nPositionCount))
                {
                    continue;
                }
                // An out-of-range colour index is ignored rather than failing, and the previous
                // colour is kept.
                if (oLine.HasDiffuseColors[0] && IsInRange((long)oLine.DiffuseColorIndices[0], nDiffuseColorCount))
                {
                    nColor = m_oLineSet.DiffuseColors[(int)oLine.DiffuseColorIndices[0]].ToArgb();
                }
                arrVertices[nVertex++] = new PositionColored(m_oLineSet.Positions[(int)oLine.FirstPositionIndex], nColor);
                if (oLine.HasDiffuseColors[1] && IsInRange((long)oLine.DiffuseColorIndices[1], nDiffuseColorCount))
                {
                    nColor = m_oLineSet.DiffuseColors[(int)oLine.DiffuseColorIndices[1]].ToArgb();
                }
                arrVertices[nVertex++] = new PositionColored(m_oLineSet.Positions[(int)oLine.SecondPositionIndex], nColor);
            }
            // The name is read through the U3DBlock base type.
            oPart = new Part3DLines(pRenderer, ((U3DBlock)m_oLineSet).Name, arrVertices, pVisibility, pShaderList);

            //Cache the part for when we need it again
            m_oBuilder.LineSetDictionary[m_oLineSet] = oPart;
            return oPart;
        }

        /// <summary>
        /// Checks whether an index lies within a collection of the given size
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nCount"></param>
        /// <returns></returns>
        private static bool IsInRange(long nIndex, int nCount)
        {
            return nIndex >= 0 && nIndex < nCount;
        }
    }
}
