using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Directions between points of a region's outline, in image coordinates (y grows downwards).
    /// </summary>
    public static class CoordinateUtil
    {
        /// <summary>
        /// The heading from one outline point to the next; outline steps are horizontal or
        /// vertical, so one axis decides.
        /// </summary>
        public static PerimeterDirectionEnum GetDirection(BBPointF pFrom, BBPointF pTo)
        {
            if (pTo.X > pFrom.X)
            {
                return PerimeterDirectionEnum.RIGHT;
            }
            if (pTo.X < pFrom.X)
            {
                return PerimeterDirectionEnum.LEFT;
            }
            return pTo.Y > pFrom.Y ? PerimeterDirectionEnum.DOWN : PerimeterDirectionEnum.UP;
        }
    }
}
