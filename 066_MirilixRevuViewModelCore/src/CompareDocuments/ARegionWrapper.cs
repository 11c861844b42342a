using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    public abstract class ARegionWrapper 
    {
        private static class Change
        {
            /// <summary>
            /// These offsets map a corner point and a heading to the grid cell on the right-hand
            /// side of that heading. For example, heading LEFT from the corner of cell (c, r), the
            /// cell checked is (c-1, r-1).
            /// </summary>
            private static Dictionary<PerimeterDirectionEnum, int> _changeMapX = new() 
            { 
                { PerimeterDirectionEnum.RIGHT, 0 }, 
                { PerimeterDirectionEnum.LEFT, -1 }, 
                { PerimeterDirectionEnum.UP, 0 }, 
                { PerimeterDirectionEnum.DOWN, -1 } 
            };
            private static Dictionary<PerimeterDirectionEnum, int> _changeMapY = new() 
            { 
                { PerimeterDirectionEnum.RIGHT, 0 }, 
                { PerimeterDirectionEnum.LEFT, -1 }, 
                { PerimeterDirectionEnum.UP, -1 }, 
                { PerimeterDirectionEnum.DOWN, 0 } 
            };
            public static int GetX(PerimeterDirectionEnum pDir)
            {
                return _changeMapX[pDir];   
            }
            public static int GetY(PerimeterDirectionEnum pDir)
            {
                return _changeMapY[pDir];  
            }
        }

        #region Members

        int _gridSpacing;
        // Converter for getting the pixel of the current points
        protected CoordinateConverter _converter;
        // Used when checking grid bounds
        protected int[,] _grid;
        // Defined by the user/histogram
        protected int _density;

        private bool _canCrossDiagonals = false;
        #endregion

        #region Constructors
        protected ARegionWrapper (Histogram pHistogram, int pDensity, bool pAllowDiagonalCrossing = true)
        {
            _converter = pHistogram.Converter;
            _grid = pHistogram.Data;
            _gridSpacing = pHistogram.Converter.Spacing;
            _density = pDensity;
            _canCrossDiagonals = pAllowDiagonalCrossing;
        }
        #endregion

        /// <summary>
        /// Refactored from comparison algorithm
        /// </summary>
        /// <param name="pPixelPoint"></param>
        /// <param name="pDir"></param>
        /// <returns></returns>
        public BBPointF Next(BBPointF pPixelPoint, PerimeterDirectionEnum pDir)
        {
            // Candidate headings start from the reverse of the incoming heading and are tried
            // clockwise, up to three of them, so the tracer turns as sharply right as the region
            // allows.
            PerimeterDirectionEnum dir = pDir.GetOppositeDirection();
            for (int i = 1; i <= 3; i++)
            {
                dir = dir.ClockwiseNext();
                // Check the right-hand grid for color and bounds in the direction of the next point
                if (CheckRighthandGrid(pPixelPoint, dir))
                {
                    // Anti-diagonal traversal handling
                    if (!_canCrossDiagonals && i == 1)
                    {
                        PerimeterDirectionEnum optionalAltDir = dir.ClockwiseNext();
                        // Check again for bounds and color
                        if (!CheckRighthandGrid(pPixelPoint, optionalAltDir))
                        {
                            dir = optionalAltDir;
                            i++;
                            continue;
                        }
                    }
                    return MovePoint((int)pPixelPoint.X, (int)pPixelPoint.Y, dir);
                }
            }
            // Reached only when none of the three headings has a matching right-hand cell.
            // GetPerimeter catches this and returns an empty outline.
            throw new Exception("ARegionWrapper.Next() error: couldn't find next valid point");
        }

        private bool CheckRighthandGrid(BBPointF pVectorOrigin, PerimeterDirectionEnum pVectorDirection)
        {
            // Corner points lie on cell boundaries in pixels, so PixelToGrid gives the cell whose
            // top-left corner is this point.
            int currentX = _converter.PixelToGrid((int)pVectorOrigin.X);
            int currentY = _converter.PixelToGrid((int)pVectorOrigin.Y);
            int checkX = currentX + Change.GetX(pVectorDirection);
            int checkY = currentY + Change.GetY(pVectorDirection);
            // Check grid bounds
            if (!IsInRange(checkX, checkY))
            {
                // Cells outside the grid never match, so outlines follow the grid edge.
                return false;
            }
            // Check grid color
            return Compare(checkX, checkY);
        }

        /// <summary>
        /// Compares the current grid point to the one in the next position
        /// </summary>
        /// <param name="pX">New grid X</param>
        /// <param name="pY">New Grid Y</param>
        /// <returns>True if the grids differ and there is a cloud</returns>
        protected abstract bool Compare(int pX, int pY);


        /// <summary>
        /// Gets the pixel space to move the next travel location based on grid locations
        /// </summary>
        /// <param name="pX"></param>
        /// <param name="pY"></param>
        /// <param name="pDirection"></param>
        /// <returns></returns>
        private BBPointF MovePoint(int pX, int pY, PerimeterDirectionEnum pDirection)
        {
            // Each move covers exactly one cell in pixels, so traced points stay on cell corners.
            int newX = pX;
            int newY = pY;

            if (pDirection == PerimeterDirectionEnum.LEFT)
            {
                newX -= _gridSpacing;
            }
            else if (pDirection == PerimeterDirectionEnum.RIGHT)
            {
                newX += _gridSpacing;
            }
            else if (pDirection == PerimeterDirectionEnum.UP)
            {
                newY -= _gridSpacing;
            }
            else if (pDirection == PerimeterDirectionEnum.DOWN)
            {
                newY += _gridSpacing;
            }
            return new BBPointF(newX, newY);
        }

        /// <summary>
        /// Checks whether the grid coordinates are within the grid
        /// </summary>
        /// <param name="x">Grid column</param>
        /// <param name="y">Grid row</param>
        /// <returns></returns>
        private bool IsInRange(int x, int y)
        {
            // Columns
            int width = _grid.GetLength(1);
            // Rows
            int height = _grid.GetLength(0);
            return (0 <= x && x < width && 0 <= y && y < height);
        }
    }
}
