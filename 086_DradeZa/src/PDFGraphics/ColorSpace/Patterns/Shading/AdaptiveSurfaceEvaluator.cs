using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Samples a patch surface (Coons or tensor-product mesh shading) over a part of its (u, v) parameter square,
    /// finely enough for the current scale: the sampling grid is refined until every cell edge, drawn as a straight
    /// line between its end points, stays within a fraction of a device pixel of the surface. ShadingCoonsPatch and
    /// ShadingTensorProductPatch triangulate the points it returns with GouraudTriangulator.
    /// </summary>
    internal class AdaptiveSurfaceEvaluator
    {
        /// <summary>
        /// A patch: the point in pattern space and the colour components at (u, v).
        /// </summary>
        internal interface ISurface
        {
            void Interpolate(float pU, float pV, out BBVector2 pPosition, out float[] pComponents);
        }

        /// <summary>Largest distance, in device pixels, between a cell edge and the surface.</summary>
        private const double TOLERANCE_PIXELS = 0.5;
        /// <summary>Fewest cells along one side, so an S-shaped edge whose middle lies on its chord is still split.</summary>
        private const int MIN_CELLS = 4;
        /// <summary>Most cells along one side of the parameter square (2^8).</summary>
        private const int MAX_CELLS = 256;

        private readonly ISurface m_oSurface;
        private readonly double m_dScaler;

        /// <param name="pSurface">The patch.</param>
        /// <param name="pBounds">The area being filled, in pattern space (the whole patch is sampled).</param>
        /// <param name="pScaler">Device pixels per pattern space unit.</param>
        public AdaptiveSurfaceEvaluator(ISurface pSurface, BBRectangleF pBounds, float pScaler)
        {
            m_oSurface = pSurface;
            m_dScaler = Math.Max(pScaler, 0f);
        }

        /// <summary>
        /// Samples the parameter quadrilateral with corners p00, p10, p01 and p11 (a grid in s and t, each from 0 to 1,
        /// mapped bilinearly onto the corners). pOutline gets the points of the outline in order (s along t = 0, then
        /// t along s = 1, back along t = 1 and down s = 0), pInner the points inside it.
        /// </summary>
        public void Evaluate(BBVector2 p00, BBVector2 p10, BBVector2 p01, BBVector2 p11, out List<PatchPoint> pOutline, out List<PatchPoint> pInner)
        {
            int cells = MIN_CELLS;
            PatchPoint[,] grid = Sample(p00, p10, p01, p11, cells);
            while (cells < MAX_CELLS && !IsFlat(p00, p10, p01, p11, grid, cells))
            {
                cells *= 2;
                grid = Sample(p00, p10, p01, p11, cells);
            }

            pOutline = new List<PatchPoint>(cells * 4);
            for (int i = 0; i < cells; i++) pOutline.Add(grid[i, 0]);
            for (int j = 0; j < cells; j++) pOutline.Add(grid[cells, j]);
            for (int i = cells; i > 0; i--) pOutline.Add(grid[i, cells]);
            for (int j = cells; j > 0; j--) pOutline.Add(grid[0, j]);

            pInner = new List<PatchPoint>(Math.Max(0, (cells - 1) * (cells - 1)));
            for (int j = 1; j < cells; j++)
            {
                for (int i = 1; i < cells; i++)
                {
                    pInner.Add(grid[i, j]);
                }
            }
        }

        private PatchPoint[,] Sample(BBVector2 p00, BBVector2 p10, BBVector2 p01, BBVector2 p11, int pCells)
        {
            var grid = new PatchPoint[pCells + 1, pCells + 1];
            for (int j = 0; j <= pCells; j++)
            {
                for (int i = 0; i <= pCells; i++)
                {
                    grid[i, j] = Point(p00, p10, p01, p11, (double)i / pCells, (double)j / pCells);
                }
            }
            return grid;
        }

        private PatchPoint Point(BBVector2 p00, BBVector2 p10, BBVector2 p01, BBVector2 p11, double s, double t)
        {
            BBVector2 param = p00 * ((1 - s) * (1 - t)) + p10 * (s * (1 - t)) + p01 * ((1 - s) * t) + p11 * (s * t);
            BBVector2 position;
            float[] components;
            m_oSurface.Interpolate((float)param.X, (float)param.Y, out position, out components);
            return new PatchPoint
            {
                Position = position,
                Vertex = new TriangleVertex { Coordinate = position, Components = components }
            };
        }

        /// <summary>
        /// Flat enough when the surface point halfway along every cell edge lies within the tolerance of the edge's
        /// straight line.
        /// </summary>
        private bool IsFlat(BBVector2 p00, BBVector2 p10, BBVector2 p01, BBVector2 p11, PatchPoint[,] pGrid, int pCells)
        {
            double tolerance = m_dScaler > 0 ? TOLERANCE_PIXELS / m_dScaler : double.MaxValue;
            double toleranceSquared = tolerance * tolerance;
            for (int j = 0; j <= pCells; j++)
            {
                for (int i = 0; i <= pCells; i++)
                {
                    if (i < pCells && Deviation(p00, p10, p01, p11, pGrid[i, j], pGrid[i + 1, j], (i + 0.5) / pCells, (double)j / pCells) > toleranceSquared)
                        return false;
                    if (j < pCells && Deviation(p00, p10, p01, p11, pGrid[i, j], pGrid[i, j + 1], (double)i / pCells, (j + 0.5) / pCells) > toleranceSquared)
                        return false;
                }
            }
            return true;
        }

        private double Deviation(BBVector2 p00, BBVector2 p10, BBVector2 p01, BBVector2 p11, PatchPoint pA, PatchPoint pB, double s, double t)
        {
            BBVector2 middle = Point(p00, p10, p01, p11, s, t).Position;
            return (middle - (pA.Position + pB.Position) / 2.0).LengthSquared();
        }
    }
}
