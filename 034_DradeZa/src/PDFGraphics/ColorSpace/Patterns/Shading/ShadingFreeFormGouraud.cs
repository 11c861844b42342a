using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// One free-form vertex: its edge flag from the stream, together with its position and colour
    /// components.
    /// </summary>
#if REPEATED_DECLARATION // type GouraudVertex repeats the copy kept in 086_DradeZa/src/PDFGraphics/ColorSpace/Patterns/Shading/GouraudVertex.cs
    internal struct GouraudVertex
    {
        public byte EdgeFlag;
        public TriangleVertex Vertex;

        public override string ToString()
        {
            return EdgeFlag.ToString() + " " + Vertex.ToString();
        }
    }
#endif // REPEATED_DECLARATION

    /// <summary>
    /// Type 4 shading: the stream lists vertices, and each vertex's edge flag says whether it
    /// starts a new triangle or extends the previous one.
    /// </summary>
    internal class ShadingFreeFormGouraud : AShadingStream
    {
        private TriangleRenderer m_oRenderer;

        public ShadingFreeFormGouraud(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream) : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
        }

        protected override void ParseStream()
        {
            var reader = new BitStreamReader(m_oStream.DeCompress(m_oPtrResolver));
            var gVert = new List<GouraudVertex>();
            List<int> indices;

            while (!reader.EndOfStream)
            {
                var vertex = new GouraudVertex();
                vertex.EdgeFlag = ReadEdgeFlag(reader);
                vertex.Vertex = new TriangleVertex();
                vertex.Vertex.Coordinate = ReadCoordinate(reader);
                vertex.Vertex.Components = new float[m_oComponentDomains.Length];
                for (int j = 0; j < m_oComponentDomains.Length; j++)
                {
                    vertex.Vertex.Components[j] = ReadComponent(reader, j);
                }

                // A vertex whose read reaches the end of the stream counts as incomplete and is
                // dropped.
                if (!reader.EndOfStream)
                {
                    gVert.Add(vertex);
                    OnValidStream();
                }
                else
                {
                    OnEndOfStream();
                }
            }
            reader.Close();

            indices = new List<int>();
            for (int i = 0; i < gVert.Count; i++)
            {
                var flags = gVert[i].EdgeFlag;
                //A new triangle needs two more vertices after this one
                if (flags == 0 && i + 2 >= gVert.Count)
                    break;
                //Continuing a strip needs a previous triangle
                if ((flags == 1 || flags == 2) && indices.Count < 3)
                    continue;
                switch (flags)
                {
                    //Always insert a completely new triangle
                    case 0:
                        indices.Add(i);
                        // The pre-increments consume the next two vertices, so the loop goes on
                        // after this triangle.
                        indices.Add(++i);
                        indices.Add(++i);
                        break;
                    //Use this one plus the two lowest indices of the previous triangle in order
                    //This assumes that the latest two vertices didn't change the orientation or location of the triangle
                    case 1:
                        {
                            // The last triangle's indices are sorted, so the continuation picks
                            // vertices by their position in the stream, not by the order they
                            // appear in the triangle.
                            var range = indices.GetRange(indices.Count - 3, 3);
                            range.Sort();
                            indices.Add(range[1]);
                            indices.Add(range[2]);
                            indices.Add(i);
                        }
                        break;
                    //Use this one plus the highest and third vertices
                    //This assumes that the second and third vertices didn't change the orientation or location of the triangle
                    case 2:
                        {
                            var range = indices.GetRange(indices.Count - 3, 3);
                            range.Sort();
                            indices.Add(range[0]);
                            indices.Add(range[2]);
                            indices.Add(i);
                        }
                        break;
                }
            }

            // The renderer is made only here, after parsing, so Fill depends on ParseStream having
            // run.
            m_oRenderer = new TriangleRenderer(Calculate, m_rBBox);
            m_oRenderer.Vertices = gVert.Select(gv => gv.Vertex).ToList();
            m_oRenderer.Indices = indices;
        }

        internal override List<BBColor> GetColors()
        {
            // Free-form meshes have no start and end colours, so an empty list is returned and
            // SetColors does nothing.
            return new List<Mirilix.Core.Graphics.BBColor>();
        }

        internal override void SetColors(IDocumentEditor pEditor, Mirilix.Core.Graphics.BBColor pColorStart, Mirilix.Core.Graphics.BBColor pColorEnd)
        {
        }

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
            int scaledWidth, scaledHeight;
            float denormalizedScaler;

            if (!InitFill(g, ref pBounds, out scaledWidth, out scaledHeight, out denormalizedScaler))
                return;

            m_oRenderer.Draw(g, pBounds, scaledWidth, scaledHeight, denormalizedScaler, pDim, pDimValue);
        }
    }
}
