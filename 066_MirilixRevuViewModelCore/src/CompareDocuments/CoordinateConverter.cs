using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Converts between pixels of the compared images and the cells of the difference grid, whose
    /// cells are Spacing pixels square with cell (0, 0) at pixel (0, 0).
    /// </summary>
    public class CoordinateConverter
    {
        public CoordinateConverter(int pSpacing)
        {
            Spacing = pSpacing;
        }

        /// <summary>
        /// Width and height of one grid cell in pixels.
        /// </summary>
        public int Spacing { get; }

        /// <summary>
        /// The cell that holds the pixel (a pixel on a cell boundary belongs to the cell right or
        /// below it).
        /// </summary>
        public int PixelToGrid(int pPixel)
        {
            return pPixel / Spacing;
        }

        /// <summary>
        /// How many cells cover the given number of pixels, a part cell counting as a cell.
        /// </summary>
        public int CalculateGridBounds(int pPixels)
        {
            return (pPixels + Spacing - 1) / Spacing;
        }

        /// <summary>
        /// The pixel position of the given corner of a cell.
        /// </summary>
        public BBPointF GridToPixel(int pColumn, int pRow, CornerX pCornerX, CornerY pCornerY)
        {
            int x = (pCornerX == CornerX.Right ? pColumn + 1 : pColumn) * Spacing;
            int y = (pCornerY == CornerY.Bottom ? pRow + 1 : pRow) * Spacing;
            return new BBPointF(x, y);
        }
    }
}
