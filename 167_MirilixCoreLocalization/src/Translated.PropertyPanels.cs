using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Property panels
        public string StrSortItems => Resources.StrSortItems;
        public string StrSpecial => Resources.StrSpecial;
        public string StrSpecialOptions => Resources.StrSpecialOptions;
        public string StrSquare => Resources.StrSquare;
        public string StrStar => Resources.StrStar;
        public string StrStateColon => Resources.StrStateColon;
        public string StrStyleColon => Resources.StrStyleColon;
        public string StrSum => Resources.StrSum;
        #endregion
    }
}
