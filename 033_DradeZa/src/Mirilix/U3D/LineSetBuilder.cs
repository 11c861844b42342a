using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

using Mirilix.Framework.View.BB3D.Renderers;
using Mirilix.Framework.View.BB3D;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.U3D
{
    /// <summary>Builds a part 3d object from a meshdata</summary>
    internal class LineSetBuilder
    {
        #region Attributes

        private U3DBlockLineSet _u3dLineSetBlock;
        private U3DBuilder _builder;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pBuilder">U3DBuilder used</param>
        /// <param name="u3DBlockLineSet">U3D Block Line Set used</param>
        public LineSetBuilder(U3DBuilder pBuilder, U3DBlockLineSet u3DBlockLineSet)
        {
            _builder = pBuilder;
            _u3dLineSetBlock = u3DBlockLineSet;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the Line Set to a Part3DLines Object
        /// </summary>
        /// <param name="pRenderer">3d renderer used to build the mesh</param>
        /// <param name="pAnnotation3D">Parent element to be added to the tree</param>
        /// <param name="pMatrix44">Transform to be applied to the model</param>
        /// <param name="pModelVisible">Visiblity to be set for the model</param>
        /// <param name="pShaderList">List of Shaders assigned to the model</param>
        /// <returns>Part3DLines constructed using the Line Set</returns>
        internal APart3D BuildLineSet(A3DRenderer pRenderer, Annotation3D pAnnotation3D, BBMatrix44 pMatrix44, ModelVisible pModelVisible, List<Shader3D> pShaderList)
        {
            Part3DLines lineSet;

            // The part built for a block is cached, so a block referenced by several model nodes
            // is converted once and later uses reuse it through ConvertMatRendererToMatAnnoRender
            // with their own transform and visibility.
            if (_builder.LineSetDictionary.TryGetValue(_u3dLineSetBlock, out lineSet))
            {
                // A cached part that has been disposed cannot be reused, so it falls through and
                // is rebuilt, and the new part replaces its entry.
                if (lineSet.Disposed)
                    lineSet = null;

                if (lineSet != null)
                    return lineSet = lineSet.ConvertMatRendererToMatAnnoRender(pRenderer, pMatrix44, pModelVisible);
            }

            // Two vertices per line, so 3 lines give 6 entries; slots left unfilled after skipped
            // lines stay default.
            PositionColored[] positionColors = new PositionColored[_u3dLineSetBlock.LineSetDescription.LineCount * 2];

            // Colour carries over from one vertex to the next: it starts as black or the first
            // shader's diffuse colour, and each vertex without its own diffuse index reuses the
            // last colour set.
            int headColor = Color.Black.ToArgb();
            if (pShaderList != null && pShaderList.Count > 0)
                headColor = pShaderList[0].GetDiffuseColor(1.0f).ToArgb();

            int positionCount = _u3dLineSetBlock.Positions == null ? 0 : _u3dLineSetBlock.Positions.Count();
            int diffuseColorCount = _u3dLineSetBlock.DiffuseColors == null ? 0 : _u3dLineSetBlock.DiffuseColors.Count();

            int index = 0;
            foreach (U3DNewLineInfo lineInfo in _u3dLineSetBlock.LineInfo)
            {
                if (lineInfo == null)
                    continue;

                // Stops before writing past the array when LineInfo holds more entries than
                // LineCount declares.
                if (index + 1 >= positionColors.Length)
                    break;

                // A line with either position index out of range is dropped whole, so vertices
                // always stay in pairs.
                if (!IsInRange(lineInfo.FirstPositionIndex, positionCount) || !IsInRange(lineInfo.SecondPositionIndex, positionCount))
                    continue;

                if (lineInfo.HasDiffuseColors[0] && IsInRange(lineInfo.DiffuseColorIndices[0], diffuseColorCount))
                    headColor = _u3dLineSetBlock.DiffuseColors[lineInfo.DiffuseColorIndices[0]].ToArgb();
                positionColors[index++] = new PositionColored(_u3dLineSetBlock.Positions[lineInfo.FirstPositionIndex], headColor);

                if (lineInfo.HasDiffuseColors[1] && IsInRange(lineInfo.DiffuseColorIndices[1], diffuseColorCount))
                    headColor = _u3dLineSetBlock.DiffuseColors[lineInfo.DiffuseColorIndices[1]].ToArgb();
                positionColors[index++] = new PositionColored(_u3dLineSetBlock.Positions[lineInfo.SecondPositionIndex], headColor);
            }

            //Dispose of any Shader Colors
            if (pShaderList != null && pShaderList.Count > 0)
            {
                foreach (Shader3D shader in pShaderList)
                    shader.Dispose();
                pShaderList.Clear();
            }

            lineSet = new Part3DLines(pRenderer, pAnnotation3D, _u3dLineSetBlock.Name, positionColors, pMatrix44, pModelVisible);
            _builder.LineSetDictionary[_u3dLineSetBlock] = lineSet;

            return lineSet;
        }

        /// <summary>
        /// Takes a long so indices from the block are checked before being used against an int
        /// count.
        /// </summary>
        private static bool IsInRange(long pIndex, int pCount)
        {
            return pIndex >= 0 && pIndex < pCount;
        }

        #endregion
    }
}
