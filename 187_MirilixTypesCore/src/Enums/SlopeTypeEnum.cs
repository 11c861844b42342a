namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Slope type (pitch, degree, grade)
    /// </summary>
    public enum SlopeTypeEnum
    {
        /// <summary>
        /// Slope as a pitch, such as, 5/12
        /// </summary>
        Pitch,

        /// <summary>
        /// Slope in degrees, such as, 30.00˚
        /// </summary>
        Degree,

        /// <summary>
        /// Slope as a grade
        /// </summary>
        Grade
    }
}
