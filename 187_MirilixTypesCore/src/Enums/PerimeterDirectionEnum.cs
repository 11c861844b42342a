namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Enumerates the avaiable directions for a perimeter
    /// </summary>
    public enum PerimeterDirectionEnum
    {
        /// <summary>
        /// Directon going upwards
        /// </summary>
        UP = 0,
        /// <summary>
        /// Directon going rightwards
        /// </summary>
        RIGHT = 1,
        /// <summary>
        /// Directon going downwards
        /// </summary>
        DOWN = 2,
        /// <summary>
        /// Directon going leftwards
        /// </summary>
        LEFT = 3,
        /// <summary>
        /// Invalid direction
        /// </summary>
        NONE = 4
    }
}
