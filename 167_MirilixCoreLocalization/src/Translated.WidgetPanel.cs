using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Widget property panel
        public string StrSortItems => Resources.StrSortItems;
        public string StrSpecial => Resources.StrSpecial;
        public string StrSpecialOptions => Resources.StrSpecialOptions;
        public string StrStar => Resources.StrStar;
        public string StrStateColon => Resources.StrStateColon;
        public string StrSum => Resources.StrSum;
        #endregion
    }
}
