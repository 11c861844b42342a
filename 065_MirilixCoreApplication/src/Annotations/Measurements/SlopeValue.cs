// FilterUtilities.GetSlopeFilterValue makes it from a markup's slope, pitch run and slope type; MarkupSlopeDataItem
// hands it out as the slope column's filter value; MarkupFilter stores its three values as JSON and makes it back;
// FilterCondition compares it (the slope types first, then Equals for = and !=, Slope for the ordering tests) and takes
// a zero Slope as blank; 100's filter label and custom filter dialog read Slope, PitchRun and SlopeType.
using Mirilix.Types.Core.Enums;

namespace Mirilix.Core.Application.Annotations.Measurements
{
    public class SlopeValue
    {
        public SlopeValue(float pSlope, float pPitchRun, SlopeTypeEnum pSlopeType)
        {
            Slope = pSlope;
            PitchRun = pPitchRun;
            SlopeType = pSlopeType;
        }

        public float Slope { get; private set; }

        public float PitchRun { get; private set; }

        public SlopeTypeEnum SlopeType { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is SlopeValue other && other.Slope == Slope && other.PitchRun == PitchRun && other.SlopeType == SlopeType;
        }

        public override int GetHashCode()
        {
            return Slope.GetHashCode() ^ PitchRun.GetHashCode() ^ SlopeType.GetHashCode();
        }
    }
}
