namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Utility class that implements useful methods for the PerimeterDirectionEnum enumeration
    /// </summary>
    public static class PerimeterDirectionEnumExtensions
    {
        /// <summary>
        /// Returns the following direction in a clockwise order
        /// If the direction is NONE a NONE direction will be returned
        /// </summary>
        /// <remarks>
        /// USAGE:
        /// you can have a perimeter's direction wrap up in clockwise order
        /// starting from UP as shown:
        /// 
        /// PerimeterDirectionEnum direction = PerimeterDirectionEnum.UP;
        /// direction = direction.ClockwiseNext();
        ///             //=> direction equals PerimeterDirectionEnum.RIGHT
        /// 
        /// direction = direction.ClockwiseNext();
        ///             //=> direction equals PerimeterDirectionEnum.DOWN
        /// 
        /// direction = direction.ClockwiseNext();
        ///             //=> direction equals PerimeterDirectionEnum.LEFT
        /// 
        /// direction = direction.ClockwiseNext();
        ///             //=> direction equals PerimeterDirectionEnum.UP
        ///             //=> counter has returned to start
        /// </remarks>
        /// <param name="pDirection">base direction</param>
        /// <returns>clockwise next direction</returns>
        public static PerimeterDirectionEnum ClockwiseNext(this PerimeterDirectionEnum pDirection)
        {
            // NONE is checked first because adding 1 to it would give 5, which is not a defined
            // direction.
            if (pDirection == PerimeterDirectionEnum.NONE)
            {
                return pDirection;
            }
            // The ordering UP=0, RIGHT=1, DOWN=2, LEFT=3 is what makes adding 1 a clockwise step.
            // LEFT gives 4, which wraps to UP instead of becoming NONE.
            int enumNumber = (int)pDirection + 1;
            if (enumNumber == 4)
            {
                return PerimeterDirectionEnum.UP;
            }
            return (PerimeterDirectionEnum)enumNumber;
        }

        /// <summary>
        /// Returns the opposite direction for the given direction
        /// If the direction is NONE a NONE direction will be returned
        /// </summary>
        /// <remarks>
        /// USAGE:
        /// PerimeterDirectionEnum direction = PerimeterDirectionEnum.UP;
        /// PerimeterDirectionEnum oppositeDirection = direction.GetOppositeDirection();
        ///                           // => oppositeDirection == PerimeterDirectionEnum.DOWN
        /// 
        /// PerimeterDirectionEnum direction = PerimeterDirectionEnum.RIGHT;
        /// PerimeterDirectionEnum oppositeDirection = direction.GetOppositeDirection();
        ///                           // => oppositeDirection == PerimeterDirectionEnum.LEFT
        /// </remarks>
        /// <param name="pDirection">base direction</param>
        /// <returns>opposite direction</returns>
        public static PerimeterDirectionEnum GetOppositeDirection(this PerimeterDirectionEnum pDirection)
        {
            // NONE is returned unchanged. Without this check, it would fall into the subtract
            // branch and give 2, which is DOWN.
            if (pDirection == PerimeterDirectionEnum.NONE)
            {
                return pDirection;
            }
            else if ((int)pDirection >= ((int)PerimeterDirectionEnum.DOWN))
            {
                // Opposites lie 2 apart in the ordering. DOWN (2) and LEFT (3) subtract 2, and UP
                // and RIGHT add 2, so the result always stays within 0 to 3.
                return (PerimeterDirectionEnum)((int)pDirection - 2);
            }
            return (PerimeterDirectionEnum)((int)pDirection + 2);
        }
    }
}
