/*
 * Supplies the slope value that a markup presents to the markup-list filters.
 */
using Mirilix.Core.Application.Annotations.Measurements;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.OptionalContent;

namespace Mirilix.Core.Application.MarkupList.Filter
{
	public static class FilterUtilities
	{
        public static SlopeValue GetSlopeFilterValue(AnnotationMarkup pAnnMarkup)
        {
            // Every markup without slope support gets the same fixed values, SlopeValue(0, 12,
            // Pitch).
            if (!pAnnMarkup.SupportsSlope)
            {
                return new SlopeValue(0, 12, Types.Core.Enums.SlopeTypeEnum.Pitch);
            }

            return new SlopeValue(pAnnMarkup.Slope, pAnnMarkup.PitchRun, pAnnMarkup.SlopeType);
        }
    }
}
