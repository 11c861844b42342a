using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// Builds the slope type choices (pitch, degree, grade) shown by the measurement units editor.
    /// </summary>
    public static class SlopeTypeDropDownItemFactory
    {
        public static IEnumerable<DropDownItem<SlopeTypeEnum>> CreateDropDownList()
        {
            return new List<DropDownItem<SlopeTypeEnum>>
            {
                new DropDownItem<SlopeTypeEnum>(SlopeTypeEnum.Pitch, CoreLoc.Translated.StrPitch),
                new DropDownItem<SlopeTypeEnum>(SlopeTypeEnum.Degree, CoreLoc.Translated.StrDegree),
                new DropDownItem<SlopeTypeEnum>(SlopeTypeEnum.Grade, CoreLoc.Translated.StrGrade),
            };
        }
    }
}
