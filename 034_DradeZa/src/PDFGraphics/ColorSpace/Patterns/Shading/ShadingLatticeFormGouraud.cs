/*
 * Turns a lattice-form Gouraud shading into triangles for a TriangleRenderer. Parse reads the
 * number of vertices per row from the shading dictionary. ParseStream reads vertex records (a
 * coordinate, then one value per component domain) from the decompressed bit stream, treats them
 * as a grid of rows and builds two triangles per grid cell. Both FillPath overloads pass only a
 * bounding rectangle to Fill, which draws through the renderer once InitFill succeeds, so
 * ParseStream must have run before any fill.
 */
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    #region Free-Form Gouraud

    internal class ShadingLatticeFormGouraud : AShadingStream
    {
        private static string KEY_VERTICESPERROW = "VerticesPerRow";

        private TriangleRenderer m_oRenderer;

        /// <summary>
        /// Stays 0 when the key is absent or not a number, which makes ParseStream build no
        /// triangles.
        /// </summary>
        private int m_iVerticesPerRow;

        public ShadingLatticeFormGouraud(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
            : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
        }

        protected override void Parse()
        {
            // Parses Base properties
            base.Parse();

            // Parses Verties Per Row
            PDFNumber pVerticesPerRow = m_oDict[KEY_VERTICESPERROW] as PDFNumber;
            if (pVerticesPerRow != null)
            {
                m_iVerticesPerRow = pVerticesPerRow.ValueInt;
            }
        }

        protected override void ParseStream()
        {
            // The stream data is decompressed first; the reader then pulls bit-packed fields sized
            // by the base class's settings.
            BitStreamReader pBSR = new BitStreamReader(m_oStream.DeCompress(m_oPtrResolver));

            List<TriangleVertex> oVertices = new List<TriangleVertex>();
            while (!pBSR.EndOfStream)
            {
                TriangleVertex oVertex = default(TriangleVertex);

                oVertex.Coordinate = ReadCoordinate(pBSR);
                oVertex.Components = new float[m_oComponentDomains.Length];

                for (int iC = 0; iC < m_oComponentDomains.Length; iC++)
                {
                    oVertex.Components[iC] = ReadComponent(pBSR, iC);
                }

                // A vertex is kept only while more data follows it; when its read reaches the end
                // of the stream, OnEndOfStream is called and that record is not added.
                if (!pBSR.EndOfStream)
                {
                    oVertices.Add(oVertex);
                    OnValidStream();
                }
                else
                {
                    OnEndOfStream();
                }
            }
            pBSR.Close();

            // Create Indices
            List<int> m_oIndices = new List<int>();
            int iStart = 0;
            // Integer division gives the number of complete rows; vertices past the last complete
            // row get no triangles. Example: 10 vertices with 3 per row give 3 rows.
            int iCount = m_iVerticesPerRow > 0 ? oVertices.Count / m_iVerticesPerRow : 0;
            for (int i = 0; i < iCount - 1; i++)
            {
                for (int j = 0; j < m_iVerticesPerRow - 1; j++)
                {
                    // Each cell's upper-left triangle uses the vertex, its right neighbour and the
                    // vertex below. Example with 3 per row: the first cell gives (0,1,3) and then
                    // (1,4,3).
                    m_oIndices.Add(iStart + j);
                    m_oIndices.Add(iStart + j + 1);
                    m_oIndices.Add(iStart + j + m_iVerticesPerRow);

                    m_oIndices.Add(iStart + j + 1);
                    m_oIndices.Add(iStart + j + 1 + m_iVerticesPerRow);
                    m_oIndices.Add(iStart + j + m_iVerticesPerRow);
                }
                // move to the next row
                iStart += m_iVerticesPerRow;
            }

            // Vertices and indices are handed over together; the renderer colors the triangles
            // through Calculate and limits them to the shading's BBox.
            m_oRenderer = new TriangleRenderer(Calculate, m_rBBox);
            m_oRenderer.Vertices = oVertices;        // feeds the renderer with shared tringular data
            m_oRenderer.Indices = m_oIndices;
        }

        #region fill
        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            Fill(g, pBaseMatrix, pBounds, pDim, pDimValue);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            Fill(g, pBaseMatrix, pGraphicsPath.GetBounds(), pDim, pDimValue);
        }

        protected void Fill(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            int iWidth;
            int iHeight;
            float fPixelPerUnit;

            // InitFill may shrink pBounds and supplies the pixel size; when it fails, nothing is
            // drawn.
            if (!InitFill(g, ref pBounds, out iWidth, out iHeight, out fPixelPerUnit))
            {
                return;
            }

            m_oRenderer.Draw(g, pBounds, iWidth, iHeight, fPixelPerUnit, pDim, pDimValue);
        }

        #endregion
    }

    #endregion
}
