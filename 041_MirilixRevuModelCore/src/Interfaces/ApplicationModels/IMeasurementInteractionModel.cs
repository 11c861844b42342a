using Mirilix.Revu.Model.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
    /// <summary>
    /// Tool state shared between the area and length measure tools, read to pick the next
    /// measurement and the radius tip used for areas.
    /// </summary>
    public interface IMeasurementInteractionModel
    {
        /// <summary>
        /// Type of the last area or length measure tool
        /// </summary>
        string LastMeasureType { get; }
        
        /// <summary>
        /// Determines type of the next area or length measure tool
        /// </summary>
        string NextMeasureType { get; }

        /// <summary>
        /// Determines which type of radius measurement tip should be used
        /// Only used with area measurements
        /// </summary>
        RadiusTypeEnum CurrentRadiusType { get; set; }
    }
}
