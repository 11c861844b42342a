/*
 * Lists the kinds of measured quantity that a precision setting can apply to.
 */
namespace Mirilix.Revu.Model.PDF.Core.Measurements
{
    public enum PrecisionType
    {
        Distance,
        Angle,
        Area,
        Volume,
    }
}
