using System;
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Tabs
        public string StrAreYouSureToolSetItems => Resources.StrAreYouSureToolSetItems;
        public string StrBeta => Resources.StrBeta;
        public string StrDarkModeDescription => Resources.StrDarkModeDescription;
        public string StrDeleteToolSetItems => Resources.StrDeleteToolSetItems;
        public string StrEyeStrain => Resources.StrEyeStrain;
        public string StrManageYourMarkups => Resources.StrManageYourMarkups;
        public string StrMarkupListDescription => Resources.StrMarkupListDescription;
        public string StrToolChest => Resources.StrToolChest;
        public string StrSpaces => Resources.StrSpaces;
        public string StrSquigglyChecked => Resources.StrSquigglyChecked;
        public string StrStrikethrough => Resources.StrStrikethrough;
        public string StrStrikethroughChecked => Resources.StrStrikethroughChecked;
        public string StrSubscript => Resources.StrSubscript;
        public string StrSuccessfullyImportedStamp => Resources.StrSuccessfullyImportedStamp;
        public string StrSunday => Resources.StrSunday;
        public string StrSuperscript => Resources.StrSuperscript;
        #endregion
    }
}
